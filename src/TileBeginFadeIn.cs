/*
 * Makes a tile appear in two stages. InitFadeInAnimation grows the tile from nothing to the
 * track's InitTileAlpha and InitTileScale over 0.3 s. FadeInAnimation then takes it from those
 * values to full alpha and scale 1 over 0.1 s. It first destroys the active TweenActions in the
 * tile's hierarchy so the earlier tween cannot overwrite it. Each tween's action is invoked with 0
 * straight away, so the starting state applies immediately.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Linq;

static public class TileBeginFadeIn
{

    public static void InitFadeInAnimation(TileController Tile){
        float Duration = 0.3f;
        // Passing true includes inactive renderers, so hidden parts also fade correctly when
        // shown.
        SpriteRenderer[] Images = Tile.GetComponentsInChildren<SpriteRenderer>(true);

        TweenAction.addTweenAction(Tile.gameObject, (float value) => {
            float TileImageAlpha = Mathf.Lerp(0, TrackPlayController.i.Track.InitTileAlpha, value);
            foreach(var image in Images){
                Color c = image.color;
                c.a = TileImageAlpha;
                image.color = c;
            }

            float TileScale = Mathf.Lerp(0, TrackPlayController.i.Track.InitTileScale, value);
            Tile.transform.localScale = new Vector3(TileScale, TileScale, TileScale);
        }, new Vector2(0, 1), Duration).action.Invoke(0);
    }

    public static void FadeInAnimation(TileController Tile){
        foreach(var action in Tile.GetComponentsInChildren<TweenAction>())
            Object.Destroy(action);

        float Duration = 0.1f;
        SpriteRenderer[] Images = Tile.GetComponentsInChildren<SpriteRenderer>(true);
        Material[] Materials = Images.Select(image => image.sharedMaterial).ToArray();

        TweenAction.addTweenAction(Tile.gameObject, (float value) => {
            float TileImageAlpha = Mathf.Lerp(TrackPlayController.i.Track.InitTileAlpha, 1f, value);
            foreach(var image in Images){
                Color c = image.color;
                c.a = TileImageAlpha;
                image.color = c;
            }
            foreach(var material in Materials){
                // _EffectAmount falls from 1 - InitTileAlpha to 0; for example, InitTileAlpha 0.4
                // runs it from 0.6 to 0. Setting sharedMaterial changes every renderer that uses
                // the same material.
                material.SetFloat("_EffectAmount", 1 - TileImageAlpha);
            }

            float TileScale = Mathf.Lerp(TrackPlayController.i.Track.InitTileScale, 1f, value);
            Tile.transform.localScale = new Vector3(TileScale, TileScale, TileScale);
        }, new Vector2(0, 1), Duration).action.Invoke(0);
    }
}
