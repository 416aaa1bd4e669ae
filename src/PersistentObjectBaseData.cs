/// <summary>
/// The saved data that every game of the studio keeps.
/// </summary>
[System.Serializable]
public class PersistentObjectBaseData
{
	public int diamonds;
	public bool isShowingAds = true;
	public bool analyticsUserType;
	public bool hasRatedApp;
	public bool hasLoginOnFacebook;
	public float musicVolume = 1;
	public float soundVolume = 1;
}
