/*
 * Runs one tower on the map. Each tower keeps its unit count, cap, owner, type and defence in a
 * DomeData object, produces units on a timer, lets the player drag an arrow from an owned tower to
 * send a squad, and resolves squads that reach it. Update keeps calling Init until the cameras and
 * DomeInfoHolder exist. After that it drives skill effects, production, selection, release
 * handling and cannon turning. Arrivals pass through OnTriggerEnter, OnEnemyAttack,
 * CountAttackResult and WaitForWalkIn, and a capture ends in SetOwnerView. Unit gains queued from
 * merges and captures are counted up by the AddUnit coroutine through add_units, while the static
 * domes list, selectedDome and mouse_pressed are shared by every instance.
 */
using UnityEngine;
using System.Collections;

public class DomeBehaviourScript : MonoBehaviour
{
	[HideInInspector]
	public bool test;
	/// <summary>
	/// Increments on every Init call, so a tower whose Init is retried from Update takes a higher
	/// ID on each attempt.
	/// </summary>
	private static int _id_counter = 0;
	public int ID = -1;
	/// <summary>
	/// Shared by all towers: set on left-button down in Update and cleared in OnMouseUpOutCheck on
	/// button up or on any ended touch.
	/// </summary>
	public static bool mouse_pressed;
	public GameObject ai_manager;
	public GameObject attack_manager;
	public GameObject lastUnit;
	/// <summary>
	/// Set in Update while this tower is selected and cleared to null on release in
	/// OnMouseUpOutCheck.
	/// </summary>
	public static DomeBehaviourScript selectedDome;
	public float defaultDefence = 1.0f;
	public float defaultUnits;
	public float defaultMaxUnits;
	/// <summary>
	/// Starting values resolved in Init from the defaults, the movie parameters or the mode fields,
	/// then copied into _dataobj through Units and MaxUnits.
	/// </summary>
	private float currentUnits;
	private float currentMaxUnits;
	private SquadData.OwnerType currentOwner;
	public SquadData.SquadType currentType;
	public SquadData.OwnerType defaultOwner;
	public SquadData.SquadType defaultType;
	public float defaultProduceOneUnitTime = 2.0f;
	public float shotReloadModifier = 1.0f;
	/// <summary>
	/// Backing store for Units, MaxUnits, Owner, Type and Defence; Init also hands this same
	/// instance to the info display through "Connect".
	/// </summary>
	private DomeData _dataobj = new DomeData();
	public BulletData.BulletType defaultBulletType;
	/// <summary>
	/// Maps each SquadType to its child tower model; Init hides all of them and SetOwnerView
	/// activates the one for the current Type.
	/// </summary>
	private System.Collections.Hashtable towers;
	private GameObject arrow;
	private GameObject wall;
	public GameObject textHolder;
	private DomeInfoBS tf;
	public bool selected;
	private Camera ui_camera;
	private Camera main_camera;
	private float timer;

	private float _start_timer;
	private float _start_shot_timer;
	private bool _able_to_shot = true;
	private float _defaultShotReloadTime = 2.0f;
	/// <summary>
	/// ChangeMat counts this down once per material flip. From 0, the first change does a single
	/// swap and then resets it to 6, so each later change blinks through six 0.1 s steps before it
	/// settles.
	/// </summary>
	private int _change_anim_count = 0;
	private GameObject _stun_sphere;
	private GameObject _stun_production;
	/// <summary>
	/// SetOwnerView appends the owner on every call, including repeats of the same owner; the list
	/// feeds the recapture count.
	/// </summary>
	private System.Collections.ArrayList history_owners = new System.Collections.ArrayList();
	private Object _bulletPref;

	/// <summary>
	/// Pending unit changes that AddUnit and SubUnit drain a few at a time; the *_started flags
	/// mark a drain in progress.
	/// </summary>
	private int add_units;
	private int sub_units;
	private bool add_units_started;
	private bool sub_units_started;

	/// <summary>
	/// Written by SendSquad and read by WaitForCountResult to pick its delay.
	/// </summary>
	private float time_last_send_squad = 0.0f;

	private static System.Collections.Generic.List<DomeBehaviourScript> _domes;
	private bool onOverArrow;

	public static Vector3 arrow_direction = new Vector3(0, -10, 0);
	/// <summary>
	/// Last mouse position seen while dragging, so the arrow is only recomputed when the pointer
	/// moves and the cursor highlight is only cleared after movement.
	/// </summary>
	private Vector3 prevPos;

	private Material _current_material;

	/// <summary>
	/// Target recorded by OnUserMouseDownMove (a tower's arrow position or a teleport position);
	/// OnUserMouseUp sends the squad there.
	/// </summary>
	private Vector3 last_send_point = default(Vector3);

	/// <summary>
	/// Arguments captured for the ChangeMat coroutine; the owner snapshot lets a queued step detect
	/// that the owner changed since it was scheduled.
	/// </summary>
	private struct NewMaterialObject
	{
		public Material materialOld;
		public Material materialNew;
		public GameObject obj;
		public SquadData.OwnerType owner;
	};

	public static System.Collections.Generic.List<DomeBehaviourScript> domes
	{
		get
		{
			// Built lazily from the children of the object named "Domes", skipping children
			// without this component. The field is static, so the cached list stays until
			// something assigns the setter.
			if (_domes == null)
			{
				_domes = new System.Collections.Generic.List<DomeBehaviourScript>();
				GameObject domes_object = GameObject.Find("Domes");
				for (int i = 0; i < domes_object.transform.childCount; i++)
				{
					DomeBehaviourScript script = domes_object.transform.GetChild(i).gameObject.GetComponent<DomeBehaviourScript>();
					if (script != null)
					{
						_domes.Add(script);
					}
				}
			}
			return _domes;
		}
		set
		{
			_domes = value;
		}
	}

	public System.Collections.ArrayList atttackSquads = new System.Collections.ArrayList();

	/// <summary>
	/// Stays false until Init gets through all of its early returns; until then Update calls Init
	/// every frame and does nothing else.
	/// </summary>
	public bool _inited;

	private void Start()
	{
	}

	public object[] attacksq = new object[1];
	/// <summary>
	/// Keeps the NEED_FOR_SPEED halving from being applied again, since Init can run many times on
	/// the same tower.
	/// </summary>
	private bool produce_time_halved;

