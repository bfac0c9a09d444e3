/*
 * Plays a one-shot shrink-and-twist effect on a tile's "View" child, then destroys itself.
 * AnimatePrepair instantiates the prefab and sets Duration before Start runs, so the tween uses
 * that value. Over Duration both images and the boundary scale from 1 to 0.1, while the two images
 * rotate 90 degrees in opposite directions.
 */
using UnityEngine;

public class PrepairAnimation : MonoBehaviour
{
    public float Duration;
    public Color ColorFrom;
    public Color ColorTo;
    public SpriteRenderer image1;
    public SpriteRenderer image2;
    public SpriteRenderer boundary;
    // Start is called before the first frame update
    void Start()
    {
        // Starting angles are captured so that each turn is relative to the prefab's pose: -90 for
        // image1 and +90 for image2.
        float Image1RotateFrom = image1.transform.localRotation.eulerAngles.z;
        float Image1RotateTo = Image1RotateFrom - 90;
        float Image2RotateFrom = image2.transform.localRotation.eulerAngles.z;
        float Image2RotateTo = Image2RotateFrom + 90;

        TweenAction.addTweenAction(gameObject, (float value) => {
            float scale = Mathf.Lerp(1, .1f, value);
            image1.transform.localScale = new Vector3(scale, scale, scale);
            image1.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(Image1RotateFrom, Image1RotateTo, value) );
            
            image2.transform.localScale = new Vector3(scale, scale, scale);
            image2.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(Image2RotateFrom, Image2RotateTo, value) );

            boundary.transform.localScale = new Vector3(scale, scale, scale);
        }, new Vector2(0, 1), Duration).onFinish += () => {
            Destroy(gameObject);
        };
    }

    public static PrepairAnimation AnimatePrepair(TileController Tile, float Duration){
        PrepairAnimation prepairAnimation = Instantiate(Resources.Load<PrepairAnimation>("Tile Prepair Animation"), Tile.transform.Find("View"), false);
        prepairAnimation.Duration = Duration;
        // Resets the local transform so the effect sits centred on View, whatever transform the
        // prefab was saved with.
        prepairAnimation.transform.localScale = new Vector3 (1,1,1);
        prepairAnimation.transform.localPosition = new Vector3(0,0,0);
        
        prepairAnimation.transform.localRotation = Quaternion.Euler(0,0,0);
        return prepairAnimation;
    }
    
}
