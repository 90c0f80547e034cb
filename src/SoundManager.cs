/*
 * Caches an AudioSource on its own GameObject for each named sound and music track, loaded from
 * Resources under Sounds/, and plays or stops them by name. Music is told apart from sounds by
 * membership in music_names, and global flags and volume decide whether and how loudly a clip
 * plays. The current track name is remembered so it can be stopped and later resumed looping.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
	
public class SoundManager : MonoBehaviour
{
	
	// Static Fields
	public static readonly string ACHIEVMENT = "achievement";

	public static readonly string ADD_STARS = "add_stars";

	public static readonly string BOSS_ATTACK = "boss_attack";

	public static readonly string PRESS_BUTTON = "button_click";

	public static readonly string BUY = "buy";
	
	/// <summary>
	/// Shares the value of BUY, so "buy" appears twice in sound_names.
	/// </summary>
	public static readonly string ITEM_PURCHASE = BUY;

	public static readonly string CANNON_SHOT = "cannon_shot";
	
	public static readonly string CAPTURE_TOWER = "capture_tower";
	
	public static readonly string LAB_ENTER = "open_laboratory";
	
	public static readonly string CLOSE_WINDOW = "close_window";

	public static readonly string FIGHT = "fight";

	public static readonly string FIREWORKS = "fireworks";

	public static readonly string GO = "go";
	
	public static readonly string MAP_SLIDE = "map_slide";

	public static readonly string NATURE_BIRDS = "nature_birds";
	
	public static readonly string SOUND_ON = "sound_buttons_on";
	
	public static readonly string SOUND_OFF = "sound_buttons_off";

	/// <summary>
	/// Unlike FIREWORKS, this name maps to the "win" clip.
	/// </summary>
	public static readonly string FIREFORKS = "win";

	public static readonly string OPEN_WINDOW = "open_window";

	public static readonly string OPEN_SHOP = "open_shop";

	public static readonly string START = "start";
	
	public static readonly string LOSE = "lose";
	
	public static readonly string SCORE_LINE = "score_line";
	
	public static readonly string PASS_TOWER = "pass_tower";
	
	public static readonly string THORNS = "spikes";
	
	public static readonly string TRACK1 = "_risky_plan";

	public static readonly string TRACK2 = "_sadistic_game";

	public static readonly string TRACK3 = "historicbattlescene2";

	
	/// <summary>
	/// Checked on every Play call; turning either off does not stop a clip that is already playing.
	/// </summary>
	public static bool play_sounds = true;
	
	public static bool play_music = true;
	
	public static float sound_volume = 1;

	public static float music_volume = 0.2f;
	
	public static int click_distance = 1;
	
	public static float click_sound = 0.2f;
	
	private static string[] music_names ={NATURE_BIRDS,TRACK1,TRACK2,TRACK3};
	
	private static string[] sound_names ={ACHIEVMENT,ADD_STARS,BOSS_ATTACK,PRESS_BUTTON,BUY,ITEM_PURCHASE,CANNON_SHOT,CAPTURE_TOWER,LAB_ENTER,CLOSE_WINDOW,FIGHT,FIREWORKS,GO,MAP_SLIDE,SOUND_ON,SOUND_OFF,FIREFORKS,OPEN_WINDOW,OPEN_SHOP,START,LOSE,SCORE_LINE,PASS_TOWER,THORNS};

	private static Hashtable sounds = new Hashtable();
		
	private static Hashtable musics = new Hashtable();

	private static string curMusic = null;
	
	// Static Methods
	private static bool IsMusic(string name)
	{
		foreach (string music_name in music_names)
		{
			if (music_name == name)
			{
				return true;
			}
		}
		return false;
	}
	
	public static void LoadAllSounds()
	{
		for(int i =0; i < sound_names.Length; i++)
		{
			if((AudioSource)sounds[sound_names[i]] != null)
				continue;
			AudioClip clip = (AudioClip)Resources.Load("Sounds/"+sound_names[i]);
			GameObject so = new GameObject("SOUND_"+sound_names[i]);
			AudioSource source = so.AddComponent<AudioSource>();
			source.clip = clip;
			source.playOnAwake = false;
			// A source still there is kept (above); removing before Add lets one destroyed by a scene
			// change be replaced instead of making Hashtable.Add throw.
			if(sounds.ContainsKey(sound_names[i]))
				sounds.Remove(sound_names[i]);
			sounds.Add(sound_names[i],source);
		}
		
		for(int j =0; j < music_names.Length; j++)
		{
			if((AudioSource)musics[music_names[j]] != null)
				continue;
			AudioClip clip = (AudioClip)Resources.Load("Sounds/"+music_names[j]);
			GameObject so = new GameObject("SOUND_"+music_names[j]);
			AudioSource source = so.AddComponent<AudioSource>();
			source.clip = clip;
			source.playOnAwake = false;
			if(musics.ContainsKey(music_names[j]))
				musics.Remove(music_names[j]);
			musics.Add(music_names[j],source);
		}
	}
	
	public static void Play(string sound_name, int distance = 1000, bool loop = false, float volume = 1, GameObject gmo = null)
	{
		AudioSource source;
		
		if(IsMusic(sound_name))
		{
			// Recorded before the play_music check, so a track requested while music is off can
			// still be started by resumeMusic once music is turned back on.
			curMusic = sound_name;
			source = (AudioSource)musics[sound_name];
		}		
		else
		{
			source = (AudioSource)sounds[sound_name];
		}
		
		if(!play_music && IsMusic(sound_name))
			return;
		if(!play_sounds && !IsMusic(sound_name))
			return;
			
		// A name with no cached source is loaded on demand; if no such clip exists in Resources
		// the call returns silently.
		if(source == null)
		{
			AudioClip clip = (AudioClip)Resources.Load("Sounds/"+sound_name);
			if(clip == null)
				return;
			GameObject so = new GameObject("SOUND_"+sound_name);
			source = so.AddComponent<AudioSource>();
			source.clip = clip;
			source.playOnAwake = false;
			Hashtable cache = IsMusic(sound_name) ? musics : sounds;
			if(cache.ContainsKey(sound_name))
				cache.Remove(sound_name);
			cache.Add(sound_name,source);
		}
		
		// A source that is still playing is not restarted, so repeated calls do not stack.
		if(source.isPlaying)
			return;
		
		source.loop = loop;
		// The default distance 1000 gives a range of 1000 to 10000; resumeMusic passes 0, making
		// both zero.
		source.minDistance = distance;
		source.maxDistance = distance * 10;
		// Scaled by the global sound_volume, not music_volume, so music gets music_volume only
		// when the caller passes it, as resumeMusic does: 1 × 0.2 = 0.2.
		source.volume = sound_volume * volume;
		source.transform.position = gmo == null ? new Vector3(0, 0, 0) : gmo.transform.position;
		if(!loop)
			source.PlayOneShot(source.clip);
		else 
			source.Play();
	}


	public static void Stop(string sound_name)
	{
		AudioSource source;
		if(IsMusic(sound_name)){
		source = (AudioSource)musics[sound_name];
			}
		else{
			source = (AudioSource)sounds[sound_name];
		}
		source.Stop();
	}


	public static void stopMusic()
	{
		// curMusic is kept after stopping, so resumeMusic can restart the same track.
		if ( curMusic != null && curMusic != String.Empty )
			Stop( curMusic );

	}


	public static void resumeMusic()
	{
		if ( ! String.IsNullOrEmpty( curMusic ) )
			Play( curMusic, 0, true, music_volume );
	}
}