	/// <summary>
	/// Resolves the starting owner, type and counts, then builds the visuals only once the UI
	/// camera, the main camera and DomeInfoHolder are present; any early return leaves _inited
	/// false so Update retries. Passing second = true keeps the movie path from reapplying
	/// MovieDomeParameters.
	/// </summary>
	public void Init(bool second = false)
	{
		if (UIGameBS.Instance != null)
		{
			UIGameBS.Instance.CameraOn();
		}

		selected = false;
		mouse_pressed = false;
		time_last_send_squad = 0;
		first_capture_by_user = true;
		_id_counter++;
		ID = _id_counter;

		mode = UserDataStorage.mode;
		// True while the "31Movie" movie exists and has not been shown; in that case the tower's
		// MovieDomeParameters, if present, replace the defaults and the mode switch is skipped.
		bool _is_movie_31 = (Movie.GetMovie("31Movie") != null && !Movie.GetMovie("31Movie").IsShown);

		currentOwner = defaultOwner;
		currentType = defaultType;
		currentUnits = defaultUnits;
		currentMaxUnits = defaultMaxUnits;
		if (_is_movie_31)
		{
			MovieDomeParameters mdp = gameObject.GetComponent<MovieDomeParameters>();
			if (mdp != null && !second)
			{
				currentOwner = mdp.defaultOwner;
				currentUnits = mdp.units;
				currentMaxUnits = mdp.max_units;
				currentType = mdp.type;
			}
		}
		else
		{
			// Each mode may override the default count, cap and owner. NEED_FOR_SPEED and
			// CANNON_RUSH change only timing or bullet type, and modes not listed keep the
			// defaults.
			switch (mode)
			{
				case Level.LevelMode.ATTACK:
					currentUnits = attackUnits;
					currentMaxUnits = attackMaxUnits;
					currentOwner = attackOwner;
					break;
				case Level.LevelMode.DEFENCE:
					currentUnits = defenceUnits;
					currentMaxUnits = defenceMaxUnits;
					currentOwner = defenceOwner;
					break;
				case Level.LevelMode.NEED_FOR_SPEED:
					// Halves the per-unit time once, for example from 2.0 s to 1.0 s.
					if (!produce_time_halved) defaultProduceOneUnitTime *= 0.5f;
					produce_time_halved = true;
					break;
				case Level.LevelMode.CANNON_RUSH:
					defaultBulletType = BulletData.BulletType.GARBAGE;
					break;
				case Level.LevelMode.KING_OF_THE_HILL:
					currentUnits = kingUnits;
					currentMaxUnits = kingMaxUnits;
					currentOwner = kingOwner;

					if (king)
					{
						GameObject _king_tower_sel = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/KingTower_sel"));
						_king_tower_sel.transform.position = this.transform.position;
						_king_tower_sel.transform.parent = this.transform;
					}
					break;
				case Level.LevelMode.PAZZLE:
					currentUnits = pazzleUnits;
					currentMaxUnits = pazzleMaxUnits;
					currentOwner = pazzleOwner;
					break;
			}
		}

		ui_camera = Util.GetCamByName("Camera");
		main_camera = Camera.main;
		
		// Without a UI camera (outside the movie cases) or a main camera, the tower stays
		// uninitialised and Update calls Init again next frame.
		if ((ui_camera == null && !_is_movie_31 && !StandartMovie.IsPlaying()) || ID == -1 || main_camera == null)
		{
			return;
		}
		if (DomeInfoHolder.GetInstance() == null && !_is_movie_31 && !StandartMovie.IsPlaying()) return;
		
		_inited = true;
		// Tower lookups are rebuilt on each successful pass, and every found model is hidden so
		// that SetOwnerView can show only the one matching Type.
		towers = new System.Collections.Hashtable();
		towers.Add(SquadData.SquadType.MELEE, Util.GetChildByName(this.transform, "BunkerTowerGray"));
		towers.Add(SquadData.SquadType.SHOOTING, Util.GetChildByName(this.transform, "BeaconTowerGray"));
		towers.Add(SquadData.SquadType.AIR, Util.GetChildByName(this.transform, "ControlTowerGray"));
		foreach (System.Collections.DictionaryEntry tw in towers)
		{
            if (tw.Value != null)
            {
                (tw.Value as GameObject).SetActiveRecursively(false);
            }
		}
		ui_camera = Util.GetCamByName("Camera");
		main_camera = Camera.main;
		
		// Owner is written into _dataobj before the mode adjustments below, because those checks
		// read Owner back from it.
		Owner = currentOwner;

		if (mode == Level.LevelMode.BOBBY_FISHER_MODE && Owner == SquadData.OwnerType.ENEMY)
		{
			// Raises an enemy cap by half of itself, rounded down: a cap of 15 becomes 15 + 7 =
			// 22.
			this.currentMaxUnits += Mathf.FloorToInt(currentMaxUnits * 0.5f);
		}
		
		// The "unitStart" lab bonus applies only to towers that start as the player's.
		float lab_bonus = UserDataStorage.GetLabItemBonus("unitStart");
		if (Owner != SquadData.OwnerType.PLAYER)
		{
			lab_bonus = 0;
		}
		
		// Doubles enemy count and cap in HELL mode: 10/20 becomes 20/40.
		if (UserDataStorage.mode == Level.LevelMode.HELL && Owner == SquadData.OwnerType.ENEMY)
		{
			this.currentUnits *= 2;
			this.currentMaxUnits *= 2;
			
		}
		
		// The lab bonus is truncated before it is added: 12 units with a bonus of 2.7 start at 14.
		Units = currentUnits + (int)lab_bonus;
		MaxUnits = currentMaxUnits;
		Type = currentType;
		
		_dataobj.Defence = defaultDefence;
		
		wall = Util.GetChildByName(this.transform, "DomeWall");
		// The wall model shows only when defence is above 1.
		if (defaultDefence > 1.0f)
		{
			wall.SetActiveRecursively(true);
		}
		else
		{
			wall.SetActiveRecursively(false);
		}
		
		textHolder = Util.GetChildByName(this.transform, "DomeText");
		// The movie cases can get past the first holder check without a DomeInfoHolder; this marks
		// the tower uninitialised so the info display is created on a later retry.
		if (DomeInfoHolder.GetInstance() == null)
		{
			_inited = false;
			return;
		}
		
		if (DomeInfoHolder.GetInstance() != null)
		{
			// The info display is spawned 12 units above the text anchor and connected to
			// _dataobj, so it shows the same data this script changes.
			GameObject info_object = Instantiate(Resources.Load("Prefabs/DomeInfoPref"), textHolder.transform.position + new Vector3(0, 12, 0), new Quaternion()) as GameObject;
			tf = info_object.GetComponent<DomeInfoBS>();
			tf.SendMessage("Connect", _dataobj);
			DomeInfoHolder.GetInstance().ConnectDome(this, tf);
		}
		
		if (ai_manager != null)
		{
			ai_manager.SendMessage("ConnectDome", this);
		}
		if (attack_manager != null)
		{
			attack_manager.SendMessage("ConnectDome", this);
		}
		_bulletPref = Resources.Load("Prefabs/Bullet");
		// On the first successful Init, arrow is still null at this point, so SetOwnerView skips
		// the arrow reset and the cursor lookup; later owner changes do both.
		SetOwnerView();
		
		arrow = Util.GetChildByName(this.transform, "arrow");
		// The arrow is hidden by zero scale and only scaled up while dragging.
		arrow.transform.localScale = new Vector3(0, 0, 0);
		prevPos = Vector3.zero;
		gameObject.isStatic = true;
	}
	
	/// <summary>
	/// Sets the object that Update turns the cannon toward.
	/// </summary>
	public void RotateTo(SquadBS data_)
	{
		rot_target = data_.gameObject;
	}
	
	private bool _changing;
	
