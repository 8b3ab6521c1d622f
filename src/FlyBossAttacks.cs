/*
 * Drives the fly boss. It glides to a random point, and on arrival picks one of three actions at
 * random: choose a new point, dash at the frog, or spawn a random fly prefab. The _move flag
 * pauses gliding while an action runs, and each action sets a new point and turns _move back on
 * when it ends. A ground hit stops its velocity, plays particles and sound and shakes the camera.
 * After death, the gravity that BossHealth turns on brings it down, and the landing makes its
 * collider a trigger.
 */
using System.Collections;
using UnityEngine;

public class FlyBossAttacks : MonoBehaviour
{
    private Rigidbody2D rb;
    [Header("MoveProperties")]
    [SerializeField] private float _moveSpeed;
    [SerializeField] private float _dashForce;
    private Vector3 movePos;
    private bool _move = true;
    private Transform _frog;
    
    private BossHealth _bossHealth;

    [Header("FlyPrefabs")]
    [SerializeField] private GameObject[] Flyes;

    private CameraShake _camShake;

    [Header("Particles")] 
    [SerializeField] private ParticleSystem _ground;
    [SerializeField] private ParticleSystem _spawn;
    
    
    private bool _cameraVisible = false;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        _bossHealth = GetComponent<BossHealth>();
        
        _camShake = FindObjectOfType<CameraShake>();
        
        
        _frog = GameObject.FindGameObjectWithTag("Player").transform;
        
        RandomPosition();
    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }

    void Move()
    {
        if (_move == true && _bossHealth._live == true)
        {
            // Rigidbody2D.MovePosition, capped at _moveSpeed units per second, keeps the glide
            // inside the physics step.
            Vector2 nextPos = Vector2.MoveTowards(transform.position, movePos, Time.deltaTime * _moveSpeed);
            rb.MovePosition(nextPos);

            if (Vector2.Distance(transform.position, movePos) < 0.1)
            {
                _move = false;
                // Integer Random.Range excludes 3, so the result is 0, 1 or 2, each as likely as
                // the others.
                int randomAttackID = Random.Range(0, 3);
                RandomAttacks(randomAttackID);
            }
        }
    }

    void RandomAttacks(int attackNumber)
    {
        switch (attackNumber)
        {
            case 0:
                _move = true;
                RandomPosition();
            break;
            case 1:
                StartCoroutine(Dash());
                Debug.Log("Dash");
            break;
            case 2:
                StartCoroutine(SpawnFly());
            break;
        }
    }

    void RandomPosition()
    {
        // Random.Range works with the bounds in either order, so x falls between -10 and 10 and y
        // between 0 and 5 in world units.
        movePos = new Vector2(Random.Range(10f, -10f), Random.Range(5f, 0f));
    }

    IEnumerator Dash()
    {
        // The direction is taken before the one-second wait, so the dash heads where the frog was,
        // and the frog can move away in the meantime.
        Vector3 direction = _frog.position - transform.position;
        
        yield return new WaitForSeconds(1f);

        // The dash only fires while a camera sees the boss; otherwise it just waits out the pause.
        if (_cameraVisible == true)
        {
            rb.linearVelocity = new Vector2(direction.x, direction.y).normalized * _dashForce;
        }
        
        yield return new WaitForSeconds(2);
        
        RandomPosition();
        
        _move = true;
        
        Debug.Log("Dash End");
    }

    IEnumerator SpawnFly()
    {
        FindObjectOfType<AudioManager>().PlaySound("Хыть");
        _spawn.Play();
        
        yield return new WaitForSeconds(0.75f);
        
        RandomPosition();

        Instantiate(Flyes[Random.Range(0, Flyes.Length)], transform.position, Quaternion.identity);
        
        _move = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            if (_bossHealth._live == false)
            {
                rb.gravityScale = 0;
                // For a dead boss, zero gravity plus a trigger collider, together with the zeroed
                // velocity below, leave it resting where it landed while BossHealth fades it.
                gameObject.GetComponent<Collider2D>().isTrigger = true;
            }
            rb.linearVelocity = new Vector2(0, 0);
            _ground.Play();
            StartCoroutine(_camShake.Noise(2f, 2f));
            FindObjectOfType<AudioManager>().PlaySound("FallSound");
        }
    }

    private void OnBecameVisible()
    {
        _cameraVisible = true;
    }

    private void OnBecameInvisible()
    {
        _cameraVisible = false;
    }
}
