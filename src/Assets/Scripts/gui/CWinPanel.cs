/// <summary>
/// Shows the level-won panel: menu, replay and next buttons, an optional high-score badge, a share
/// button and two interceptions of button presses. Whether a rate-me question may appear is decided
/// once in the constructor. When it may, the first button press opens the question and remembers
/// the action. process then waits for an answer, drops the message and replays that action through
/// onAction. Pressing next may instead open the unlock panel when the full game is still locked.
/// Otherwise doAction runs, and doAction first forces the star display to finish before acting.
/// </summary>
public class CWinPanel : CResultPanel, IActionsReceiver , ITouchHierarchi{
   private const int ACTION_MENU = 1;
   private const int ACTION_REFRESH = 2;
   private const int ACTION_NEXT = 3;
   private const int ACTION_FACEBOOK_PRESS = 4;
   private const int ACTION_FACEBOOK_SUCCESS = 5;
   private const int ACTION_BUYFULL_SUCCESS = 6;
   private const int ACTION_BUYFULL_CANCEL = 7;

   private CMessage rateme;
   private CFacebookSender fbookSender;

   private CButton btnNext;
   private CButton btnRefresh;
   private CButton btnMenu;
   private bool theEnd;

   private CSprite high;
   private bool hScore;

   public CWinPanel(CLevelScene scene)
      : base(scene){
      btnMenu = new CButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, this, ACTION_MENU, -1, 7, 8,8);
      btnMenu.setCamera(scene.getGuiCamera());
      btnMenu.enableTouch();
      
