/*
 * One end of a paired teleport. A squad that touches it is marked non-teleportable and sent to
 * _way_out, whose Transport places the squad on that end and blocks killing for half a second. The
 * object registers itself with NAIManager. Its raycast helpers briefly make teleport colliders
 * solid so that lines can hit them, then restore them as triggers. WalkIn and WalkOut are sent as
 * messages to components on the same object.
 */
using UnityEngine;
using System.Collections;

public class TeleportBS : MonoBehaviour {
    public GameObject _way_out;
    public GameObject ai_manager;
    public Texture texture;
    /// <summary>
    /// Applied as _TintColor to the sibling portal effect's material.
    /// </summary>
    public Color color = new Color(0.4f, 0f, 1f, 0.5f);
    void Start() {
        if (ai_manager != null) {
            ai_manager.SendMessage("ConnectTeleport", this);
        }
        NAIManager.ConnectTeleport(this);

        // Needs a sibling with this exact name, or Find returns null and this line throws.
        GameObject portal = transform.parent.Find("Teleport_portal_prt3").gameObject;
        portal.renderer.material.SetColor("_TintColor", color);
    }

    bool connected = false;
    /// <summary>
    /// If NAIManager reports this teleport as unregistered, it registers again; connected is set
    /// after that single retry, so the check then stops.
    /// </summary>
    void Update() {
        if (connected) return;
        if (NAIManager.IsConnected(this) == false) {
            NAIManager.ConnectTeleport(this);
            connected = true;
        }
    }

    // Called when another collider hits
    void OnTriggerEnter(Collider c) {
        SquadBS squad = c.gameObject.GetComponent<SquadBS>();
        // This class never sets teleportable back to true, which keeps the same squad from being
        // sent repeatedly.
        if (squad == null || !squad.teleportable) return;
        squad.teleportable = false;

        if (squad.Owner == SquadData.OwnerType.PLAYER) {
            HandHelper.RightTurn();
        }

        SendMessage("WalkIn",squad);
    }

    IEnumerator StartTransport(SquadBS squad) {
        yield return new WaitForSeconds(1.0f);
        _way_out.SendMessage("Transport", squad.gameObject);
        
    }

    public void AllUnitsIn(SquadBS squad) {
        _way_out.SendMessage("Transport", squad.gameObject);
    }

    public TeleportBS GetPairTeleport() {
        return _way_out.GetComponent<TeleportBS>();
    }

    void OnCollisionEnter(Collision c) {
        SquadBS squad = c.gameObject.GetComponent<SquadBS>();
        if (squad == null || !squad.teleportable) return;
        squad.teleportable = false;

        _way_out.SendMessage("Transport", c.gameObject);
    }

    /// <summary>
    /// Runs on the exit end. It snaps the squad onto this teleport and blocks can_kill until
    /// SetCanKill clears the block 0.5 seconds later.
    /// </summary>
    public void Transport(GameObject squad_object) {
        squad_object.transform.position = transform.position;



        SquadBS squad = squad_object.GetComponent<SquadBS>();
        if(squad==null) return;
        squad.can_kill = false;

        StartCoroutine("SetCanKill", squad_object);

        SendMessage("WalkOut", squad);
    }

    IEnumerator SetCanKill(GameObject squad_object) {
        yield return new WaitForSeconds(0.5f);
        // The check covers a squad that was destroyed during the wait.
        if (squad_object != null) squad_object.GetComponent<SquadBS>().can_kill = true;
    }

    public struct TeleportHitData
    {
        public GameObject toObj;
        public GameObject fromObj;
        public float distance;
        public TeleportBS teleport;
    }

    /// <summary>
    /// Casts a line from the exit along the direction from g to this entrance, 200 units long.
    /// Example: g at (0,0,0), entrance at (10,0,0) and exit at (50,0,0) give direction (1,0,0) and
    /// an end point of (250,0,0).
    /// </summary>
    public TeleportHitData GetHitDataFrom(GameObject g) {
        TeleportHitData data = new TeleportHitData();
        data.teleport = this;
        data.distance = 0;
        data.fromObj = g;
        Transform t = g.transform;

        Vector3 ray_end = _way_out.transform.position + Vector3.Normalize(transform.position - t.position) * 200;
        // The collider is made solid for the cast and is restored to a trigger on each return
        // path.
        gameObject.collider.isTrigger = false;
        RaycastHit hit;
        if (!Physics.Linecast(_way_out.transform.position, ray_end, out hit)) {
            gameObject.collider.isTrigger = true;
            return data;
        }

        gameObject.collider.isTrigger = true;

        GameObject obj = hit.collider.gameObject;
        // Squad objects are skipped by casting again from each hit squad's position. If nothing is
        // hit, the result keeps a null toObj and a distance of 0.
        while (obj.name == SquadBS.COLLIDER_NAME1 || obj.name.ToLower().IndexOf("squad") > -1)
        {
            if (!Physics.Linecast(obj.transform.position, ray_end, out hit))
            {
                gameObject.collider.isTrigger = true;
                return data;
            }
            obj = hit.collider.gameObject;
        }
        data.toObj = obj;
        data.distance += Vector3.Distance(_way_out.transform.position, data.toObj.transform.position);

        return data;
    }

    /// <summary>
    /// Makes one teleport solid at a time and returns true on the first hit of a collider with the
    /// needed name.
    /// </summary>
    public static bool IsHitTeleport(Vector3 start, Vector3 end) {
        ArrayList list = NAIManager.GetTeleportList();

        foreach (TeleportBS t in list) {
            t.gameObject.collider.isTrigger = false;
            GameObject hit_obj = Util.GetNeedHitObject(start, end, "teleport_trigger_collider");
            if (hit_obj == null) {
                t.gameObject.collider.isTrigger = true;
                continue;
            }
            t.gameObject.collider.isTrigger = true;
            return true;
        }

        return false;
    }
	
	/// <summary>
	/// Makes all teleports solid for a single cast and then restores them. A null list returns
	/// false, and teleport comes from the hit object's own component.
	/// </summary>
	public static bool IsHitTeleport(Vector3 start, Vector3 end, out TeleportBS teleport) {
		teleport = null;
        ArrayList list = NAIManager.GetTeleportList();
		
		if(list==null) return false;
        foreach (TeleportBS t in list) {
            t.gameObject.collider.isTrigger = false;
        }	
		
        GameObject hit_obj = Util.GetNeedHitObject(start, end, "teleport_trigger_collider");
		
        foreach (TeleportBS t in list) {			
            t.gameObject.collider.isTrigger = true;
        }			

		if(hit_obj != null)
		{
			teleport = hit_obj.GetComponent<TeleportBS>();
            return true;
		}

        return false;
    }
}
