/*
 * Drives the computer-controlled ENEMY side. Domes and teleports register themselves into shared
 * lists through the static Connect methods. After Init, a Timer keeps calling OnCheck and
 * CountDomes. Each OnCheck retunes difficulty from the player's share of domes and reschedules
 * itself. It then attacks the nearest or best-typed non-enemy dome, or moves units between enemy
 * domes, falling back to an attack. Reachability comes from line casts in ObjectBetweenPos and
 * CanGoFromTo, and every move ends in GoFromTo, which only sends from ENEMY-owned domes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// простой ai для компании, текущий вариант бот игрока
public class NAIManager : MonoBehaviour
{
	/// <summary>
	/// When true, Attack always uses the type-aware scoring in FindVictim, not only when the player
	/// holds at least 60% of the counted domes.
	/// </summary>
	public bool attack_correct = false;
    public float produce_unit_time = 2;
    /// <summary>
    /// Chance per check of trying Attack before Transfer. Start clamps it to 0..1, but the boost in
    /// OnCheck can push it above 1, and then the attack roll always succeeds.
    /// </summary>
    public float attack_chance = 0.8f;
    /// <summary>
    /// Seconds between OnCheck runs. OnCheck passes it to the timer on every run, so a change takes
    /// effect at the next reschedule.
    /// </summary>
    public float action_frequency = 3;
    /// <summary>
    /// Compared against Units * Constants.UnitsPart, not against raw Units.
    /// </summary>
    public int min_units_number = 2; // если в купосте юнитов меньше, то посылаем чуть-чуть
    public float max_units_transfer_part = 0.5f; // если на донорном купоносте юнитов больше половины, то просто перекидаем юнитов
    public int max_squad_number = 2; // макс одновременно движущихся юнитов от одного источника
    public bool attack_after_bad_transfer = true; // атаковать если не перекидывать
    /// <summary>
    /// Chooses how FindVictimFromTeleport ranks teleport routes: by shortest hit distance when
    /// true, by the attacker with most units when false.
    /// </summary>
    public bool teleport_pefect_hit_by_distance = true;

    /// <summary>
    /// Filled lazily by ConnectDome and ConnectTeleport without duplicates; both lists stay null
    /// until the first registration.
    /// </summary>
    ArrayList _dome_list;
    ArrayList _teleport_list;
    Timer timer = null;

    bool _allow_play = true;
    int skill_count = 0;
    public bool inited = false;

    private static NAIManager _instance = null;
    public static NAIManager instance
    {
        get { return _instance; }
    }

    void Start()
    {
        // Static Connect calls made before this assignment are dropped.
        _instance = this;
        attack_chance = Mathf.Clamp01(attack_chance);
    }

    public static void Init()
    {
        // Runs setup at most once, and only after Start has set the instance.
        if (_instance != null && !_instance.inited)
            _instance.InitData();
    }

    void waitInitData()
    {
        StartCoroutine("delayInitData");
    }

    IEnumerator delayInitData()
    {
        // Waits ten seconds of scaled game time before setting up.
        yield return new WaitForSeconds(10);
        InitData();
    }

    public static void SetAllowPlay(bool allow)
    {
        // Requires an existing instance; with none, this line throws NullReferenceException.
        _instance._allow_play = allow;
    }

    void InitData()
    {
        inited = true;
        _instance = this;
        // The timer starts OnCheck with the frequency as it is before the mode adjustments below.
        // Those values only reach the timer when the first OnCheck calls timer.Change.
        timer = gameObject.AddComponent<Timer>();
        timer.Add(OnCheck, action_frequency);
        timer.Add(CountDomes, 0.5f);
		
        // Chess mode acts every 0.1 s, sends from one dome at a time and drops the minimum unit
        // threshold. OnCheck repeats these overrides on every run.
        if (UserDataStorage.mode == Level.LevelMode.CHESS)
        {
            action_frequency = 0.1f;
            max_squad_number = 1;
            min_units_number = 0;
        }
		
		if (UserDataStorage.mode == Level.LevelMode.NEED_FOR_SPEED)
        {
            // NEED_FOR_SPEED shortens the interval to 8% of its value, e.g. 3 s becomes 0.24 s.
            action_frequency *= 0.08f;
            min_units_number = 2;
        }
    }

    /// <summary>
    /// frequency_added marks the boost as active. boost_min_units_number keeps the pre-boost
    /// min_units_number so the boost can be undone.
    /// </summary>
    bool frequency_added = false;
    int boost_min_units_number;
    /// <summary>
    /// The player's share of player-plus-enemy domes, taken at the last OnCheck; neutral domes are
    /// not counted.
    /// </summary>
    public float coefficient = 0;
    void OnCheck()
    {
        if (!_allow_play)
            return;

		coefficient = GetCoefficient();
		// Boosts when the player holds half or more of the domes: the interval halves, the
		// threshold drops 30% rounded down and the attack chance rises 20%. Example: min 2 becomes
		// 1, chance 0.8 becomes 0.96, interval 3 becomes 1.5.
		if (coefficient >= 0.5f && frequency_added == false)
        {
            action_frequency *= 0.5f;
            boost_min_units_number = min_units_number;
            min_units_number = Mathf.FloorToInt(min_units_number * 0.7f);
            attack_after_bad_transfer = true;
            frequency_added = true;
            attack_chance *= 1.2f;
        }
        else if (frequency_added && coefficient < 0.5f)
        {
            // Undoes the boost when the share falls under half. attack_after_bad_transfer is set
            // to false here, not to its earlier value.
            frequency_added = false;
            action_frequency *= 2f;
            min_units_number = boost_min_units_number;
            attack_chance /= 1.2f;
            attack_after_bad_transfer = false;
        }

        if (UserDataStorage.mode == Level.LevelMode.CHESS)
        {
            action_frequency = 0.1f;
            max_squad_number = 1;
            min_units_number = 0;
            attack_chance = 1;
        }

        // Rescheduling comes before the pause and turn checks, so the loop keeps running while the
        // game is paused or waiting.
        timer.Change(OnCheck, action_frequency);

        if (PauseBS.Pause || LevelTimer.Stopped() || !TutorialScript.Complete)
            return;
		
		if (UserDataStorage.mode == Level.LevelMode.CHESS && !ChessModeTimer.IsEnemyTurn())
			return;

        // Attacks first with probability attack_chance. The clever, type-scored attack is chosen
        // when the player holds at least 60% of domes or attack_correct is set.
        if (Random.value < Mathf.Abs(attack_chance))
        {
			Attack(coefficient >= 0.6f || attack_correct);
            return;
        }
        // A successful transfer ends the turn; otherwise attack_after_bad_transfer decides whether
        // to attack instead.
        if (Transfer())
            return;
		
		if (attack_after_bad_transfer)
		{
			Attack(coefficient >= 0.6f || attack_correct);
		}
    }

	/// <summary>
	/// Walks enemy domes strongest first, but the first dome with a reachable victim settles the
	/// turn. A strong enough attacker is first topped up by a stronger enemy dome with a clear
	/// path, which ends the turn; without such a donor it attacks alone. A weak attacker instead
	/// calls up to max_squad_number strong domes that can reach the victim. The teleport route is
	/// tried only when no dome finds a victim.
	/// </summary>
	bool Attack(bool clever = false)
	{
        ArrayList enemy_list = FindAllDomesNotByOwner(SquadData.OwnerType.ENEMY);
        ArrayList domes = FindAllDomesByOwner(SquadData.OwnerType.ENEMY);
		
		// Sorted by Units from largest to smallest, so the strongest dome is considered first.
		domes = SortedDomes(domes);

		bool result = false;
        foreach (DomeBehaviourScript dome in domes)
        {
            DomeBehaviourScript enemy = FindVictim(dome, enemy_list, clever);
			if (enemy == null)
				continue;
		
            if (dome.Units * Constants.UnitsPart >= min_units_number || IsSomeLevelMode()) // посылаем если сильный дом
            {
                foreach (DomeBehaviourScript d in domes)
                {
                    if (dome == d)
                        continue;

                    // донор помогает только если есть больше юнитов
                    if (d.Units <= dome.Units || !CanGoFromTo(d, dome))
                        continue;

                    // более сильный дом или у второго слишком мало юнитов
                    if (d.Units * Constants.UnitsPart >= min_units_number) // он или астановится слабым или жертвует юнитами
                        GoFromTo(d, dome);
					
                    // Returns true once a stronger donor with a clear path is found, even if that
                    // donor is under the threshold and sends nothing.
                    return true;
                }

                GoFromTo(dome, enemy);
                result = true;
            }
            else
            {
                // посылаем на слабый базичный дом с нескольких слабых
                int count = max_squad_number;
                // count caps how many domes join; with max_squad_number 2, at most two squads
                // leave this turn.
                foreach (DomeBehaviourScript d in domes)
                {
                    if (CanGoFromTo(d, enemy))
                    {
                        // он или астановится слабым или жертвует юнитами
                        if (d.Units * Constants.UnitsPart >= min_units_number || IsSomeLevelMode())
                        {
                            GoFromTo(d, enemy);
                            result = true;
                            count--;
                            if (count == 0)
                                break;
                        }
                    }
                }
            }
			
			// Reached after the first dome that has a victim, so later domes in the list are not
			// considered this turn.
			return result;
        }

        TeleportBS.TeleportHitData teleport_data = new TeleportBS.TeleportHitData();
        DomeBehaviourScript teleport_attacker = null;
        // Only enemy-owned destinations are excluded, so neutral and player domes are valid
        // teleport targets.
        SquadData.OwnerType[] teleport_not_owners = new SquadData.OwnerType[] { SquadData.OwnerType.ENEMY };
        DomeBehaviourScript tele_enemy_obj = FindVictimFromTeleport(domes, teleport_not_owners, out teleport_data, out teleport_attacker);
        if (tele_enemy_obj != null)
        {
            if (teleport_attacker.Units * Constants.UnitsPart >= min_units_number || IsSomeLevelMode()) // посылаем если сильный дом
            {
                foreach (DomeBehaviourScript d in domes) // можно только от домов, не от других телепортов
                {
                    if (teleport_attacker == d)
                        continue;
                    if (d.Units <= teleport_attacker.Units || !CanGoFromTo(d, teleport_attacker))
                        continue;
					
                    // более сильный дом или у второго слишком мало юнитов
                    if (d.Units * Constants.UnitsPart >= min_units_number) // он или астановится слабым или жертвует юнитами
                        GoFromTo(d, teleport_attacker);
					
                    return true;
                }

                // The squad heads for the teleport's position and carries the far-side dome as its
                // target.
                GoFromTo(teleport_attacker, teleport_data.teleport.transform.position, tele_enemy_obj);
                result = true;
            }
        }
		
		return result;
	}
	
	/// <summary>
	/// PAZZLE and NEED_FOR_SPEED bypass the minimum-unit threshold in every attack and transfer
	/// check.
	/// </summary>
	bool IsSomeLevelMode()
	{
		return UserDataStorage.mode == Level.LevelMode.PAZZLE || UserDataStorage.mode == Level.LevelMode.NEED_FOR_SPEED;
	}
	
	/// <summary>
	/// Moves units between enemy domes. A random enemy dome is the sender. FindVictim over the
	/// enemy's own domes gives each dome its nearest neighbour. Among those the sender can reach,
	/// other than itself, the one with fewest units becomes the receiver. A teleport route competes
	/// with it, and the receiver with fewer units wins. Returns true only when a squad was sent.
	/// </summary>
	bool Transfer()
	{
		ArrayList domes = FindAllDomesByOwner(SquadData.OwnerType.ENEMY);
		domes = SortedDomes(domes);
		
		bool result = false;
		
		if (domes.Count == 0) 
			return result;
		
		// donnor is the sending dome. After the choice below it sits in real_victim, since
		// GoFromTo sends from its first argument.
		DomeBehaviourScript donnor = (DomeBehaviourScript)domes[Random.Range(0, domes.Count)];
		
		DomeBehaviourScript victim = null;
		
		float min = -1;
        foreach (DomeBehaviourScript dome in domes)
        {
            DomeBehaviourScript enemy = FindVictim(dome, domes);
			if (donnor != null && donnor != enemy && enemy != null && CanGoFromTo(donnor, enemy))
			{
				// он или астановится слабым или жертвует юнитами
	          	if (donnor.Units * Constants.UnitsPart >= min_units_number || IsSomeLevelMode())
				{
					// min starts at -1 to mean none found yet; neighbours with 7 and 4 units leave
					// the 4-unit dome as victim.
					if (min == -1 || enemy.Units < min)
					{
						min = enemy.Units;
						victim = enemy;
					}
				}
			}
		}
		
        TeleportBS.TeleportHitData teleport_data_ = new TeleportBS.TeleportHitData();
        DomeBehaviourScript teleport_attacker_ = null;
        // Excluding NEUTRAL and PLAYER owners leaves only enemy-owned destination domes, so this
        // route moves units between the enemy's own domes.
        SquadData.OwnerType[] teleport_not_owners_ = new SquadData.OwnerType[] { SquadData.OwnerType.NEUTRAL, SquadData.OwnerType.PLAYER }; // только к нейтралам перекидываем
        DomeBehaviourScript tele_enemy_obj_ = FindVictimFromTeleport(domes, teleport_not_owners_, out teleport_data_, out teleport_attacker_);
		
		DomeBehaviourScript real_donor = null;
		DomeBehaviourScript real_victim = null;
		
		bool teleport = false;
		// When both routes exist, the plain transfer wins only if its receiver has fewer units
		// than the teleport destination. With no plain receiver the teleport pair is used, and
		// that pair may itself be null.
		if (tele_enemy_obj_ != null && victim != null)
		{
			if (victim.Units < tele_enemy_obj_.Units)
			{
				real_donor = victim;
				real_victim = donnor;
			}
			else
			{
				real_donor = tele_enemy_obj_;
				real_victim = teleport_attacker_;
				teleport = true;
			}
		}
		else if (victim == null)
		{
			real_donor = tele_enemy_obj_;
			real_victim = teleport_attacker_;
			teleport = true;
		}
		else
		{
			real_donor = victim;
			real_victim = donnor;
		}
		
		if (real_donor != null && real_victim != null)
		{
			// Here real_donor receives and real_victim sends. The send goes ahead when the
			// receiver's Units / MaxUnits is at most max_units_transfer_part, or the sender's
			// MaxUnits / Units equals 1.
			if (!teleport)
			{
				// много то ресурса на донорном купосте
				if (real_donor.Units / real_donor.MaxUnits <= max_units_transfer_part || real_victim.MaxUnits / real_victim.Units == 1) // или у жертвы персонал заполнен (нет смысла)
				{
					GoFromTo(real_victim, real_donor);
					result = true;
				}
			}
			else
			{
				// Goes through the teleport only when the sender has more units than the far-side
				// dome. Otherwise the roles flip, and the far-side dome sends back through the
				// paired teleport if that pair has a route from it.
				if (real_victim.Units > real_donor.Units)
				{
					if (real_donor.Units / real_donor.MaxUnits <= max_units_transfer_part || real_victim.MaxUnits / real_victim.Units == 1)
					{
						GoFromTo(real_victim, teleport_data_.teleport.transform.position, real_donor);
						result = true;
					}
				}
				else // ищем перекидки обратно из этого телепорта
				{
					TeleportBS.TeleportHitData back_tp_data = teleport_data_.teleport.GetPairTeleport().GetHitDataFrom(real_donor.gameObject);
					if (back_tp_data.toObj != null)
					{
						if (real_victim.Units / real_victim.MaxUnits <= max_units_transfer_part || real_donor.MaxUnits / real_donor.Units == 1)
						{
							GoFromTo(real_donor, back_tp_data.teleport.transform.position, real_victim);
							result = true;
						}
					}
				}
			}
		}
		
		return result;
	}

    // специалисты со всей базы ищут ближайшего неверного
    public DomeBehaviourScript FindVictim(DomeBehaviourScript attack_dome, ArrayList enemies, bool look_at_type = false)
    {
        // Without look_at_type the nearest reachable dome wins. With it, each reachable dome
        // scores 100, 60 or 10 for a stronger, equal or weaker type match, minus whole-number
        // distance and units. Example: MELEE against SHOOTING at distance 12.7 with 5 units scores
        // 100 - 12 - 5 = 83. The highest score above -10000 wins. Returns null when nothing is
        // reachable.
        DomeBehaviourScript result = null;
        float min = -1;
		
		Dictionary<DomeBehaviourScript, int> paths_priorities = new Dictionary<DomeBehaviourScript, int>();

        foreach (DomeBehaviourScript d in enemies)
        {
            if (d == attack_dome)
                continue;
            if (!CanGoFromTo(attack_dome, d))
                continue;
            float dist = Vector3.Distance(d.transform.position, attack_dome.transform.position);
			
			if (look_at_type)
			{
				int priority = 0;
				int prior_type = TypePriority(attack_dome.Type, d.Type);
				priority = prior_type == 1 ? 100 : (prior_type == 0 ? 60 : 10);
				
				priority -= (int)dist;
				
				priority -= (int)d.Units;
				paths_priorities.Add(d, priority);
			}
			
            if (!look_at_type && (dist < min || min == -1))
            {
                result = d;
                min = dist;
            }
        }
		
		if (look_at_type)
		{
			int max_val = -10000;
			foreach (KeyValuePair<DomeBehaviourScript, int> pair in paths_priorities)
			{
				if (pair.Value > max_val)
				{
					max_val = pair.Value;
					result = pair.Key;
				}
			}
		}

        return result;
    }
	
	// -1:type1 слабее type2
	// 0:type1 = type2
	// 1:type1 сильнее type2
	public static int TypePriority(SquadData.SquadType type1, SquadData.SquadType type2)
	{
		// A cycle: MELEE beats SHOOTING, SHOOTING beats AIR and AIR beats MELEE. Equal types, and
		// any pair outside these three, give 0.
		if (type1 == SquadData.SquadType.MELEE)
		{
			if (type2 == SquadData.SquadType.SHOOTING)
				return 1;
			if (type2 == SquadData.SquadType.AIR)
				return -1;
		}
		if (type1 == SquadData.SquadType.SHOOTING)
		{
			if (type2 == SquadData.SquadType.MELEE)
				return -1;
			if (type2 == SquadData.SquadType.AIR)
				return 1;
		}
		if (type1 == SquadData.SquadType.AIR)
		{
			if (type2 == SquadData.SquadType.MELEE)
				return 1;
			if (type2 == SquadData.SquadType.SHOOTING)
				return -1;
		}
		return 0;
	}
	
	// ищет купол через телепорт,
	// который не принадлежит типам из not_owners и если в телепорт идет наибольшее кол-во войск
	// у которых не меньше min_units_number войск
	public DomeBehaviourScript FindVictimFromTeleport(ArrayList _attackers, SquadData.OwnerType[] not_owners, 
		out TeleportBS.TeleportHitData teleport_data, out DomeBehaviourScript _attacker)
	{
		// Outputs are reset first, so callers get empty hit data and a null attacker when nothing
		// qualifies, including when no teleport has registered.
		teleport_data = new TeleportBS.TeleportHitData();
		_attacker = null;
		if (_teleport_list == null)
			return null;

		DomeBehaviourScript result = null;
		TeleportBS.TeleportHitData data = new TeleportBS.TeleportHitData();
		
		float max = -1;
		foreach (TeleportBS teleport in _teleport_list)
		{
			foreach (DomeBehaviourScript d in _attackers)
			{
				TeleportBS.TeleportHitData current_data = teleport.GetHitDataFrom(d.gameObject);
				// A pair is skipped for a weak attacker (unless PAZZLE or NEED_FOR_SPEED) or for a
				// teleport with no destination from this dome. It is also skipped for a blocked
				// path to the teleport, or for a destination equal to the attacker.
				if (d.Units * Constants.UnitsPart < min_units_number && !IsSomeLevelMode())
					continue;
				if (current_data.toObj == null)
					continue;
				if (!CanGoFromTo(d, current_data.teleport.transform.position))
					continue;
					
				DomeBehaviourScript dome = current_data.toObj.GetComponent<DomeBehaviourScript>();
				if (d == dome)
					continue;
				
				bool excluded = false;
					
				// Destinations without a DomeBehaviourScript are never selected. An excluded owner
				// drops the pair. Otherwise distance mode keeps the shortest hit distance, and
				// unit mode keeps the attacker with most units, the first one seen on ties.
				if (dome != null)
				{
	                for (int i = 0; i < not_owners.Length; ++i)
	                    if (not_owners[i] == dome.Owner)
	                    {
	                        excluded = true;
	                        break;
	                    }
					
					// teleport_pefect_hit_by_distance - 
					// если игрешка к примеру в нейтральный телепорт перешлет, у нас будет телепорт на дом
	                if (teleport_pefect_hit_by_distance)
	                {
	                    if (data.toObj == null || data.distance > current_data.distance)
	                    {
	                        if (!excluded)
	                        {
	                            data = current_data;
	                        }
	                    }
	                }
	                else
	                {
	                    if (!excluded)
	                    {
	                        if (max == -1 || d.Units > max)
	                        {
	                            data = current_data;
	                            max = d.Units;
	                        }
	                    }
	                }
				}
			}
		}

        if (data.toObj != null)
        {
            // teleport_data is filled only when the source object has a DomeBehaviourScript; the
            // returned dome comes from the destination.
            _attacker = data.fromObj.GetComponent<DomeBehaviourScript>();
            if (_attacker != null)
            {
                teleport_data = data;
            }
            result = data.toObj.gameObject.GetComponent<DomeBehaviourScript>();
        }
		
		return result;
	}
	
	#region Object search by pos

	public GameObject ObjectBetweenDomes(DomeBehaviourScript dome_attack, DomeBehaviourScript dome)
	{
        // Both ends are lifted one unit, and a hit on either endpoint dome counts as a clear path.
        Vector3 pos1 = dome_attack.transform.position + new Vector3(0, 1, 0);
        Vector3 pos2 = dome.transform.position + new Vector3(0, 1, 0);
        GameObject obj = ObjectBetweenPos(pos1, pos2);
        if (obj == null)
            return null;

        if (obj == dome_attack.gameObject || obj == dome.gameObject)
            return null;

        return obj;
    }

    public GameObject ObjectBetweenPos(Vector3 pos1, Vector3 pos2)
    {
        // убираем высоту, иначе может сработать коллайдер,
        // который все равно все эти объекты перекроет
        Vector3 start = pos1;
        Vector3 end = pos2;
        // The end is pushed up to 20 units further along the horizontal part of the direction;
        // e.g. casting from (0,1,0) to (10,1,0) reaches (30,1,0).
        Vector3 dir = end - start;
        dir.Normalize();
        dir.y = 0;
        end += dir * 20;

        RaycastHit hit;
        if (!Physics.Linecast(start, end, out hit))
            return null;
        // Squad colliders do not block: the cast restarts from the hit squad's position, and each
        // restart extends the end again.
        if (hit.collider.gameObject.name == SquadBS.COLLIDER_NAME1
            || hit.collider.gameObject.name == SquadBS.COLLIDER_NAME)
            return ObjectBetweenPos(hit.collider.transform.position, end);
        return hit.collider.gameObject;
    }
    public GameObject ObjectBetweenPos(Vector3 pos1, Vector3 pos2, SquadData.SquadType type)
    {
        // убираем высоту, иначе может сработать коллайдер,
        // который все равно все эти объекты перекроет
        Vector3 start = pos1;
        Vector3 end = pos2;
        Vector3 dir = end - start;
        dir.Normalize();
        dir.y = 0;
        end += dir * 20;

        RaycastHit hit;
        if (!Physics.Linecast(start, end, out hit))
            return null;
        // This variant also passes through objects named Trigger, and, for AIR, anything whose
        // name contains thorns in any letter case.
        if (hit.collider.gameObject.name == "Trigger" || hit.collider.gameObject.name == SquadBS.COLLIDER_NAME)
            return ObjectBetweenPos(hit.collider.transform.position, end, type);
		if (hit.collider.gameObject.name.ToLower().IndexOf("thorns") > -1 && type == SquadData.SquadType.AIR)
			return ObjectBetweenPos(hit.collider.transform.position, end, type);
        return hit.collider.gameObject;
    }

    #endregion

    #region Checkin if we can go from to

    public bool CanGoFromTo(DomeBehaviourScript dome_attack, DomeBehaviourScript dome)
    {
        GameObject obj = ObjectBetweenDomes(dome_attack, dome);
		// A path is open when nothing is hit, the hit is a Trigger, or an AIR attacker meets a
		// ThornsWall.
		return obj == null || obj.name == "Trigger" || (dome_attack.Type == SquadData.SquadType.AIR && obj.name == "ThornsWall");
    }

    public bool CanGoFromTo(DomeBehaviourScript dome_attack, Vector3 pos)
    {
        // Uses the dome's raw position, with no lift and no endpoint exclusion; teleport triggers
        // and objects named NeutralDomePref also count as open.
        GameObject obj = ObjectBetweenPos(dome_attack.transform.position, pos);
		return obj == null || obj.name == "Trigger" || (dome_attack.Type == SquadData.SquadType.AIR && obj.name == "ThornsWall")
            || obj.name == "teleport_trigger_collider" || obj.name == "NeutralDomePref";
    }

    #endregion

    #region Points search

    // все купола одного типа
    public ArrayList FindAllDomesByOwner(SquadData.OwnerType find_type)
    {
        ArrayList result = new ArrayList();
        if (_dome_list != null)
        {
            foreach (DomeBehaviourScript d in _dome_list)
            {
                if (d.Owner != find_type)
                    continue;
                result.Add(d);
            }
        }

        return result;
    }

    // все не купола одного типа
    public ArrayList FindAllDomesNotByOwner(SquadData.OwnerType find_type)
    {
        ArrayList result = new ArrayList();
        if (_dome_list == null)
            return result;

        foreach (DomeBehaviourScript d in _dome_list)
        {
            if (d.Owner == find_type)
                continue;
            result.Add(d);
        }

        return result;
    }

    #endregion

    #region Domes and Teleports list

    /// <summary>
    /// Called to register a dome. It is ignored before Start sets the instance, and a dome already
    /// present is not added again.
    /// </summary>
    public static void ConnectDome(DomeBehaviourScript dbs)
    {
        if (_instance == null)
            return;

        if (_instance._dome_list == null)
            _instance._dome_list = new ArrayList();

        if (!_instance._dome_list.Contains(dbs))
            _instance._dome_list.Add(dbs);
    }

    public static void ConnectTeleport(TeleportBS data_)
    {
        if (_instance == null)
            return;

        if (_instance._teleport_list == null)
            _instance._teleport_list = new ArrayList();

        if (!_instance._teleport_list.Contains(data_))
            _instance._teleport_list.Add(data_);
    }

    public static bool IsConnected(TeleportBS teleport)
    {
        if (_instance == null)
            return false;

        if (_instance._teleport_list == null)
            return false;

        return _instance._teleport_list.Contains(teleport);
    }

    public static bool IsConnected(DomeBehaviourScript dbs)
    {
        if (_instance == null)
            return false;

        if (_instance._dome_list == null)
            return false;

        return _instance._dome_list.Contains(dbs);
    }

    #endregion

    float GetCoefficient()
    {
        // Neutral domes are left out; 3 player domes and 1 enemy dome give 0.75.
        float full = FindAllDomesByOwner(SquadData.OwnerType.PLAYER).Count + FindAllDomesByOwner(SquadData.OwnerType.ENEMY).Count;
        return FindAllDomesByOwner(SquadData.OwnerType.PLAYER).Count / full;
    }

    void CountDomes()
    {
        // Runs every half second from the timer set up in InitData.
        CurrentLevelData.SetDomes(FindAllDomesByOwner(SquadData.OwnerType.PLAYER).Count, FindAllDomesByOwner(SquadData.OwnerType.ENEMY).Count);
    }

    #region Sending squads

    // посылаем здесь, чтобы не выбирать объект
    // вызывается при тапе на одном из куполов
    public static void SendSquadTo(DomeBehaviourScript dome1, DomeBehaviourScript dome2)
    {
        // Only enemy domes respond, and the squad gets no target dome, unlike in GoFromTo.
        if (dome1.Owner == SquadData.OwnerType.ENEMY)
        {
            dome1.SendSquad(dome2.gameObject.transform.position, null);
        }
    }

    void GoFromTo(DomeBehaviourScript dome1, DomeBehaviourScript dome2)
    {
        if (dome1.Owner != SquadData.OwnerType.ENEMY)
            return;

        // Every AI send sets the chess turn flag to NEUTRAL before the squad leaves.
        ChessModeTimer.SetTurnFlag(SquadData.OwnerType.NEUTRAL);
        dome1.SendSquad(dome2.gameObject.transform.position, dome2);
    }

    void GoFromTo(DomeBehaviourScript dome1, Vector3 pos, DomeBehaviourScript dome2)
    {
        if (dome1.Owner != SquadData.OwnerType.ENEMY)
            return;

        ChessModeTimer.SetTurnFlag(SquadData.OwnerType.NEUTRAL);
        dome1.SendSquad(pos, dome2);
    }

    #endregion

    #region Don't touch this

    DomeBehaviourScript GetDomeScript(GameObject dome)
    {
        return dome.GetComponent<DomeBehaviourScript>();
    }

    class DomeSorterClass : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            // The arguments are swapped, so sorting runs from most Units to fewest.
            // CaseInsensitiveComparer compares non-string values through their IComparable.
            return (new CaseInsensitiveComparer()).Compare((y as DomeBehaviourScript).Units,
                                                            (x as DomeBehaviourScript).Units);
        }
    }

    // сортировка от большего к меньшему
    ArrayList SortedDomes(ArrayList arr)
    {
        // Array.Sort is not stable, so domes with equal Units may come back in any order. A new
        // list is returned and the input is left as is.
        DomeBehaviourScript[] tempDomeArr = new DomeBehaviourScript[arr.Count];
        IComparer tempSorter = new DomeSorterClass();

        int i = 0;
        foreach (DomeBehaviourScript item in arr)
        {
            tempDomeArr[i] = item;
            i++;
        }

        System.Array.Sort(tempDomeArr, tempSorter);

        ArrayList result = new ArrayList();
        for (i = 0; i < tempDomeArr.Length; ++i)
        {
            result.Add(tempDomeArr[i]);
        }

        return result;
    }

    public static ArrayList GetTeleportList()
    {
        // Both getters need an instance; they return the lists themselves, which are null before
        // any registration.
        return _instance._teleport_list;
    }

    public static ArrayList GetDomeList()
    {
        return _instance._dome_list;
    }

    #endregion
}
