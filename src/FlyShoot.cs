/*
 * Runs a fly through a repeating shooting cycle. It wanders to a random point, stops, and shows a
 * spinning crosshair that slides onto the frog. After 0.5 s it fires a Sting toward the
 * crosshair's position, hides the crosshair and picks a new point. The flags _isMoving, _isAiming
 * and _isShooting mark the current stage. While the Fly's MoveToFrog flag is on, the crosshair is
 * hidden, moving stops and the shot is skipped.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(RandomMovement))]
public class FlyShoot : MonoBehaviour
{
    private Fly _fly;
    private RandomMovement _randomMovement;
    private bool _isMoving;
    private bool _isAiming;
    private bool _isShooting;

    [Header("Cross Properties")]
    [SerializeField] private Transform _cross;
    private float _crossSpeed = 10f;
    private float _crossRotateSpeed = 125f;
    private Transform _frog;

    [Header("Shoot Properties")]
    [SerializeField] private GameObject _bulletPrefab;
    [SerializeField] private Transform _shootPoint;

    // Start is called before the first frame update
    void Start()
    {
        _fly = GetComponent<Fly>();
        _randomMovement = GetComponent<RandomMovement>();

        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            _frog = GameObject.FindGameObjectWithTag("Player").transform;

            Debug.Log("Объект найден");
        }
        else
        {
            Debug.Log("Такого объекта нет");
        }

        _randomMovement.GetRandomPosition();
        _isMoving = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (_cross.gameObject.activeSelf == true)
        {
            _crossAnimate();

            if (_fly._moveToFrog._moveToFrog == true)
            {
                _cross.gameObject.SetActive(false);
            }
        }

        if (_isAiming == true)
        {
            // The crosshair travels at _crossSpeed, 10 units per second, so it reaches a still
            // frog 5 units away in about half a second.
            _cross.transform.position = Vector2.MoveTowards(_cross.position, _frog.position, Time.deltaTime * _crossSpeed);

            if (Vector2.Distance(_cross.position, _frog.position) < 0.1)
            {
                _isAiming = false;

                // _isShooting keeps a second PreparationShooting from starting while one is still
                // waiting.
                if (_isShooting == false)
                {
                    StartCoroutine(PreparationShooting());
                }
            }
        }

        if (_isMoving == true && _fly._moveToFrog._moveToFrog == false)
        {
            Flip();
            _randomMovement.Move(_fly._speed);

            // Arrival here needs 0.1 units rather than the 3-unit turn distance of the patrol
            // scripts, because the fly has to come to a stop before aiming.
            if (Vector2.Distance(transform.position, _randomMovement._movePosition) < 0.1 && _fly._moveToFrog._moveToFrog == false)
            {
                _isMoving = false;
                _isAiming = true;
                _cross.gameObject.SetActive(true);
            }
        }
    }

    IEnumerator PreparationShooting()
    {
        _isShooting = true;

        yield return new WaitForSeconds(0.5f);

        if (_fly._moveToFrog._moveToFrog == false)
        {
            Shot();
        }

        _cross.gameObject.SetActive(false);
        // The crosshair goes back to the fly, so the next aim starts from the shooter.
        _cross.position = transform.position;

        _randomMovement.GetRandomPosition();
        _isMoving = true;
        _isShooting = false;
    }

    void Shot()
    {
        GameObject bullet = Instantiate(_bulletPrefab, _shootPoint.position, _shootPoint.rotation);
        // The Sting gets the crosshair's position, not the frog's, and the frog may have moved
        // during the half-second wait.
        bullet.GetComponent<Sting>().pos = _cross.position;
    }

    void _crossAnimate()
    {
        _cross.transform.Rotate(0, 0, 1 * Time.deltaTime * _crossRotateSpeed);
    }

    void Flip()
    {
        if (transform.position.x < _frog.position.x)
        {
            transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }
}
