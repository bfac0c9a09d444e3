using UnityEngine;

/// <summary>
/// The pop of a tile's view when it is stepped on; FootprintExplodeScale sets how far it swells.
/// </summary>
public static class FootPrintAnimation
{
    public static void AnimateFootPrint(TileController Tile)
    {
        float Duration = 0.25f;
        Transform view = Tile.transform.Find("View");
        float Explode = 1 + 0.25f * Tile.FootprintExplodeScale;

        TweenAction.addTweenAction(Tile.gameObject, (float value) =>
        {
            view.localScale = new Vector3(value, value, value);
        }, new Vector2(Explode, 1), Duration).action(0);
    }

    /// <summary>
    /// A perfect hit also turns the footprint sprite into its perfect version.
    /// </summary>
    public static void AnimateFootPrint(TileController Tile, bool isPerfect)
    {
        Tile.footprintArmorial = isPerfect ? TileController.FootprintArmorial.Perfect : TileController.FootprintArmorial.Normal;
        // Setting the state again reloads the sprite for the new armorial.
        Tile.TileState = Tile.TileState;
        AnimateFootPrint(Tile);
    }
}
