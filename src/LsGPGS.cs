/*
 * Signs in to Google Play Games through Unity's Social API and posts the best stage to one
 * leaderboard. Initialize makes Play Games the active Social platform, so Login and ReportScore
 * reach it only after that call. isLogined mirrors the last sign-in result or a logout.
 */
using System;
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Google Play Games sign-in and leaderboard.
/// </summary>
public class LsGPGS : MonoBehaviour
{
    public const string leaderboardMaxStage = "leaderboard_max_stage";

    public bool isLogined = false;

    static public LsGPGS Static = null;
    void Awake()
    {
        Static = this;
    }

    void OnDestroy()
    {
        Static = null;
    }

    public void Initialize()
    {
        PlayGamesPlatform.Activate();
    }

    public void Login(Action<bool> inCallback)
    {
        Social.localUser.Authenticate((bool success) =>
        {
            isLogined = success;
            inCallback(success);
        });
    }

    public void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
        isLogined = false;
    }

    public void ReportScore(int inScore)
    {
        // The report's result is ignored.
        Social.ReportScore(inScore, leaderboardMaxStage, (bool success) => { });
    }
}
