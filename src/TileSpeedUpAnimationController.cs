/*
 * Manages the speed-up arrow on a tile. UpdateSpeedUpAnimation maps the tile's SpriteType to up,
 * down or none. It then creates the "Speed Up" prefab under View, or destroys an existing arrow,
 * and turns the arrow's axis to 0 or 180 degrees. Start sets the Animator's Speed to the track
 * ratio times the tile's SpeedScale, and Animate fires "Up" only once.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class TileSpeedUpAnimationController : MonoBehaviour
{
    public Animator Anim;
    public Transform AxisTransform;
    // Start is called before the first frame update
    void Start()
    {
        TileController tile = GetComponentInParent<TileController>();
        Anim.SetFloat("Speed", tile.Track.SpeedScaleRatio * tile.SpeedScale);
    }
    bool Animated;
    public void Animate(){
        if(Animated) return;
        Animated = true;
        Anim.SetTrigger("Up");
    }
    
    public void FullyHide(){
        gameObject.SetActive(false);
    }

    public static void UpdateSpeedUpAnimation(TileController tile){
        // Normal here means no arrow, while ArrowUp and ArrowDown stand for the two directions.
        TileController.TileType Type = TileController.TileType.Normal;
        if(tile.SpriteType == TileController.TileType.JumpDown || tile.SpriteType == TileController.TileType.ArrowDown || tile.SpriteType == TileController.TileType.NormalDown)
            Type = TileController.TileType.ArrowDown;
        else if(tile.SpriteType == TileController.TileType.ArrowUp || tile.SpriteType == TileController.TileType.JumpUp || tile.SpriteType == TileController.TileType.NormalUp)
            Type = TileController.TileType.ArrowUp;
        // Passing true finds an arrow deactivated by FullyHide, so it is reused rather than
        // duplicated.
        TileSpeedUpAnimationController arrow = tile.GetComponentInChildren<TileSpeedUpAnimationController>(true);
        if(Type == TileController.TileType.Normal){
            if(arrow != null)
                DestroyImmediate(arrow.gameObject);
        }else{
            if(arrow == null)
                arrow = Instantiate(Resources.Load<TileSpeedUpAnimationController>("Speed Up"), tile.transform.Find("View"), false);
            arrow.AxisTransform.localRotation = Quaternion.Euler(0, 0, Type == TileController.TileType.ArrowUp ? 0 : 180);
        }
    }
}
