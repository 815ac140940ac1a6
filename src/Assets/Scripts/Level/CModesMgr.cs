/// <summary>
/// Keeps the timers of the bonus modes for a level. Each make* call switches a mode on for an
/// active time and starts a separate reload countdown, and process() must run every frame to count
/// both down by Timer.delta. Other code reads the active flags and the damage multiplier through
/// the getters. isBonusReloaded and getBonusPercent map a bonus class to its countdown, and the
/// *MaxTime fields keep the starting reload so progress can be given as a fraction. The radius mode
/// has only a reload countdown, and the defense mode is just a count set from outside.
/// </summary>
public class CModesMgr {
    private bool radiusEnabled;
    private float radiusReloadTime;
    private float radiusMaxTime;
    private bool richEnabled;
    private float richTime;
    private float richReloadTime;
    private float richMaxTime;
    private bool damageEnabled;
    private float damageTime;
    private float damageReloadTime;
    private float damageMaxTime;
    private float damageMultiply;
    private bool freezeEnabled;
    private float freezeTime;
    private float freezeMaxTime;
    private float freezeReloadTime;
    private bool fakeEnabled;
    private float fakeMaxTime;
    private float fakeTime;
    private float fakeReloadTime;
    private int defensesCount;
//---------------------------------------------------------------
    public CModesMgr() {}
//---------------------------------------------------------------
    public void process() {
        // Reload countdowns clamp at 0. This lets the > 0 test in isBonusReloaded and the fraction
        // in getBonusPercent settle exactly at finished.
        if(radiusReloadTime > 0) {
            radiusReloadTime -= Timer.delta;
            if(radiusReloadTime < 0) {
                radiusReloadTime = 0;
            }
        }

        // A mode ends on the frame its remaining time reaches 0 or below, and the time is reset to
        // 0 rather than left negative. Active time and reload run independently, so a mode can end
        // before or after its reload is done.
        if(richEnabled) {
            richTime -= Timer.delta;
            if(richTime <= 0) {
                richEnabled = false;
                richTime = 0;
            }
        }
        if(richReloadTime > 0) {
            richReloadTime -= Timer.delta;
            if(richReloadTime < 0) {
                richReloadTime = 0;
            }
        }

        if(damageEnabled) {
            damageTime -= Timer.delta;
            if(damageTime <= 0) {
                damageEnabled = false;
                damageTime = 0;
            }
        }
        if(damageReloadTime > 0) {
            damageReloadTime -= Timer.delta;
            if(damageReloadTime < 0) {
                damageReloadTime = 0;
            }
        }

        if(freezeEnabled) {
            freezeTime -= Timer.delta;
            if(freezeTime <= 0) {
                freezeEnabled = false;
                freezeTime = 0;
            }
        }
        if(freezeReloadTime > 0) {
            freezeReloadTime -= Timer.delta;
            if(freezeReloadTime < 0) {
                freezeReloadTime = 0;
            }
        }

        if(fakeEnabled) {
            fakeTime -= Timer.delta;
            if(fakeTime <= 0) {
                fakeEnabled = false;
                fakeTime = 0;
            }
        }
        if(fakeReloadTime > 0) {
            fakeReloadTime -= Timer.delta;
            if(fakeReloadTime < 0) {
                fakeReloadTime = 0;
            }
        }
    }
//---------------------------------------------------------------
    public bool isRichEnabled() {
        return richEnabled;
    }
//---------------------------------------------------------------
    public bool isFreezeEnabled() {
        return freezeEnabled;
    }
//---------------------------------------------------------------
    public bool isDamageEnabled() {
        return damageEnabled;
    }
//---------------------------------------------------------------
    public float getDamageMultiply() {
        return damageMultiply;
    }
//---------------------------------------------------------------
    public void makeRadius(float reloadTime) {
        // Radius has no active state, only the cooldown. Setting max equal to the reload makes
        // getBonusPercent start at 0.
        radiusReloadTime = reloadTime;
        radiusMaxTime = reloadTime;
    }
//---------------------------------------------------------------
    public void makeRich(float reloadTime, float time) {
        // A second call while the mode is active restarts both timers with the new values rather
        // than adding to them.
        richEnabled = true;
        richTime = time;
        richReloadTime = reloadTime;
        richMaxTime = reloadTime;
    }
//---------------------------------------------------------------
    public void makeDamage(float reloadTime, float time, float multiply) {
        damageEnabled = true;
        damageTime = time;
        damageReloadTime = reloadTime;
        damageMaxTime = reloadTime;
        // The multiplier is not cleared when the mode ends, so only isDamageEnabled tells whether
        // it is still in force.
        damageMultiply = multiply;
    }
//---------------------------------------------------------------
    public void makeFreeze(float reloadTime, float time) {
        freezeTime = time;
        freezeEnabled = true;
        freezeReloadTime = reloadTime;
        freezeMaxTime = reloadTime;
    }
//---------------------------------------------------------------
    public void makeFake(float reloadTime, float time) {
        fakeEnabled = true;
        fakeTime = time;
        fakeReloadTime = reloadTime;
        fakeMaxTime = reloadTime;
    }
//---------------------------------------------------------------
    public void endFake() {
        // Ends fake mode at once and clears its reload so isBonusReloaded reports it free right
        // away. fakeTime is left as it was.
        fakeReloadTime = 0;
        fakeEnabled = false;
    }
//---------------------------------------------------------------
    public void makeDefense(int defense) {
        // Stored as given; nothing in this class decreases it.
        defensesCount = defense;
    }
//---------------------------------------------------------------
    public bool isBonusReloaded(System.Type bonuseType) {
        // Returns true while the bonus is still counting down its reload. For defense, it returns
        // true while any defense remains.
        if(bonuseType == typeof(CRadiusBonus)) {
            return radiusReloadTime > 0;
        } else if(bonuseType == typeof(CRichBonus)) {
            return richReloadTime > 0;
        } else if(bonuseType == typeof(CFreezeBonus)) {
            return freezeReloadTime > 0;
        } else if(bonuseType == typeof(CFakeBonus)) {
            return fakeReloadTime > 0;
        } else if(bonuseType == typeof(CDamageBonus)) {
            return damageReloadTime > 0;
        } else if(bonuseType == typeof(CDefenseBonus)) {
            return defensesCount > 0;
        }

        // Any other bonus type gets true, the same answer as a bonus still reloading.
        return true;
    }
//---------------------------------------------------------------
    public float getBonusPercent(System.Type bonuseType) {
        if(bonuseType == typeof(CRadiusBonus)) {
            // Fraction of the reload already done. Example: a 10 s reload with 4 s left gives 1 -
            // 4/10 = 0.6, and a finished reload gives 1.
            return 1.0f - radiusReloadTime / radiusMaxTime;
        } else if(bonuseType == typeof(CRichBonus)) {
            return 1.0f - richReloadTime / richMaxTime;
        } else if(bonuseType == typeof(CFreezeBonus)) {
            return 1.0f - freezeReloadTime / freezeMaxTime;
        } else if(bonuseType == typeof(CFakeBonus)) {
            return 1.0f - fakeReloadTime / fakeMaxTime;
        } else if(bonuseType == typeof(CDamageBonus)) {
            return 1.0f - damageReloadTime / damageMaxTime;
        } if(bonuseType == typeof(CDefenseBonus)) {
            // Uses 3 as the full count: 3 defenses give 0, 1 gives about 0.67 and none gives 1.
            return (3 - defensesCount) / 3.0f;
        }

        // Unknown bonus types report no progress.
        return 0;
    }
//---------------------------------------------------------------
    public bool isMultiBonus(System.Type bonuseType) {
        // Only CRadiusBonus is a multi bonus; every other type, including null, gives false.
        if(bonuseType == typeof(CRadiusBonus)) {
            return true;
        }

        return false;
    }
}
