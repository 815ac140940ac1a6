/// <summary>
/// Base class for sub-screens stacked on a CShop. draw, process and onShow are empty hooks for
/// subclasses. CShop calls process and draw only on the topmost screen, and calls onShow when a
/// screen becomes the top. Touch is allowed only when the menu scene accepts it and touchEnabled is
/// set, and CShop clears that flag on covered screens.
/// </summary>
public class CShopScreen : CObject
{
	public CShopScreen(CShop _shop)
	{
		shop = _shop;
		touchEnabled = true;
	}
	
	//========================
	// Public methods
	//========================
	
	
	public virtual void draw()
	{
	}

	public virtual void process()
	{
	}
	
	public virtual void onShow()
	{
	}
	
	public virtual bool isTouchEnabled()
	{
		return getScene().isTouchEnabled() && touchEnabled;
	}

	public void enableTouch()
	{
		touchEnabled = true;
	}
	
	public void disableTouch()
	{
		touchEnabled = false;
	}

	//========================
	// Protected properties
	//========================

	protected CShop getShop()
	{
		return shop;
	}

	//========================
	// Private variables
	//========================
	
	private CShop shop;
	private bool touchEnabled;
	
	//========================
	// Public properties
	//========================
	
	public CMenuScene getScene()
	{
		return shop.getScene();
	}
} // public class CShopScreen
