/*
 * Shows one number for a NumberCountViewChild. SetValue tells other views to clear through
 * main.OnClearView, passing itself as the exception, then cancels any pending hide and shows the
 * value. Hide schedules hiding after a delay. The handler from Start makes every other subscribed
 * view stop its coroutines and hide at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class SubbeatUIViewController : NumberCountViewChild
{
    public Text Number;
    IEnumerator HideCoroutine;

    void Start(){
        main.OnClearView += (ignores) => {
            // The null check skips a destroyed component that is still subscribed to the event.
            if(this != null && !ignores.Contains(this)){
                StopAllCoroutines();
                Hide(0);
            }
        };
    }

    public void SetValue(int value){
        main.OnClearView(new MonoBehaviour[]{ this });
        // A pending hide must not hide the number shown now.
        if (HideCoroutine != null)
            StopCoroutine(HideCoroutine);
        HideCoroutine = null;
        Number.text = value.ToString();
        Number.gameObject.SetActive(true);
    }

    public void Hide(float duration){
        // Stops any earlier hide, so only the latest delay decides when the number disappears.
        this.StopAllCoroutines();
        HideCoroutine = FuncGO.delayCoroutine(() => {
            Number.gameObject.SetActive(false);
            HideCoroutine = null;
        }, duration);
        StartCoroutine(HideCoroutine);
    }
}
