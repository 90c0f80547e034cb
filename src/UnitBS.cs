/*
 * Controls one pooled unit's look, animation and short walks. A SetOwnerView call records the
 * unit's type and owner and puts the matching material on bones: blue for the player, red
 * otherwise. Each animation starter cross-fades to a named clip from a random point. WalkInDome or
 * WalkOutDome sets a target that Update approaches each frame. On arrival, and at the end of
 * Kill's delayed death, Push hands the object back to UnitsPool under the stored type, so one of
 * the SetOwnerView calls should run before either path ends.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class UnitBS : MonoBehaviour
{
	
	public GameObject bones;
    public GameObject projector;

    private string _next_animation;
    private float _rand = Random.value * 1.0f;
    private bool _ready = false;
    private float _timer = -1.0f;
    /// <summary>
    /// Set only by the SetOwnerView methods; Push uses it to file the object in the pool, so it
    /// keeps its default value until one of them runs.
    /// </summary>
    private SquadData.SquadType _type;
    public SquadData.OwnerType _owner = SquadData.OwnerType.PLAYER;

    public Vector3 defaultPosition;

    public DomeBehaviourScript parent_dome;

    public GameObject death_prefab;

    public Vector3 defaultScale;

    public SquadBS squad;

    private Material warrior_tank_blue;
    private Material warrior_tank_red;
    private Material warrior_air_blue;
    private Material warrior_air_red;
    private Material warrior_shooting_blue;
    private Material warrior_shooting_red;

    void Start()
    {
        StartRunAnimation();
        // The projector is destroyed as soon as the unit starts, so the field refers to a
        // destroyed object from then on.
        Object.Destroy(projector);
        defaultScale = transform.localScale;
    }
	
	// Update is called once per frame
    void Update()
    {
        if (_submove) {
            // Moves at most 0.4 world units per frame, so the time a walk takes depends on the
            // frame rate.
            transform.position = Vector3.MoveTowards(transform.position, _goto, 0.4f);
            // MoveTowards stops exactly on the target, so this 0.5 test always passes once the
            // target is reached; the walk then ends by returning the unit to the pool.
            if (Vector3.Distance(transform.position, _goto) < 0.5f) {
                Push();
                _submove = false;
            }
        }
    }
    private Vector3 _goto = new Vector3();
    private bool _submove = false;
    private bool in_dome = true;

    private void InitMelee() {
        warrior_tank_blue = Resources.Load("Warrior_TankBlue", typeof(Material)) as Material;
        warrior_tank_red = Resources.Load("Warrior_TankRed", typeof(Material)) as Material;
    }
    private void InitAir() {
        warrior_air_blue = Resources.Load("Warrior_FlyingBlue", typeof(Material)) as Material;
        warrior_air_red = Resources.Load("Warrior_FlyingRed", typeof(Material)) as Material;
    }
    private void InitShooting() {
        warrior_shooting_blue = Resources.Load("Warrior_ElectroBlue", typeof(Material)) as Material;
        warrior_shooting_red = Resources.Load("Warrior_ElectroRed", typeof(Material)) as Material;
    }

    public bool IsReady() {
        return _ready;
    }

    public void SetReady(bool _data) {
        _ready = _data;
    }

    public void Init()
    {
        StartRunAnimation();
    }

    public void MeleeSetOwnerView(SquadData.OwnerType data_)
    {
        _type = SquadData.SquadType.MELEE;
        _owner = data_;
        // The materials are held per instance and loaded on first use; if either of the pair is
        // missing, both are loaded again.
        if (warrior_tank_blue == null || warrior_tank_red == null) {
            InitMelee();
        }
        bones.renderer.material = data_ == SquadData.OwnerType.PLAYER ? warrior_tank_blue : warrior_tank_red;
    }
    public void AirSetOwnerView(SquadData.OwnerType data_)
    {
        _type = SquadData.SquadType.AIR;
        _owner = data_;
        if (warrior_air_blue == null || warrior_air_red == null) {
            InitAir();
        }
        bones.renderer.material = data_ == SquadData.OwnerType.PLAYER ? warrior_air_blue : warrior_air_red;
    }
    public void ShootingSetOwnerView(SquadData.OwnerType data_)
    {
        _type = SquadData.SquadType.SHOOTING;
        _owner = data_;
        if (warrior_shooting_blue == null || warrior_shooting_red == null) {
            InitShooting();
        }
        bones.renderer.material = data_ == SquadData.OwnerType.PLAYER ? warrior_shooting_blue : warrior_shooting_red;
    }

    public void WalkInDome(Transform data_)
    {
        // Detaching first keeps the walk in world space, so a moving former parent cannot drag the
        // unit along.
        transform.parent = null;
        in_dome = true;
        _goto = data_.position;
        _submove = true;
    }
    public void WalkOutDome(Transform data)
    {
        in_dome = true;
        // The current spot becomes the destination before the unit jumps to data, so it walks from
        // data back to where it stood and is then pooled.
        _goto = transform.position;
        _submove = true;
        transform.position = data.position;
    }

    public void StartRunAnimation()
    {
        _next_animation = "run";
        // A unit with no run clip keeps whatever animation it was playing.
        if (gameObject.animation[_next_animation] == null) return;
        // Starting at a random time in [0, length) keeps units that play the same clip out of
        // step.
        gameObject.animation[_next_animation].time = Random.Range(0, gameObject.animation[_next_animation].length);
        gameObject.animation.CrossFade(_next_animation);
    }
    public void StartHitAnimation()
    {
        _next_animation = "fire";
        AnimationState anim = gameObject.animation[_next_animation];
        if (anim == null) return;
        // Looping keeps the attack playing until another clip is cross-faded in.
        anim.wrapMode = WrapMode.Loop;
        anim.time = Random.Range(0, gameObject.animation[_next_animation].length);
        gameObject.animation.CrossFade(_next_animation);

    }
    public void StartVictoryAnimation()
    {
        _next_animation = "victory";
        AnimationState anim = gameObject.animation[_next_animation];
        if (anim == null) return;
        anim.wrapMode = WrapMode.Loop;
        anim.time = Random.Range(0, gameObject.animation[_next_animation].length);
        gameObject.animation.CrossFade(_next_animation);
    }

    void OnDisable()
    {
    }
    void OnEnable()
    {
    }

    public void Kill()
    {
        // Removing the rigidbody stops physics from moving the unit during the death delay.
        Destroy(gameObject.rigidbody);
        transform.parent = null;
        gameObject.active = true;
        // The delay is between 0 and 1.5 seconds, which staggers deaths across a squad.
        StartCoroutine("AfterRigidbody", Random.value * 1.5f);
    }

    IEnumerator AfterRigidbody(float time)
    {
        yield return new WaitForSeconds(time);
        Util.ActivateObject(gameObject);
        // The death effect spawns at the unit's final position and rotation, before the unit
        // itself is pooled.
        Instantiate(death_prefab, transform.position, transform.rotation);
        Push();
    }

    private void TweenUpToSky(Transform tr)
    {
        // The unit rises 25 units over a random 1 to 4 seconds, and OnComplete then pools it.
        Vector3 pos = transform.position;
        pos.y += 25.0f;
        float time = Random.value * 3.0f + 1.0f;
        HOTween.To(transform, time, new TweenParms().Prop("position", pos).OnComplete(OnComplete));
    }
    private void OnComplete()
    {
        Push();
    }

    /// <summary>
    /// Walks the hierarchy depth-first and assigns mat to every renderer it finds, including tr's
    /// own.
    /// </summary>
    private void DestroyMaterials(Transform tr, Material mat)
    {
        if (tr.renderer != null)
        {
            tr.renderer.material = mat;
        }
        foreach (Transform child in tr)
        {
            DestroyMaterials(child, mat);
        }
    }

    public void Push()
    {
        // The object goes back to the pool under the _type set by the last SetOwnerView call.
        UnitsPool.PushUnit(gameObject, _type);
    }
}
