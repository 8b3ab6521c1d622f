/*
 * Makes a fly wander between random points and dive when its rounded x matches the frog's. After
 * 0.5 s it gets gravity and a push along -transform.up; 2 s later it stops, loses gravity and
 * wanders again. Wandering and starting a dive both pause while the Fly's MoveToFrog flag is on.
 */
using System.Collections;
using UnityEngine;

public class FlyDown : MonoBehaviour
{
    private Transform _frog;
    private Rigidbody2D rb;
    
    private Fly _fly;
    private RandomMovement _randomMovement;
    
    [SerializeField] private float _dashForce;

    private bool _isDashing;

    // Start is called before the first frame update
    void Start()
    {
        _fly = GetComponent<Fly>();
        rb = GetComponent<Rigidbody2D>();
        
        _randomMovement = GetComponent<RandomMovement>();
        _randomMovement.GetRandomPosition();
        
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            _frog = GameObject.FindGameObjectWithTag("Player").transform;

            Debug.Log("Объект найден");
        }
        else
        {
            Debug.Log("Такого объекта нет");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Rounding both x values to whole units makes the dive window about one unit wide; for
        // example, a frog at 3.4 and a fly at 2.6 both round to 3.
        float frogX = Mathf.Round(_frog.transform.position.x);
        float flyX = Mathf.Round(transform.position.x);
        if (_fly._moveToFrog._moveToFrog == false)
        {
            Move();
            if (flyX == frogX && _isDashing == false)
            {
                StartCoroutine(DashDown());
            }
        }
    }

    void Move()
    {
        if (_isDashing == false)
        {
            _randomMovement.Move(_fly._speed);
        }

        // Within 3 units of the target a new point and speed are chosen, so the fly turns before
        // it arrives.
        if (Vector3.Distance(transform.position, _randomMovement._movePosition) < 3f)
        {
            _fly.GetRandomSpeed();
            _randomMovement.GetRandomPosition();
        }

    }

    IEnumerator DashDown()
    {
        // Setting _isDashing first keeps Update from starting a second dive while this one is
        // running.
        _isDashing = true;
        
        yield return new WaitForSeconds(0.5f);
        
        rb.gravityScale = 1;
        
        rb.linearVelocity = -transform.up * _dashForce;
        
        yield return new WaitForSeconds(2f);
        
        rb.linearVelocity = new Vector2(0,0);
        
        rb.gravityScale = 0;
        
        _isDashing = false;
    }
}
