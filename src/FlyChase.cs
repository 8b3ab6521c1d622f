/*
 * Steers a fly toward the frog through MoveToPoints at the Fly's speed, but only while the Fly's
 * MoveToFrog flag is off, and turns the fly each frame to face the frog.
 */
using UnityEngine;

[RequireComponent(typeof(MoveToPoints))]
public class FlyChase : MonoBehaviour
{
    private Fly _fly;
    private MoveToPoints _moveToPoints;
    private Transform _frog;
    
    // Start is called before the first frame update
    void Start()
    {
        _fly = GetComponent<Fly>();
        _moveToPoints = GetComponent<MoveToPoints>();

        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            _frog = GameObject.FindGameObjectWithTag("Player").transform;
            _moveToPoints.SetPoint(_frog);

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
        Move();
        Flip();
    }

    void Move()
    {
        if (_fly._moveToFrog._moveToFrog == false)
        {
            _moveToPoints.MoveToPoint(_fly._speed);
        }
    }
    
    void Flip()
    {
        // Flip is skipped when no Player-tagged object was found at Start.
        if (_frog != null)
        {
            if (transform.position.x < _frog.position.x)
            {
                // Rotating 180 degrees about Y mirrors the fly while the frog is to its right;
                // otherwise the rotation is reset.
                transform.localRotation = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
    }
}
