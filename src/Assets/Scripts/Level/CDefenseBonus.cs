/*
 * Bonus that gives armor to the level's cup. It searches the singleton parties for an object whose
 * exact type is CCup, so subclasses would not match.
 */
using UnityEngine;

public class CDefenseBonus : CBonus
{
    public CDefenseBonus(CLevel _level, string _dataName)
        : base(_level, _dataName) {

    }

    public override bool activate(CBonusButton button) {
        for (System.Collections.Generic.LinkedListNode<IParty> node = getLevel().getPartys(E_PARTY.SINGLETON).First; node != null; node = node.Next) {
            if (node.Value.GetType() == typeof(CCup)) {
                ((CCup)node.Value).addArmor(getData<CDefenseBonusData>().armor);
                // Only the first cup found gets armor. If there is no cup the activation fails.
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Accepts any touch position and always reports success.
    /// </summary>
    public bool setLocate(Vector2 touchPosite) {
        return true;
    }
}
