/*
 * Runs the lobby screen. It fills in the best-stage record, signs the player in after a short
 * delay, starts the banner ad, and handles button clicks for play, sharing, settings, language,
 * promotion, leaderboard and achievements. Panels it opens register their close method with
 * N5SceneManager, so the Escape key closes the most recently opened one, and each close method
 * unregisters itself. A promotion panel appears when EVENT_DOWNLOAD_CONFIG_DONE is broadcast with
 * the downloaded banner texture.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class N5Lobby : LsState<N5Lobby.State>
{
    public enum State
    {
        READY,
        END,
    }

	public GameObject prefabCanvasPlay;

	public GameObject canvasSetting;
    public Text textSettingMusic;
    public GameObject bestRecord;
    public Text textMaxStage;

    public GameObject canvasPromotion;
    public RawImage rawIamgePromotion;

    public GameObject canvasLanguage;

    public Button buttonLeaderboard;
    public Button buttonAchievement;

    public Text textVersion;

	void Awake()
    {
        LsEventListener.AddListener("EVENT_DOWNLOAD_CONFIG_DONE", this);
    }

    IEnumerator Start () 
    {
        

        // The buttons start enabled only if the player is already signed in; LoginCallback enables
        // them later if the delayed sign-in succeeds.
        bool isLogined =  LsGPGS.Static.isLogined;
        buttonLeaderboard.interactable = isLogined;
        buttonAchievement.interactable = isLogined;

        if (N5Application.Static)
        {
            N5Application.Static.LoadGame(null);

            // The best record is hidden on a first run, while maxStage is still 1 or lower.
            if (N5Application.Static.saveData.maxStage > 1)
            {
                textMaxStage.text = "Max Stage : " + N5Application.Static.saveData.maxStage;
            }
            else
            {
                bestRecord.SetActive(false);
            }
        }

        // 로비에서 기다리는 시간... Banner
        yield return new WaitForSeconds(1.0f);
        Signin();
        LsAdHelper.Static.LoadBanner();


		
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (Input.GetKeyUp(KeyCode.Escape))
        {
           
        }
	}

    void OnDestroy()
    {
        if (LsAdHelper.Static)
        {
            LsAdHelper.Static.DestroyBanner();
        }
        // Removing the listener here stops config broadcasts from reaching a destroyed lobby.
        LsEventListener.RemoveListener(this);
       
    }

    void EVENT_DOWNLOAD_CONFIG_DONE(N5DataConfig dataConfig, Texture textureBanner)
    {
        rawIamgePromotion.texture = textureBanner;
        canvasPromotion.SetActive(true);

        // Registering the close lets Escape dismiss the promotion before any earlier panel.
        N5SceneManager.Static.RegisterClose(ON_CLICK_PROMOTION_CLOSE);
    }
    public void LoginCallback (bool success)
    {
        if (success)
        {
            buttonLeaderboard.interactable = true;
            buttonAchievement.interactable = true;
        }
    }
	public void ON_CLICK_PLAY()
	{
		GameObject.Instantiate(prefabCanvasPlay);
	}

    public void ON_CLICK_GOOGLE()
    {
        
    }

    public void ON_CLICK_LEADERBOARD()
    {
        // The leaderboard and achievement views open only for a signed-in player; otherwise the
        // click does nothing.
        if (LsGPGS.Static.isLogined)
        {
            Social.ShowLeaderboardUI ();
        }
    }
    public void ON_CLICK_ACHIEVEMENT()
    {
        if (LsGPGS.Static.isLogined)
        {
            Social.ShowAchievementsUI();
        }
    }

    public void ON_CLICK_SHARE_LINK()
    {
		// Builds an Android send intent carrying plain text through the Java bridge, wraps it in a
		// chooser titled "Share Game" and starts it from Unity's current activity. This relies on
		// the Android Java classes being available at runtime.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction",  intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra",  intentClass.GetStatic<string>("EXTRA_SUBJECT"), string.Empty);
		intentObject.Call<AndroidJavaObject>("putExtra",  intentClass.GetStatic<string>("EXTRA_TEXT"), "ArkaNights!\nhttps://play.google.com/store/apps/details?id=com.example.arkanights&hl=ko");
		
		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Start activity!
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Game");
		currentActivity.Call ("startActivity", jChooser);
    }


    public void ON_CLICK_SHARE_IMAGE()
    {
        // Started by name as a coroutine, so it can wait for the end of the frame before
        // capturing.
        StartCoroutine("ShareScreenshot");
    }


    public void ON_CLICK_SETTING()
    {
        canvasSetting.SetActive(true);
        bool isEnable = N5SoundManager.Static.IsEnableMusic();
        
        // The label reflects the current music setting each time the panel opens.
        textSettingMusic.text = isEnable ? "Muisc On" : "Music Off";

        N5SceneManager.Static.RegisterClose(ON_CLICK_SETTING_CLOSE);
    }


    public void ON_CLICK_SETTING_LOGOUT()
    {
        if (LsGPGS.Static.isLogined)
        {
            LsGPGS.Static.Logout();
        }
    }

    public void ON_CLICK_SETTING_MUSIC()
    {
        bool isEnable = N5SoundManager.Static.IsEnableMusic();
        N5SoundManager.Static.EnableMusic(!isEnable);
        
        // The state is read back after the toggle so the label shows what the sound manager
        // actually holds.
        isEnable = N5SoundManager.Static.IsEnableMusic();
        textSettingMusic.text = isEnable ? "Muisc On" : "Music Off";
    }

    public void ON_CLICK_SETTING_LANGUAGE()
    {
        N5SceneManager.Static.RegisterClose(ON_CLICK_LANGUAGE_CLOSE);
        canvasLanguage.SetActive(true);
    }


    public void ON_CLICK_SETTING_CLOSE()
    {
        // Unregistering here keeps the Escape stack in step with the panels on screen.
        N5SceneManager.Static.UnregisterClose(ON_CLICK_SETTING_CLOSE);
        canvasSetting.SetActive(false);
    }

    public void ON_CLICK_LANGUAGE_CLOSE()
    {
        N5SceneManager.Static.UnregisterClose(ON_CLICK_LANGUAGE_CLOSE);
        canvasLanguage.SetActive(false);
    }

    public void ON_CLICK_LANGUAGE_SELECT(string inParam)
    {

    }

    public void ON_CLICK_PROMOTION_CLOSE()
    {
        N5SceneManager.Static.UnregisterClose(ON_CLICK_PROMOTION_CLOSE);
        canvasPromotion.SetActive(false);
    }

    public void ON_CLICK_PROMOTION_GOTO()
    {
        Debug.Log("ON_CLICK_PROMOTION_GOTO");
        // Opens the market address given in the downloaded config.
        Application.OpenURL (N5Data.Static.GetConfig().promotionMarketURL);
    }


    private void Signin()
    {
        // Login is requested only when the player isn't signed in; the result arrives in
        // LoginCallback.
        if (!LsGPGS.Static.isLogined)
        {
            Debug.Log("- request sign in...");
            LsGPGS.Static.Login(LoginCallback);
        }

        
    }

    IEnumerator ShareScreenshot()
    {
        if(StuckPixel.SPAndroidShare.CheckPermissions())
        {
            // Waiting for the end of the frame lets rendering finish so the captured screen is
            // complete.
            yield return new WaitForEndOfFrame();
            StuckPixel.SPAndroidShare.ShareScreenBytes("Check this!", "Look at my score!", true, false);
        }
        else
        {
            // Without permission it only asks; nothing retries, so the player has to tap share
            // again after granting it.
            StuckPixel.SPAndroidShare.AskPermission();
        }
        yield return null;
    }
}
