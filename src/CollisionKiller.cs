/*
 * Kills every unit of a non-air squad that touches this object, by trigger or by collision, then
 * passes the chess turn and notifies an optional killer object. Both handlers do the same work.
 * They differ in the thorns sound volume and in whether the turn switches before or after KillAll.
 */
using UnityEngine;

public class CollisionKiller : MonoBehaviour
{
    GameObject _last_collision;
    public bool killAirUnits = true;
    public GameObject _killer;

    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.name == SquadBS.COLLIDER_NAME && _last_collision != c.gameObject)
        {
            // Stored before the air check, so an air squad is also remembered. The same squad is
            // then ignored until a different squad touches first.
            _last_collision = c.gameObject;
            SquadBS squad = c.gameObject.GetComponent<SquadBS>();
            if (squad.Type == SquadData.SquadType.AIR)return;
            // The thorns sound plays only when this object's own name contains "thorns", in any
            // letter case.
            if (name.ToLower().IndexOf("thorns") > -1)
                SoundManager.Play(SoundManager.THORNS, 10, false, 0.2f, null);

            c.gameObject.SendMessage("KillAll");
            ChessModeTimer.SwitchTurn();
            if (_killer != null)
            {
                _killer.SendMessage("Killer");
            }
            
        }
    }

    void OnCollisionEnter(Collision c)
    {
        if (c.gameObject.name == SquadBS.COLLIDER_NAME && _last_collision != c.gameObject)
        {
            _last_collision = c.gameObject;
            SquadBS squad = c.gameObject.GetComponent<SquadBS>();
            if (squad.Type == SquadData.SquadType.AIR) return;
            if (name.ToLower().IndexOf("thorns") > -1)
                SoundManager.Play(SoundManager.THORNS, 10, false, 1f, null);
            ChessModeTimer.SwitchTurn();
            c.gameObject.SendMessage("KillAll");
            if (_killer != null)
            {
                _killer.SendMessage("Killer");
            }
        }
    }
}
