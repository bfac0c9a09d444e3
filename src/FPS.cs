using UnityEngine.UI;

public class FPS : UnityEngine.MonoBehaviour
{
    public int count;
    public Text text;

    public float updateInterval = 0.25f;
    public float deltaTime;

    float accum = 0; // FPS accumulated over the interval
    int frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval


    [UnityEngine.SerializeField]
    private Text txtFPS;

    void Start()
    {
        if (txtFPS == null)
        {
            txtFPS = this.GetComponent<Text>();
        }

        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= UnityEngine.Time.deltaTime;
        // Each frame adds its own rate scaled by timeScale: a 0.02 s frame at timeScale 1 adds 50.
        accum += UnityEngine.Time.timeScale / UnityEngine.Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            txtFPS.text = string.Format("{0:F2} FPS", fps);
            // Below 10 FPS the text is red, from 10 to under 30 black, from 30 up green.
            if (fps < 10)
                txtFPS.color = UnityEngine.Color.red;
            else if (fps < 30)
                txtFPS.color = UnityEngine.Color.black;
            else
                txtFPS.color = UnityEngine.Color.green;

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
