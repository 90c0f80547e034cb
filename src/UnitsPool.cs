/*
 * A static pool of unit objects keyed by squad type. GetUnit reuses the oldest free unit of that
 * type, reactivating, rescaling and re-parenting it, or else instantiates the type's prefab from
 * Resources. PushUnit parks a unit, with its collider disabled, under a shared holder placed at
 * -1000 on every axis. Init builds all the dictionaries lazily on first use. Reset only clears the
 * flag, so the next call rebuilds everything. UnitsOut scans the instantiated units for ones away
 * from the parking point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SquadType = SquadData.SquadType;

public class UnitsPool : MonoBehaviour
{
    /// <summary>
    /// Set each time a unit of the type is instantiated and reapplied when a pooled unit is reused.
    /// </summary>
    private static Vector3 melee_scale;
    private static Vector3 air_scale;
    private static Vector3 shooting_scale;

    private static Dictionary<SquadType, ArrayList> pool = new Dictionary<SquadType, ArrayList>();
    private static Dictionary<SquadType, GameObject> prefabs = new Dictionary<SquadType, GameObject>();

    private static bool _inited = false;
    /// <summary>
    /// Running totals of instantiations and reuses; count supplies the per-type name suffix.
    /// </summary>
    private static int instantiate_count = 0;
    private static int get_count = 0;

    private static Dictionary<SquadType, int> count = new Dictionary<SquadType, int>();
    /// <summary>
    /// Every instantiated unit, scanned by UnitsOut.
    /// </summary>
    private static ArrayList all_units = new ArrayList();

    /// <summary>
    /// Returns null for a type with no pool entry. A reused unit is activated, reset, scaled,
    /// reinitialised, placed under parent and given a kinematic, gravity-free rigidbody if it has a
    /// collider.
    /// </summary>
    public static UnitBS GetUnit(SquadType type, Vector3 position, Quaternion rotation, GameObject parent)
    {
        if (!_inited)
        {
            Init();
        }

        ArrayList free_units = null;
        if (pool.TryGetValue(type, out free_units))
        {
            GameObject result = null;

            bool using_free = false;
            if (free_units.Count > 0)
            {
                result = free_units[0] as GameObject;
                free_units.RemoveAt(0);


                // If this check fails the unit has left the free list and a new one is
                // instantiated instead.
                if (result.transform != null)
                {
                    Util.ActivateObject(result);
                    result.transform.localPosition= new Vector3(0,0,0);
                
                    switch(type)
                    {
                        case(SquadType.AIR):
                            result.transform.localScale = air_scale;
                            break;
                        case(SquadType.MELEE):
                            result.transform.localScale = melee_scale;
                            break;
                        case(SquadType.SHOOTING):
                            result.transform.localScale = shooting_scale;
                            break;
                    }
				
                    UnitBS unitBS = result.GetComponent<UnitBS>();
                    if (unitBS != null)
                    {
                        unitBS.Init();
                    }

                    result.transform.parent = parent.transform;
                    result.transform.position = position;
                    result.transform.rotation = rotation;

                    if (result.collider)
                    {
                        result.collider.enabled = true;

                        if (result.rigidbody == null)
                        {
                            result.AddComponent<Rigidbody>();
                        }

                        result.rigidbody.useGravity = false;
                        result.rigidbody.isKinematic = true;
                    }
                    using_free = true;
                    get_count++;
                }
            }

            if (!using_free)
            {
                float scale_factor = 1.3f;
                result = Instantiate(prefabs[type], position, rotation) as GameObject;
                all_units.Add(result); 

                // Parenting happens before scaling, so the scale is local to the squad.
                result.transform.parent = parent.transform;
				
                switch(type)
                {
                    case(SquadType.AIR):
                        air_scale = new Vector3(0.5f*scale_factor,0.5f*scale_factor,0.5f*scale_factor);
                        result.transform.localScale = air_scale; 
                        break;
                    case(SquadType.MELEE):
                        melee_scale = new Vector3(0.57f*scale_factor,0.57f*scale_factor,0.57f*scale_factor);
                        result.transform.localScale = melee_scale; 
                        break;
                    case(SquadType.SHOOTING):
                        shooting_scale = new Vector3(0.5f*scale_factor,0.5f*scale_factor,0.5f*scale_factor);
                        result.transform.localScale = shooting_scale; 
                        break;
                }

                // For example, the first melee unit gets the name "unit_MELEE_0".
                result.name = "unit_" + type + "_" + count[type];

                instantiate_count++;
                count[type]++;
            }

            return result.GetComponent<UnitBS>();
        }
        return null;
    }



    /// <summary>
    /// True when any surviving unit of the owner is more than 100 from the parking point, meaning
    /// it is in use; destroyed entries are skipped.
    /// </summary>
    public static bool UnitsOut(SquadData.OwnerType owner)
    {
        if (all_units != null)
        {
            foreach (GameObject unit in all_units)
            {
                if (unit == null)
                {
                    continue;
                }
                if (unit.GetComponent<UnitBS>()._owner == owner)
                {
                    if (Vector3.Distance(unit.transform.position, new Vector3(-1000f, -1000f, -1000f)) > 1e2)
                    {
                        //unit out
                        return true;
                    }
                }
            }
        }

        return false;
    }

    static GameObject _unitsPool;

    /// <summary>
    /// Finds the holder by name or creates it at the parking point.
    /// </summary>
    static GameObject unitsPool { get
    {
        if (_unitsPool == null)
        {
            _unitsPool = GameObject.Find("UnitsPool");
            if (_unitsPool == null)
            {
                _unitsPool = new GameObject();
                _unitsPool.name = "UnitsPool";
                _unitsPool.transform.position = new Vector3(-1000, -1000, -1000);
            }
        }
        return _unitsPool;
    } }

    /// <summary>
    /// The collider is disabled and the unit moved even when it is already pooled; the Contains
    /// check only stops a duplicate entry and the later steps.
    /// </summary>
    public static void PushUnit(GameObject unit, SquadType type)
    {
        if (!_inited)
        {
            Init();
        }

        ArrayList free_units = null;
        if (pool.TryGetValue(type, out free_units))
        {

            if (unit.collider)
            {
                unit.collider.enabled = false;
            }
            unit.transform.position = new Vector3(-1000, -1000, -1000);		
        
            if (free_units.Contains(unit))
            {
                return;
            }

            free_units.Add(unit);

            unit.animation.Stop();
            Util.ActivateObject(unitsPool);
            Util.StopAllTargetAnimation(unit.gameObject);

            unit.transform.parent = unitsPool.transform;
            // The holder sits at the parking point, so zero local position keeps the unit there.
            unit.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Replaces every dictionary and list, so free units pooled before a Reset are no longer
    /// reachable.
    /// </summary>
    static void Init()
    {
        _inited = true;
        pool = new Dictionary<SquadType, ArrayList>();
        pool.Add(SquadType.AIR, new ArrayList());
        pool.Add(SquadType.MELEE, new ArrayList());
        pool.Add(SquadType.SHOOTING, new ArrayList());

        prefabs = new Dictionary<SquadType, GameObject>();
        prefabs.Add(SquadType.AIR, Resources.Load("Prefabs/warrior_flying_test") as GameObject);
        prefabs.Add(SquadType.MELEE, Resources.Load("Prefabs/Warrior_Tank_test") as GameObject);
        prefabs.Add(SquadType.SHOOTING, Resources.Load("Prefabs/warrior_electro_test") as GameObject);

        count = new Dictionary<SquadType, int>();
        count.Add(SquadType.AIR, 0);
        count.Add(SquadType.MELEE, 0);
        count.Add(SquadType.SHOOTING, 0);

        all_units = new ArrayList();
    }

    public static void Reset()
    {
        _inited = false;
    }
}
