/*
 * Shows a modal message box over a darkened scene. It holds either one text with zero, one or two
 * icon buttons, or a header text with three text buttons. Each constructor packs its arguments
 * into arrays and calls create, which registers the box with the dark scene, lays out the
 * background, text and buttons, and enables their touch. Buttons report through onAction, which
 * stores the chosen index, and the owner polls getIndex until it stops returning -1. Position,
 * camera and alpha changes are passed on to every child.
 */
using UnityEngine;

public class CMessage : CBack, IActionsReceiver, ITouchHierarchi
{
	private CDarkScene darkScene;
	private CBack.CPart[] buttons;
	private CStaticText text;
	/// <summary>
	/// Offset of the text from the box position, added in onChangePosite; create sets only its y,
	/// so x stays zero.
	/// </summary>
	private Vector2 textDelta;
	/// <summary>
	/// Stays -1 until a button calls onAction; any value of 0 or more also turns touch off through
	/// isTouchEnabled.
	/// </summary>
	private int btnIndex;
	/// <summary>
	/// Index of the button that Escape presses, or -1 when Escape does nothing; only the two-button
	/// layout sets it.
	/// </summary>
	private int quitIndex;
	/// <summary>
	/// Guards the dark scene calls so that each switch between pushed and restored reaches
	/// darkScene only once.
	/// </summary>
	private bool undarked;
	/// <summary>
	/// True while the Escape press that was down when the box was built is still reported, so that
	/// press cannot choose the quit button at once.
	/// </summary>
	private bool escapeDown;
										
	/// <summary>
	/// Each flag picks a button's frames: true gives 5 and 6, false gives 7 and 8.
	/// </summary>
	public CMessage(CDarkScene _darkScene, string txt1, bool btn1, bool btn2)
	{
		darkScene = _darkScene;
		string[] texts = new string[1];
		texts[0] = txt1;
		bool[] btns = new bool[2];
		btns[0] = btn1; btns[1] = btn2;
		create(texts, btns);
	}

	public CMessage(CDarkScene _darkScene, string txt1, bool btn1)
	{
		darkScene = _darkScene;
		string[] texts = new string[1];
		texts[0] = txt1;
		bool[] btns = new bool[1];
		btns[0] = btn1;
		create(texts, btns);
	}

    public CMessage(CDarkScene _darkScene, string txt1)
    {
        darkScene = _darkScene;
		string[] texts = new string[1];
		texts[0] = txt1;
		bool[] btns = new bool[0];
		create(texts, btns);
    }

	/// <summary>
	/// Takes the header text plus one label for each of the three text buttons.
	/// </summary>
	public CMessage(CDarkScene _darkScene, string txt1, string txt2, string txt3, string txt4)
	{
		darkScene = _darkScene;
		string[] texts = new string[4];
		texts[0] = txt1; texts[1] = txt2; texts[2] = txt3; texts[3] = txt4;
		bool[] btns = new bool[0];
		create(texts, btns);
	}

	/// <summary>
	/// Ends with disableBack, which restores the dark layer pushed in create; its flag makes a
	/// second call skip the restore.
	/// </summary>
	public override void release()
	{
		base.release();
		for (int i=0; i<buttons.Length; i++)
		{
			buttons[i].sprite.release();
		}
		text.release();
		disableBack();
	}

	public override void draw()
	{
		base.draw();
		for (int i=0; i<buttons.Length; i++)
		{
			buttons[i].sprite.draw();
		}
		text.draw();
	}

	/// <summary>
	/// Returns -1 while no choice is made, else the chosen button index. Once the opening Escape
	/// press has cleared, Escape acts as a press of quitIndex, but only while no choice is stored
	/// yet.
	/// </summary>
	public int getIndex()
	{
		if (escapeDown)
		{
			escapeDown = Input.GetKeyDown(KeyCode.Escape);
		}
		else if (quitIndex >= 0 && Input.GetKeyDown(KeyCode.Escape) && isTouchEnabled())
		{
			onAction(quitIndex);
		}
		return btnIndex;
	}
	

	public override void setAlpha(float alpha)
	{
		base.setAlpha(alpha);
		for (int i=0; i<buttons.Length; i++)
		{
			buttons[i].sprite.setAlpha(alpha);
		}
		text.setAlpha(alpha);
	}

	// IActionsReceiver

	public void onAction(int actId)
	{
		btnIndex = actId;
	}

	// ITouchHierarchi

	public bool isTouchEnabled()
	{
		return btnIndex < 0;
	}

	public void disableBack()
	{
		if (undarked == false)
		{
			undarked = true;
			darkScene.restoreDark(this);
		}
	}

	public void enableBack()
	{
		if (undarked)
		{
			undarked = false;
			darkScene.pushDark(this);
		}
	}

	protected override void onChangeCamera()
	{
		base.onChangeCamera();
		for (int i=0; i<buttons.Length; i++)
		{
			buttons[i].sprite.setCamera(getCamera());
		}
		text.setCamera(getCamera());
	}

