/*
 * Declares callbacks for app-level events: background and foreground switches, menu, comics, purse
 * screen steps, achievements, scores, rate-me, Facebook, shop, tell-friends, loading, banners and
 * unlock outcomes. Purse hooks pass an item index or a name and type.
 */
using System;

/// @ingroup class_app_modules_gamecollector
public interface IGameCollector
{
	void onAppBackground ();
	void onAppForeground ();

	void onMainMenu ();
	void onComicsStart ();

	void onPurseScreenEnter ();
	void onPurseButtonClick (int index);
	void onPurseSuccess (int index);

	/// @param dataName Of item.
	/// @param itemType Type of item.
	void onPurseItem (string dataName, E_ITEM_TYPE itemType);
	void onPurseAutobuy ();

	void onAchievementsClick ();
	void onScoresClick ();
	void onResetProgress ();

	void onRatemeSelect (int value);
	void onRatemeShow ();

	void onFacebookLogin (E_RESULT result);
	void onFacebookShare (bool byAllStars);

	void onShopEnterByMenu ();
	void onTellFriendsClick ();
	void onTellFriendsSuccess ();
	/// <summary>
	/// CScenesMgr calls this when a resource cache starts: once for its own files, then once for
	/// each scene switch.
	/// </summary>
	void onLoadingStart ();
	void onBannerShow ();
	void onBannerClick ();
	void onUnlockSuccess ();
	void onUnlockBuy ();
	void onUnlockCancel ();
}
