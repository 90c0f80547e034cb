/*
 * Drives one projectile through its life: a lifetime deadline, a visual model spawned as a
 * separate object that follows the bullet, a hit handler and a splash phase. Touching a squad
 * collider or the ground plane stops the bullet and swaps its model for an effect. Update then
 * widens the sphere trigger each frame, so squads it reaches also receive the bullet's data, until
 * a radius set by DamageRadius is reached and everything is destroyed. Walls and the lifetime end
 * it at once.
 */
using UnityEngine;

public class BulletBS : MonoBehaviour
{
    private Vector3 _distance_direction;
    /// <summary>
    /// Set once by Splash; it keeps Splash from running twice and switches Update to growing the
    /// collider.
    /// </summary>
    private bool _splash;

    private GameObject _model;
    private GameObject _rotation_target;

    public Object arch;
    public Object arch_eff;
    public Object warr;
    public Object warr_eff;
    public Object magc;
    public Object magc_eff;
    public Object garbage;
    public Object garbage_eff;
    public Object cactus;
    public Object cactus_eff;
    public Object hydrant;
    public Object hydrant_eff;

    private Object _splash_eff;
    private BulletData _dataobj = new BulletData();


    /// <summary>
    /// Entered as a duration in seconds; Start turns it into an absolute Time.time deadline, so the
    /// default means ten seconds after Start.
    /// </summary>
    public float _life_timer = 10f;

    // Use this for initialization
    private void Start()
    {
        _life_timer = Time.time + _life_timer;
    }

    private void SetData(BulletData.BulletType type)
    {
        // Each pair of types shares one prefab and effect; a type not listed leaves _model null,
        // so Update has no model to move.
        _dataobj.Type = type;
        _model = null;
        switch (type)
        {
            case BulletData.BulletType.FROZEN:
            case BulletData.BulletType.HYDRANT:

                // The model is not parented to the bullet, so Update copies the bullet's position
                // onto it every frame.
                _model = Instantiate(hydrant, gameObject.transform.position, transform.rotation) as GameObject;
                _rotation_target = _model;
                _splash_eff = hydrant_eff;
                break;
            case BulletData.BulletType.SNIPER:
            case BulletData.BulletType.CACTUS:
                _model = Instantiate(cactus, gameObject.transform.position, transform.rotation) as GameObject;
                _rotation_target = _model;
                _splash_eff = cactus_eff;
                break;
            case BulletData.BulletType.SPLASH:
            case BulletData.BulletType.GARBAGE:

                _model = Instantiate(garbage, gameObject.transform.position, transform.rotation) as GameObject;
                _rotation_target = _model;
                _splash_eff = garbage_eff;
                break;
        }
    }
    private void OnTriggerEnter(Collider myCollision)
    {
        if (myCollision.gameObject.name == SquadBS.COLLIDER_NAME)
        {

            SquadBS squad = myCollision.gameObject.GetComponent<SquadBS>();

            if (squad != null)
            {
                // Applied whether or not the bullet has already splashed, which is what lets the
                // expanding trigger hit squads it reaches later.
                squad.ApplyBullet(_dataobj);
            }

            if (!_splash)
            {
                Splash();
            }
        }

        if (myCollision.gameObject.name == "Plane" && !_splash)
        {
            Splash();
        }

        if (myCollision.gameObject.name == "Wall")
        {
            // A wall removes the bullet outright, with no splash effect.
            Destroyer();
        }
    }
    private void Destroyer()
    {
        Destroy(_model);
        Destroy(gameObject);
        Destroy(this);
    }

    private void Splash()
    {
        // The model goes, but the bullet object and its collider stay, frozen in place, until
        // Update finishes the growth.
        Destroy(_model);
        gameObject.rigidbody.useGravity = false;
        gameObject.transform.rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
        _splash = true;

        Instantiate(_splash_eff, transform.position, transform.rotation);
    }


    private void Update()
    {
        if (PauseBS.Pause) return;

        if (_life_timer < Time.time)
        {
            Destroyer();
            return;
        }

        if (_model != null)
            _model.transform.position = transform.position;

        if (_splash)
        {
            SphereCollider sph_coll = gameObject.GetComponent<SphereCollider>();
            // Radius grows by one unit per second of frame time. With DamageRadius 20 the limit is
            // 1.5 * 1.2 = 1.8; with 0 it is 1.5.
            sph_coll.radius += Time.deltaTime;
            if (sph_coll.radius >= 1.5 * (1f + _dataobj.DamageRadius / 100f))
                Destroyer();
        }
    }

    private void MoveTo(Vector3 finishPos)
    {
        if (gameObject.rigidbody == null)
            gameObject.AddComponent("Rigidbody");
        gameObject.rigidbody.useGravity = true;
        Vector3 startPos = transform.position;
        float gravitation = 9.78f;
        float timer = 0.8f;
        // Velocity for a 0.8 s flight to finishPos under a downward pull of 9.78: horizontal speed
        // is distance over time, and vertical adds g*t/2 to cancel the drop. For example, 8 units
        // away on level ground gives vx 10 and vy 3.912. GARBAGE instead moves at a tenth of that
        // horizontal speed with a fixed upward speed of 2.
        if (_dataobj.Type != BulletData.BulletType.GARBAGE)
            transform.rigidbody.velocity = new Vector3(
                (finishPos.x - startPos.x) / timer,
                (finishPos.y - startPos.y) / timer + gravitation * timer / 2, (finishPos.z - startPos.z) / timer);
        else
            transform.rigidbody.velocity = new Vector3(
                (finishPos.x - startPos.x) / timer * .1f,
                2, (finishPos.z - startPos.z) / timer * .1f);
        if (_rotation_target != null) Util.RotateObjectByDirection(_rotation_target.transform, finishPos, 90, 0);
    }

    public BulletData DataObj
    {
        get { return _dataobj; }
    }
}
