/*
 * Keeps a fly wandering. It moves toward a random point at the Fly's speed and, once within 3
 * units, rolls a new speed and point; movement pauses while the Fly's MoveToFrog flag is on.
 */
using UnityEngine;

[RequireComponent(typeof(RandomMovement))]
public class FlyPatrol : MonoBehaviour
{
    private Fly _fly;
    private RandomMovement _randomMovement;
    
    // Start is called before the first frame update
    void Start()
    {
        _fly = GetComponent<Fly>();
        
        _randomMovement = GetComponent<RandomMovement>();
        _randomMovement.GetRandomPosition();
    }

    // Update is called once per frame
    void Update()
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
    }

    
}
