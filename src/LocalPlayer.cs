/// <summary>
/// Lazily created shared settings: sound volume, chosen camera and gearbox.
/// </summary>
public class LocalPlayer
{
	private static LocalPlayer _instance;

	public float SoundFxVolume = 1f;
	public int Camera;
	public int Gearbox;

	public static LocalPlayer Instance()
	{
		if ( _instance == null )
		{
			_instance = new LocalPlayer();
		}
		return _instance;
	}
}
