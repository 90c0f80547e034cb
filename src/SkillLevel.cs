/*
 * Keeps static per-owner state for three skill kinds: one table for the player and one for the
 * enemy, keyed by Type and holding SkillData values. Init must run before anything else, because
 * it builds the duration tables and both owner tables. UseSkill starts a skill by writing its
 * timer and cooldown into the stored entry and passing a copy to the bound SkillScript. That
 * script counts the timers down each frame and writes them back through SetSkillData. SkillData is
 * a struct, so every change is made on a copy and stored again under the same key.
 */
using UnityEngine;
using System.Collections;

public class SkillLevel : MonoBehaviour
{
    /// <summary>
    /// Base active duration in seconds for BOOST_PRODUCTION. GetSkillTime adds a lab bonus to it,
    /// for the player only.
    /// </summary>
    public static float skillBornTime = 10f;
    /// <summary>
    /// Base cooldown in seconds for BOOST_PRODUCTION. GetSkillCDTime subtracts a lab bonus from it,
    /// for the player only.
    /// </summary>
    public static float skillBornCD = 25f;

    public static float skillX2Time = 10f;
    public static float skillX2CD = 25f;

    public static float skillShieldTime = 10f;
    public static float skillShieldCD = 25f;

    public enum Type
    {
        BOOST_PRODUCTION,
        BOOST_UNIT,
        TOWER_GOD_MODE
    }

    /// <summary>
    /// Values are boxed SkillData structs, so each read casts out a copy that has to be stored back
    /// for a change to stick.
    /// </summary>
    public static Hashtable skillsEnemy;
    public static Hashtable skillsPlayer;
    /// <summary>
    /// Init fills this from the static defaults, but the timing methods shown read the static
    /// floats directly rather than this table.
    /// </summary>
    public static Hashtable skillTime;
    public static Hashtable skillTimeCD;

    /// <summary>
    /// timer holds the remaining active seconds and timerCD the remaining cooldown seconds;
    /// ActiveSkill and CDSkill test each one for being above zero.
    /// </summary>
    public struct SkillData
    {
        public float timerCD;
        public float timer;
        public Type type;
        public float factor;
        public GameObject skillGO;
        public SquadData.OwnerType owner;
    }

    public static void Init()
    {
        skillTime = new Hashtable();
        skillTime.Add(Type.BOOST_PRODUCTION, skillBornTime);
        skillTime.Add(Type.BOOST_UNIT, skillX2Time);
        skillTime.Add(Type.TOWER_GOD_MODE, skillShieldTime);

        skillTimeCD = new Hashtable();
        skillTimeCD.Add(Type.BOOST_PRODUCTION, skillBornCD);
        skillTimeCD.Add(Type.BOOST_UNIT, skillX2CD);
        skillTimeCD.Add(Type.TOWER_GOD_MODE, skillShieldCD);

        skillsEnemy = CreateSkills(SquadData.OwnerType.ENEMY);
        skillsPlayer = CreateSkills(SquadData.OwnerType.PLAYER);
    }

    /// <summary>
    /// Builds all three entries idle, with both timers at 0, factors 4, 2 and 4, and the given
    /// owner. Hashtable.Add throws on a duplicate key, so each type is added exactly once.
    /// </summary>
    private static Hashtable CreateSkills(SquadData.OwnerType type)
    {
         Hashtable skills = new Hashtable();

            SkillData sd = new SkillData();
            sd.type = Type.BOOST_PRODUCTION;
            sd.timer = 0;
            sd.timerCD = 0;
            sd.factor = 4;
            sd.owner = type;

            skills.Add(Type.BOOST_PRODUCTION, sd);

            sd = new SkillData();
            sd.type = Type.BOOST_UNIT;
            sd.timer = 0;
            sd.timerCD = 0;
            sd.factor = 2;
            sd.owner = type;

            skills.Add(Type.BOOST_UNIT, sd);

            sd = new SkillData();
            sd.type = Type.TOWER_GOD_MODE;
            sd.timer = 0;
            sd.timerCD = 0;
            sd.factor = 4;
            sd.owner = type;

            skills.Add(Type.TOWER_GOD_MODE, sd);
            
            return skills;
    }

    public static void AddGameObjectToSkill(GameObject go, Type type)
    {
        // Init must have run, or the table is null. The stored copy gets the GameObject set before
        // SetData, so the script's own copy carries it too.
        SkillData data = (SkillData) skillsPlayer[type];
        data.skillGO = go;
        // The object must carry a SkillScript, or GetComponent returns null and this line throws.
        data.skillGO.GetComponent<SkillScript>().SetData(data);
        skillsPlayer[type] = data;
    }

    public static void AddGameObjectToSkillEnemy(GameObject go, Type type)
    {
        SkillData data = (SkillData)skillsEnemy[type];
        data.skillGO = go;
        data.skillGO.GetComponent<SkillScript>().SetData(data);
        skillsEnemy[type] = data;
    }

