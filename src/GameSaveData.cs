/// <summary>
/// Saved progress, kept as JSON in PlayerPrefs by N5Application.
/// </summary>
[System.Serializable]
public class GameSaveData
{
	public int maxStage = 1;
	public int maxLevel = 1;
	public int doneReview = 0;
	public int playTime = 0;
	public int prevReviewPopup = 0;
	public int doneTip = 0;
}
