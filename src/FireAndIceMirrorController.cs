using System;
using UnityEngine;

/// <summary>
/// Mirrored pair shown while a presubbeat tile counts: one ball on CenterPosition, the other at
/// TorqueRadius toward RotatePosition, springing SpringAngle forward and back on each beat.
/// </summary>
public class FireAndIceMirrorController : MonoBehaviour
{
    public Transform Fire;
    public Transform Ice;
    public float SpringAngle = 30;

    [NonSerialized] public bool IceCenter;
    [NonSerialized] public float TorqueSpeed;
    [NonSerialized] public float TorqueRadius;
    [NonSerialized] public float SpringDuration;
    [NonSerialized] public Vector3 CenterPosition;
    [NonSerialized] public Vector3 RotatePosition;

    float Spring;
    TweenAction SpringAction;

    public void UpdateUI()
    {
        Transform center = IceCenter ? Ice : Fire;
        Transform rotate = IceCenter ? Fire : Ice;
        Vector3 back = RotatePosition - CenterPosition;
        float angle = Mathf.Atan2(back.y, back.x) * Mathf.Rad2Deg + Spring;
        center.position = CenterPosition;
        rotate.position = CenterPosition + Quaternion.Euler(0, 0, angle) * new Vector3(TorqueRadius, 0, 0);
    }

    public void ResetPosition()
    {
        if (SpringAction != null)
            Destroy(SpringAction);
        Spring = 0;
        UpdateUI();
    }

    /// <summary>
    /// Out in the turning direction at about the turning speed, then back, in 2 * SpringDuration.
    /// </summary>
    public void AnimateSpring()
    {
        SpringAction = TweenAction.addTweenAction(gameObject, (float value) =>
        {
            Spring = Mathf.Sign(TorqueSpeed) * SpringAngle * Mathf.Sin(value * Mathf.PI);
            UpdateUI();
        }, new Vector2(0, 1), SpringDuration * 2);
    }
}
