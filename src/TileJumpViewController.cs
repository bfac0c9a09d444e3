using UnityEngine;

/// <summary>
/// The gap before a jump tile: a line from the end of the previous tile to this one, and a fill
/// that runs along it while the jump is prepared and is full when the tile is stepped on.
/// </summary>
public class TileJumpViewController : MonoBehaviour
{
    public static int CurrentCode = 1;
    public int RefreshCode;
    public SpriteRenderer Line;
    public SpriteRenderer Fill;

    float Length;
    TweenAction FillAction;

    /// <summary>
    /// The tile sits Jump tile lengths past where the previous one ends, along its own x axis.
    /// </summary>
    public void UpdateView()
    {
        TileController tile = GetComponentInParent<TileController>();
        Length = tile.Jump * tile.Track.TileSize;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        Line.transform.localPosition = new Vector3(-Length / 2, 0, 0);
        Line.transform.localScale = new Vector3(Length, 1, 1);
        SetFill(0);
    }

    public void Init()
    {
        Destroy(FillAction);
        SetFill(0);
    }

    /// <summary>
    /// durations[0] is the time left until the tile is reached.
    /// </summary>
    public void Prepaire(float[] durations)
    {
        Destroy(FillAction);
        FillAction = TweenAction.addTweenAction(gameObject, SetFill, new Vector2(0, 1), durations[0]);
    }

    public void JumpFinish()
    {
        Destroy(FillAction);
        SetFill(1);
    }

    void SetFill(float value)
    {
        Fill.transform.localPosition = new Vector3(-Length + Length * value / 2, 0, 0);
        Fill.transform.localScale = new Vector3(Length * value, 1, 1);
    }
}