      btnRefresh = new CButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, this, ACTION_REFRESH, -1, 9, 10,10);
      btnRefresh.setCamera(scene.getGuiCamera());
      btnRefresh.enableTouch();

      btnNext = new CButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, this, ACTION_NEXT, -1, 13, 14,14);
      btnNext.setCamera(scene.getGuiCamera());
      btnNext.enableTouch();

      high = new CSprite("@x@/panels.bin", "@x@/panels.png");
      high.setFrame(6);
      high.setCamera(scene.getGuiCamera());

      setTitle(scene.getMgr().getLoc().getText("win"));
      setCentral(btnRefresh);

      // Wins are counted until ratemeWins reaches 3. After that, a first showing needs level above
      // 4, with chance (level+1)×0.1: level 5 gives 0.6, and level 9 or higher gives at least 1.0,
      // so it always shows. Later showings use a flat 0.2. A negative ratemeShows, set once the
      // question is answered for good, means never again.
      if (getScene().getMgr().getGame().getSpecial().ratemeWins >= 3){
         if (getScene().getMgr().getGame().getSpecial().ratemeShows == 0){
            if (getScene().getMgr().getStore().getCurLevel() > 4){
               float chance = (getScene().getMgr().getStore().getCurLevel() + 1) * 0.1f;
               if (chance >= Rand.getFloat(0, 1))
                  canRateme = true;
            }
         }else if ((getScene().getMgr().getGame().getSpecial().ratemeShows > 0)){
            if (0.2f >= Rand.getFloat(0, 1))
               canRateme = true;
         }
      }else{
         getScene().getMgr().getGame().getSpecial().ratemeWins++;
      }
      fbookSender = new CFacebookSender(getScene(), this, ACTION_FACEBOOK_SUCCESS);

      if (fbookSender.needSend())
         createFacebook(this, ACTION_FACEBOOK_PRESS);

      if (scene.getMgr().getGame().getStore().isNeedUnlockFull()){
         needBuyFull = true;
      }
      // Re-runs positioning so onChangePosite, skipped while the buttons were null, lays them out
      // now.
      repeatPosite();
   }
   override public void release(){
      base.release();
      btnMenu.release();
      btnRefresh.release();
      btnNext.release();
      high.release();
      if (rateme != null)
         rateme.release();
      fbookSender.release();
   }

   override public void draw(){
      base.draw();

      btnMenu.draw();
      btnRefresh.draw();
      btnNext.draw();

      if (hScore)
         high.draw();

      if (rateme != null)
         rateme.draw();

      fbookSender.draw();
   }
   override public void process(){
      base.process();

      fbookSender.process();

      // getIndex stays negative until the player picks. Answers 1 and the final else set
      // ratemeShows to -1 so the question stops, while answer 2 leaves the count so it can return
      // with the 0.2 chance.
      if (rateme != null){
         int answer = rateme.getIndex();
         if (answer >= 0){
            if (answer == 1){
               getScene().getMgr().getGame().getSpecial().ratemeShows = -1;
               getScene().getMgr().getGame().getCollector().onRatemeSelect(-1);
            }else if (answer == 2){
               getScene().getMgr().getGame().getCollector().onRatemeSelect(0);
            }else{
               getScene().getMgr().getGame().getSpecial().ratemeShows = -1;
               getScene().getMgr().getGame().getCollector().onRatemeSelect(1);
               getScene().getMgr().getGame().save();
               
               if (Platform.getCurrent() == E_PLATFORM.IOS){
                  string url = Config.getUserConfig().ratemeUrl;
                  if (Platform.checkIOS6()){
                     // The configured URL holds two parts separated by '^', chosen by the iOS
                     // version check.
                     url = url.Split('^')[0];
                  }else{
                     url = url.Split('^')[1];
                  }
                  UnityEngine.Application.OpenURL(url);
               }else{
                  UnityEngine.Application.OpenURL(Config.getUserConfig().ratemeUrl);
               }
            }
            rateme.release();
            rateme = null;
            // Replays the button press that opened the question; canRateme is already false, so it
            // now reaches the buy-full check or doAction.
            onAction(actionId);
         }
      }
   }
   public override bool isTouchEnabled(){
      // Blocks touches to the panel while the rate-me message is open.
      return rateme == null && base.isTouchEnabled();
   }

   public void markAsEnd(){
      theEnd = true;
   }
   public void highScore(){
      hScore = true;
   }

   private void doAction(int actId){
      if (actId == ACTION_MENU){
         // In every branch, a press before the stars finish only shows them at once, so a second
         // press is needed to act.
         if (isStarsShowed()){
            getLevel().getScene().getMgr().switchScene(typeof(CMenuScene));
         }else{
            showStarsNow();
         }
      }else if (actId == ACTION_REFRESH){
         if (isStarsShowed()){
            // Steps the stored level back before saving and refreshing, so the same level is
            // replayed.
            getLevel().getGame().getStore().prevLevel();
            getLevel().getGame().save(true);
            getScene().refreshLevel();
            getScene().removePanel(this);
         }else{
            showStarsNow();
         }
      }else if (actId == ACTION_NEXT){
         if (isStarsShowed()){
            // Goes to the comics scene at each episode boundary or at the end, passing theEnd;
            // otherwise it loads the next level.
            if (getScene().getMgr().getStore().getCurLevel() % CStore.LEVELS_PER_EPISODE == 0 || theEnd)
               getScene().getMgr().switchScene(typeof(CComicsScene), theEnd);
            else
               getScene().getMgr().switchScene(typeof(CLevelScene));
         }else{
            showStarsNow();
         }
      }
   }

   private bool canRateme;
   private bool needBuyFull;
   /// <summary>
   /// Button action deferred while the rate-me question is shown.
   /// </summary>
   private int actionId;

   public void onAction(int actId){
      if (actId == ACTION_FACEBOOK_PRESS){
         fbookSender.trySend();
      }else if (actId == ACTION_FACEBOOK_SUCCESS){
         releaseFacebook();
      }else if (actId == ACTION_BUYFULL_SUCCESS){
         getScene().getMgr().switchScene(typeof(CLevelScene));
      }else if (actId == ACTION_BUYFULL_CANCEL){
      }else{
         if (canRateme){
            actionId = actId;
            canRateme = false;
            rateme = new CMessage(getScene(), getScene().getMgr().getText("rateme_question"), getScene().getMgr().getText("rateme_yes"), getScene().getMgr().getText("rateme_no"), getScene().getMgr().getText("rateme_later"));
            rateme.setCamera(getScene().getGuiCamera());
            rateme.setPosite(Render.getHalfWidth() - rateme.getCenterX(), Render.getHalfHeight() - rateme.getCenterY(), getPositeZ() - 0.2f);
            getScene().getMgr().getGame().getSpecial().ratemeShows++;
            getScene().getMgr().getGame().getCollector().onRatemeShow();
         }else if (needBuyFull && actId == ACTION_NEXT){
            CUnlockPanel panel = (CUnlockPanel)getScene().addPanel(typeof(CUnlockPanel));
            panel.setReceiver(this, ACTION_BUYFULL_SUCCESS, ACTION_BUYFULL_CANCEL);
         }else{
            doAction(actId);
         }
      }
   }

   override protected void onChangePosite(ref UnityEngine.Vector3 newPosite){
      if (btnMenu != null){
         // Menu and next sit symmetrically about the centred replay button at offset (half panel
         // width − 1.5 button widths)/2 + button width. A 400-wide panel with 60-wide buttons
         // gives (200−90)/2+60 = 115. All three are raised by 0.7 of their height and placed 0.01
         // closer in z so they draw over the panel.
         btnMenu.setPosite(newPosite.x - (getSizeX() / 2 - btnMenu.getSizeX() * 1.5f) / 2 - btnMenu.getSizeX(), newPosite.y + btnMenu.getSizeY() * 0.7f, newPosite.z - 0.01f);
         btnRefresh.setPosite(newPosite.x, newPosite.y + btnRefresh.getSizeY() * 0.7f, newPosite.z - 0.01f);
         btnNext.setPosite(newPosite.x + (getSizeX() / 2 - btnNext.getSizeX() * 1.5f) / 2 + btnNext.getSizeX(), newPosite.y + btnNext.getSizeY() * 0.7f, newPosite.z - 0.01f);

         high.setPosite(newPosite.x, newPosite.y, newPosite.z - 0.01f);
         fbookSender.setPositeZ(getPositeZ() - 0.2f);
      }
      base.onChangePosite(ref newPosite);
   }
}
