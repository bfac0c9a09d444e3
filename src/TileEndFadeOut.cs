/*
 * Fades the tile's "View/Image" sprite by writing each tween value into its alpha, then
 * deactivates the tile's GameObject in the tween's finish callback.
 */
using DG.Tweening;
using UnityEngine;

public class TileEndFadeOut
{
    public static void AnimateFadeOut(TileController Tile)
    {
        float TimeFade = .5f;
        SpriteRenderer image = Tile.transform.Find("View/Image").GetComponent<SpriteRenderer>();

        // Only alpha is replaced, so the sprite's existing RGB tint is kept while it fades.
        TweenAction.addTweenAction(Tile.gameObject, value =>
        {
            Color c = image.color;
            c.a = value;
            image.color = c;
        }, new Vector2(1, 0), TimeFade , null).onFinish += () =>
        {
            Tile.gameObject.SetActive(false);
        };
    }

}
