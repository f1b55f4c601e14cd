/*
 * Builds the lobby scene: a starter holding the Global prefab, a camera, and one canvas whose
 * N5Lobby receives every button through persistent calls named after its methods. The settings,
 * language and promotion panels are built as children of that canvas and then deactivated, so only
 * the title, record and main buttons show at start. GamePrefabs.Build must have run first, since
 * the starter and N5Lobby take its global and canvasLoading prefabs. PlayScene shares Language,
 * calling it with its game master as the target.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// S0_Lobby: the starter, a camera and the lobby canvas with its panels.
/// </summary>
public static class LobbyScene
{
	public static void Build()
	{
		Make.Obj(null, "SceneStarter").AddComponent<N5SceneStarter>().prefabGlobal = GamePrefabs.global;
		Make.Add<Camera>(null, "Main Camera", 0f, 1f, -10f).tag = "MainCamera";

		GameObject canvas = Make.UI(null, "Canvas");
		N5Lobby lobby = canvas.AddComponent<N5Lobby>();
		lobby.prefabCanvasPlay = GamePrefabs.canvasLoading;
		Make.UI<RawImage>(canvas, "title", 0f, 500f);
		lobby.textVersion = Make.Label(canvas, "textVersion", "v1.2", 440f, -920f);
		lobby.bestRecord = Make.UI(canvas, "bestRecord", 0f, 200f);
		lobby.textMaxStage = Make.Label(lobby.bestRecord, "textMaxStage", "");

		// Start is the label's text as built; tableId 10001 also adds N5UITextFromTable with that
		// id.
		Make.Label(Make.Btn(canvas, lobby, "ON_CLICK_PLAY", 0f, -200f).gameObject, "label", "Start", 0f, 0f, 10001);
		Make.Btn(canvas, lobby, "ON_CLICK_SETTING", -400f, -800f);
		lobby.buttonLeaderboard = Make.Btn(canvas, lobby, "ON_CLICK_LEADERBOARD", -200f, -800f);
		lobby.buttonAchievement = Make.Btn(canvas, lobby, "ON_CLICK_ACHIEVEMENT", 0f, -800f);
		Make.Btn(canvas, lobby, "ON_CLICK_SHARE_LINK", 200f, -800f);
		Make.Btn(canvas, lobby, "ON_CLICK_SHARE_IMAGE", 400f, -800f);

		lobby.canvasSetting = Make.UI(canvas, "canvasSetting");
		Make.Label(lobby.canvasSetting, "title", "Settings", 0f, 300f, 10006);
		// The music button's label is built empty and kept on N5Lobby.
		lobby.textSettingMusic = Make.Label(Make.Btn(lobby.canvasSetting, lobby, "ON_CLICK_SETTING_MUSIC", 0f, 150f).gameObject, "textSettingMusic", "");
		Make.Label(Make.Btn(lobby.canvasSetting, lobby, "ON_CLICK_SETTING_LANGUAGE", 0f, 0f).gameObject, "label", "Language", 0f, 0f, 10009);
		Make.Label(Make.Btn(lobby.canvasSetting, lobby, "ON_CLICK_SETTING_LOGOUT", 0f, -150f).gameObject, "label", "Logout", 0f, 0f, 10010);
		Make.Btn(lobby.canvasSetting, lobby, "ON_CLICK_SETTING_CLOSE", 0f, -300f);
		Make.Off(lobby.canvasSetting);

		lobby.canvasLanguage = Language(canvas, lobby);

		lobby.canvasPromotion = Make.UI(canvas, "canvasPromotion");
		lobby.rawIamgePromotion = Make.UI<RawImage>(lobby.canvasPromotion, "rawIamgePromotion", 0f, 100f);
		Make.Btn(lobby.canvasPromotion, lobby, "ON_CLICK_PROMOTION_GOTO", 0f, -300f);
		Make.Btn(lobby.canvasPromotion, lobby, "ON_CLICK_PROMOTION_CLOSE", 300f, 500f);
		Make.Off(lobby.canvasPromotion);
	}

	/// The language panel of both scenes: a button per language and a close button.
	public static GameObject Language(GameObject canvas, Component target)
	{
		GameObject panel = Make.UI(canvas, "canvasLanguage");
		// Both language buttons call the same method and differ only in the string argument,
		// ENGLISH or KOREAN; both objects carry that method's name.
		Make.Label(Make.Btn(panel, target, "ON_CLICK_LANGUAGE_SELECT", 0f, 100f, "ENGLISH").gameObject, "label", "English");
		Make.Label(Make.Btn(panel, target, "ON_CLICK_LANGUAGE_SELECT", 0f, -50f, "KOREAN").gameObject, "label", "한국어");
		Make.Btn(panel, target, "ON_CLICK_LANGUAGE_CLOSE", 0f, -250f);
		// The panel is returned already inactive.
		return Make.Off(panel);
	}
}
