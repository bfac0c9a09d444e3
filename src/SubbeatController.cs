/*
 * Wraps an Animator: Start applies SpeedScale as its playback speed, Active fires the "Active"
 * trigger, and Destroy removes the whole GameObject.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class SubbeatController : MonoBehaviour
{
    public Animator anim;

    public float SpeedScale = 1f;

    void Start()
    {
        anim.speed = SpeedScale;
    }

    public void Active(){
        anim.SetTrigger("Active");
    }

    public void Destroy(){
        Destroy(gameObject);
    }
}