	/// <summary>
	/// Runs after Init and after every capture. It registers the tower with NAIManager, shows the
	/// tower model for Type, starts the material blink, creates the cannon once and updates the
	/// recapture count. It needs the child for the current Type to have been found in Init, because
	/// the model is used without a null check.
	/// </summary>
	public void SetOwnerView()
	{
		if (!NAIManager.IsConnected(this))
		{
			NAIManager.ConnectDome(this);
		}
		AttackBalancePicture.Hide();
		
		OnOverArrow = false;
		if (arrow != null)
		{
			arrow.transform.localScale = Vector3.zero;
		}
		GameObject tower = (towers[Type] as GameObject);
		tower.SetActiveRecursively(true);

		_current_material = GetNeedMaterial();
		
		// Models with their own renderer are recoloured directly; the others are recoloured
		// through their "Body" child and also carry a cannon on "TowerHolder".
		if (tower.renderer != null)
		{
			ChangeMaterialAnimation(tower, tower.renderer.material, GetNeedMaterial());
		}
		else
		{
			GameObject tower_body = Util.GetChildByName(tower.transform, "Body");
			ChangeMaterialAnimation(tower_body, tower_body.renderer.material, GetNeedMaterial());
			
			cannon_holder = Util.GetChildByName(tower.transform, "TowerHolder");
			// The cannon is created only while _cannon is null. The bullet type picks the prefab,
			// and NONE or unlisted types leave it null, which makes Shot return without firing.
			if (_cannon == null) switch (defaultBulletType)
			{
				case BulletData.BulletType.SPLASH:
				case BulletData.BulletType.GARBAGE:
					_cannon = (GameObject)Instantiate(Resources.Load("Prefabs/Bigcannon"), cannon_holder.transform.position, new Quaternion());
					break;
				case BulletData.BulletType.FROZEN:
				case BulletData.BulletType.HYDRANT:
					_cannon = (GameObject)Instantiate(Resources.Load("Prefabs/tower_hydrant2"), cannon_holder.transform.position, new Quaternion());
					_cannon.transform.localEulerAngles = new Vector3(-90, 0, 0);
					break;
				case BulletData.BulletType.SNIPER:
				case BulletData.BulletType.CACTUS:
					_cannon = (GameObject)Instantiate(Resources.Load("Prefabs/tower_cactus 1"), cannon_holder.transform.position, new Quaternion());
					_cannon.transform.localEulerAngles = new Vector3(-90, 0, 0);
					break;
			}
			
			if (_cannon != null)
			{
				_cannon.transform.parent = cannon_holder.transform;
				_cannon.transform.localPosition = new Vector3(0, 0, 0);
				_cannon.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				cannon_holder.transform.localScale = new Vector3(1, 1, 1);
			}
		}
		
		history_owners.Add(Owner);
		int _recaptures = 0;
		bool _was_enemy = false;
		
		// The first ENEMY entry arms the count, and each PLAYER entry after it adds one. History
		// NEUTRAL, ENEMY, PLAYER, ENEMY, PLAYER gives 2.
		foreach (SquadData.OwnerType owner_ in history_owners)
		{
			if (owner_ == SquadData.OwnerType.ENEMY && !_was_enemy)
			{
				_was_enemy = true;
			}
			else if (_was_enemy && owner_ == SquadData.OwnerType.PLAYER)
			{
				_recaptures++;
			}
		}
		CurrentLevelData.SetTowerRecaptured(this, _recaptures);
		
		// These caches are filled once and used by the highlight clearing in OnOverArrow and
		// ClearDome.
		if (_tower == null)
		{
			_tower = (towers[Type] as GameObject);
		}
		if (_towerbody == null && _tower != null)
		{
			_towerbody = Util.GetChildByName(_tower.transform, "Body");
		}
		if (_arow_cursor == null && arrow != null)
		{
			_arow_cursor = arrow.transform.Find("Arrow_cursor").gameObject;
		}
	}
	
	/// <summary>
	/// Builds the material resource name from a type prefix and an owner suffix; SHOOTING with
	/// PLAYER loads "BeaconTowerUserMat". Any owner other than PLAYER or ENEMY gets the neutral
	/// material.
	/// </summary>
	private Material GetNeedMaterial()
	{
		string postfix = string.Empty;
		switch (Type)
		{
			case SquadData.SquadType.AIR:
				postfix = "Control";
				break;
			case SquadData.SquadType.MELEE:
				postfix = "Bunker";
				break;
			case SquadData.SquadType.SHOOTING:
				postfix = "Beacon";
				break;
		}
		Material material = null;
		switch (Owner)
		{
			case SquadData.OwnerType.PLAYER:
				material = Resources.Load(postfix + "TowerUserMat", typeof(Material)) as Material;
				break;
			case SquadData.OwnerType.ENEMY:
				material = Resources.Load(postfix + "TowerEnemyMat", typeof(Material)) as Material;
				break;
			default:
				material = Resources.Load(postfix + "TowerNeutralMat", typeof(Material)) as Material;
				break;
		}
		return material;
	}
	
	private void ChangeMaterialAnimation(GameObject obj, Material oldMat, Material newMat)
	{
		// While this is true, setting OnOverArrow to false does not clear highlights, so clearing
		// cannot overwrite the blinking material.
		_changing = true;
		NewMaterialObject o;
		o.materialOld = oldMat;
		o.materialNew = newMat;
		o.obj = obj;
		o.owner = Owner;
		
		StartCoroutine("ChangeMat", o);
	}

	/// <summary>
	/// Each step waits 0.1 s, then swaps between the old and new material and schedules the next
	/// step while the counter is above 0. The last step forces the new material. If the owner
	/// changed since scheduling, the step does nothing, and the newer change's animation stays in
	/// charge.
	/// </summary>
	System.Collections.IEnumerator ChangeMat(NewMaterialObject o)
	{
		yield return new WaitForSeconds(0.1f);
		if (o.owner == Owner)
		{
			o.obj.transform.renderer.material = o.obj.transform.renderer.material == o.materialOld ?
				o.materialNew : o.materialOld;
			
			_change_anim_count--;
			if (_change_anim_count > 0)
			{
				ChangeMaterialAnimation(o.obj, o.materialOld, o.materialNew);
			}
			else
			{
				o.obj.transform.renderer.material = o.materialNew;
				_change_anim_count = 6;
				_changing = false;
			}
		}
	}
	
	private void ShowFirstAttackText(string text)
	{
		FirstCaptureTextBS.Show(text);
	}
	
	GameObject _tower;
	GameObject _towerbody;
	GameObject _arow_cursor;
	
	private void Update()
	{
		if (!_inited)
		{
			Init();
			return;
		}

		// Nothing runs while paused, after the level timer stops with the tutorial complete, or
		// during the tutorial when it does not allow play.
		if (PauseBS.Pause || (LevelTimer.Stopped() && TutorialScript.Complete) || (!TutorialScript.Complete && !TutorialScript.allow)) return;
		
		// Skill effects exist only on player towers; any other owner destroys them, for example
		// right after a capture.
		if (Owner == SquadData.OwnerType.PLAYER)
		{
			if (SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_PRODUCTION, SquadData.OwnerType.PLAYER))
			{
				AddTowerBoostProductionSkill();
			}
			else
			{
				Destroy(_stun_production);
				_stun_production = null;
			}

			if (SkillLevel.ActiveSkill(SkillLevel.Type.TOWER_GOD_MODE, SquadData.OwnerType.PLAYER))
			{
				AddTowerGodPowerSkill();
			}
			else
			{
				Destroy(_stun_sphere);
				_stun_sphere = null;
			}
		}
		else
		{
			Destroy(_stun_production);
			_stun_production = null;

			Destroy(_stun_sphere);
			_stun_sphere = null;
		}
		
		// Neutral towers never produce. With a delay of 2 s, an owned tower gains one unit every 2
		// s until ProduceUnits hits the cap.
		if (Time.time - _start_timer >= ProduceTimerDelay && Owner != SquadData.OwnerType.NEUTRAL)
		{
			_start_timer = Time.time;
			ProduceUnits();
		}

