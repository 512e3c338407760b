/*
 * Base enemy behaviour: per-frame movement with drag and gravity, damage and blocking, death
 * bookkeeping for its room, and helpers that the EnemyAI coroutines call. Start caches components
 * and waits for the OnSpawn hook to finish before EnemyAI.StartAI begins the AI loop. Subclasses
 * customise it through OnSpawn, OnUpdate and OnTakeDamage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vector3PlaneExtensions;

public class Enemy: MonoBehaviour {
    [HideInInspector]
    public Seeker seeker;
    [HideInInspector]
    public CharacterController controller;
    [HideInInspector]
    public DeathController deathController;
    [HideInInspector]
    public Targetable targetable;
    [HideInInspector]
    public EnemyAI AI;
    [HideInInspector]
    public AudioSource source;
    public SoundProvider DeathsoundProvider;
    public SoundProvider BlocksoundProvider;
    [HideInInspector]
    public DungeonRoomController room;
    public bool damagePlayerOnContact;
    public Vector3 speed;
    public Transform Player;
    public bool dead;
    public float Drag = 0.5f;
    [Range (1, 30)]
    public float health = 3;
    public float Acceleration = 5;
    public float MaxSpeed = 1;
    public bool blocking;

    /// <summary>
    /// Start is a coroutine, so the AI is started only after OnSpawn has fully run. Each call to
    /// MoveTowards or Knockback before then still adds to speed.
    /// </summary>
    IEnumerator Start () {
        controller = GetComponent<CharacterController>();
        deathController = GetComponent<DeathController>();
        targetable = GetComponent<Targetable>();
        seeker = GetComponent<Seeker>();
        AI = GetComponent<EnemyAI>();
        source = GetComponent<AudioSource>();
        // This needs exactly one object tagged Player in the scene. If there is none, the call to
        // transform throws.
        Player = GameObject.FindGameObjectWithTag("Player").transform;

        yield return OnSpawn();

        AI.StartAI(this);
        LuckyShlarm.At(transform.position);
    }

    void Update() {
        if(dead) return;
        // Drag scales speed once per frame, not per second. With 0.5, a knockback of 4 drops to 2
        // on the next frame.
        speed *= Drag;
        speed = Vector3.ClampMagnitude(speed, MaxSpeed);
        // Gravity is added after the clamp, so MaxSpeed limits only the horizontal push and not
        // the fall.
        speed += -Vector3.up * 9.8f;
        controller.Move(speed);

        OnUpdate();
    }

    public virtual void OnUpdate() {}
    public virtual IEnumerator OnSpawn() { yield break; }
    public virtual void OnTakeDamage() {}

    /// <summary>
    /// Returns false when the hit was blocked, so callers can tell that no damage landed.
    /// </summary>
    public virtual bool Damage(int amount) {
        if(blocking) {
            Block();
            return false;
        }

        OnTakeDamage();
        LuckyShlarm.At(transform.position + Vector3.up);
        health -= amount;
        // Death starts only when health drops below zero. Starting from 3, three hits of 1 leave
        // it at 0, and a fourth hit starts Die.
        if(health < 0) StartCoroutine(Die());

        return true;
    }

    public void Block() {
        Sparks.At(transform.position + Vector3.up);
        BlocksoundProvider.PlayIntoSource(source);
        Player.GetComponent<CharacterActionController>().Stagger(transform.position);
    }

    public IEnumerator Die() {
        // The dead guard, together with setting dead before the first yield, keeps repeated calls
        // from decrementing the room count twice.
        if(dead) yield break;

        AI.StopAllCoroutines();
        room.activeEnemies--;
        // A coin can drop only when the last active enemy in the room dies, and then with a
        // one-in-three chance.
        if(room.activeEnemies == 0) {
            if(Random.value < 0.33f) {
                Coin.At(transform.position + Vector3.up);
            }
        }
        FreakFX.Freak(0.2f);
        DeathsoundProvider.PlayIntoSource(source);
        // Removing Targetable stops targeting of this enemy while the death animation plays.
        Destroy(targetable);
        dead = true;
        yield return deathController.Die();
    }

    public void Knockback(Vector3 force) {
        speed += force;
    }

    public void MoveTowards(Vector3 point) {
        // Unlike the drag in Update, this acceleration is scaled by deltaTime.
        speed += Acceleration * (point - transform.position).xz().normalized * Time.deltaTime;
    }

    public bool CanSeePlayer() {
        int layerMask = 1 << LayerMask.NameToLayer("Characters");
        // The inverted mask lets the line cast hit everything except the Characters layer, so only
        // other geometry blocks sight.
        layerMask = ~layerMask;

        return !Physics.Linecast(transform.position.xz() + Vector3.up, Player.position.xz() + Vector3.up, layerMask);
    }

    public IEnumerator FlickerAndShake(float duration) {
        float progress = 0;
        // Renderer.material gives each renderer its own material instance, so the flicker does not
        // change shared materials.
        var mats = gameObject.GetComponentsInChildren<Renderer>().Select(x => x.material).ToArray();
        bool toggle = true;
        while(progress < duration) {
            foreach(var mat in mats) {
                HSBColor color = new HSBColor(mat.color);
                color.b = toggle ? 1 : 0.8f;
                mat.color = color.ToColor();
            }
            toggle = !toggle;
            transform.position += Random.onUnitSphere.xz() * 0.03f;
            progress += Time.deltaTime;
            yield return null;
        }
    }

    public void DisablePlayerCollisions() {
        gameObject.layer = LayerMask.NameToLayer("IgnoreCharacters");
    }

    public void EnablePlayerCollisions() {
        gameObject.layer = LayerMask.NameToLayer("Characters");
    }
}
