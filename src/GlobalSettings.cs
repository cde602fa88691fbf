/*
 * Keeps three on/off preferences in nullable statics, loading each from PlayerPrefs on first read
 * and writing through on every set.
 */
using UnityEngine;

public class GlobalSettings : MonoBehaviour 
{
	/// <summary>
	/// Null means "not read yet". A stored 1 means true and any other int means false, and once
	/// cached, later PlayerPrefs changes made elsewhere are not seen.
	/// </summary>
	private static bool? _mute_SFX;
	
	public static bool Mute_SFX
	{
		get
		{
			if (!_mute_SFX.HasValue)
			{
				_mute_SFX = (PlayerPrefs.GetInt("JB_MuteSFX", 0) == 1);
			}
			return _mute_SFX.Value;
		}
		
		set
		{
			PlayerPrefs.SetInt("JB_MuteSFX", (value)?1:0);
			
			_mute_SFX = value;
		}
	}
	
	private static bool? _mute_music;
	
	public static bool Mute_Music
	{
		get
		{
			if (!_mute_music.HasValue)
			{
				_mute_music = (PlayerPrefs.GetInt("JB_MuteMusic", 0) == 1);
			}
			return _mute_music.Value;
		}
		
		set
		{
			PlayerPrefs.SetInt("JB_MuteMusic", (value)?1:0);
			
			_mute_music = value;
		}
	}

	private static bool? _no_ads;

	public static bool Purchased_NoAds
	{
		get
		{
			if (!_no_ads.HasValue)
			{
				_no_ads = (PlayerPrefs.GetInt("JB_Banana", 0) == 1);
			}
			return _no_ads.Value;
		}
		
		set
		{
			PlayerPrefs.SetInt("JB_Banana", (value)?1:0);
			
			_no_ads = value;
		}
	}
}
