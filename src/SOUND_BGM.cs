/// <summary>
/// Background music tracks; MAX counts the entries before it.
/// </summary>
public enum SOUND_BGM
{
	BGM_1,
	MAX,
}
