using UnityEngine;

/// <summary>
/// What the player build holds: the prefabs, Resources/Prefab and the scenes, then the first scene.
/// </summary>
public static class GameSetup
{
	public static void Boot(string firstScene = "S0_Lobby")
	{
		GamePrefabs.Build();
		EngineHost.RegisterScene("S0_Lobby", LobbyScene.Build);
		EngineHost.RegisterScene("S2_Play", PlayScene.Build);
		EngineHost.LoadScene(firstScene);
	}
}