    /// <summary>
    /// Covers only the player table: it resets the display of each bound script without changing
    /// the stored timers.
    /// </summary>
    public static void RefreshData()
    {
        foreach (DictionaryEntry entry in skillsPlayer)
        {
            SkillData sd = (SkillData)entry.Value;
            if (sd.skillGO != null)
            {
                sd.skillGO.GetComponent<SkillScript>().SetData(sd);
            }
        }
    }

    public static void SetSkillData(Type type, SkillData sd, SquadData.OwnerType _owner)
    {
        // Any owner other than PLAYER, including NEUTRAL, is written to the enemy table.
        if (_owner == SquadData.OwnerType.PLAYER)
            skillsPlayer[type] = sd;
        else
            skillsEnemy[type] = sd;
    }

    public static SkillData GetSkill(Type type,SquadData.OwnerType owner) {
       // Before Init the table is null and a default struct comes back with zero timers, so
       // ActiveSkill and CDSkill both report false.
       Hashtable skills = owner == SquadData.OwnerType.PLAYER ? skillsPlayer : skillsEnemy;
       return skills != null ? (SkillData) skills[type] : new SkillData();
    }

    public static bool ActiveSkill( Type type,SquadData.OwnerType owner)
    {
        // A neutral owner never counts as having an active skill, whatever the enemy table holds.
        if (owner == SquadData.OwnerType.NEUTRAL)
            return false;
        return (GetSkill(type, owner).timer > 0);
    }

    public static bool CDSkill(Type type, SquadData.OwnerType owner)
    {
        return GetSkill(type, owner).timerCD > 0;
    }

    /// <summary>
    /// Refuses while a cooldown is running, and for the player also when UserDataStorage reports no
    /// usable skill. Example: a player BOOST_UNIT with a timeX2 bonus of 3 and a cdX2 bonus of 5
    /// gets timer 10+3=13 and timerCD 25-5=20.
    /// </summary>
    public static void UseSkill(Type type, SquadData.OwnerType owner)
    {
        if (CDSkill(type,owner))
            return;
        if (owner == SquadData.OwnerType.PLAYER && !UserDataStorage.HasActiveSkill(type))
            return;

        SkillData sd = GetSkill(type,owner);
        sd.timer = GetSkillTime(type, owner);
        sd.timerCD = GetSkillCDTime(type, owner);

        if (sd.skillGO != null)
            sd.skillGO.GetComponent<SkillScript>().Use(sd);

        // Removing then adding stores the updated copy under the same key.
        if (owner == SquadData.OwnerType.PLAYER)
        {
            skillsPlayer.Remove(type);
            skillsPlayer.Add(type, sd);
        }
        else
        {
            skillsEnemy.Remove(type);
            skillsEnemy.Add(type, sd);
        }
    }

    /// <summary>
    /// A bonus applies only when it is positive and the owner is the player, so the enemy always
    /// uses the base value. A type outside the switch gets 0.
    /// </summary>
    private static float GetSkillTime(Type type, SquadData.OwnerType owner) {
        switch (type) {
            case Type.BOOST_PRODUCTION: {
                    float bonus = UserDataStorage.GetLabItemBonus("timeBorn");
                    if (bonus > 0 && owner == SquadData.OwnerType.PLAYER)
                        return skillBornTime + bonus;
                    return skillBornTime;
                }
            case Type.BOOST_UNIT: {
                    float bonus = UserDataStorage.GetLabItemBonus("timeX2");
                    if (bonus > 0 && owner == SquadData.OwnerType.PLAYER)
                        return skillX2Time + bonus;
                    return skillX2Time;
                }
            case Type.TOWER_GOD_MODE: {
                    float bonus = UserDataStorage.GetLabItemBonus("timeShield");
                    if (bonus > 0 && owner == SquadData.OwnerType.PLAYER)
                        return skillShieldTime + bonus;
                    return skillShieldTime;
                }
        }
        return 0;
    }

    /// <summary>
    /// Mirrors GetSkillTime, but subtracts the positive player bonus so that the cooldown gets
    /// shorter.
    /// </summary>
    private static float GetSkillCDTime(Type type, SquadData.OwnerType owner)
    {
        switch (type)
        {
            case Type.BOOST_PRODUCTION:
                {
                    float bonus = UserDataStorage.GetLabItemBonus("cdBorn");
                    if (bonus > 0 && owner == SquadData.OwnerType.PLAYER)
                        return skillBornCD - bonus;
                    return skillBornCD;
                }
            case Type.BOOST_UNIT:
                {
                    float bonus = UserDataStorage.GetLabItemBonus("cdX2");
                    if (bonus > 0 && owner == SquadData.OwnerType.PLAYER)
                        return skillX2CD - bonus;
                    return skillX2CD;
                }
            case Type.TOWER_GOD_MODE:
                {
                    float bonus = UserDataStorage.GetLabItemBonus("cdShield");
                    if (bonus > 0 && owner == SquadData.OwnerType.PLAYER)
                        return skillShieldCD - bonus;
                    return skillShieldCD;
                }
        }
        return 0;
    }
}
