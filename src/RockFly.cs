/*
 * Makes a wandering fly carry a rock as a child object. A rock spawns 2 s after start and again
 * after each timed throw. When the fly's rounded x matches the frog's, it pauses for 1 s, drops
 * the rock and schedules the next one. While the Fly's MoveToFrog flag is on, a held rock is
 * dropped at once and a pending spawn makes nothing.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(RandomMovement))]
public class RockFly : MonoBehaviour
{
    private Fly _fly;
    private RandomMovement _randomMovement;
    private bool _isMoving;
    private Transform _frogPos;

    [SerializeField] private Transform _spawnPosRock;
    [SerializeField] private GameObject _rockPrefab;
    private GameObject _rock;
    // Start is called before the first frame update
    void Start()
    {
        _fly = GetComponent<Fly>();
        _randomMovement = GetComponent<RandomMovement>();
        _isMoving = true;
        _frogPos = GameObject.FindGameObjectWithTag("Player").transform;
        
        StartCoroutine(SpawnRock());
    }

    // Update is called once per frame
    void Update()
    {
        float frogX = Mathf.Round(_frogPos.transform.position.x);
        float flyX = Mathf.Round(transform.position.x);

        if (_isMoving == true)
        {
            if (_fly._moveToFrog._moveToFrog == false)
            {
                _randomMovement.Move(_fly._speed);
            
                if (Vector3.Distance(transform.position, _randomMovement._movePosition) < 3f)
                {
                    _fly.GetRandomSpeed();
                    _randomMovement.GetRandomPosition();
                }
            }
            
            // _rock is still held during the one-second pause, but ThrowRock sets _isMoving false
            // first, so this branch cannot start another throw until the pause ends.
            if (flyX == frogX && _rock != null)
            {
                StartCoroutine(ThrowRock());
            }
        }

        if (_fly._moveToFrog._moveToFrog == true)
        {
            Throw();
        }
    }

    IEnumerator ThrowRock()
    {
        _isMoving = false;
        yield return new WaitForSeconds(1f);
        
        _isMoving = true;
        
        Throw();

        StartCoroutine(SpawnRock());
    }

    void Throw()
    {
        if (_rock != null)
        {
            // Unparenting lets the rock move on its own, and clearing _rock marks the fly as
            // empty-handed, so later calls do nothing.
            _rock.transform.SetParent(null);
            _rock.GetComponent<Rock>().Fall();
            _rock = null;
        }
    }

    IEnumerator SpawnRock()
    {
        yield return new WaitForSeconds(2f);

        if (_fly._moveToFrog._moveToFrog == false)
        {
            _rock = Instantiate(_rockPrefab, _spawnPosRock.position, Quaternion.identity);
            // Parenting the rock to the fly makes it ride along until it is thrown.
            _rock.transform.SetParent(gameObject.transform);   
        }
    }
}
