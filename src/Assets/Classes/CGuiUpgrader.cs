/// <summary>
/// Shows the sell and upgrade controls for a tower the player taps, with a remove button priced at
/// half the tower's gold, an upgrade button priced at the upgrade cost, and a range circle. A tap
/// on empty space (onTouchBeginEmpty) finds the nearest unblocked tower under the finger and calls
/// resetTarget then regTarget; regTarget expects no current target and only logs an error
/// otherwise. Every frame, process pulses the selected tower's color between white and AURA_COLOR
/// and polls an open sell confirmation for its answer. onAction carries out selling, upgrading or
/// the low-gold notice. Callers must call onChangeGold whenever gold changes so the upgrade
/// button's active state stays current. release must be called to unregister from touch input.
/// </summary>
public class CGuiUpgrader : CObject, IActionsReceiver, IEmptyTouched, ITouchHierarchi {
    /// <summary>
    /// Tint the selected tower's color pulses toward, ending each white-to-tint half-cycle exactly
    /// on this color.
    /// </summary>
    private static readonly UnityEngine.Color AURA_COLOR = new UnityEngine.Color(0.47058824f, 0.7647059f, 1f, 1f);
    private static readonly UnityEngine.Color UPGRADE_FONT_COLOR = new UnityEngine.Color(1f, 0.9764706f, 0.050980393f, 1f);
    private const int ACTION_REMOVE = 1;
    private const int ACTION_UPGRADE = 2;
    private const int ACTION_CANT_UPGRADE = 3;
    /// <summary>
    /// Length in seconds of each half of the pulse, so one full white, tint, white cycle takes 1.5
    /// seconds.
    /// </summary>
    private const float AURA_PULSE_TIME = 0.75f;
    private CLevel level;
    private CTower target;
    private ITextButton removeBtn;
    private ITextButton upgradeBtn;
    private CGuiRadius radius;
    /// <summary>
    /// True while the pulse is moving from white toward AURA_COLOR, false while moving back.
    /// </summary>
    private bool auraToMax;
    private float auraTimeLeft;
    /// <summary>
    /// Non-null only while the sell confirmation is open; isTouchEnabled refuses button touches
    /// until it is answered.
    /// </summary>
    private CMessage sellMessage;
    public CGuiUpgrader(CLevel _level) {
        level = _level;
        // Four times the width of the first frame of the figures sprite, used as the text area
        // width for both price labels.
        float textWidth = Fwk.getResMgr().getResource("@x/gui/figures.bin").getSprite().frames[0].sources[0].width * 4f;
        removeBtn = new CTextButton(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG, null, null, level.getScene().getNumsFont2(), this, ACTION_REMOVE, -1, 4, 5, 4);
        removeBtn.setTextDelta(removeBtn.getCenterX() - 2f * DB.getKoef(), removeBtn.getMaxY() * 0.5f, textWidth);
        removeBtn.setPositeZ(DB.LAYER_GUI);
        removeBtn.getText().setColor(UPGRADE_FONT_COLOR);
        // Unlike the remove button, this one gets a failure action (ACTION_CANT_UPGRADE) and a
        // failure sound; onAction turns that action into the low-gold notice.
        upgradeBtn = new CTextButton(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG, null, DB.CLICK_FAIL_SND, level.getScene().getNumsFont2(), this, ACTION_UPGRADE, ACTION_CANT_UPGRADE, 1, 2, 3);
        upgradeBtn.setTextDelta(upgradeBtn.getCenterX() - 2f * DB.getKoef(), upgradeBtn.getMaxY() * 0.5f, textWidth);
        upgradeBtn.setPositeZ(DB.LAYER_GUI);
        upgradeBtn.getText().setColor(UPGRADE_FONT_COLOR);
        radius = new CGuiRadius(level, null);
        radius.setAlpha(0f);
        Fwk.getTouch().reg(this);
    }
    public override void release() {
        base.release();
        removeBtn.release();
        upgradeBtn.release();
        radius.release();
        if (sellMessage != null) {
            sellMessage.release();
        }
        Fwk.getTouch().unreg(this);
    }
    public CTower getTarget() {
        return target;
    }
    /// <summary>
    /// Places the remove button left of the tower's frame and the upgrade button to its right, each
    /// a third of its own width away, then clamps both on screen.
    /// </summary>
    public void regTarget(CTower _target) {
        if (target == null) {
            target = _target;
            UnityEngine.Vector2 screenPosite = MainCamera.toSelfScreen(level.getFrontGraphics(), target.getPosite2());
            auraTimeLeft = AURA_PULSE_TIME;
            auraToMax = true;
            int frame = target.getMainFrame();
            removeBtn.setPosite2(screenPosite.x + target.getFrameMinX(frame) - removeBtn.getSizeX() / 3f - removeBtn.getMaxX(), screenPosite.y + target.getFrameCenterY(frame));
            // Sell price uses integer division, so a tower worth 75 gold shows 37.
            removeBtn.getText().setText((target.getGold() / 2).ToString());
            removeBtn.enableTouch();
            checkButton(removeBtn);
            upgradeBtn.setPosite2(screenPosite.x + target.getFrameMaxX(frame) + upgradeBtn.getSizeX() / 3f - upgradeBtn.getMinX(), screenPosite.y + target.getFrameCenterY(frame));
            upgradeBtn.getText().setText(target.getUpgradeGold().ToString());
            checkButton(upgradeBtn);
            radius.setAlpha(1f);
            radius.make(target.getRadius(), true);
            radius.setPosite2(target.getPosite2());
            // Touch follows whether the tower can be upgraded at all, while the active state
            // follows whether the player can afford it.
            if (target.isUpgradable()) {
                upgradeBtn.enableTouch();
            } else {
                upgradeBtn.disableTouch();
            }
            if (level.isHaveGold(target.getUpgradeGold())) {
                upgradeBtn.enableActive();
                // The upgrade tutorial is added only when the store's current level is at least 1
                // and the upgrade tutorial has not been done.
                if (level.getGame().getStore().getCurLevel() >= 1 && !level.getGame().getTutors().upgrade) {
                    level.addTutorial(typeof(CUpgradeTutorial));
                }
            } else {
                upgradeBtn.disableActive();
            }
        } else {
            error("Target already exists");
        }
    }
    public void draw() {
        if (target != null) {
            radius.draw();
            if (sellMessage != null) {
                sellMessage.draw();
            }
            removeBtn.draw();
            // The upgrade button is hidden entirely for towers that cannot be upgraded, though the
            // range circle and remove button still show.
            if (target.isUpgradable()) {
                upgradeBtn.draw();
            }
        }
    }
    public void onChangeGold() {
        if (target != null) {
            if (level.isHaveGold(target.getUpgradeGold())) {
                upgradeBtn.enableActive();
            } else {
                upgradeBtn.disableActive();
            }
        }
    }
    /// <summary>
    /// Buttons and the radius are processed every frame even with no target; only the pulse and the
    /// confirmation polling need one.
    /// </summary>
    public void process() {
        removeBtn.process();
        upgradeBtn.process();
        radius.process();
        if (target != null) {
            UnityEngine.Color color = target.getColor();
            // Linear fade from white (ratio 1) to AURA_COLOR (ratio 0). With red 0.47 and half the
            // time left, red becomes 0.47 + 0.53 * 0.5 = 0.735.
            if (auraToMax) {
                auraTimeLeft -= Timer.delta;
                if (auraTimeLeft <= 0f) {
                    auraToMax = false;
                    color = AURA_COLOR;
                    auraTimeLeft = AURA_PULSE_TIME;
                } else {
                    color.r = AURA_COLOR.r + (1f - AURA_COLOR.r) * (auraTimeLeft / AURA_PULSE_TIME);
                    color.g = AURA_COLOR.g + (1f - AURA_COLOR.g) * (auraTimeLeft / AURA_PULSE_TIME);
                    color.b = AURA_COLOR.b + (1f - AURA_COLOR.b) * (auraTimeLeft / AURA_PULSE_TIME);
                }
            } else {
                // Mirror of the branch above: the ratio is inverted so the color fades from
                // AURA_COLOR back to white.
                auraTimeLeft -= Timer.delta;
                if (auraTimeLeft <= 0f) {
                    auraToMax = true;
                    color = UnityEngine.Color.white;
                    auraTimeLeft = AURA_PULSE_TIME;
                } else {
                    color.r = AURA_COLOR.r + (1f - AURA_COLOR.r) * (1f - auraTimeLeft / AURA_PULSE_TIME);
                    color.g = AURA_COLOR.g + (1f - AURA_COLOR.g) * (1f - auraTimeLeft / AURA_PULSE_TIME);
                    color.b = AURA_COLOR.b + (1f - AURA_COLOR.b) * (1f - auraTimeLeft / AURA_PULSE_TIME);
                }
            }
            target.setColor(color);
            // A negative index means the dialog is still unanswered; 0 confirms the sale, and any
            // other answer cancels.
            if (sellMessage != null) {
                int index = sellMessage.getIndex();
                if (index >= 0) {
                    sellMessage.release();
                    sellMessage = null;
                    if (index == 0) {
                        Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
                        target.sell();
                        // target is cleared before resetTarget so the sold tower's shader and
                        // color are not restored.
                        target = null;
                        resetTarget();
                        level.getGame().getTutors().sell = true;
                    } else {
                        // Cancelling re-registers the same tower, which re-enables the buttons
                        // that onAction disabled when the dialog opened.
                        CTower tower = target;
                        resetTarget();
                        regTarget(tower);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Restores the tower's default shader, and its configured color only when that is not white; a
    /// white configured color leaves the last pulse color in place.
    /// </summary>
    public void resetTarget() {
        removeBtn.disableTouch();
        upgradeBtn.disableTouch();
        radius.setAlpha(0f);
        if (sellMessage != null) {
            sellMessage.release();
            sellMessage = null;
        }
        if (target != null) {
            target.useDefaultShader();
            if (target.getData<CTowerData>().color != UnityEngine.Color.white) {
                target.setColor(target.getData<CTowerData>().color);
            }
        }
        target = null;
        level.completeTutorial(typeof(CUpgradeTutorial), false);
    }
    /// <summary>
    /// Tests every tower party's screen rectangle against the touch manager's current position,
    /// allowing the platform finger size, and keeps the tower whose center is closest. Every
    /// TOWER-party entry is cast to CTower, so that party must hold only towers.
    /// </summary>
    public void onTouchBeginEmpty(UnityEngine.Vector2 posite) {
        CTower nearest = null;
        float minDistance = 0f;
        System.Collections.Generic.LinkedListNode<IParty> node = level.getPartys(E_PARTY.TOWER).First;
        while (node != null) {
            UnityEngine.Vector2 screenPosite = MainCamera.toScreenCoords(level.getFrontGraphics(), node.Value.getPosite2());
            CRect rect = new CRect(screenPosite.x + node.Value.getMinX(), screenPosite.y + node.Value.getMinY(), node.Value.getSizeX(), node.Value.getSizeY());
            float distance = (screenPosite + new UnityEngine.Vector2(node.Value.getCenterX(), node.Value.getCenterY()) - Fwk.getTouch().getPosite2()).magnitude;
            if (!node.Value.isReleased() && rect.isCrossed(Fwk.getTouch().getPosite2(), Platform.getFingerSize()) && (nearest == null || minDistance > distance) && !((CTower)node.Value).isBlocked()) {
                minDistance = distance;
                nearest = (CTower)node.Value;
            }
            node = node.Next;
        }
        if (nearest != null) {
            // Tapping the already selected tower changes nothing; tapping away from all towers
            // clears the selection.
            if (nearest != target) {
                resetTarget();
                regTarget(nearest);
                CUpgradeTutorial tutorial;
                if ((tutorial = (CUpgradeTutorial)level.findTutorial(typeof(CUpgradeTutorial))) != null) {
                    tutorial.reinit();
                }
                level.getGame().getTutors().select = true;
            }
        } else {
            resetTarget();
            level.completeTutorial(typeof(CUpgradeTutorial), false);
        }
    }
    public void onTouchEndEmpty(UnityEngine.Vector2 posite) {
    }
    public void onAction(int actId) {
        if (actId == ACTION_REMOVE) {
            // Once the sell tutorial flag is set, selling happens at once without asking;
            // otherwise a confirmation opens only if none is already open.
            if (level.getGame().getTutors().sell) {
                Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
                target.sell();
                target = null;
                resetTarget();
            } else if (sellMessage == null) {
                sellMessage = new CMessage(level.getScene(), level.getScene().getMgr().getText("sell_question"), true, false);
                sellMessage.setPositeZ(DB.LAYER_MESSAGES);
                sellMessage.setPosite2(Render.getHalfWidth() - sellMessage.getCenterX(), Render.getHalfHeight() - sellMessage.getCenterY());
                sellMessage.setCamera(level.getScene().getGuiCamera());
                sellMessage.disableBack();
            }
            // Both buttons are disabled while a sale is pending or done; process re-enables them
            // via regTarget if the player cancels.
            removeBtn.disableTouch();
            upgradeBtn.disableTouch();
            level.completeTutorial(typeof(CUpgradeTutorial), false);
        } else if (actId == ACTION_UPGRADE) {
            Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
            removeBtn.disableTouch();
            upgradeBtn.disableTouch();
            // The cost is captured before upgrade() runs, so the gold charged is the price that
            // was shown.
            int gold = target.getUpgradeGold();
            CTower tower = target;
            resetTarget();
            tower.upgrade();
            level.changeGold(-gold);
            level.completeTutorial(typeof(CUpgradeTutorial), true);
            level.getGame().getTutors().upgrade = true;
        } else if (actId == ACTION_CANT_UPGRADE) {
            level.showLowGold();
        }
    }
    /// <summary>
    /// Button touches also wait for the sell dialog, but empty-space taps (isEmptyTouchEnabled) do
    /// not, so the selection can still change while it is open.
    /// </summary>
    public bool isTouchEnabled() {
        return level.isTouchEnabled() && !level.isPaused() && sellMessage == null;
    }
    public bool isEmptyTouchEnabled() {
        return level.isTouchEnabled() && !level.isPaused();
    }
    public IButton getUpgradeButton() {
        return upgradeBtn;
    }
    /// <summary>
    /// Pushes a button back inside the screen width and between the top and the GUI panel's lower
    /// line. For example, if x plus minX is -10, x becomes -minX so the left edge sits at 0.
    /// </summary>
    private void checkButton(IObject3D btn) {
        if (btn.getPositeX() + btn.getMinX() < 0f) {
            btn.setPositeX(-btn.getMinX());
        } else if (btn.getPositeX() + btn.getMaxX() >= Render.getWidth()) {
            btn.setPositeX(Render.getWidth() - btn.getMaxX());
        }
        if (btn.getPositeY() + btn.getMinY() < 0f) {
            btn.setPositeY(-btn.getMinY());
        } else if (btn.getPositeY() + btn.getMaxY() >= level.getGui().getPanelDownLine()) {
            btn.setPositeY(level.getGui().getPanelDownLine() - btn.getMaxY());
        }
    }
}
