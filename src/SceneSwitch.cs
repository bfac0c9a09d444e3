/*
 * Wraps scene changes. Simple scenes load synchronously, and Shop opens additively or switches
 * tabs if it is already open. SelectAlbum, SelectSong and Gameplay load asynchronously with
 * activation held back. They hand the AsyncOperation to onDone so the caller decides when to
 * switch, by setting allowSceneActivation to true. The album and song screens also wait at least
 * MinimumDelay before onDone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Ads = FuncAdsVideo;
using Network = FuncNetwork;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public static class SceneSwitch
{
    public static void StartScene()
    {
        SceneManager.LoadScene("Start Scene");
    }

    public static UnityAction callback;
    
    public static void SelectAlbum(Action<float> onLoading, Action<AsyncOperation> onDone, float MinimumDelay)
    {
            LoadSceneAsync("Select Album", (progress) =>
            {
                onLoading(progress);
            }, (async) =>
            {
                onDone(async);
            }, MinimumDelay);
    }

    public static void SelectSong(Action<float> onLoading, Action<AsyncOperation> onDone, float MinimumDelay)
    {
        LoadSceneAsync("Select Song", (progress) =>
        {
            onLoading(progress);
        }, (async) =>
        {
            onDone(async);
        }, MinimumDelay);
    }

    public static void Gameplay(Action<float> onLoading, Action<AsyncOperation> onDone, bool Trial = false)
    {
        // The trial flag is set before loading starts so the gameplay scene sees it when it
        // activates.
        GameplayController.playingInfo.Trial = Trial;

        // A temporary GameObject hosts the loading coroutine and is destroyed just before onDone.
        BlankBehaviour LoadingBehaviour = new GameObject("Gameplay Scene Loading...").AddComponent<BlankBehaviour>();
        LoadingBehaviour.StartCoroutine(LoadSceneAsync("Gameplay", (async) =>
        {
            onLoading(Mathf.Lerp(0, 1, async.progress));
        }, (async) =>
        {
            UnityEngine.Object.Destroy(LoadingBehaviour.gameObject);
            onDone(async);
        }));
    }
    
    public static void Tutorial()
    {
        SceneManager.LoadScene("Tutorial");
    }

    /// <summary>
    /// If the shop is already open only its tab changes; otherwise the tab is stashed in a static
    /// field and the scene is added on top of the current one.
    /// </summary>
    public static void Shop(int tabID)
    {
        if (ShopController.i != null)
        {
            ShopController.i.anim.TabsController.SetActiveTab(tabID);
        }
        else
        {
            ShopController.tab = tabID;
            SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
        }
    }

    public static void Setting()
    {
        SceneManager.LoadScene("Setting");
    }

    public static void Calibrate()
    {
        SceneManager.LoadScene("Calibrate");
    }

    public static void CalibrateTool()
    {
        SceneManager.LoadScene("Calibrate Tool");
    }

    /// <summary>
    /// Two coroutines race: a delay timer and the scene load. Whichever finishes second calls
    /// onDone. Example with a one-second delay: if the scene is ready at 0.4 s the operation is
    /// stored and the timer delivers it at 1 s; if the scene is ready at 1.5 s the timer only sets
    /// FinishDelay and the load callback delivers it.
    /// </summary>
    static void LoadSceneAsync(string sceneName, Action<float> onLoading, Action<AsyncOperation> onDone, float MinimumDelay)
    {
        BlankBehaviour LoadingBehaviour = new GameObject(sceneName + " Scene Loading...").AddComponent<BlankBehaviour>();

        AsyncOperation loadingOperation = null;

        bool FinishDelay = false;
        LoadingBehaviour.StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
        {
            if (loadingOperation != null)
            {
                UnityEngine.Object.Destroy(LoadingBehaviour.gameObject);
                onDone(loadingOperation);
            }
            FinishDelay = true;
        }, MinimumDelay));

        LoadingBehaviour.StartCoroutine(LoadSceneAsync(sceneName, (async) =>
        {
            // Progress is forwarded only while below 0.9, so onLoading never reports completion;
            // callers must treat onDone as the end.
            onLoading(Mathf.Lerp(0, 1, async.progress));
        }, (async) =>
        {
            if (FinishDelay)
            {
                UnityEngine.Object.Destroy(LoadingBehaviour.gameObject);
                onDone(async);
            }
            else
            {
                loadingOperation = async;
            }
        }));
    }

    static System.Collections.IEnumerator LoadSceneAsync(string sceneName, Action<AsyncOperation> onLoading, Action<AsyncOperation> onDone)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        // With activation disabled Unity stops the load at progress 0.9, which is why the loop
        // waits for 0.9 rather than isDone.
        async.allowSceneActivation = false;
        async.completed += delegate (AsyncOperation operation)
        {
        };

        while (async.progress < 0.9f)
        {
            onLoading(async);
            yield return null;
        }

        onDone(async);
    }
}
