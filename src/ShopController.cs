/*
 * Serves as the shop scene's entry point. Awake stores this instance in the static i, applies the
 * background sprite, destroys the scene's own camera, binds the canvases to Camera.main,
 * initialises the tabs and fires the one-shot OnAwaked hook. Two frames after Start the shop is
 * shown. BackButton hides the shop once and runs any pending SceneSwitch.callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    public static int tab = 0;
    public Image[] BackgroundsImage;
    public ShopAnimationController anim;
    public Camera SceneCamera;

    public static ShopController i;

    public static string LastScreen;
    public static System.Action OnAwaked = () => { };

    [System.NonSerialized]
    public bool ClosedScene = false;

    public Canvas[] canvases;

    private void Awake()
    {
        i = this;

        // Sprite
        Sprite bg = GetBackgroundImage();
        foreach (var image in BackgroundsImage)
        {
            image.sprite = null;
            image.sprite = bg;          
        }

        // Camera
        DestroyImmediate(SceneCamera.gameObject);
        // With no main camera, SceneSwitch.StartScene is called before the canvases read
        // Camera.main.
        if (Camera.main == null)
        {
            SceneSwitch.StartScene();
        }
        foreach (var canvas in canvases)
        {
            canvas.worldCamera = Camera.main;
        }

        
        Init();

        // The hook is reset after it runs, so a later load of the scene does not repeat it.
        OnAwaked();
        OnAwaked = () => { };
    }

    void Start()
    {
        StartCoroutine(FuncGO.JumpFrame(() =>
        {
            Show();
        }, 2));
    }

    public void Init()
    {
        anim.Init();
    }

    public void Show()
    {
        anim.Show();
    }

    public void Hide()
    {
        anim.Hide();
    }

    public void BackButton()
    {
        // Repeat presses return early, so Hide and the callback run only once.
        if (ClosedScene)
        {
            return;
        }
        ClosedScene = true;

        Hide();

        // The callback is cleared after it runs, so it fires for this close only.
        if (SceneSwitch.callback != null)
        {
            SceneSwitch.callback();
            SceneSwitch.callback = null;
        }
    }

    public void Setting()
    {
        SceneSwitch.Setting();
    }

    public static Sprite GetBackgroundImage()
    {
        return Resources.Load<Sprite>("Shop Background");
    }


}
