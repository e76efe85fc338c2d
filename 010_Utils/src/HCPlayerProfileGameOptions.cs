/*
 * Exposes music volume, sound volume and the current language as typed accessors over string
 * entries in the profile's local-properties component, which is looked up once in the constructor.
 */
using UnityEngine;

public class HCPlayerProfileGameOptions : HCPlayerProfileBase
{
// Volumes
	#region Volume
	private static readonly string musicVolumeKey = "musicVolume";
	private static readonly string soundsVolumeKey = "soundsVolume";
	HCPlayerProfileLocalProperties props;
	
	public HCPlayerProfileGameOptions(HCPlayerProfile pp)
	{
		props = pp.GetProfileComponent<HCPlayerProfileLocalProperties>();
	}
	/// <summary>
	/// Volumes fall back to 1.0 when the key is missing or does not parse as a float.
	/// </summary>
	public float getSoundsVolume()
	{
		return (props.GetProperty(soundsVolumeKey, 1.0f));
	}

	public void setSoundsVolume(float volume)
	{
		props.SetProperty(soundsVolumeKey, volume);
	}

	public float getMusicVolume()
	{
		return (props.GetProperty(musicVolumeKey, 1.0f));
	}

	public void setMusicVolume(float volume)
	{
		props.SetProperty(musicVolumeKey, volume);
	}
	#endregion

	#region Language
	private static readonly string languageKey = "currentLangugeId";
	/// <summary>
	/// Returns null until a language has been set.
	/// </summary>
	public string getCurrentLanguage()
	{
		return (props.GetProperty(languageKey, (string)null));
	}

	public void setCurrentLanguage(string ID)
	{
		props.SetProperty(languageKey, ID);
	}
	#endregion

}
