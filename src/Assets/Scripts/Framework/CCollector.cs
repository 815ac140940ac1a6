/*
 * Fans game-wide and level events out to a list of registered receivers, and because it implements
 * both interfaces itself it can stand in wherever either kind of collector is expected. reg wraps
 * each object in a CReceiver that records which of the two interfaces the object implements. Each
 * on* method then walks the list in registration order and forwards the call to the receivers that
 * have the matching interface: level and tutorial events go through the level reference, and app,
 * menu, shop and social events through the game reference. One enabled flag gates all dispatch,
 * and events raised while it is off are dropped, not queued.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Gear2;
public class CCollector: IGameCollector, ILevelCollector {
	
	/// <summary>
	/// Caches the interface casts once at registration, so dispatch needs only a null check per
	/// event. An object implementing neither interface gets two null references and stays in the
	/// list but is never called; one implementing both gets both references and receives every
	/// event.
	/// </summary>
	class CReceiver {
		public ILevelCollector level;
		public IGameCollector game;
		/// <summary>
		/// Keeps the original object so that unreg can find the entry by reference.
		/// </summary>
		public object collector;
		public CReceiver(object col) {
			collector = col;
			// GetInterfaces returns every interface the runtime type implements, including ones
			// inherited through base classes or other interfaces, so exact equality with typeof is
			// enough here.
			System.Type[] ifaces = collector.GetType().GetInterfaces();
			for (int i = 0; i < ifaces.Length; ++i) {
				if (ifaces[i] == typeof(IGameCollector)) {
					game = (IGameCollector)collector;
				}
				if (ifaces[i] == typeof(ILevelCollector)) {
					level = (ILevelCollector)collector;
				}
			}
		}
	}
	
	/// <summary>
	/// Receivers in registration order; this is also the order in which each event is delivered.
	/// </summary>
	LinkedList<CReceiver> childs;
	bool enabled;
	public CCollector() {
		childs = new LinkedList<CReceiver>();
		// The recorder is registered before anything else, so when debug is on it receives each
		// event ahead of any receiver added later.
		if (Config.isDebugEnabled()) {
			reg(new CRecorder());
		}
		enabled = true;
	}
	/// <summary>
	/// There is no duplicate check. Registering the same object twice makes it receive every event
	/// twice, and one unreg call then removes only one of the two entries.
	/// </summary>
	public void reg(object col) {
		childs.AddLast(new CReceiver(col));
	}
	public void unreg(object col) {
		// Uses == on object, which is reference equality, and stops after the first match; an
		// object that was never registered is ignored.
		for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
			if (node.Value.collector == col) {
				childs.Remove(node);
				break;
			}
		}
	}
	/// <summary>
	/// disable() does not clear the receiver list, so after enable() the same receivers get later
	/// events; nothing raised in between is replayed.
	/// </summary>
	public void enable() {
		enabled = true;
	}
	public void disable() {
		enabled = false;
	}
	/// <summary>
	/// Every dispatch method follows this pattern. The loop reads node.Next after each call, so a
	/// receiver registered from inside a handler is appended and still gets the current event. A
	/// handler that unregisters its own node ends the loop, because a node removed from a
	/// LinkedList reports a null Next, so receivers after it do not get that event.
	/// </summary>
	public void onLevelBegin(CLevel _level) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelBegin(_level);
				}
			}
		}
	}
	public void onLevelEnd() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelEnd();
				}
			}
		}
	}
	/// <summary>
	/// Both arguments are passed through unchanged; nothing here checks creep or shell for null.
	/// </summary>
	public void onCreepKill(CCreep creep, CShell shell) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onCreepKill(creep, shell);
				}
			}
		}
	}
	public void onCreepWin(CCreep creep) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onCreepWin(creep);
				}
			}
		}
	}
	public void onTowerBuy(CTower tower) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onTowerBuy(tower);
				}
			}
		}
	}
	public void onTowerUpgrade(CTower tower){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onTowerUpgrade(tower);
				}
			}
		}
	}
	public void onTowerSell(CTower tower){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onTowerSell(tower);
				}
			}
		}
	}
	/// <summary>
	/// App lifecycle events use the game reference, so receivers that implement only
	/// ILevelCollector are skipped.
	/// </summary>
	public void onAppBackground() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onAppBackground();
				}
			}
		}
	}
	public void onAppForeground() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onAppForeground();
				}
			}
		}
	}	
	public void onTutorialStart(CTutorial tutorial) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onTutorialStart(tutorial);
				}
			}
		}
	}
	public void onTutorialRealStart(CTutorial tutorial) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onTutorialRealStart(tutorial);
				}
			}
		}
	}
	/// <summary>
	/// Unlock events go through the game reference even though they sit among the level events.
	/// </summary>
	public void onUnlockSuccess() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onUnlockSuccess();
				}
			}
		}
	}
	public void onUnlockCancel() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onUnlockCancel();
				}
			}
		}
	}
	public void onUnlockBuy() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onUnlockBuy();
				}
			}
		}
	}
	public void onTutorialComplete(CTutorial tutorial, bool complete) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onTutorialComplete(tutorial, complete);
				}
			}
		}
	}
	/// <summary>
	/// The collector keeps no state about whether a level is running, so win, lose, begin and end
	/// calls reach the receivers in whatever order they arrive, including repeats.
	/// </summary>
	public void onLevelWin() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelWin();
				}
			}
		}
	}
	public void onLevelLose(){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelLose();
				}
			}
		}
	}
	public void onLevelRefresh(){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelRefresh();
				}
			}
		}
	}
	public void onLifeLose(){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLifeLose();
				}
			}
		}
	}
	public void onLifeLoseAll(){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLifeLoseAll();
				}
			}
		}
	}
	public void onLevelPausePanelOn() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelPausePanelOn();
				}
			}
		}
	}
	public void onLevelPausePanelOff() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelPausePanelOff();
				}
			}
		}
	}
	public void onLevelPauseOn() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelPauseOn();
				}
			}
		}
	}
	public void onLevelPauseOff() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelPauseOff();
				}
			}
		}
	}
	/// <summary>
	/// The scale value is forwarded unchanged, with no range check.
	/// </summary>
	public void onLevelScale(int scale) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelScale(scale);
				}
			}
		}
	}
	/// <summary>
	/// timeLeft is forwarded as the same float, with no rounding or clamping.
	/// </summary>
	public void onWaveShift(float timeLeft){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onWaveShift(timeLeft);
				}
			}
		}
	}
	public void onWaveBegin(CWaveData wave){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onWaveBegin(wave);
				}
			}
		}
	}
	public void onFirstCreepRestart(CCreep creep){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onFirstCreepRestart(creep);
				}
			}
		}
	}
	public void onFirstCreepAttack(CCreep creep){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onFirstCreepAttack(creep);
				}
			}
		}
	}
	public void onBonusUse(CBonus bonus){
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onBonusUse(bonus);
				}
			}
		}
	}
	public void onLevelWaitWin() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelWaitWin();
				}
			}
		}
	}
	public void onLevelWaitLose() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.level != null) {
					node.Value.level.onLevelWaitLose();
				}
			}
		}
	}
	/// <summary>
	/// Every method from this one to the end of the class dispatches through the game reference
	/// only.
	/// </summary>
	public void onMainMenu() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onMainMenu();
				}
			}
		}
	}
	public void onPurseScreenEnter() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onPurseScreenEnter();
				}
			}
		}
	}
	/// <summary>
	/// The index is forwarded unchanged; its range is not checked here.
	/// </summary>
	public void onPurseButtonClick(int index) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onPurseButtonClick(index);
				}
			}
		}
	}
	public void onPurseSuccess(int index) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onPurseSuccess(index);
				}
			}
		}
	}
	public void onPurseAutobuy() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onPurseAutobuy();
				}
			}
		}
	}
	/// <summary>
	/// dataName is passed through without inspection, so a null or empty value reaches every game
	/// receiver as is.
	/// </summary>
	public void onPurseItem(string dataName, E_ITEM_TYPE itemType) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onPurseItem(dataName, itemType);
				}
			}
		}
	}
	public void onAchievementsClick() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onAchievementsClick();
				}
			}
		}
	}
	public void onScoresClick() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onScoresClick();
				}
			}
		}
	}
	public void onResetProgress() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onResetProgress();
				}
			}
		}
	}
	public void onRatemeSelect(int value) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onRatemeSelect(value);
				}
			}
		}
	}
	public void onRatemeShow() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onRatemeShow();
				}
			}
		}
	}
	/// <summary>
	/// The E_RESULT value is forwarded unchanged to each game receiver.
	/// </summary>
	public void onFacebookLogin(E_RESULT result) {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onFacebookLogin(result);
				}
			}
		}
	}
	public void onFacebookShare(bool byAllStars) { 
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onFacebookShare(byAllStars);
				}
			}
		}
	}
	
	public void onShopEnterByMenu() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onShopEnterByMenu();
				}
			}
		}
	}
	
	public void onTellFriendsClick() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onTellFriendsClick();
				}
			}
		}
	}
	public void onTellFriendsSuccess() {
		if (enabled) {
			for (LinkedListNode<CReceiver> node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onTellFriendsSuccess();
				}
			}
		}
	}	
	
	/// <summary>
	/// Same dispatch as above; var here infers LinkedListNode&lt;CReceiver&gt;.
	/// </summary>
	public void onLoadingStart() {
		if (enabled) {
			for (var node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onLoadingStart();
				}
			}
		}
	}
	
	public void onComicsStart() {
		if (enabled) {
			for (var node = childs.First; node != null; node = node.Next) {
				if (node.Value.game != null) {
					node.Value.game.onComicsStart();
				}
			}
		}
	}
	
	public void onBannerShow()
	{
		if (enabled)
		{
			for (var node = childs.First; node != null; node = node.Next)
			{
				if (node.Value.game != null)
				{
					node.Value.game.onBannerShow();
				}
			}
		}
	}
	
	/// <summary>
	/// Like every other dispatch method, this does nothing while disabled or when no receivers are
	/// registered.
	/// </summary>
	public void onBannerClick()
	{
		if (enabled)
		{
			for (var node = childs.First; node != null; node = node.Next)
			{
				if (node.Value.game != null)
				{
					node.Value.game.onBannerClick();
				}
			}
		}
	}
}
