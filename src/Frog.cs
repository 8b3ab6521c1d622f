/*
 * Runs the player frog. Hunger drains by one per second and by 5 per A/D jump, is copied to a UI
 * slider each frame, and kills the frog when it reaches zero. Collisions decide the rest: eaten
 * flies refill hunger and apply an effect based on their type, while feet, stings, rocks, mice and
 * one boss type kill the frog. Every death goes through Dead, which stops the Counter timer, opens
 * the DeadMenu panel and deactivates the frog; the caller then writes the cause text. Timed
 * effects change FrogJump forces and camera settings, and ten-second coroutines reset them to
 * FrogJump's start values.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using System.Collections;

[RequireComponent (typeof (FrogTongue))]
[RequireComponent (typeof (FrogJump))]
public class Frog : MonoBehaviour
{
    
    /// <summary>
    /// Ссылки на объекты и компоненты
    /// </summary>

    private Counter _counter;
    private DeadMenu _deadMenu;
    [HideInInspector] public Animator _animator;
    private FrogJump _frogJump;
    /// <summary>
    /// Public so MoveToFrog can read the tongue's held fly, attack state and return speed.
    /// </summary>
    [HideInInspector] public FrogTongue _frogTongue;
    private CinemachineVirtualCamera _cinemachineCamera;

    /// <summary>
    /// Live Properties
    /// </summary>

    [Header ("Live Properties")]
    [Range (0f, 100f)] public float _hungry;
    private Slider _hungrySlider;
    /// <summary>
    /// Set to true by Dead; nothing in this class clears it.
    /// </summary>
    [HideInInspector] public bool _dead;

    /// <summary>
    /// URP Properties
    /// </summary>

    [Header ("URP Properties")]
    [SerializeField] private Volume _volume;
    /// <summary>
    /// Filled from the Volume profile in Start; the drug fly sets its intensity to 1 and DrugsOff
    /// sets it back to 0.
    /// </summary>
    private ChromaticAberration _chromaticAb;
    
    /// <summary>
    /// CODE
    /// </summary>

    // Start is called before the first frame update
    void Start ()
    {
        //Получаем нужные объекты
        _counter = FindObjectOfType<Counter>();
        _deadMenu = FindObjectOfType<DeadMenu>();
        _cinemachineCamera = FindObjectOfType<CinemachineVirtualCamera>();

        _animator = GetComponent<Animator>();
        _frogJump = GetComponent<FrogJump>();
        _frogTongue = GetComponent<FrogTongue>();
        // Looked up by the object name HungrySlider, so renaming that UI object breaks Start.
        _hungrySlider = GameObject.Find("HungrySlider").GetComponent<Slider>();

        // TryGet leaves the field null if the profile has no ChromaticAberration override.
        _volume.profile.TryGet<ChromaticAberration>(out _chromaticAb);
    }

    // Update is called once per frame
    void Update()
    {
        // The slider shows the value before this frame's drain, so it trails by one frame.
        _hungrySlider.value = _hungry;
        // Drains one unit per second, so a full 100 lasts 100 seconds with no jumps or food.
        _hungry -= Time.deltaTime; //Каждый кадр голод иссякает

        // Dead deactivates the frog, so Update does not run again on later frames.
        if (_hungry <= 0)
        {
            Dead();
            _deadMenu._deathCause.text = "Лягушка настолько голодна что упала замертво";
        }
        
        if (Input.GetKeyDown(KeyCode.A))
        {
            // A passes the negated side force to jump left, and D passes it unchanged to jump
            // right; each jump costs 5 hunger on top of the per-second drain.
            _frogJump.Jump(-_frogJump._jumpForceSide);
            _hungry -= 5; //При прыжке тратится голод
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            _frogJump.Jump(_frogJump._jumpForceSide);
            _hungry -= 5; //При прыжке тратится голод
        }
    }

    /// <summary>
    /// Deactivating the GameObject also stops its running coroutines, so any pending
    /// ReturnJumpForce, ReturnJumpSide or DrugsOff reset does not run.
    /// </summary>
    private void Dead()
    {
        _dead = true;
        _counter._stopTimer = true;
        _deadMenu.ActiveDeadPanel();
        gameObject.SetActive(false);
    }   

    private void OnCollisionEnter2D (Collision2D collision) {

        // A GameObject has exactly one tag, so at most one of these tag branches runs per
        // collision.
        if (collision.gameObject.tag == "Fly")
        {
            var fly = collision.gameObject.GetComponent<Fly>();
            // The same object carries Fly, which holds its effect type, and Enemy, whose Die is
            // called at the end.
            var enemy = collision.gameObject.GetComponent<Enemy>();

            // Destroy takes effect at the end of the frame, so the fly's components can still be
            // read below.
            Destroy(collision.gameObject);
            _counter.EatenBug(); //Получаем счет за съеденную муху 
            // Example: 90 + 25 = 115, which is clamped to 100.
            _hungry += 25;
            if (_hungry > 100) _hungry = 100; //Голод не больше 100
            FindObjectOfType<AudioManager>().StopPlaying("FlySound"); //выключаем звук мухи
            FindObjectOfType<AudioManager>().PlaySound("FrogCroaking"); //Включаем звук кваканья

            
            // A toxic fly kills even after the hunger refill above.
            if (collision.gameObject.GetComponent<Fly>()._flyType == Fly.FlyType._intoxicated)
            {
                Dead();
                _deadMenu._deathCause.text = "Муха оказалась токсичной";
            }
            
            if (collision.gameObject.GetComponent<Fly>()._flyType == Fly.FlyType._angry)
            {
                // The angry, kick and slow penalties apply only when no fly is held on the tongue.
                if (_frogTongue._stuckFly == null)
                {
                    Dead();
                    _deadMenu._deathCause.text = "Злая муха не обошла стороной лягушки";
                }
            }

            if (collision.gameObject.GetComponent<Fly>()._flyType == Fly.FlyType._kick)
            {
                if (_frogTongue._stuckFly == null)
                {
                    // Knocks the frog away from the fly: a fly on the left gives velocity (6, 6),
                    // up and to the right.
                    if (fly.transform.position.x < transform.position.x)
                    {
                        _frogJump._rb.linearVelocity = new Vector2(6, 6);
                    }
                    else
                    {
                        _frogJump._rb.linearVelocity = new Vector2(-6, 6);
                    }
                    // Example: from 90 hunger, +25 clamps to 100, then -15 leaves 85.
                    _hungry -= 15;
                }
            }

            if (collision.gameObject.GetComponent<Fly>()._flyType == Fly.FlyType._slowly)
            {
                if (_frogTongue._stuckFly == null)
                {
                    // The coroutine waits 10 s before resetting, so starting it before the halving
                    // has no effect on the result.
                    StartCoroutine(ReturnJumpSide());
                    _frogJump._jumpForceSide /= 2;
                }
            }

            if (collision.gameObject.GetComponent<Fly>()._flyType == Fly.FlyType._jumpBoost)
            {
                // ReturnJumpForce later sets the start value outright rather than halving, so two
                // boosts within ten seconds give 4x until the first timer ends.
                _frogJump._jumpForceUp *= 2;
                StartCoroutine(ReturnJumpForce());
            }

            if (collision.gameObject.GetComponent<Fly>()._flyType == Fly.FlyType._drug)
            {
                // A Dutch angle of 180 rolls the virtual camera upside down.
                _cinemachineCamera.m_Lens.Dutch = 180; //Переворачивание
                _frogJump._jumpForceSide *= 2;
                _chromaticAb.intensity.value = 1;
                StartCoroutine(DrugsOff());
            }

            // Clears the tongue's hold so it can catch another fly.
            _frogTongue._stuckFly = null;
            enemy.Die();
        }

        if (collision.gameObject.tag == "Foot")
        {
            // Destroys any fly held on the tongue and clears the reference before the frog dies.
            if (_frogTongue._stuckFly != null)
            {
                Destroy(_frogTongue._stuckFly.gameObject);
                _frogTongue._stuckFly = null;
            }
            Dead();
            _deadMenu._deathCause.text = "Раздавили...";
        }

        if (collision.gameObject.tag == "Sting")
        {
            Destroy(collision.gameObject);
            Dead();
            _deadMenu._deathCause.text = "У лягушки оказалась аллергия на ос";
        }

        if (collision.gameObject.tag == "Rock") //Смерть от камня
        {
            Destroy(collision.gameObject);
            Dead();
            _deadMenu._deathCause.text = "Сила гравитации никого не щадит";
        }

        if (collision.gameObject.tag == "Mouse")
        {
            Dead();
            _deadMenu._deathCause.text = "Лягушка боится мышей";
        }

        if (collision.gameObject.tag == "Boss")
        {
            var boss = collision.gameObject.GetComponent<BossHealth>();

            // Only the _sad boss type kills on contact; other boss types do nothing here.
            if (boss._bossType == BossHealth.BossType._sad)
            {
                Dead();
                _deadMenu._deathCause.text = "Босс приказал убить лягушку";
            }
        }
    }

    /// <summary>
    /// Resets the upward jump force to its start value ten seconds after a jump boost.
    /// </summary>
    IEnumerator ReturnJumpForce()
    {
        yield return new WaitForSeconds(10f);
        _frogJump._jumpForceUp = _frogJump._startJumpForceUp;
    }

    IEnumerator ReturnJumpSide()
    {
        yield return new WaitForSeconds(10f);
        _frogJump._jumpForceSide = _frogJump._startJumpForceSide;
    }

    /// <summary>
    /// Undoes all three drug effects at once after ten seconds.
    /// </summary>
    IEnumerator DrugsOff()
    {
        yield return new WaitForSeconds(10f); //Характеристики перса становятся как до
        _chromaticAb.intensity.value = 0;
        _frogJump._jumpForceSide = _frogJump._startJumpForceSide;
        _cinemachineCamera.m_Lens.Dutch = 0;
    }
}