	/// <summary>
	/// Every child follows the box at its stored offset, and the dark layer is placed 0.02 behind
	/// the box in z.
	/// </summary>
	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);
		for (int i=0; i<buttons.Length; i++)
		{
			buttons[i].sprite.setPosite(
				newPosite.x + buttons[i].delta.x,
				newPosite.y + buttons[i].delta.y,
				newPosite.z);
		}
		text.setPosite(newPosite.x + textDelta.x, newPosite.y + textDelta.y, newPosite.z);

		darkScene.locateDarkZ(this, newPosite.z + 0.02f);
	}

	/// <summary>
	/// Accepts four shapes: one text with 0, 1 or 2 buttons, or four texts with none. Any other
	/// shape goes to error and leaves buttons null.
	/// </summary>
	private void create(string[] texts, bool[] buts)
	{
		darkScene.pushDark(this);

		btnIndex = -1;
		quitIndex = -1;
		escapeDown = Input.GetKeyDown(KeyCode.Escape);

		// Text wraps at a third of the screen width.
		text = new CStaticText(darkScene.getFont1());
		text.setLineWidth(Render.getWidth() / 3);
		text.setText(texts[0]);
		text.setColor(Color.black);

		if (texts.Length == 1 && buts.Length == 0)
		{
			createBack(Render.getWidth() / 3, text.getSizeY());
			textDelta.y = getCenterY();
			buttons = new CBack.CPart[0];
		}
		else if (texts.Length == 1 && buts.Length == 1)
		{
			buttons = new CBack.CPart[1];

			buttons[0] = new CBack.CPart();
			buttons[0].sprite = new CButton(
				"@x/gui/tutorial.bin",
				"@x/gui/tutorial.png",
				DB.SELECT_SND,
				null,
				this,
				0,
				-1,
				buts[0]? 5: 7, buts[0]? 6: 8);

			createBack(Render.getWidth() * 0.38f, text.getSizeY() + buttons[0].sprite.getSizeY() * 0.85f);
			// With box height H and button height B, the text centre sits at (H - B/2)/2 + B/2,
			// e.g. H=100 and B=40 give 40 + 20 = 60; the button keeps a zero offset.
			textDelta.y = (getSizeY() - buttons[0].sprite.getSizeY() / 2) / 2 + buttons[0].sprite.getSizeY() / 2;
		}
		else if (texts.Length == 1 && buts.Length == 2)
		{
			buttons = new CBack.CPart[2];

			buttons[0] = new CBack.CPart();
			buttons[0].sprite = new CButton(
				"@x/gui/tutorial.bin",
				"@x/gui/tutorial.png",
				DB.SELECT_SND,
				null,
				this,
				0,
				-1,
				buts[0]? 5: 7, buts[0]? 6: 8);
			buttons[1] = new CBack.CPart();
			buttons[1].sprite = new CButton(
				"@x/gui/tutorial.bin",
				"@x/gui/tutorial.png",
				DB.SELECT_SND,
				null,
				this,
				1,
				-1,
				buts[1]? 5: 7, buts[1]? 6: 8);

			// Escape picks button 1 when the first button uses frames 5/6, otherwise button 0.
			if (buts[0])
			{
				quitIndex = 1;
			}
			else
			{
				quitIndex = 0;
			}

			createBack(Render.getWidth() * 0.38f, text.getSizeY() + buttons[0].sprite.getSizeY() * 0.85f);
			textDelta.y = (getSizeY() - buttons[0].sprite.getSizeY() / 2) / 2 + buttons[0].sprite.getSizeY() / 2;
			// Each button sits one button width inside its side edge of the box.
			buttons[0].delta.x = getMinX() + buttons[0].sprite.getSizeX();
			buttons[1].delta.x = getMaxX() - buttons[1].sprite.getSizeX();
		}
		else if (texts.Length == 4 && buts.Length == 0)
		{
			buttons = new CBack.CPart[3];

			buttons[0] = new CBack.CPart();
			buttons[0].sprite = new CTextButton(
				"@x/gui/tutorial.bin", "@x/gui/tutorial.png",
				DB.SELECT_SND,
				null,
				darkScene.getFont1(),
				this, 0, -1, 9, 10);
			
			buttons[1] = new CBack.CPart();
			buttons[1].sprite = new CTextButton(
				"@x/gui/tutorial.bin", "@x/gui/tutorial.png",
				DB.SELECT_SND,
				null,
				darkScene.getFont1(),
				this, 1, -1, 9, 10);
			((CTextButton)buttons[1].sprite).setTransform(E_TRANSFORM.MIRROR);

			buttons[2] = new CBack.CPart();
			buttons[2].sprite = new CTextButton(
				"@x/gui/tutorial.bin", "@x/gui/tutorial.png",
				DB.SELECT_SND,
				null,
				darkScene.getFont1(),
				this, 2, -1, 9, 10);

			// The height is the text plus five button heights, so two button heights remain for
			// the gaps.
			createBack(buttons[0].sprite.getSizeX() * 1.25f, text.getSizeY() + buttons[0].sprite.getSizeY() * 5);

			// The spare height is split into five gaps: above the text, below it, two between
			// buttons, and one at the bottom. With B=50 each gap is 0.4·B = 20.
			float intervalY = (getSizeY() - text.getSizeY() - buttons[0].sprite.getSizeY() * 3) / 5;

			float posY = getMaxY() - intervalY - text.getSizeY() / 2;
			textDelta.y = posY;
			posY = posY - text.getSizeY() / 2 - intervalY - buttons[0].sprite.getSizeY() / 2;
			// Each step moves down one button height plus one gap; texts 1 to 3 label buttons 0 to
			// 2.
			for (int i=0; i<3; i++, posY = posY - buttons[0].sprite.getSizeY() - intervalY)
			{
				buttons[i].delta.y = posY;
				((CTextButton)buttons[i].sprite).getText().setText(texts[i + 1]);
			}
		}
		else
		{
			error("not have text");
		}

		// buttons is null only after the error branch.
		if (buttons != null)
		{
			for (int i=0; i<buttons.Length; i++)
			{
				((CButton)buttons[i].sprite).enableTouch();
			}
		}

		repeatPosite();
	}
}
