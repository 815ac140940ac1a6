/*
 * Extends creep data with four directional jump animations and a start and end jump frame; it adds
 * no parsing, so update loads only the creep keys.
 */
using UnityEngine;

public class CJumpCreepData : CCreepData
{
    public int jumpAnimFront;           // item                    move_anim_front
    public int jumpAnimBack;            // item                    move_anim_back
    public int jumpAnimLeft;            // item                    move_anim_left
    public int jumpAnimRight;           // item                    move_anim_right

    public int startJumpFrame;
    public int endJumpFrame;

    public CJumpCreepData()
    {
    }
}
