/*
 * Plays and hides a set of Spine skeleton animations in response to GUI effect events. Each
 * instance reacts only to the EVENT value chosen in eventSelected, and Awake registers four
 * handlers whose names match the events. PLAY shows and restarts every animation and schedules
 * them to hide after the longest animation's duration. STOP hides them at once, and RESERVE marks
 * a pending play that PLAY_RESERVED later carries out.
 */
using UnityEngine;
using System.Collections;

public class N5SkeletonAnimator : MonoBehaviour 
{
	public enum EVENT
	{
		GAIN_GOLD,
		LEVEL_UP,
		ADD_KNIGHT,
		ENABLE_BUTTON_BUY,
		ENABLE_BUTTON_UPGRADE,
		ENABLE_BUTTON_THUNDER,
		NEW_RECORD,
		NEW_RECORD_RESULT,
        END,
	}

	public EVENT eventSelected = EVENT.END;
    public SkeletonAnimation[] arrayAnimation;
    /// <summary>
    /// A positive value replaces the longest animation duration as the time before hiding; the
    /// default −1 keeps the durations.
    /// </summary>
    public float playTime = -1;

    bool isReserved = false;

	// Use this for initialization
	void Awake () 
    {
		LsEventListener.AddListener("EVENT_FXGUI_PLAY", this);
		LsEventListener.AddListener("EVENT_FXGUI_STOP", this);
        LsEventListener.AddListener("EVENT_FXGUI_RESERVE", this);
        LsEventListener.AddListener("EVENT_FXGUI_PLAY_RESERVED", this);
	}

	void OnDestroy () 
    {
		LsEventListener.RemoveListener (this);
	}

    IEnumerator CoroutineStop(float inDuration)
    {
        yield return new WaitForSeconds(inDuration);
        foreach(SkeletonAnimation aAnimation in arrayAnimation)
        {
             aAnimation.gameObject.SetActive(false);
        }
    }

	void EVENT_FXGUI_PLAY(EVENT inEvent)
	{
		if (inEvent == eventSelected)
		{
            float maxTime = 0.0f;
            foreach (SkeletonAnimation aAnimation in arrayAnimation)
            {
                aAnimation.Reset();
                if (!aAnimation.gameObject.activeSelf)
                {
                    aAnimation.gameObject.SetActive(true);
                }

                Spine.SkeletonData aData = aAnimation.skeletonDataAsset.GetSkeletonData(true);
                // With animations of 0.8 and 1.5 seconds, maxTime becomes 1.5 unless playTime
                // overrides it.
                float durationTime = aData.FindAnimation(aAnimation.AnimationName).duration;
                if (durationTime > maxTime)
                {
                    maxTime = durationTime;
                }
            }

            if (playTime > 0.0f)
            {
                maxTime = playTime;
            }
            // The string-based stop and start cancel a hide timer left from an earlier play, so
            // replaying restarts the full duration.
            StopCoroutine("CoroutineStop");
            StartCoroutine("CoroutineStop", maxTime);

            // Any reservation is used up by a play, whether or not it came through PLAY_RESERVED.
            isReserved = false;
		}
	}
    void EVENT_FXGUI_RESERVE(EVENT inEvent)
    {
        if (inEvent == eventSelected)
        {
            isReserved = true;
        }
    }
    void EVENT_FXGUI_PLAY_RESERVED(EVENT inEvent)
    {
        if (isReserved && inEvent == eventSelected)
        {
            EVENT_FXGUI_PLAY(inEvent);
        }
    }
	void EVENT_FXGUI_STOP(EVENT inEvent)
	{
		if (inEvent == eventSelected)
		{
            foreach (SkeletonAnimation aAnimation in arrayAnimation)
            {
                aAnimation.Reset();
                if (aAnimation.gameObject.activeSelf)
                {
                    aAnimation.gameObject.SetActive(false);
                }
            }
				
		}
	}
		
}
