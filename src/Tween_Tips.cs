using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween_Tips")]
public class Tween_Tips : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Straight-line blend in local space, as TipsManager hands over local positions.
        transform.localPosition = from * (1f - factor) + to * factor;
    }
}
