/// <summary>
/// Promotion config downloaded by N5Data. bannerURL may be relative to the config's URL.
/// </summary>
[System.Serializable]
public class N5DataConfig
{
	public string promotionMarketURL;
	public string bannerURL;
}
