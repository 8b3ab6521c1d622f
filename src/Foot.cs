/*
 * Moves a jumping foot. Every 2 seconds, if grounded, it gets an upward velocity of _jumpForce,
 * and while airborne MoveToPoints carries it toward its current point at _speed. A ground hit
 * marks it grounded again and, within 20 units of the frog, shakes the camera and plays
 * "FootSound".
 */
using System.Collections;
using UnityEngine;

public class Foot : MonoBehaviour
{
    private Rigidbody2D _rigidbody;

    [Header("Check Ground Properties")]
    private bool _isGrounded = true;

    [Header("Jump Properties")]
    private float _jumpForce = 25;

    [Header("Move Properties")] 
    private MoveToPoints _moveToPoints;
    private Transform _frog;
    private float _speed = 3;
    private float _distanceToMovePoint;

    [Header("Shake Properties")] 
    private CameraShake _camShake;
    private float _distanceToFrog = 100;
    // Start is called before the first frame update
    void Start()
    {
        _camShake = FindObjectOfType<CameraShake>();
        
        _rigidbody = GetComponent<Rigidbody2D>();
        _moveToPoints = GetComponent<MoveToPoints>();
        _moveToPoints.GetRandomPoint();
        _frog = GameObject.FindGameObjectWithTag("Player").transform;
        
        StartCoroutine(Jump());
    }

    // Update is called once per frame
    void Update()
    {
        _distanceToFrog = Vector2.Distance(transform.position, _frog.position);
        _distanceToMovePoint = Vector2.Distance(transform.position, _moveToPoints._movePoint.position);
        
        if (_isGrounded == false)
        {
            _moveToPoints.MoveToPoint(_speed);
        }

        // The point is re-rolled once the foot is within 5 units, so it keeps heading for new
        // points instead of settling.
        if (_distanceToMovePoint <= 5f)
        {
            _moveToPoints.GetRandomPoint();
        }
    }

    IEnumerator Jump()
    {
        while (true)
        {
            yield return new WaitForSeconds(2f);

            if (_isGrounded == true)
            {
                // Only the vertical velocity is replaced; the horizontal x is kept.
                _rigidbody.linearVelocity = new Vector2(_rigidbody.linearVelocity.x, _jumpForce);
                _isGrounded = false;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // The check that y-velocity is below 4 ignores ground contact during take-off, when the
        // foot is still rising at about 25 right after the jump.
        if (collision.gameObject.tag.Equals("Ground") && _rigidbody.linearVelocity.y < 4)
        {
            _isGrounded = true;
            if (_distanceToFrog < 20)
            {
                StartCoroutine(_camShake.Noise(2f, 2f));
                FindObjectOfType<AudioManager>().PlaySound("FootSound");
            }
        }
    }
}
