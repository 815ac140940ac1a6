/*
 * Base class for level bonuses. It keeps the owning level and the config object that DB returns
 * for the data name. Subclasses override only the hooks they need. The defaults are: activation
 * fails, the bonus counts as ended at once, its location is the zero vector, and it cannot be
 * moved.
 */
using UnityEngine;

public class CBonus : CObject
{
    private CLevel level;

    private string dataName;
    private System.Object data;

    public CBonus(CLevel _level, string _dataName) {
        level = _level;
        data = DB.getData(_dataName);
        dataName = _dataName;
    }

    public virtual void draw() {
    }

    public virtual bool activate(CBonusButton button) {
        return false;
    }

    public virtual void deactivate() {
    }

    public virtual void process() {
    }

    public virtual bool isEnded() {
        return true;
    }

    public CLevel getLevel() {
        return level;
    }

    public T getData<T>() {
        // A plain cast with no check, so asking for a type that does not match the stored config
        // throws InvalidCastException.
        return (T)data;
    }

    public int getSpecs() {
        return getData<CBonusData>().specs;
    }

    public string getDataName()
    {
        return dataName;
    }

    public virtual Vector2 getLocate()
    {
        return Vector2.zero;
    }

    public virtual bool isMovable() {
        return false;
    }
}