		// Only a player tower with units can become selected, and in CHESS mode only on the
		// player's turn.
		if (Units > 0)
		{
			if (Owner == SquadData.OwnerType.PLAYER)
			{
				if (UserDataStorage.mode != Level.LevelMode.CHESS || (UserDataStorage.mode == Level.LevelMode.CHESS && ChessModeTimer.IsPlayerTurn()))
				{
					if (Input.GetMouseButtonDown(0))
					{
						mouse_pressed = true;
					}
					
					if (mouse_pressed)
					{
						Util.MouseObjInfo obj_inf = Util.GetMouseObjectInfo(Camera.main);
						if (obj_inf.gameObj == this.gameObject)
						{
							// Selection is exclusive: pressing on this tower selects it only when
							// no other tower is already selected.
							bool _anySelect = true;
							foreach (DomeBehaviourScript dome in domes)
							{
								if (dome.selected && dome != this)
								{
									_anySelect = false;
									break;
								}
							}
							selected = _anySelect;
						}
						if (Units == 0) selected = false;
						if (selected)
						{
							selectedDome = this;
						}
					}
				}
			}
		}
		OnMouseUpOutCheck();
		// With a reload of 2 s and a modifier of 1, Shot works again 2 s after the last shot.
		_able_to_shot = (Time.time - _start_shot_timer > _defaultShotReloadTime * shotReloadModifier);
		
