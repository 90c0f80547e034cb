/*
 * Drives one skill button. It shows the remaining charge count, a countdown text and a particle
 * frame, and runs the active and cooldown phases on its own SkillData copy. SkillLevel gives it
 * data through SetData or Use. Each frame Update decrements the running phase and pushes the copy
 * back with SkillLevel.SetSkillData, which keeps the static tables in step with the display. Child
 * objects are looked up by name on first use and then cached.
 */
using UnityEngine;

public class SkillScript : MonoBehaviour {
	public SkillLevel.SkillData data;
	GameObject _particles_frame;
	/// <summary>
	/// Transform.Find returns null for a missing child, so the .gameObject access would throw if
	/// "particles" is absent.
	/// </summary>
	GameObject particles_frame {
		get {
			if(_particles_frame==null) {
				_particles_frame = transform.Find("particles").gameObject;
			}
			return _particles_frame;
		}
	}
	UILabel _timeTF_Label;
	UILabel timeTF_Label {
		get {
			if( _timeTF_Label == null)
			{
				_timeTF_Label = transform.Find("TimeTF").GetComponent<UILabel>();	
			}
			return _timeTF_Label;
		}
	}
	UILabel _countTF_Label;
	UILabel countTF_Label {
		get {
			if( _countTF_Label == null)
			{
				_countTF_Label = transform.Find("countTF").GetComponent<UILabel>();	
			}
			return _countTF_Label;
		}
	}
	GameObject _skill_btn = null;
	GameObject skill_btn {
		get {
			if( _skill_btn == null)
			{
				_skill_btn = transform.Find("skill").gameObject;
			}
			return _skill_btn;
		}
	}
	UISprite _skill_image;
	UISprite skill_image {
		get {
			if( _skill_image == null)
			{
				_skill_image = skill_btn.transform.Find("Background").GetComponent<UISprite>();	
			}
			return _skill_image;
		}
	}
	GameObject _countBG;
	GameObject countBG {
		get {
			if(_countBG == null) 
			{
				_countBG = transform.Find("countBG").gameObject;
			}
			return _countBG;
		}
	}
	CoolDownScript _coolDown = null;
	CoolDownScript coolDown {
		get {
			if( _coolDown == null)
			{
				_coolDown = transform.Find("CoolDown").GetComponent<CoolDownScript>();
			}
			return _coolDown;
		}
	}
	bool skill_active = false;
	bool cooldown_active = false;
	/// <summary>
	/// Holds the active duration when a skill starts and the cooldown length when the cooldown
	/// begins.
	/// </summary>
	public float fullTime = 0;
	float time = 0;
	public SkillText skillText = null;

	public void Use(SkillLevel.SkillData _data)
	{
		data = _data;
        StartSkill();
	}
	public int _count;
	/// <summary>
	/// The setter clamps to zero, for example -2 becomes 0. At zero it hides the count label and
	/// its background and disables the button.
	/// </summary>
	int count {
		get {
			return _count;
		}
		set {
			_count = Mathf.Max(value,0);
			countTF_Label.gameObject.active = _count>0;
			countBG.active = _count>0;
			skill_btn.GetComponent<UIImageButton>().enabled = _count>0;
			countTF_Label.text = ""+_count;
		}
	}

	/// <summary>
	/// Puts both phases back to idle and clears the particles and the countdown text, whatever
	/// timers the data carries.
	/// </summary>
	public void SetData(SkillLevel.SkillData _data) {
		data = _data;
		count = UserDataStorage.GetSkillCount(data.type);
		skill_active = false;
		cooldown_active = false;
        count = UserDataStorage.GetSkillCount(data.type);
		particles_frame.active = false;
		timeTF_Label.text = "";
		checkImgColor();
	}

	void checkImgColor() {
		// The icon is shown at half brightness when no charges remain.
		Color c = count>0?new Color(1f,1f,1f):new Color(0.5f,0.5f,0.5f);
		skill_image.color = c;
	}
	
	// Use this for initialization
	void Start () {
		SetData(data);
	}

	/// <summary>
	/// For the player it records the use per type in the current level data, spends a charge and
	/// reloads the count; enemy skills skip all of that bookkeeping. The durations come from
	/// data.timer, which UseSkill has already set.
	/// </summary>
	void StartSkill() {
		rightButtonsTestScript.instance.HideSkillPanel();
		if(count<0) return;
		if(data.owner == SquadData.OwnerType.PLAYER) {
			CurrentLevelData.current.used_skills = true;
			if(!CurrentLevelData.current.used_skill.ContainsKey(data.type))
			{
				CurrentLevelData.current.used_skill.Add(data.type,0);	
			}
			CurrentLevelData.current.used_skill[data.type]++;
			UserDataStorage.UseSkill(data.type);
			count = UserDataStorage.GetSkillCount(data.type);
		}
        time = data.timer;
        fullTime = data.timer;
		skill_active = true;
		cooldown_active = false;
        particles_frame.active = true;
		if(skillText!=null) skillText.Show();
	}

	void StartCoolDown()
	{
		checkImgColor();
        particles_frame.active = false;
        cooldown_active = true;
        skill_active = false;
        fullTime = data.timerCD;
	}
	// Update is called once per frame
	void Update () {
		SkillLevel.SkillData sd = data;
		if (skill_active) {
			// Example: with timer 0.3 and deltaTime 0.5 the result is -0.2, which is clamped to 0,
			// and the cooldown starts in the same frame. The text is blanked once the value rounds
			// to 0.
			sd.timer -= Time.deltaTime;
			timeTF_Label.text = ""+Mathf.RoundToInt(sd.timer);
			if(Mathf.RoundToInt(sd.timer) == 0) timeTF_Label.text = string.Empty;
			if (sd.timer < 0) 
				sd.timer = 0;

            SkillLevel.SetSkillData(data.type, sd, sd.owner);
			data = sd;
			// Exact comparison works here because of the clamp above.
			if (sd.timer == 0) 
                StartCoolDown();
		} else if (cooldown_active) {
			sd.timerCD -= Time.deltaTime;
			timeTF_Label.text = ""+Mathf.RoundToInt(sd.timerCD);
			if(Mathf.RoundToInt(sd.timerCD) == 0) timeTF_Label.text = string.Empty;
            // The cooldown ends only once the timer drops below zero; at that point it is clamped,
            // the phase stops, and the count is reloaded so that the button and icon reflect the
            // current charges.
            if (sd.timerCD < 0)
            {
				sd.timerCD = 0;
				cooldown_active = false;
				count = UserDataStorage.GetSkillCount(data.type);
			}

            SkillLevel.SetSkillData(data.type, sd, sd.owner);
			data = sd;											   
		}
	}
}
