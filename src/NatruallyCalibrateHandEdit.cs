/*
 * Drives plus and minus buttons that change the shared CalibratePref.Calibrate value in steps of
 * 0.005 and show it in a Text. A press steps once at once. If the button is still held 0.2 seconds
 * later, a helper component keeps stepping. Releasing stops both and restarts the demo track
 * through NaturallyCalibrateController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NatruallyCalibrateHandEdit : MonoBehaviour {

    public UnityEvent OnCalibrateChange = new UnityEvent();

    public Text text;
    /// <summary>
    /// Runs the repeating step; destroying it ends that coroutine without touching coroutines on
    /// this object.
    /// </summary>
    private BlankBehaviour CalibrateAction;

    private void OnEnable()
    {
        // The value lives in CalibratePref, so the text is refreshed each time the panel is shown.
        UpdateUI();
    }

    public void AddCalibrate(float add)
    {
        CalibratePref.Calibrate += add;
        UpdateUI();
    }

    public void AddDown()
    {
        // Removes any helper left from an earlier hold before a new one can be made.
        Destroy(CalibrateAction);
        AddCalibrate(0.005f);
        // The repeat begins only if AddUp has not cancelled this 0.2-second delay first.
        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            CalibrateAction = gameObject.AddComponent<BlankBehaviour>();
            CalibrateAction.StartCoroutine(FuncGO.repeatCoroutine(() =>
            {
                AddCalibrate(0.005f);
            }, 0, 0.05f));
        }, 0.2f));
    }

    public void AddUp()
    {
        // Cancels a pending delay; the running repeat is on the helper, so it ends by destroying
        // that.
        StopAllCoroutines();
        Destroy(CalibrateAction);
        NaturallyCalibrateController.i.Play();
    }

    public void MinusDown()
    {
        Destroy(CalibrateAction);
        AddCalibrate(-0.005f);
        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            CalibrateAction = gameObject.AddComponent<BlankBehaviour>();
            CalibrateAction.StartCoroutine(FuncGO.repeatCoroutine(() =>
            {
                AddCalibrate(-0.005f);
            }, 0, 0.05f));
        }, 0.2f));
    }

    public void MinusUp()
    {
        StopAllCoroutines();
        Destroy(CalibrateAction);
        NaturallyCalibrateController.i.Play();
    }

    public void OpenTool()
    {
        SceneSwitch.CalibrateTool();
    }

    private void UpdateUI()
    {
        text.text = CalibratePref.Calibrate.ToString();
    }
}
