/*
 * Pause popup that freezes game time while shown, lets the player toggle music, and either resumes
 * or broadcasts a return to idle. Showing it sets timeScale to 0 and registers its close handler
 * with the scene manager, and hiding undoes both.
 */
using UnityEngine;
using UnityEngine.UI;

public class N5UIPopupPause : N5UIPopup
{
    public Text textMusic;

    //---------------------------------------------------------------------
    void OnEnable()
    {
        base.OnEnable();

        bool bFlag = N5SoundManager.Static.IsEnableMusic();
        // The label mirrors the sound manager's current setting each time the popup opens.
        textMusic.text = bFlag ? "Music On" : "Music Off";

        // Zero time scale halts time-scaled updates until OnDisable sets it back to 1.
        Time.timeScale = 0f;

        N5SceneManager.Static.RegisterClose(ON_CLICK_CLOSE);
    }

    void OnDisable()
    {
        N5SceneManager.Static.UnregisterClose(ON_CLICK_CLOSE);
        base.OnDisable();

        Time.timeScale = 1f;
    }

    //---------------------------------------------------------------------
    public void ON_CLICK_MUSIC()
    {
        bool bFlag = N5SoundManager.Static.IsEnableMusic();
        bFlag = !bFlag;
        N5SoundManager.Static.EnableMusic(bFlag);

        textMusic.text = bFlag ? "Music On" : "Music Off";
    }

    public void ON_CLICK_CLOSE()
    {
        gameObject.SetActive(false);
    }

    public void ON_CLICK_CONTINUE()
    {
        gameObject.SetActive(false);
    }

    public void ON_CLICK_EXIT()
    {
        // Broadcast before hiding; OnDisable then still runs and restores timeScale to 1.
        LsEventListener.Broadcast("EVENT_GOTO_IDLE");
        gameObject.SetActive(false);
    }

}
