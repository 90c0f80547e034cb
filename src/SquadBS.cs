/*
 * A squad of pooled unit objects leaves a dome, walks toward a target, fights any opposing squad
 * it touches, and destroys itself when its count reaches zero or its life time ends. SetData
 * copies count, owner and type from the dome. MoveTo then spawns hidden units through CreateUnit
 * and sets the heading. Update moves the squad every frame, and at most every 0.2 seconds reveals
 * units with WalkOut and checks for removal. The count lives in _dataobj, which is also handed to
 * the tooltip object. UpdateUnits kills surplus unit objects from the front of _unit_list whenever
 * the count drops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SquadBS : MonoBehaviour
{
	/// <summary>
	/// Backs the Units, Owner and Type properties; the same instance is sent to the tooltip in
	/// setTF, so the tooltip reads the live count.
	/// </summary>
	private SquadData _dataobj = new SquadData();
	/// <summary>
	/// Live unit objects; UpdateUnits replaces it with the survivors, so index 0 is the lead unit
	/// used by Move for the tooltip position.
	/// </summary>
	private ArrayList _unit_list = new ArrayList();
	/// <summary>
	/// Every unit created by CreateUnit is added here; nothing in this class removes entries.
	/// </summary>
	private ArrayList _first_unit_list = new ArrayList();


	public static readonly string COLLIDER_NAME = "SquadPref(Clone)";
	public static readonly string COLLIDER_NAME1 = "SquadPref(Clone)";

	public int ID;
	/// <summary>
	/// Shared by all squads and incremented in Start, so IDs run 1, 2, 3… in start order.
	/// </summary>
	private static int _id_counter;

	/// <summary>
	/// Unit heading set in MoveTo with y zeroed, so movement stays horizontal.
	/// </summary>
	private Vector3 _distance_direction;
	private float _speed = 10f;

	private Camera ui_camera;
	private Camera main_camera;

	private SquadTooltippBS tf = null;
	private GameObject tf_object =  null;

	public GameObject death_prefab = null;
	public ParticleSystem particle_prefab = null;

	public Object tfPrefub = null;
	public Object collision_destroy = null;

	public GameObject battleSmokePrefab = null;
	
	public bool collide_with_squad = false;

	float rotate_angle = 0;

	private GameObject _current_destroy_obj = null;

	private DomeBehaviourScript _parent_dome = null;

	private GameObject _stun_power = null;

	private ArrayList _stun_list = new ArrayList();

	public float defaultSpeed = 10f;

	private bool is_attaking = false;

	bool _moveable = true;
	public bool teleportable = true;
	public bool enabled = true;
	/// <summary>
	/// -1 means no time limit; WalkInDome sets an absolute Time.time deadline.
	/// </summary>
	private float _life_time = -1f;
	public bool isAlive = true;
	public bool can_kill = true;

	private Vector3 defScale;

	/// <summary>
	/// count_alive and count_alive_enemy are incremented in SetData and decremented in OnDestroy;
	/// the unit totals below only grow here.
	/// </summary>
	public static int count_alive = 0;
	public static int count_alive_enemy = 0;

	public static int current_player_units = 0;
	public static int current_enemy_units = 0;

	UnitBS first_unit;

	private bool first = true;

	public bool walking_in = false;

	/// <summary>
	/// Time of the last throttled pass in Update.
	/// </summary>
	float _time_out = 0;

	/// <summary>
	/// Units not yet revealed; -1 until CreateUnit sets it, so the Update guard lets WalkOut run,
	/// and WalkOut stops at 0.
	/// </summary>
	int _units_not_out = -1;

	private GameObject smoke;

	public ArrayList GetUnitList()
	{
		return _unit_list;
	}

	/// <summary>
	/// Guarded by tf_object so calls from both Start and SetData build only one tooltip; the
	/// tooltip gets _dataobj through a SetData message and is registered with DomeInfoHolder.
	/// </summary>
	void setTF()
	{
		if (tf_object != null) {
			return;
		}
		if (tf == null && DomeInfoHolder.GetInstance() != null)
		{
			tf_object = Instantiate(tfPrefub, transform.position, transform.rotation) as GameObject;
			if(tf_object != null)
			{
				tf_object.SendMessage("SetData", _dataobj);
				tf =  tf_object.GetComponent<SquadTooltippBS>();
			}
			DomeInfoHolder.GetInstance().NumberConnect(tf);
		}
	}

	void Start () {
		defScale = transform.localScale;

		is_attaking = false;

		isAlive = true;

		_id_counter++;
		ID = _id_counter;

		foreach(Camera c in Camera.allCameras)
		{
			if(c.gameObject.name == "UICamera")
			{
				ui_camera = c;
			}

			if(c.gameObject.name == "MainCamera")
			{
				main_camera = c;
			}
		}

		setTF();

		if(Type == SquadData.SquadType.AIR)
		{
			defaultSpeed = 12f;
		}

		// With the default 10: ground squads get 4, air 12 × 0.4 = 4.8; NEED_FOR_SPEED doubles
		// that and CHESS quadruples it, so a ground squad in CHESS moves at 16.
		defaultSpeed = defaultSpeed * 0.4f;
		if (UserDataStorage.mode == Level.LevelMode.NEED_FOR_SPEED) defaultSpeed *= 2.0f;
		if (UserDataStorage.mode == Level.LevelMode.CHESS) defaultSpeed *= 4.0f;
		_time_out = 0;
	}

	void Update()
	{
		// The first flag makes the victory animation start only once per squad.
		if(CurrentLevelData.current != null && CurrentLevelData.current.victory && first)
		{
			first = false;
			StartCoroutine("ShowVictoryAnimation", 0);
		}

		// While the tutorial is incomplete, squads keep running through a pause.
		if(PauseBS.Pause || LevelTimer.Stopped()) 
		{
			if(TutorialScript.Complete)
			{
				return;
			}
		}

		if(Owner == SquadData.OwnerType.PLAYER)
		{
			if(SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_UNIT,SquadData.OwnerType.PLAYER))
			{
				AddPowerBoostSkill();
			}else
			{
				gameObject.transform.localScale = defScale;
			}
		}
		// Speed is rebuilt every frame, then scaled by every stun ever applied; with 4 base speed
		// and two stuns of 0.5 the result is 1.
		_speed = defaultSpeed + GetBonusSpeed();
		foreach (StunData stun in _stun_list) _speed *= stun.SpeedEffect;

		if(_moveable && Units != 0)
		{
			Move();
		}

		// Movement above runs every frame; the steps below run at most every 0.2 seconds.
		if(Time.time - _time_out < 0.2f )
		{
			return;
		}

		_time_out = Time.time;


		if(_moveable && _units_not_out != 0)
		{
			WalkOut();
		}
		// && binds tighter than ||: destroy once a set life time has passed, or once no units
		// remain.
		if( (_life_time != -1 && _life_time < Time.time || Units <= 0) )
		{
			DestroyGMO(gameObject);
		}
	}

	void AddPowerBoostSkill()
	{
		gameObject.transform.localScale = new Vector3(defScale.x*1.5f, defScale.y*1.5f, defScale.z*1.5f); 
	}

	/// <summary>
	/// Only player squads get a bonus: the lab value for the type times defaultSpeed, so a bonus of
	/// 0.1 on 4 adds 0.4.
	/// </summary>
	float GetBonusSpeed()
	{
		if(Owner == SquadData.OwnerType.PLAYER)
		{
			switch(Type)
			{
			case(SquadData.SquadType.AIR):{
				float bonus = UserDataStorage.GetLabItemBonus("spAir");
				return bonus * defaultSpeed;
			}
			case(SquadData.SquadType.SHOOTING):{
				float bonus = UserDataStorage.GetLabItemBonus("spSho");
				return bonus * defaultSpeed;
			}
			case(SquadData.SquadType.MELEE):{
				float bonus = UserDataStorage.GetLabItemBonus("spMele");
				return bonus * defaultSpeed;
			}
			}
		}
		return 0;
	}

	/// <summary>
	/// Spawns units around the current position, faces the squad and each unit toward the target,
	/// then steps the squad 5 units along the heading.
	/// </summary>
	public void MoveTo(Vector3 target)
	{
		CreateUnit(Units, target);

		_distance_direction = Vector3.Normalize(target - transform.position);
		_distance_direction.y = 0;
		rotate_angle = Util.RotateObjectByDirection(transform, target, -90f, 0f) ;

		foreach(GameObject obj in _unit_list)
		{
			Util.RotateObjectByDirection(obj.transform, target, 180 + (10f - rotate_angle), 0f) ;
		}
		transform.localEulerAngles = new Vector3(0,rotate_angle, 0);

		gameObject.transform.position += _distance_direction * 5;
	}

	/// <summary>
	/// Stops the squad and sends every unit into the dome, or into a teleport when the dome is
	/// null; for a dome the squad expires in 3 seconds and its collider is dropped 50 below the
	/// ground so it stops triggering.
	/// </summary>
	public void WalkInDome(DomeBehaviourScript data_)
	{
		HideTFObject();
		_moveable = false;
		walking_in = true;
		foreach(GameObject obj in _unit_list)
		{
			obj.SetActiveRecursively(true);
			if(data_ != null )
			{
				obj.SendMessage("WalkInDome", data_.transform);

			}
			else
			{
				obj.SendMessage("WalkInTeleport");
			}

		}
		if(data_ != null)
		{
			_life_time = Time.time + 3;
			gameObject.collider.transform.position += new Vector3(0,-50,0);
		}

	}

	/// <summary>
	/// Reveals three more units per call, about every 0.2 seconds from Update. With Units 10 and 10
	/// hidden, the first call leaves 7 hidden and activates indices 0–2. Later indices are kept
	/// inactive. Needs _parent_dome from SetData.
	/// </summary>
	public void WalkOut(GameObject _gmo = null)
	{
		if(_units_not_out == 0)
		{
			return;
		}
		if(_parent_dome == null)
		{
			return;
		}
		_units_not_out -= 3;
		if(_units_not_out < 0)
		{
			_units_not_out = 0;
		}
		for(int i = 0; i < _unit_list.Count; i++)
		{
			GameObject go = _unit_list[i] as GameObject;
			if(i < Units - _units_not_out)
			{
				if (go.active) continue;
				go.SetActiveRecursively(true);
				go.SendMessage("StartRunAnimation");
			}else
			{
				go.SetActiveRecursively(false);
			}
		}
	}
	int units_out = 0;
	/// <summary>
	/// Called as each unit reaches the dome; once the number arrived equals Units, the count is
	/// zeroed and the squad destroyed.
	/// </summary>
	public void UnitInPlace()
	{
		_parent_dome.UnitInDome();
		units_out++;
		if(units_out == Units)
		{
			Units = 0;
			DestroyGMO(gameObject);
		}
	}

	IEnumerator AutoDestroy()
	{
		yield return new WaitForSeconds(4f);
		Units = 0;
		DestroyGMO(gameObject);
	}

	void Move()
	{
		// Frame-rate independent step along the heading set in MoveTo.
		transform.position += _distance_direction * Time.deltaTime * _speed;

		if(tf_object != null)
		{

			// The tooltip follows the lead unit, 8 above and 3 toward -z, plus 4 more for air
			// squads, and is destroyed while the tutorial is incomplete.
			Vector3 position = first_unit != null ? first_unit.transform.position : transform.position;

			position.y += 8;
			position.z -= 3;
			if(Type == SquadData.SquadType.AIR)
			{
				position.y+=4;
			}

			if(TutorialScript.Complete && DomeInfoHolder.GetInstance()!= null)
			{
				DomeInfoHolder.GetInstance().MoveSquadNumber(tf, position);
			}else
			{
				Destroy(tf_object);
			}
		}
		
	}

	/// <summary>
	/// Called with the source dome: takes that dome's count scaled by Constants.UnitsPart and
	/// rounded (30 units with a part of 0.5 gives 15), plus its owner and type, then counts the
	/// squad in the static totals.
	/// </summary>
	void SetData(DomeBehaviourScript dbs)
	{
		_parent_dome = dbs;
		_dataobj.Units =  Mathf.Round(dbs.Units * Constants.UnitsPart);
		_dataobj.Owner = dbs.Owner;
		_dataobj.Type = dbs.Type;
		setTF();
		
		if(DomeInfoHolder.GetInstance()!= null)
		{
			tf._txt.text = "" +Units;
		}

		if(Owner == SquadData.OwnerType.PLAYER)
		{
			count_alive ++;
			current_player_units += (int)Units;
		}else if(Owner == SquadData.OwnerType.ENEMY)
		{
			count_alive_enemy ++;
			current_enemy_units += (int)Units;
		}
		walking_in = false;
	}

	IEnumerator TFAutoDestroy()
	{
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Shows the tooltip and replaces its text with the given string.
	/// </summary>
	public void ShowAttackBalance(string data_)
	{
		tf_object.active = true;
		tf._txt.text = data_;
	}

	public Object warriorPref = null;
	public Object archerPref = null;
	public Object magicianPref = null;

	public Object airPref = null;
	public Object shootingPref = null;
	public Object meleePref = null;

	/// <summary>
	/// count is the full squad size, but at most 20 objects are shown, halved when FPS is known and
	/// 20 or less, then truncated and kept at least 1. For example, 35 at 15 FPS gives 20, then 10.
	/// Units start inactive until WalkOut reveals them.
	/// </summary>
	void CreateUnit(float count, Vector3 target)
	{
		_units_not_out = (int)count;

		//перфоманс
		float shown_count = count > 20 ? 20 :count;
		if((FPSCounter.GetFPS() >= 0 && FPSCounter.GetFPS() <= 20) )
		{
			shown_count = shown_count*0.5f;
		}


		shown_count = (int)shown_count;
		shown_count = Mathf.Max(shown_count, 1);

		int index = 0;

		// Runs shown_count times with index 1, 2, …; positions use the full count, so the
		// formation shape follows the real squad size.
		while((shown_count -= 1) > -1)
		{
			index++;

			Vector3 pos = GetNeedPos(index, (int)count, 2.5f, target);
			UnitBS ubs =  null;

			switch(Type)
			{
			case(SquadData.SquadType.MELEE):
				ubs = UnitsPool.GetUnit(SquadData.SquadType.MELEE, pos, transform.rotation, gameObject);
				ubs.MeleeSetOwnerView(Owner);
				break;
			case(SquadData.SquadType.SHOOTING):
				ubs = UnitsPool.GetUnit(SquadData.SquadType.SHOOTING, pos, transform.rotation, gameObject);
				ubs.ShootingSetOwnerView(Owner);
				break;
			case(SquadData.SquadType.AIR):
				ubs = UnitsPool.GetUnit(SquadData.SquadType.AIR, pos, transform.rotation, gameObject);		
				ubs.AirSetOwnerView(Owner);
				ubs.transform.localPosition += new Vector3(0,5,0);
				break;

			}

	
			if(ubs != null)
			{
				ubs.transform.position = pos;
				ubs.defaultPosition = ubs.transform.localPosition;
				ubs.parent_dome = _parent_dome;
				ubs.squad = this;

				ubs.death_prefab = death_prefab;
				_unit_list.Add(ubs.gameObject);
				_first_unit_list.Add(ubs.gameObject);
				ubs.gameObject.SetActiveRecursively(false);
			}
	
		}
	}

	/// <summary>
	/// Places unit currNum in rows of three behind the squad along world -x, with z offsets of
	/// -distance, 0 and +distance. totalNum mod 3 picks the front row: mod 1 gives one lead unit,
	/// mod 2 gives two at ±distance/2, and mod 0 gives a lead unit then a pair at -distance. With
	/// totalNum 7 and distance 2.5, units 2, 3 and 4 sit at x -2.5 and z -2.5, 0 and 2.5.
	/// </summary>
	Vector3 GetNeedPos(int currNum, int totalNum, float distance, Vector3 target)
	{
		int pos = (totalNum % 3 == 0)? 3 : (((totalNum + 1) % 3 == 0) ? 2 : 1) ;
		Vector3 result = new Vector3();
		int mod = 0;
		float offset = 0;
		float z_offset = 0;


		int pos2 = 0;
		float offset2 = 0;
		float z_offset2 = 0;


		float offset3 = 0;
		float z_offset3 = 0;
		int pos3 = 0;

		switch(pos)
		{
		case(1):
			switch(currNum)
			{
			case(1):
				result = new Vector3();
				break;
			default:
				mod = (currNum % 3 == 0)? 2 : (((currNum + 1) % 3 == 0) ? 1 : 3) ;
				offset = distance * ((mod == 2)? (currNum / 3) : ((mod == 1) ? ((currNum + 1) / 3) : ((currNum - 1) / 3)));
				z_offset = distance * ((mod == 2)? (0) : ((mod == 1) ? (-1) : 1));
				result = new Vector3(-offset, 0, z_offset);
				break;
			}
			break;
		case(2):
			switch(currNum)
			{
			case(1):
				result = new Vector3(0, 0, -distance/2);
				break;
			case(2):
				result = new Vector3(0, 0, distance/2);
				break;
			default:
				pos2 = (currNum % 3 == 0)? 1 : (((currNum - 1) % 3 == 0) ? 2 : 3) ;
				offset2 = distance * ((pos2 == 2)? ((currNum - 1) / 3) : ((pos2 == 1) ? (currNum / 3) : ((currNum - 2) / 3)));
				z_offset2 = distance * ((pos2 == 2)? (0) : ((pos2 == 1) ? (-1) : 1));
				result = new Vector3(-offset2, 0, z_offset2);
				break;
			}
			break;
		case(3):
			switch(currNum)
			{
			case(1):
				result = new Vector3();
				break;
			case(2):
				result = new Vector3(-distance, 0, -distance/2);
				break;
			case(3):
				result = new Vector3(-distance, 0, distance/2);
				break;
			default:
				pos3 = (currNum % 3 == 0)? 3 : (((currNum + 1) % 3 == 0) ? 2 : 1) ;
				offset3 = distance * (1 + ((pos3 == 2)? ((currNum - 2) / 3) : ((pos3 == 1) ? ((currNum - 1) / 3) : ((currNum - 3) / 3))));
				z_offset3 = distance * ((pos3 == 2)? (0) : ((pos3 == 1) ? (-1) : 1));
				result = new Vector3(-offset3, 0, z_offset3);
				break;
			}
			break;
		}
		return transform.position + result;
	}

	/// <summary>
	/// Dot product of a and b.
	/// </summary>
	float VectorMultiply(Vector3 a, Vector3 b)
	{
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}
	
	/// <summary>
	/// Subtracts damage, appends the bullet's stuns in reverse order so Update slows the squad,
	/// then removes dead unit objects.
	/// </summary>
	public void ApplyBullet(BulletData data_)
	{
		Units -= data_.UnitsDamage;

		ArrayList list = data_.Stun;
		int i = list.Count;
		while((i-=1) > -1)
		{
			_stun_list.Add(list[i]);
		}

		UpdateUnits();
	}

	/// <summary>
	/// Same steps as ApplyBullet, using spec place data.
	/// </summary>
	public void ApplySpecPlace(SpecPlaceData data_)
	{
		Units -= data_.UnitsDamage;

		ArrayList list = data_.Stun;
		int i = list.Count;
		while((i-=1) > -1)
		{
			_stun_list.Add(list[i]);
		}
		UpdateUnits();
	}

	/// <summary>
	/// Any owner other than PLAYER decrements the enemy counter.
	/// </summary>
	void OnDestroy()
	{

		DestroyGMO(tf_object);

		if (Owner == SquadData.OwnerType.PLAYER)
		{
			count_alive --;
		}else
		{
			count_alive_enemy --;
		}
	}

	/// <summary>
	/// A float count; fights floor it and SetData rounds it, while UpdateUnits truncates it against
	/// the object count.
	/// </summary>
	public float Units
	{
		get 
		{
			return _dataobj.Units;
		}
		set 
		{
			_dataobj.Units = value;
		}
	}

	public SquadData.OwnerType Owner
	{
		get 
		{
			return _dataobj.Owner;
		}
		set 
		{
			_dataobj.Owner = value;
		}
	}

	public SquadData.SquadType Type
	{
		get 
		{
			return _dataobj.Type;
		}
		set 
		{
			_dataobj.Type = value;
		}
	}

	public float BonusAginstType(SquadData.SquadType data_)
	{
		return _dataobj.BonusAginstType(data_);
	}

	/// <summary>
	/// Terrain is ignored. Anything under "Destoyers" wipes the squad. A neutral dome other than
	/// the source stops movement. Another squad starts a fight.
	/// </summary>
	void OnTriggerEnter(Collider c)
	{
		if (c.gameObject.name == "Terrain") return;
		if (Util.IsParent(c.gameObject.transform, "Destoyers"))
		{
			KillAll();
			ChessModeTimer.SwitchTurn();
		}
		if(c.gameObject.name == "NeutralDomePref")
		{
			if(c.gameObject != _parent_dome.gameObject)
			_moveable = false;
		}

		if(c.gameObject.name == COLLIDER_NAME)
		{
			if(Owner == SquadData.OwnerType.PLAYER)
			{
				HandHelper.RightTurn();
			}

			SquadBS another = c.gameObject.GetComponent("SquadBS") as SquadBS;
			SquadData.OwnerType owner = another.Owner;
			float another_units = another.Units;
			// Ends the contact when either side is empty or both share an owner, so when the other
			// squad's handler already resolved this contact and set one side to 0, it is not
			// fought twice.
			if (Units == 0 || another.Units == 0 || owner == Owner)
				return;

			collide_with_squad = true;
			// Smoke and the 1.5 second halt are skipped at low FPS; -1 means FPS is not measured.
			if (FPSCounter.GetFPS() > 20 || FPSCounter.GetFPS() == -1)
			{
				Vector3 position = (transform.position + another.transform.position) / 2f;
				smoke = Instantiate(battleSmokePrefab, position + new Vector3(0, 5, 0), transform.rotation) as GameObject;

				StartCoroutine("DestroySmoke", 2.2f);

				WaitSomeTime();
				another.WaitSomeTime();
			}

			float my_power_bonus = 1;
			float another_power_bonus = 1;
			if (SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_UNIT, Owner))
			{
				my_power_bonus = SkillLevel.GetSkill(SkillLevel.Type.BOOST_UNIT, Owner).factor;
			}
			if (SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_UNIT, another.Owner))
			{
				another_power_bonus = SkillLevel.GetSkill(SkillLevel.Type.BOOST_UNIT, another.Owner).factor;
			}


			float my_bonus = (_dataobj.BonusAginstType(another.Type)) * my_power_bonus;
			float another_bonus = another.BonusAginstType(_dataobj.Type) * another_power_bonus;

			// The lab defence bonus goes to this squad when it is the player's, otherwise to the
			// other squad.
			if(Owner == SquadData.OwnerType.PLAYER)
			{
				my_bonus += GetBonusAgainst(this, another);
			}else
			{
				another_bonus += GetBonusAgainst(another, this);
			}

			// Example: 10 units with bonus 1.5 against 12 with bonus 1 gives 15 − 12 = 3, so this
			// squad keeps floor(3 / 1.5) = 2 and the other gets 0. A balance of exactly 0 zeroes
			// both sides.
			float balance = Units * my_bonus - another_units * another_bonus;

			if (balance > 0)
			{
				Units = Mathf.Floor(balance / my_bonus);
				another.Units = 0;
			}else
			{
				another.Units = Mathf.Floor(-balance / another_bonus);
				Units = 0;
			}

			ShowAttackAnimation(Units == 0);
			another.ShowAttackAnimation(another.Units == 0);

			another.UpdateUnits();
			UpdateUnits();

			ChessModeTimer.SwitchTurn();
		}
	}
	/// <summary>
	/// Zeroes the count so UpdateUnits kills every unit object; if the list is already empty,
	/// UpdateUnits returns at its first check.
	/// </summary>
	public void KillAll()
	{
		HideTFObject();
		_moveable = false;
		_current_destroy_obj = gameObject;
		Units =  0;
		UpdateUnits();
	}

	IEnumerator DestroySmoke(float time)
	{
		yield return new WaitForSeconds(time);
		Destroy(smoke);
	}

	public bool IsThisDomeParent(DomeBehaviourScript data_)
	{
		return (data_ == _parent_dome);
	}

	/// <summary>
	/// The lab value for the player squad's type times that squad's type bonus against the enemy
	/// type; a type bonus of 2 and lab value 0.1 give 0.2.
	/// </summary>
	float GetBonusAgainst(SquadBS player, SquadBS enemy)
	{
		float bonus_factor = 0;
		switch(player.Type)
		{
		case(SquadData.SquadType.AIR):
			bonus_factor = UserDataStorage.GetLabItemBonus("defAir");
			break;
		case(SquadData.SquadType.SHOOTING):
			bonus_factor = UserDataStorage.GetLabItemBonus("defSho");
			break;
		case(SquadData.SquadType.MELEE):
			bonus_factor = UserDataStorage.GetLabItemBonus("defMele");
			break;
		}
		return player.BonusAginstType(enemy.Type) * bonus_factor;
	}

	/// <summary>
	/// Physics collisions get the same handling as trigger contacts.
	/// </summary>
	void OnCollisionEnter(Collision c)
	{
		OnTriggerEnter(c.gameObject.collider);
	}

	/// <summary>
	/// Kills the surplus objects from the front of the list. With 8 objects and Units 5, indices
	/// 0–2 die and 5 remain. Fractions truncate, so Units 4.5 also kills 3. While Units is at least
	/// the object count, which is capped at 20, nothing happens.
	/// </summary>
	public void UpdateUnits()
	{
		if(_unit_list.Count - Units <= 0) return;
		ArrayList new_list = new ArrayList();
		int dead_count = (int)(_unit_list.Count - Units);

		for(int i = 0; i < _unit_list.Count; i++)
		{
			GameObject obj = _unit_list[i] as GameObject;
			if(i < dead_count)
			{
				UnitBS unit = obj.GetComponent<UnitBS>();
				unit.Kill();
			}else
			{
				new_list.Add(obj);
			}
		}

		_unit_list = new_list;

		// The tooltip refresh waits while a fight animation runs; ShowRunAnimation refreshes it
		// afterwards.
		if(tf != null && !is_attaking)
		{
			tf.UpdateData();
		}

		if(_unit_list.Count == 0)
		{

			_current_destroy_obj = gameObject;
			_moveable = false;
			isAlive = false;
			HideTFObject();
			// Dropping the collider stops further contacts during the one second before
			// DestroyGameObject removes the squad.
			gameObject.collider.transform.position += new Vector3(0,-50,0);
			Units = 0;

			StartCoroutine("DestroyGameObject");
		}else
		{
			first_unit = (_unit_list[0] as GameObject).GetComponent<UnitBS>();
		}
	}

	/// <summary>
	/// Plays hit animations and sets is_attaking, which ShowRunAnimation clears after 0.8 seconds.
	/// </summary>
	public void ShowAttackAnimation(bool destroy_)
	{
		if(Owner == SquadData.OwnerType.PLAYER)
		{
			SoundManager.Play(SoundManager.FIGHT, 100, false, 0.2f); 
		}

		is_attaking = true;
		for(int i = 0; i < _unit_list.Count; i++)
		{
			GameObject unit = _unit_list[i] as GameObject;
			if(unit != null)
			{
				unit.SendMessage("StartHitAnimation");
			}
		}

		StartCoroutine("ShowRunAnimation",0.8f);
	}

	/// <summary>
	/// Only active units with a UnitBS play the victory animation.
	/// </summary>
	IEnumerator ShowVictoryAnimation(float time)
	{
		yield return new WaitForSeconds(time);
		for(int i = 0; i < _unit_list.Count; i++)
		{

			GameObject unit = _unit_list[i] as GameObject;
			if(unit != null)
			{
				UnitBS ubs = unit.GetComponent<UnitBS>();
				if(ubs != null)
				{
					if(unit.active)
					{
						unit.SendMessage("StartVictoryAnimation");
					}
				}
			}
		}
	}

	public void KillUnits()
	{
		KillAll();
	}

	IEnumerator ShowRunAnimation(float time)
	{
		yield return new WaitForSeconds(time);
		is_attaking = false;
		if(tf != null)
		{
			tf.UpdateData();
		}
		for(int i = _unit_list.Count; (i-=1) > -1;)
		{

		GameObject unit = _unit_list[i] as GameObject;
		UnitBS ubs = unit.GetComponent<UnitBS>();
		if(ubs != null)
		{
			if(unit != null)
			{unit.SendMessage("StartRunAnimation");}
		}

		}
	}

	/// <summary>
	/// Halts the squad for 1.5 seconds; it does nothing when the squad is already stopped, so it
	/// never restarts movement that was stopped for another reason.
	/// </summary>
	public void WaitSomeTime()
	{
		if(!_moveable)
		{
			return;
		}
		_moveable = false;
		StartCoroutine ("Wait");
	}

	private IEnumerator Wait()
	{
		yield return new WaitForSeconds(1.5f);
		_moveable = true;
	}

	/// <summary>
	/// Moves the tooltip far up instead of destroying it; OnDestroy destroys it.
	/// </summary>
	public void HideTFObject()
	{
		if(tf_object != null)
		{
			tf_object.transform.position += new Vector3(0, 200000, 0);
			return;
		}
	}

	private void DestroyGMO(GameObject gmo)
	{
		Destroy(gmo);
	}

	/// <summary>
	/// Waits one second before destroying the squad.
	/// </summary>
	IEnumerator DestroyGameObject()
	{
		yield return new WaitForSeconds(1f);
		Destroy(gameObject);
	}

	public void SetMoveAble(bool mov)
	{
		_moveable = mov;
	}
}
