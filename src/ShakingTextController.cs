using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A song name that sways from side to side around its place while moving.
/// </summary>
public class ShakingTextController : MonoBehaviour
{
    public Text text;

    private const float Amplitude = 4f, Speed = 6f;
    private bool moving;
    private Vector3 origin;
    private float time;

    public void SetText(string value)
    {
        text.text = value;
    }

    public void StartMove()
    {
        if (!moving)
            origin = text.transform.localPosition;
        moving = true;
        time = 0;
    }

    /// <summary>
    /// Puts the text back where it stood before StartMove.
    /// </summary>
    public void StopMove()
    {
        if (moving)
            text.transform.localPosition = origin;
        moving = false;
    }

    void Update()
    {
        if (!moving)
            return;
        time += Time.deltaTime;
        text.transform.localPosition = origin + new Vector3(Mathf.Sin(time * Speed) * Amplitude, 0, 0);
    }
}
