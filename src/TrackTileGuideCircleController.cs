using UnityEngine;

/// <summary>
/// A ring around each tile marked isShowGuideStep: it appears when the tile is prepared and shrinks
/// onto the tile by the moment it should be stepped on.
/// </summary>
public class TrackTileGuideCircleController : TrackPlayChild
{
    public Transform Circle;
    const float StartScale = 3f;

    TweenAction CircleAction;

    public void Init()
    {
        Circle.gameObject.SetActive(false);
        foreach (TileController tile in main.Track.Tiles)
        {
            if (!tile.isShowGuideStep)
                continue;
            tile.Event.OnPrepair.AddListener(() => Show(tile));
            tile.Event.OnFootPrint.AddListener(Hide);
        }
    }

    void Show(TileController Tile)
    {
        // Same time left as TileController.TilePrepair: the angle still to turn over the speed of
        // the tile being circled.
        TileController prevTile = Tile.getTile(-1);
        float duration = Mathf.Abs(main.FireAndIce.RotateAngle / (prevTile == null ? Tile.TorqueSpeed : prevTile.TorqueSpeed));

        Destroy(CircleAction);
        Circle.position = Tile.transform.position;
        Circle.gameObject.SetActive(true);
        CircleAction = TweenAction.addTweenAction(gameObject, (float value) =>
        {
            Circle.localScale = new Vector3(value, value, value);
        }, new Vector2(StartScale, 1), duration);
        CircleAction.action(0);
    }

    void Hide()
    {
        Destroy(CircleAction);
        Circle.gameObject.SetActive(false);
    }
}
