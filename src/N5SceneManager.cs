/*
 * Drives scene transitions with a full-screen fade image and a timed loading sequence, and routes
 * the Escape key. It exposes itself through Static from Awake and reads the start stage from
 * N5Config. Load starts the loading coroutine, which broadcasts EVENT_LOADING_PROGRESS values from
 * 0 to 1, fades the screen out, waits for the fade to finish and then lets the play scene activate
 * while a fade-in begins. Other screens push close callbacks with RegisterClose; Escape calls the
 * newest one before falling back to pausing the game or quitting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class N5SceneManager : LsState<N5SceneManager.Scene>
{
	public static N5SceneManager Static;
    public enum Scene
    {
        S0_LOBBY,
        S1_LOAD,
        S2_PLAY,
        END,
    }

    public Image imageFade;
    /// <summary>
    /// True while either fade coroutine runs; the load sequence polls it to know when the screen is
    /// fully dark.
    /// </summary>
    bool onFading = false;
    public Scene sceneCurrent;
    public float timeFade = 0.5f;
    public int startStage = 1;
    Color colorFade;

    /// <summary>
    /// Stack of close callbacks for open panels; Escape invokes the last entry.
    /// </summary>
    List<System.Action> listCloseFunction = new List<System.Action>();

    void Awake()
    {
        Static = this;
		startStage = N5Config.Static.startStage;
    }

    // Use this for initialization
    IEnumerator Start()
    {
        RectTransform rectTransform = imageFade.gameObject.GetComponent<RectTransform>();
        // The fade image is stretched to the screen size in pixels, and its colour is kept as the
        // base tint for both fades.
        rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        colorFade = imageFade.color;


        yield return null;
        Fadein();
    }

  

    void OnDestroy()
    {
        Static = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // During play, Escape closes the newest panel or, with none open, shows the pause
            // panel. Elsewhere, with no panel open, it quits the application.
            if (N5GameMaster.Static && N5GameMaster.Static.GetState() == N5GameMaster.State.ON_GAME)
            {
                if (listCloseFunction.Count > 0)
                {
                    listCloseFunction[listCloseFunction.Count - 1].Invoke();
                }
                else if(N5GameMaster.Static)
                {
                    N5GameMaster.Static.pauseRoot.SetActive(true);
                }
            }
            else
            {
                if (listCloseFunction.Count > 0)
                {
                    listCloseFunction[listCloseFunction.Count - 1].Invoke();
                }
                else
                {
                    Debug.Log("Application Quitted..");
                    Application.Quit();
                }
            }
			
        }
    }



    public void Load()
    {
        StartCoroutine(CoroutineLoadScene());
    }

    public void RegisterClose(System.Action inAction)
    {
        // Duplicates are ignored. Delegates made from the same method on the same object compare
        // equal, so registering a panel's close method again adds nothing.
        if (!listCloseFunction.Contains(inAction))
        {
            listCloseFunction.Add(inAction);
        }
    }

    public void UnregisterClose(System.Action inAction)
    {
        if (listCloseFunction.Contains(inAction))
        {
            listCloseFunction.Remove(inAction);
        }
    }

    public void UnregisterCloseAll()
    {
        listCloseFunction.Clear();
    }

    public void Fadein()
    {
        StartCoroutine(CoroutineFadein());
    }


    public void Fadeout()
    {
        StartCoroutine(CoroutineFadeout());
    }

    IEnumerator CoroutineLoadScene()
    {
        // Activation is held back so the play scene can't replace the current one until the
        // fade-out has finished.
        AsyncOperation async = SceneManager.LoadSceneAsync("S2_Play");
        async.allowSceneActivation = false;
        LsEventListener.Broadcast("EVENT_LOADING_PROGRESS", async.progress);
        yield return true;

        // Progress is driven by elapsed real time over a random 1.5 to 2.5 seconds, not by the
        // load's own progress.
        float loadingTime = Random.Range(1.5f, 2.5f);
        float startTime = Time.realtimeSinceStartup;

        while (true)
        {
            float deltaTime = Time.realtimeSinceStartup - startTime;
            if (deltaTime > loadingTime)
            {
                break;
            }
            LsEventListener.Broadcast("EVENT_LOADING_PROGRESS", deltaTime / loadingTime);
            yield return null;
        }

        LsEventListener.Broadcast("EVENT_LOADING_PROGRESS", 1.0f);

        yield return null;

        Fadeout();

        // The fade-out ends with an extra 0.1-second hold at full alpha before onFading clears.
        while(onFading)
        {
            yield return null;
        }

        // The fade-in sets alpha to 1 before its first yield, so the screen stays covered while
        // the new scene activates.
        Fadein();
        async.allowSceneActivation = true;
        yield break;
    }

    IEnumerator CoroutineFadein()
    {
        onFading = true;
        imageFade.enabled = true;

        Color colorCurrent  = colorFade;
        colorCurrent.a = 1.0f;
        imageFade.color = colorCurrent;
        float prevTime = Time.realtimeSinceStartup;

        while (true)
        {

            float deltaTime = Time.realtimeSinceStartup - prevTime;
            // Each frame, alpha falls by the real time elapsed divided by timeFade. With timeFade
            // 0.5, a 0.1-second frame removes 0.2, so the fade lasts about half a second
            // regardless of time scale.
            colorCurrent.a -= deltaTime / timeFade;
            imageFade.color = colorCurrent;

            if (colorCurrent.a < 0.01f)
            {
                break;
            }
            prevTime = Time.realtimeSinceStartup;
            yield return null;
        }
        // Disabling the image once alpha is below 0.01 stops it covering the screen.
        imageFade.enabled = false;
        onFading = false;
    }

    IEnumerator CoroutineFadeout()
    {
        onFading = true;
        imageFade.enabled = true;

        Color colorCurrent = colorFade;
        colorCurrent.a = 0.0f;
        imageFade.color = colorCurrent;
        
        float prevTime = Time.realtimeSinceStartup;

        while (true)
        {
            float deltaTime = Time.realtimeSinceStartup - prevTime;
            colorCurrent.a += deltaTime / timeFade;
            imageFade.color = colorCurrent;

            if (colorCurrent.a > 0.99f)
            {
                break;
            }

            prevTime = Time.realtimeSinceStartup;

            yield return null;
        }

        yield return new WaitForSeconds(0.1f);
        colorCurrent.a = 1.0f;

        onFading = false;
    }
}
