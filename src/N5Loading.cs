/*
 * Shows loading progress by filling an image, and starts the scene load through N5SceneManager in
 * Start. It registers for EVENT_LOADING_PROGRESS in Awake and unregisters in OnDestroy. The
 * handler of the same name copies each broadcast value, from 0 to 1, into the image's fill amount.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class N5Loading : MonoBehaviour 
{
    public Image imageLoading;

    void Awake()
    {
        LsEventListener.AddListener("EVENT_LOADING_PROGRESS", this);
    }


    void OnDestroy()
    {
        LsEventListener.RemoveListener(this);
    }


	void Start () 
    {
        N5SceneManager.Static.Load();
    }

    IEnumerator CoroutineLoading()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("S2_Play");
        async.allowSceneActivation = false;
        LsEventListener.Broadcast("EVENT_LOADING_PROGRESS", async.progress);
        yield return true;

        // Progress here is timed rather than measured: it rises with elapsed real time over 12.5
        // to 13.5 seconds while the scene stays unactivated.
        float loadingTime = Random.Range(12.5f, 13.5f);
        float startTime = Time.realtimeSinceStartup;

        while(true)
        {
            float deltaTime = Time.realtimeSinceStartup - startTime;
            if (deltaTime > loadingTime)
            {
                break;
            }
            LsEventListener.Broadcast("EVENT_LOADING_PROGRESS", deltaTime/ loadingTime);
            yield return null;
        }

        LsEventListener.Broadcast("EVENT_LOADING_PROGRESS", 1.0f);

        yield return null;
        async.allowSceneActivation = true;
        yield break;
    }

    void EVENT_LOADING_PROGRESS(float inProgress)
    {
        imageLoading.fillAmount = inProgress;
    }
}
