/*
 * Fades CenterGlow's alpha from 1 to 0 over 0.2 seconds on each Glow call; the previous
 * TweenAction is destroyed first, so a new call starts the fade over.
 */
using UnityEngine;

public class BPMSimulationCenterController : MonoBehaviour
{

    public SpriteRenderer CenterGlow;
    public TextMesh time;
    private TweenAction GlowAction;

    void Start()
    {
    }

    public void Glow()
    {
        Destroy(GlowAction);
        GlowAction = TweenAction.addTweenAction(gameObject, (value) =>
        {
            Color color = CenterGlow.color;
            color.a = Mathf.Lerp(1.0f, 0.0f, value);
            CenterGlow.color = color;
        }, new Vector2(0.0f, 1.0f), 0.2f, null);
    }
}
