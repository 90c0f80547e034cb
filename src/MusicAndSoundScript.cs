/*
 * Keeps the music and sound toggles in line with stored user settings and with their buttons.
 * Start loads sounds, then applies the saved values with muteAll set, so setup plays no feedback
 * sound. ButtonClick flips whichever setting matches the clicked child. Each setter stores the
 * value, swaps all button sprites and the background scale, and updates the SoundManager flags.
 */
using UnityEngine;

public class MusicAndSoundScript : MonoBehaviour {
	
	private const string MUSIC_NORMAL_SPRITE = "btn_music";
	private const string MUSIC_PRESSED_SPRITE = "btn_music_press";
	private const string SOUND_NORMAL_SPRITE = "btn_sound";
	private const string SOUND_PRESSED_SPRITE = "btn_sound_press";
	
	public bool muteAll = false;
	
	private bool sound;
	public bool Sound {
		get {
			return sound;
		} 
		set {
			setSound(value);
		}
	}
	private bool music;
	public bool Music {
		get {
			return music;
		} 
		set {
			setMusic(value);
		}
	}
	
	void Start () {
		SoundManager.LoadAllSounds();
		
		// muteAll suppresses the on/off feedback sound while saved settings are restored.
		muteAll = true;
		Music = UserDataStorage.GetMusic();
		Sound = UserDataStorage.GetSound();
		muteAll = false;
	}
	
	private GameObject _musicBtn;
	/// <summary>
	/// Looks up the child "MusicButton" on first use and caches it.
	/// </summary>
	public GameObject musicBtn {
		get {
			if (_musicBtn == null) {
				_musicBtn = base.transform.FindChild("MusicButton").gameObject;
			}
			return _musicBtn;
		}
	}
	
	private GameObject _soundBtn;
	public GameObject soundBtn {
		get {
			if (_soundBtn == null) {
				_soundBtn = base.transform.FindChild("SoundButton").gameObject;
			}
			return _soundBtn;
		}
	}
	
	/// <summary>
	/// Compares against the cached children, so other buttons routed here do nothing.
	/// </summary>
	void ButtonClick(GameObject button){
		if(button == soundBtn){
			soundButtonClick();			
		}
		if(button == musicBtn){
			musicButtonClick();			
		}
	}
	
	private void setSound(bool _sound){
		sound = _sound;
		UserDataStorage.SetSound(sound);
		string spr = sound ? SOUND_NORMAL_SPRITE : SOUND_PRESSED_SPRITE;
		// An enabled button uses scale 71 and a disabled one 65.
		Vector3 scl = sound ? new Vector3(71,71,1) : new Vector3(65,65,1);
		soundBtn.GetComponent<UIImageButton>().normalSprite = spr;
		soundBtn.GetComponent<UIImageButton>().hoverSprite = spr;
		soundBtn.GetComponent<UIImageButton>().pressedSprite = spr;
		soundBtn.GetComponent<UIImageButton>().transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = spr;
		soundBtn.GetComponent<UIImageButton>().transform.FindChild("Background").localScale = scl;
		// Forced true so the feedback sound can play even when turning sound off, then set to the
		// real value below.
		SoundManager.play_sounds = true;
		if (!muteAll) {
			SoundManager.Play(sound ? SoundManager.SOUND_ON : SoundManager.SOUND_OFF);
		}
		SoundManager.play_sounds = sound;
	}
	private void setMusic(bool _music){
		music = _music;
		UserDataStorage.SetMusic(music);
		string spr = music ? MUSIC_NORMAL_SPRITE : MUSIC_PRESSED_SPRITE;
		Vector3 scl = music ? new Vector3(71,71,1) : new Vector3(65,65,1);
		musicBtn.GetComponent<UIImageButton>().normalSprite = spr;
		musicBtn.GetComponent<UIImageButton>().hoverSprite = spr;
		musicBtn.GetComponent<UIImageButton>().pressedSprite = spr;
		musicBtn.GetComponent<UIImageButton>().transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = spr;
		musicBtn.GetComponent<UIImageButton>().transform.FindChild("Background").localScale = scl;
		// Raised while the change is applied, then set to the chosen value at the end.
		SoundManager.play_music = true;
		if (!muteAll) {
			SoundManager.Play(music ? SoundManager.SOUND_ON : SoundManager.SOUND_OFF);
			if (!music) {
				SoundManager.stopMusic();
			} else {
				SoundManager.resumeMusic();
			}
		} else if (!music) {
			SoundManager.stopMusic();
		}
		SoundManager.play_music = music;
	}
	
	private void soundButtonClick(){
		setSound(!sound);
	}
	
	private void musicButtonClick(){
		setMusic(!music);
	}
}
