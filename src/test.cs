using UnityEngine;
using DG.Tweening;

/// <summary>
/// Space restarts the tween with id "shake_cam", using the duration from du.
/// </summary>
public class test : MonoBehaviour
{

    private DOTweenAnimation shakeCamEffect;
    void Start()
    {
        shakeCamEffect = GetComponent<DOTweenAnimation>();
    }

    void Update()
    {
        if (Input.GetKeyDown("space"))
        {
            shakeCamEffect.duration = du;
            // The tween is built with the duration it had; it is rebuilt so the new one is used.
            shakeCamEffect.RecreateTween();
            shakeCamEffect.DORestartById("shake_cam");
        }
    }

    public float du = 0.35f;
    public int vib = 35;
}