		if (cannon_holder == null || rot_target == null) return;
		// Turns the cannon toward rot_target by at most 2 degrees per frame, then snaps within 2
		// degrees. For cannon 10 and target 20, the difference is -10, the step is -2 and
		// cannon_angle becomes 12.
		float target_angle = Util.RotateObjectByDirection(cannon_holder.transform, rot_target.transform.position, 1);
		if (Mathf.Abs(cannon_angle - target_angle) > 2)
		{
			float step = (Mathf.Abs(cannon_angle - target_angle) / (cannon_angle - target_angle)) * 2;
			cannon_angle = cannon_angle - step;
			Util.RotateObjectByDirection(cannon_holder.transform, rot_target.transform.position, step);
		}
		else
		{
			cannon_angle = target_angle;
		}
	}
	
	/// <summary>
	/// Treats the tower itself, objects under a parent of this name, and this tower's "stun" effect
	/// children as this tower.
	/// </summary>
	private bool IsThisDome(GameObject gmo)
	{
		return (gmo == this.gameObject ||
		        Util.IsParent(gmo.transform, this.gameObject.name) ||
		        (gmo.name == "stun" && gmo.transform.parent == this.transform));
	}
	
	GameObject hilighted_dome_last;
	/// <summary>
	/// Setting this to false clears the tower highlight unless a material blink is running; the
	/// arrow cursor is cleared only if the mouse moved since prevPos.
	/// </summary>
	private bool OnOverArrow
	{
		get { return onOverArrow; }
		set
		{
			onOverArrow = value;
			if (!value && !_changing) 
			{
				if (_towerbody != null && _current_material != null)
				{
					HilightDomeScript.ClearDome(_towerbody, _current_material);
					Vector3 pos = Input.mousePosition;
					if (prevPos.x != pos.x || prevPos.y != pos.y || prevPos.z != pos.z)
					{
						HilightDomeScript.Clear(_arow_cursor);
					}
				}
			}
		}
	}
	
	GameObject rot_target;
	float cannon_angle;
	GameObject cannon_holder;
	
	/// <summary>
	/// Seconds per produced unit. A player tower divides its base by one plus the lab bonus for its
	/// type: 2 / 1.25 = 1.6 s. BOOST_PRODUCTION divides by the skill factor and multiplies by 1.5,
	/// so factor 3 gives 0.8 s. Other owners use the AI time plus playerSkill, halved for the enemy
	/// in BOBBY_FISHER_MODE.
	/// </summary>
	float ProduceTimerDelay
	{
		get
		{
			float unitsbonus = 0;
			switch (Type)
			{
				case SquadData.SquadType.AIR:
					unitsbonus = UserDataStorage.GetLabItemBonus("genAir");
					break;
				case SquadData.SquadType.SHOOTING:
					unitsbonus = UserDataStorage.GetLabItemBonus("genSho");
					break;
				case SquadData.SquadType.MELEE:
					unitsbonus = UserDataStorage.GetLabItemBonus("genMele");
					break;
			}
			
			float AdditionalPlayerTime = 1;
			if (UserDataStorage.mode == Level.LevelMode.BOBBY_FISHER_MODE && Owner == SquadData.OwnerType.ENEMY)
			{
				AdditionalPlayerTime = 0.5f;
			}
			if (Owner == SquadData.OwnerType.PLAYER)
			{
				AdditionalPlayerTime = 1 / (AdditionalPlayerTime * (1 + unitsbonus));
			}
			
			if (SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_PRODUCTION, this.Owner))
			{
				if (Owner == SquadData.OwnerType.PLAYER)
				{
					return AdditionalPlayerTime * defaultProduceOneUnitTime / SkillLevel.GetSkill(SkillLevel.Type.BOOST_PRODUCTION, Owner).factor * 1.5f;
				}
				return AdditionalPlayerTime * NAIManager.instance.produce_unit_time / SkillLevel.GetSkill(SkillLevel.Type.BOOST_PRODUCTION, Owner).factor * 1.5f;
			}
			if (Owner == SquadData.OwnerType.PLAYER)
			{
				return AdditionalPlayerTime * defaultProduceOneUnitTime;
			}
			return AdditionalPlayerTime * (NAIManager.instance.produce_unit_time + UserDataStorage.playerSkill);
		}
	}
	
	/// <summary>
	/// Fires only when reloaded, with a bullet type other than NONE and with a cannon. The reload
	/// time is read from the spawned bullet, so it applies from this shot onward.
	/// </summary>
	public void Shot(Vector3 data_)
	{
		if (!_able_to_shot)
		{
			return;
		}
		if (defaultBulletType == BulletData.BulletType.NONE || _cannon == null)
		{
			return;
		}
		SoundManager.Play(SoundManager.CANNON_SHOT, 100, false, 0.3f);

		GameObject bullet = (GameObject)Instantiate(_bulletPref, _cannon.transform.position, this.transform.rotation);
		bullet.SendMessage("SetData", defaultBulletType);
		bullet.SendMessage("MoveTo", data_);
        BulletBS bulletBS = bullet.GetComponent<BulletBS>();
		_defaultShotReloadTime = bulletBS.DataObj.ReloadTime;
		_start_shot_timer = Time.time;
		
		_able_to_shot = false;
	}
	GameObject _cannon;
	
	public float attackUnits;
	public float attackMaxUnits;
	public SquadData.OwnerType attackOwner;
	public float defenceUnits;
	public float defenceMaxUnits;
	public SquadData.OwnerType defenceOwner;
	
	public bool king;
	public float kingUnits;
	public float kingMaxUnits;
	public SquadData.OwnerType kingOwner;

	public float pazzleUnits;
	public float pazzleMaxUnits;
	public SquadData.OwnerType pazzleOwner;
	
	public DomeData DataObj
	{
		get { return _dataobj; }
	}
	
	private Level.LevelMode mode;
	
	public float MaxUnits
	{
		get { return _dataobj.MaxUnits; }
		set { _dataobj.MaxUnits = value; }
	}
	
	public float Units
	{
		get { return Mathf.FloorToInt(_dataobj.Units); }
		set { _dataobj.Units = value; }
	}
	
	public SquadData.OwnerType Owner
	{
		get { return _dataobj.Owner; }
		set { _dataobj.Owner = value; }
	}
	
	public SquadData.SquadType Type
	{
		get { return _dataobj.Type; }
		set { _dataobj.Type = value; }
	}
	
	public bool AbleToShot
	{
		get { return _able_to_shot; }
	}
	
	/// <summary>
	/// Does nothing with no units. Otherwise it spawns a squad aimed at data_ and removes a rounded
	/// Constants.UnitsPart share of the units; a share of 0.5 with 15 units rounds 7.5 to 8 and
	/// leaves 7.
	/// </summary>
	public void SendSquad(Vector3 data_, DomeBehaviourScript dome_ = null)
	{
		if (Units <= 0)
		{
			return;
		}
		ChessModeTimer.SetTurnFlag(SquadData.OwnerType.NEUTRAL);
		
		lastUnit = (GameObject)Instantiate(Resources.Load("Prefabs/SquadPref"), this.transform.position, transform.rotation);
		lastUnit.SendMessage("SetData", this);
		lastUnit.SendMessage("MoveTo", data_);
		if(Owner == SquadData.OwnerType.PLAYER)
		{
			SoundManager.Play(SoundManager.GO + "_" + Type.ToString().ToLower() + "_voice", 100, false, 0.25f);
		}
		time_last_send_squad = Time.time;
		
		Units -= (int)Mathf.Round(Units * Constants.UnitsPart);
		
		SquadBS squad = lastUnit.GetComponent<SquadBS>();
		squad.SetMoveAble(true);
		if (attack_manager != null)
		{
			attack_manager.SendMessage("ConnectSquad", squad);
		}

		// The AA prefab is shown on the target only when an enemy squad heads for a player tower
		// it would take or tie, and none is already showing.
		if(dome_ == null)
			return;

		if (!dome_.aa_exist &&
		    squad.Owner == SquadData.OwnerType.ENEMY &&
		    dome_.Owner == SquadData.OwnerType.PLAYER &&
		    dome_.IsSquadStronger(squad))
		{
			dome_.ShowAAAnimation();
		}
	}

	/// <summary>
	/// Projects a point above the text anchor from the main camera to the screen, then into the UI
	/// camera's world space; the prefab named "AA" is removed after 1 s by DestroyAA.
	/// </summary>
	public void ShowAAAnimation()
	{
		Vector3 aaposition = Camera.main.WorldToScreenPoint(this.textHolder.transform.position + new Vector3(1, 18, 0));
		Camera camera = Util.GetCamByName("Camera");
		
		aaposition = camera.ScreenToWorldPoint(aaposition);
		
		GameObject _aa = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/comic_aa"));
		_aa.transform.position = aaposition;
		_aa.transform.parent = this.transform;
		_aa.name = "AA";
		aa_exist = true;
		StartCoroutine("DestroyAA", 1.0f);
	}
	
	private bool aa_exist;
	
	System.Collections.IEnumerator DestroyAA(float time)
	{
		yield return new WaitForSeconds(time);
		aa_exist = false;
		Transform t = this.transform.FindChild("AA");
		if ((bool)t && (bool)t.gameObject)
		{
			Destroy(t.gameObject);
		}
	}
	
	static System.Collections.Generic.Dictionary<string, int> fe;
	
	/// <summary>
	/// Uses the same power formula as CountAttackResult, but always adds the lab bonus to the
	/// defence. It returns true on a tie or loss: 10 units at power 1 against 12 at power 1 gives
	/// 10 - 12 = -2, which is true.
	/// </summary>
	bool IsSquadStronger(SquadBS opponent)
	{
		int _opponentunits = (int)opponent.Units;

		float attack_unit_boost = SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_UNIT, Owner) ? SkillLevel.GetSkill(SkillLevel.Type.BOOST_UNIT, Owner).factor : 1;
		float opponent_unit_boost = SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_UNIT, opponent.Owner) ? SkillLevel.GetSkill(SkillLevel.Type.BOOST_UNIT, opponent.Owner).factor : 1;

		float _defence_bonus = this._dataobj.Owner == SquadData.OwnerType.PLAYER ? this.talantDefenceBonus + 1 : 1;
		float _attack_bonus = opponent.Owner == SquadData.OwnerType.PLAYER ? this.talantAttackBonus + 1 : 1;
		
		float _defensePow = _dataobj.Defence * _dataobj.BonusAginstType(opponent.Type) * attack_unit_boost * _defence_bonus;
		float _attackPow = opponent.BonusAginstType(this._dataobj.Type) * opponent_unit_boost * _attack_bonus;
		
		_defensePow += GetDomeBonusAgainstLab(opponent.Type);
		
		return ((Units * _defensePow - _opponentunits * _attackPow) <= 0);
	}
	
	private void ClearDome()
	{
		if (_towerbody != null && _current_material != null)
		{
			HilightDomeScript.ClearDome(_towerbody, _current_material);
			Vector3 pos = Input.mousePosition;
			if (prevPos.x != pos.x || prevPos.y != pos.y || prevPos.z != pos.z)
			{
				HilightDomeScript.Clear(_arow_cursor);
			}
		}
	}

	/// <summary>
	/// A release is a left-button up or any touch that ended this frame. A selected tower sends on
	/// release and redraws the arrow on movement, and in CHESS mode it drops its selection on the
	/// enemy's turn.
	/// </summary>
	private void OnMouseUpOutCheck()
	{
		bool touchEnd = false;
		for (int i = 0; i < Input.touchCount; i++ )
		{
			if (Input.GetTouch(i).phase.Equals(TouchPhase.Ended))
			{
				touchEnd = true;
			}
		}


		if (Input.GetMouseButtonUp(0) || touchEnd)
		{
			mouse_pressed = false;
		}
		if (selected)
		{
			if (UserDataStorage.mode == Level.LevelMode.CHESS && ChessModeTimer.IsEnemyTurn())
			{
				selected = false;
				arrow.transform.localScale = new Vector3(0, 0, 0);
				SetAllOnOverArrowFalse();
			}
			if (Input.GetMouseButtonUp(0) || touchEnd)
			{
				mouse_pressed = false;
				selected = false;
				selectedDome = null;
				OnUserMouseUp();
			}
			else if (!(prevPos.x == Input.mousePosition.x && prevPos.y == Input.mousePosition.y && prevPos.z == Input.mousePosition.z))
			{
				prevPos = Input.mousePosition;
				if (Owner == SquadData.OwnerType.PLAYER)
				{
					OnUserMouseDownMove();
				}
			}
		}
	}

	private void SetAllOnOverArrowFalse(DomeBehaviourScript except = null)
	{
		foreach (DomeBehaviourScript dome in domes)
		{
			if (except != null && dome == except)
			{
				continue;
			}
			dome.OnOverArrow = false;
		}
	}

	/// <summary>
	/// Full length is 14 times the tower's x scale, and z scale is length over full length, capped
	/// at 0.8. With scale 2 (full 28), a distance of 14 gives 0.5 and a distance of 30 gives 0.8.
	/// </summary>
	private void RotateScaleArrow(Vector3 point, bool scale)
	{
		Util.RotateObjectByDirectionInst(arrow.transform, point, 0);
		if (scale)
		{
			float _length = Vector3.Distance(this.transform.position, point);
			float _full_length = this.transform.localScale.x * (14);
			arrow.transform.localScale = new Vector3(0.1f, 0.1f, ((_length / _full_length) > 0.8f ? 0.8f : _length / _full_length));
		}
	}

	/// <summary>
	/// A zero hit point means GetHit found no "Plane" or the pointer is over this tower, so all
	/// highlights drop. Otherwise a point 50 units beyond the pointer along the flattened direction
	/// is tested for reachability and for the first object on the way.
	/// </summary>
	private void OnUserMouseDownMove()
	{
		RaycastHit hit = GetHit();
		if (hit.point.x == 0 && hit.point.y == 0 && hit.point.z == 0)
		{
			hilighted_dome_last = null;
			SetAllOnOverArrowFalse();
			return;
		}


		RotateScaleArrow(hit.point, true);

		Vector3 direction = hit.point - this.transform.position;
		direction.Normalize();
		direction.y = 0;
		Vector3 aim_point = hit.point + direction * 50;
		bool canGo = NAIManager.instance.CanGoFromTo(this, aim_point);
		GameObject _target = NAIManager.instance.ObjectBetweenPos(this.transform.position, aim_point, Type);
		// When the path is blocked, the arrow turns red unless the blocker is named "Wall", which
		// gives a white arrow instead.
		if (!canGo)
		{
			if (_target.name != "Wall")
			{
				HilightDomeScript.HilightArrowRed(arrow.transform.Find("Arrow_cursor").gameObject);
			}
			else
			{
				HilightDomeScript.HilightArrowWhite(arrow.transform.Find("Arrow_cursor").gameObject);
			}
			hilighted_dome_last = null;
			SetAllOnOverArrowFalse();
			return;
		}

		if (_target == null)
		{
			hilighted_dome_last = null;
			SetAllOnOverArrowFalse();
			return;
		}

		DomeBehaviourScript data_dome = null;
		// Air squads pass over thorns, so the search restarts from the thorns toward the aim
		// point.
		if(_target.name.ToLower().IndexOf("thorns")>-1&&Type == SquadData.SquadType.AIR)
		{
			_target = NAIManager.instance.ObjectBetweenPos(_target.transform.position, aim_point);
		}
		if(_target == null)
		{
			return;
		}

		// Only a tower prefab or a teleport trigger yields a target; for a teleport, the tower at
		// its exit is highlighted and the teleport itself becomes the send point.
		switch (_target.name)
		{
			case "NeutralDomePref":
				data_dome = _target.GetComponent<DomeBehaviourScript>();

				Util.RotateObjectByDirectionInst(arrow.transform, data_dome.arrow.transform.position, 0);
				float _length = Vector3.Distance(this.transform.position, hit.point);
				float _dome_distance = Vector3.Distance(this.transform.position, data_dome.transform.position);
				// When the pointer is past the target tower, the arrow length becomes 70% of the
				// tower distance: with scale 2 (full 20), a tower 15 away gives 10.5 / 20 = 0.525.
				float _full_length = this.transform.localScale.x * (10);
				if (_length > _dome_distance)
				{
					_length = _dome_distance * 0.7f;
				}
				arrow.transform.localScale = new Vector3(0.1f, 0.1f, ((_length / _full_length) > 0.8f ? 0.8f : _length / _full_length));
				RotateScaleArrow(data_dome.arrow.transform.position, false);
				last_send_point = data_dome.arrow.transform.position;
				break;

			case "teleport_trigger_collider":
				TeleportBS teleport = _target.GetComponent<TeleportBS>();
				GameObject exit_target = teleport.GetHitDataFrom(this.gameObject).toObj;
				data_dome = exit_target.GetComponent<DomeBehaviourScript>();
				Util.RotateObjectByDirectionInst(arrow.transform, teleport.transform.position, 0);
				
				_length = Vector3.Distance(this.transform.position, hit.point);
				_full_length = this.transform.localScale.x * (10);
				arrow.transform.localScale = new Vector3(0.1f, 0.1f, ((_length / _full_length) > 0.8f ? 0.8f : _length / _full_length));
				RotateScaleArrow(teleport.transform.position, false);
				last_send_point = teleport.transform.position;
				break;
		}

		if (data_dome == null)
		{
			hilighted_dome_last = null;
			SetAllOnOverArrowFalse();
			return;
		}
		else
		{
			// The field is written directly, bypassing the OnOverArrow setter and its clearing.
			data_dome.onOverArrow = true;
			hilighted_dome_last = data_dome.gameObject;
		}

		HilightDomeScript.HilightByType(this.Type, data_dome.Type, ((data_dome.towers[data_dome.Type] as GameObject).transform.Find("Body")).gameObject);
		if (data_dome.Owner != this.Owner)
		{
			HilightDomeScript.HilightArrowByType(this.Type, data_dome.Type, arrow.transform.Find("Arrow_cursor").gameObject);
		}
		else
		{
			HilightDomeScript.HilightArrowWhite(arrow.transform.Find("Arrow_cursor").gameObject);
		}

		SetAllOnOverArrowFalse(data_dome);

		// The balance picture is shown only for targets the player does not own.
		if (data_dome.Owner != SquadData.OwnerType.PLAYER)
		{
			AttackBalancePicture.Show(data_dome.gameObject, data_dome.tf.transform.position, Type, data_dome.Type, data_dome.defaultDefence);
		}
		else
		{
			AttackBalancePicture.Hide();
		}
		
	}

	/// <summary>
	/// Only player towers send. The squad goes only when the tutorial accepts the highlighted
	/// target; every tower is unhighlighted afterwards and the arrow is hidden.
	/// </summary>
	private void OnUserMouseUp()
	{
		selected = false;
		AttackBalancePicture.Hide();
		if (_dataobj.Owner != SquadData.OwnerType.PLAYER)
		{
			return;
		}

		GameObject t = hilighted_dome_last != null ? hilighted_dome_last.gameObject : null;
		FirstLevelTutorial.MouseUpCheck(t);

		arrow_direction = new Vector3(0, -10, 0);
		RaycastHit hit = GetHit();
		if (((hit.point.x == 0 && hit.point.y == 0 && hit.point.z == 0)) || hit.transform == null)
		{
			arrow.transform.localScale = new Vector3(0, 0, 0);
			SetAllOnOverArrowFalse();
			hilighted_dome_last = null;
			return;
		}
		
		if (FirstLevelTutorial.RightSecondDome() && hilighted_dome_last != null)
		{
			DomeBehaviourScript data_dome = hilighted_dome_last.GetComponent<DomeBehaviourScript>();
			if (data_dome != null)
			{
				// A priority of -1 against a tower the player does not own shows wrong-turn
				// feedback but still sends, and levels below 11 also show the correct or wrong
				// text.
				if (NAIManager.TypePriority(Type, data_dome.Type) == -1 && data_dome.Owner != SquadData.OwnerType.PLAYER)
				{
					HandHelper.WrongTurn();
					if (CurrentLevelData.current.real_level_number < 11)
						CorrectWrongText.ShowCorrect(false);
				}
				else
				{
					if(NAIManager.TypePriority(Type, data_dome.Type) == 1 && CurrentLevelData.current.real_level_number < 11)
					{
						CorrectWrongText.ShowCorrect(true);
						
					}
				}
			}
			// data_dome can be null here; SendSquad then skips the AA check.
			SendSquad(last_send_point, data_dome);
		}
		foreach (DomeBehaviourScript dome in domes)
		{
			dome.onOverArrow = false;
			dome.ClearDome();
		}
		arrow.transform.localScale = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// Keeps the last "Plane" hit in array order, because RaycastAll results are not sorted by
	/// distance. If the ray also hits this tower, it returns a zero point as the "no target"
	/// marker.
	/// </summary>
	private RaycastHit GetHit()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll(ray);
		RaycastHit route = new RaycastHit();
		route.point = new Vector3(0, 0, 0);
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].transform.name == "Plane")
			{
				route = hits[i];
				
			}
			
			if (hits[i].transform.gameObject == this.gameObject)
			{
				route.point = new Vector3(0, 0, 0);
				return route;
			}
		}
		return route;
	}
	
	public float GetBonusAgainst(SquadData.SquadType data_)
	{
		return _dataobj.Defence * _dataobj.BonusAginstType(data_);
	}
	
	/// <summary>
	/// Entry for every squad touching the tower. Disabling the squad makes a second trigger return
	/// early, so each squad is handled once. Squads of the same owner are queued into add_units,
	/// god mode kills foreign squads, and the rest go to combat.
	/// </summary>
	private void OnEnemyAttack(SquadBS opponent)
	{
		int atk_index = atttackSquads.IndexOf(opponent);
		if (atk_index > -1)
		{
			atttackSquads.Remove(opponent);
			// A squad in atttackSquads is removed and the AA prefab is taken down immediately.
			StartCoroutine("DestroyAA", 0f);
		}
		if (!opponent.enabled) return;
		opponent.enabled = false;
		if (UserDataStorage.mode == Level.LevelMode.CHESS)
		{
			
			// In CHESS mode the turn switches 1 s after any arrival.
			StartCoroutine("WaitForSwithTurn", 1);
		}
		
		SquadData.OwnerType _opponentOwner = opponent.Owner;
		if (_opponentOwner == Owner)
		{
			add_units += (int)opponent.Units;
			if (!add_units_started) StartCoroutine("AddUnit");
			
			opponent.SendMessage("WalkInDome", this);
			return;
		}
		if (SkillLevel.ActiveSkill(SkillLevel.Type.TOWER_GOD_MODE, Owner) && opponent.Owner != Owner)
		{
			opponent.ShowAttackAnimation(false);
			opponent.KillUnits();
			return;
		}

		opponent.ShowAttackAnimation(true);
		CountAttackResult(opponent);
	}
	
	System.Collections.IEnumerator WaitForSwithTurn(float time)
	{
		yield return new WaitForSeconds(time);
		ChessModeTimer.SwitchTurn();
	}
	
	public void UnitInDome()
	{
	}
	
	/// <summary>
	/// Hands the tower to the winning squad's owner: it plays the pass or capture sound, spawns
	/// blue or red waves for non-neutral owners, refreshes the view and then lets the squad walk
	/// in.
	/// </summary>
	void WaitForWalkIn(SquadBS opponent)
	{
		if (Owner != opponent.Owner)
		{
			if (Owner == SquadData.OwnerType.PLAYER)
			{
				SoundManager.Play(SoundManager.PASS_TOWER, 100, false, 0.2f);
			}
			else
			{
				if (opponent.Owner == SquadData.OwnerType.PLAYER)
				{ 
					SoundManager.Play(SoundManager.CAPTURE_TOWER, 100, false, 0.15f);
				}
			}
		}

		Owner = opponent.Owner;

		if (Owner != SquadData.OwnerType.NEUTRAL)
		{
			GameObject waves = (GameObject)Instantiate(Resources.Load("Effects/" + (Owner == SquadData.OwnerType.PLAYER ? "BlueWaves" : "RedWaves")), this.transform.position + new Vector3(0, 4, 0), this.transform.rotation);
		}
		
		SetOwnerView();
		selected = false;
		opponent.SendMessage("WalkInDome", this);
	}
	
	public float talantAttackBonus
	{
		get
		{
			return UserDataStorage.GetLabItemBonus("atkUnit");
		}
	}
	public float talantDefenceBonus
	{
		get
		{
			return UserDataStorage.GetLabItemBonus("defUnit");
		}
	}

	/// <summary>
	/// Resolves combat. Both powers combine defence, type matchup, unit-boost skills and lab
	/// talents, and pending add_units are flushed into Units first so reinforcements already
	/// counting up take part. Result is Units × defence power minus attackers × attack power, and
	/// it decides the winner and the survivors.
	/// </summary>
	private void CountAttackResult(SquadBS opponent)
	{
		SquadData.OwnerType _opponentOwner = opponent.Owner;
		int _opponentunits = (int)opponent.Units;

		float attack_unit_boost = SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_UNIT, Owner) ? SkillLevel.GetSkill(SkillLevel.Type.BOOST_UNIT, Owner).factor : 1;
		float opponent_unit_boost = SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_UNIT, opponent.Owner) ? SkillLevel.GetSkill(SkillLevel.Type.BOOST_UNIT, opponent.Owner).factor : 1;

		float _defence_bonus = this._dataobj.Owner == SquadData.OwnerType.PLAYER ? this.talantDefenceBonus + 1 : 1;
		float _attack_bonus = opponent.Owner == SquadData.OwnerType.PLAYER ? this.talantAttackBonus + 1 : 1;

		float _defensePow = _dataobj.Defence * _dataobj.BonusAginstType(opponent.Type) * attack_unit_boost * _defence_bonus;
		float _attackPow = opponent.BonusAginstType(this._dataobj.Type) * opponent_unit_boost * _attack_bonus;

		// The type lab bonus goes to whichever side is the player; when the player is on neither
		// side, no lab bonus is added.
		if (Owner == SquadData.OwnerType.PLAYER)
		{
			_defensePow += GetDomeBonusAgainstLab(opponent.Type);
		}
		else if (opponent.Owner == SquadData.OwnerType.PLAYER)
		{
			_attackPow += GetSquadBonusAgainstLab(opponent);
		}
		
		StopCoroutine("AddUnit");
		Units += add_units;
		add_units = 0;
		add_units_started = false;
		
		float result = Units * _defensePow - _opponentunits * _attackPow;
		
		// The tower holds: 20 units at power 1.5 against 18 at power 1 gives 30 - 18 = 12, and
		// floor(12 / 1.5) leaves 8 units.
		if (result >= 0)
		{
			result = Mathf.Floor(result / _defensePow);

			if (Owner == SquadData.OwnerType.PLAYER)
			{
				CurrentLevelData.AddKilledUnits(_opponentunits, opponent.Type);
				CurrentLevelData.AddLostUnits((int)(Units - result));
			}
			
			opponent.KillAll();
			Units = result;
		}
		else
		{
			add_units = 0;
			// The attackers win: 10 units at power 1 against 16 at power 1.2 gives -9.2, and
			// floor(9.2 / 1.2) leaves 7 attackers.
			result = Mathf.Floor(-result / _attackPow);
			if (Owner == SquadData.OwnerType.PLAYER)
			{
				CurrentLevelData.AddKilledUnits((int)(_opponentunits - result), opponent.Type);
				CurrentLevelData.AddLostUnits((int)(Units));
			}
			if (Owner == SquadData.OwnerType.ENEMY)
			{
				CurrentLevelData.AddKilledUnits((int)(Units), Type);
				CurrentLevelData.AddLostUnits((int)(_opponentunits - result));
			}
			
			// In KING_OF_THE_HILL, taking the neutral king tower ends the game, as a win if the
			// player took it.
			if (Owner == SquadData.OwnerType.NEUTRAL && king && UserDataStorage.mode == Level.LevelMode.KING_OF_THE_HILL)
			{
				CurrentLevelData.ShowGameOver(_opponentOwner == SquadData.OwnerType.PLAYER);
			}

			opponent.Units = result;
			opponent.UpdateUnits();

			if(_opponentOwner == SquadData.OwnerType.PLAYER)
			{
				CurrentLevelData.AddTowesCaptured(1, opponent.Type);

				if(UserDataStorage.mode == Level.LevelMode.COLONIZATION)
				{
					if(first_capture_by_user)
					{
						first_capture_by_user = false;
						float _add_time = LevelData.GetColonAddTimeByLevel(CurrentLevelData.current.level_number);
						LevelTimer.AddTime(_add_time);
						ColonFlyText.Show(Localization.instance.Get("#First_tower_capture")+" +" + _add_time+" "+Localization.instance.Get("#Seconds"));
						
					}
				}

				// The first player capture adds 5 units plus the truncated "unitFC" lab bonus: a
				// bonus of 2.6 gives 7.
				if (DomeAttackBS.first_player_capture)
				{
					int _bonus = 5;
					
					float unitbonus = UserDataStorage.GetLabItemBonus("unitFC");
					if (_opponentOwner != SquadData.OwnerType.PLAYER)
					{
						unitbonus = 0;
					}
					
					if (unitbonus > 0)
					{
						_bonus += (int)unitbonus;
					}
					result += _bonus;
					
					if (_bonus > 0)
					{
						ShowFirstAttackText(Localization.instance.Get("#first_capture") + " +" + _bonus + " " + Localization.instance.Get("#units"));
					}
				}
				DomeAttackBS.first_player_capture = false;
			}
			else
			{
				if (Owner == SquadData.OwnerType.PLAYER)
				{
					CurrentLevelData.AddTowesLost(1);
				}
				if (DomeAttackBS.first_enemy_capture)
				{
					DomeAttackBS.first_enemy_capture = false;
					int _bonus = 0;
					result += _bonus;
				}
			}

			// Ownership switches first, then Units drops to 0 and the survivors plus any bonus are
			// queued for AddUnit to count up.
			WaitForWalkIn(opponent);
			
			Units = 0;
			add_units += (int)result;
			if (!add_units_started) StartCoroutine("AddUnit");
		}
	}
	/// <summary>
	/// Per tower: in COLONIZATION, the first player capture of each tower adds level time once.
	/// </summary>
	bool first_capture_by_user = true;

	/// <summary>
	/// Every 0.21 s it adds 3 units while more than 3 are pending, otherwise 1. Anything pending
	/// above 20 is added at once, so 30 pending becomes +3 and then +7, leaving 20 to count up over
	/// about seven more ticks.
	/// </summary>
	System.Collections.IEnumerator AddUnit()
	{
		yield return new WaitForSeconds(0.21f);
		add_units_started = true;
		if (add_units > 3)
		{
			Units += 3;
			add_units -= 3;
		}
		else
		{
			Units++;
			add_units--;
		}
		
		if (add_units > 20)
		{
			Units += (add_units - 20);
			add_units -= (add_units - 20);
		}
		
		if (add_units > 0)
		{
			StartCoroutine("AddUnit");
		}
		else
		{
			add_units = 0;
			add_units_started = false;
		}
	}
	
	/// <summary>
	/// Mirrors AddUnit for sub_units, subtracting 3 or 1 per 0.21 s tick and taking anything above
	/// 20 at once.
	/// </summary>
	System.Collections.IEnumerator SubUnit()
	{
		yield return new WaitForSeconds(0.21f);
		sub_units_started = true;
		if (sub_units > 3)
		{
			Units -= 3;
			sub_units -= 3;
		}
		else
		{
			Units--;
			sub_units--;
		}
		
		if (sub_units > 20)
		{
			Units -= (sub_units - 20);
			sub_units -= (sub_units - 20);
		}
		
		if (sub_units > 0)
		{
			StartCoroutine("SubUnit");
		}
		else
		{
			sub_units = 0;
			sub_units_started = false;
		}
	}

	System.Collections.IEnumerator WaitForCountResult(SquadBS opponent)
	{
		// Waits 0.4 s if this tower sent a squad within the last second, otherwise resolves at
		// once.
		yield return new WaitForSeconds(Time.time - time_last_send_squad > 1 ? 0 : 0.4f);
		CountAttackResult(opponent);
	}
	
	/// <summary>
	/// Ignores the squad this tower just sent, colliders not named SquadBS.COLLIDER_NAME, and
	/// squads whose parent is this tower.
	/// </summary>
	private void OnTriggerEnter(Collider myCollision)
	{
		if (myCollision.gameObject == lastUnit) return;
		if (myCollision.gameObject.name != SquadBS.COLLIDER_NAME) return;
		
		SquadBS attackSquad = myCollision.gameObject.GetComponent<SquadBS>();
		if (attackSquad.IsThisDomeParent(this)) return;
		OnEnemyAttack(attackSquad);
		timer = 0.0f;
	}
	
	/// <summary>
	/// The lab defence bonus for this tower's type, scaled by its matchup against the attacker: a
	/// matchup of 1.5 and a bonus of 0.2 add 0.3 to defence power.
	/// </summary>
	private float GetDomeBonusAgainstLab(SquadData.SquadType enemy)
	{
		float bonus = 0;
		switch (this.Type)
		{
			case SquadData.SquadType.AIR:
				bonus = UserDataStorage.GetLabItemBonus("defAir");
				break;
			case SquadData.SquadType.SHOOTING:
				bonus = UserDataStorage.GetLabItemBonus("defSho");
				break;
			case SquadData.SquadType.MELEE:
				bonus = UserDataStorage.GetLabItemBonus("defMele");
				break;
		}
		return this._dataobj.BonusAginstType(enemy) * bonus;
	}

	/// <summary>
	/// Uses the same "def*" lab keys, chosen by the squad's type and scaled by the squad's matchup
	/// against this tower.
	/// </summary>
	private float GetSquadBonusAgainstLab(SquadBS player)
	{
		float bonus = 0;
		switch (player.Type)
		{
		case SquadData.SquadType.AIR:
			bonus = UserDataStorage.GetLabItemBonus("defAir");
			break;
		case SquadData.SquadType.SHOOTING:
			bonus = UserDataStorage.GetLabItemBonus("defSho");
			break;
		case SquadData.SquadType.MELEE:
			bonus = UserDataStorage.GetLabItemBonus("defMele");
			break;
		}
		return player.BonusAginstType(this.Type) * bonus;
	}
	
	private void AddTowerGodPowerSkill()
	{
		// Created once while the skill is active, 4 units below the tower and named "stun" so that
		// IsThisDome counts it as part of the tower.
		if (_stun_sphere != null) return;
		
		_stun_sphere = (GameObject)Instantiate(Resources.Load("GodShield"), this.transform.position, this.transform.rotation);
		_stun_sphere.transform.position += new Vector3(0, -4, 0);
		_stun_sphere.name = "stun";
		_stun_sphere.transform.parent = this.transform;
	}

	private void AddTowerBoostProductionSkill()
	{
		if (_stun_production != null) return;

		_stun_production = (GameObject)Instantiate(Resources.Load("Effects/BoostProduction_fx"), this.transform.position, this.transform.rotation);
		_stun_production.transform.position += new Vector3(0, -4, 0);
		_stun_production.name = "stun";
		_stun_production.transform.parent = this.transform;
	}
	
	/// <summary>
	/// Adds exactly one unit per tick while the floored count is under the cap, and nothing in
	/// PAZZLE mode or before the tutorial is complete; player production is recorded per type.
	/// </summary>
	private void ProduceUnits()
	{
		if (!TutorialScript.Complete) return;
		
		if (Units >= MaxUnits)
		{
			return;
		}
		if (UserDataStorage.mode == Level.LevelMode.PAZZLE)
		{
			return;
		}

		float unitbonus = 0;
		Units = Units + 1 + 1 * (unitbonus);
		
		if (Owner == SquadData.OwnerType.PLAYER)
		{
			CurrentLevelData.AddProducedUnits(1, this.Type);
		}
	}
}
