using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gameplay background spectrum: its bars leap on each clapped beat and sink back, tinted by the
/// spectrum colour sweeps.
/// </summary>
public class SpectrumLiveController : MonoBehaviour
{
    [System.Serializable]
    public class SpectrumView
    {
        public Image[] Bars = new Image[0];
        const float FallSpeed = 2f;
        [System.NonSerialized]
        float[] Values = new float[0];

        /// <summary>
        /// Each bar leaps to a random height between 0.3 and 1 unless it is already higher.
        /// </summary>
        public void SetSpectrumViaBeat()
        {
            if (Values.Length != Bars.Length)
                Values = new float[Bars.Length];
            for (int i = 0; i < Values.Length; i++)
                Values[i] = Mathf.Max(Values[i], Random.Range(0.3f, 1f));
        }

        public void Fall(float deltaTime)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                Values[i] = Mathf.Max(0, Values[i] - FallSpeed * deltaTime);
                Bars[i].transform.localScale = new Vector3(1, Values[i], 1);
            }
        }
    }

    public SpectrumView View = new SpectrumView();
    public Image Background;

    void Update()
    {
        View.Fall(Time.deltaTime);
    }

    public void SetColor(Color color)
    {
        foreach (Image bar in View.Bars)
            bar.color = color;
    }

    public void SetBackgroundColor(Color color)
    {
        Background.color = color;
    }
}
