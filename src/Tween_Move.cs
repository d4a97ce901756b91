/*
 * Moves the object in world space by blending linearly from "from" to "to" using the tween factor.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween_Move")]
public class Tween_Move : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.position = from * (1f - factor) + to * factor;
    }
}
