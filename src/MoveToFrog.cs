/*
 * Lets the frog's tongue grab a fly. When the fly enters the tongue's trigger during an attack
 * with nothing already held, it registers itself as the stuck fly and then follows the tongue each
 * frame at the tongue's return speed.
 */
using UnityEngine;

public class MoveToFrog : MonoBehaviour
{
    private Frog _frog;
    public bool _moveToFrog;
    private Transform _frogTongue;

    private void Start()
    {
        if(FindObjectOfType<Frog>()!=null)
        {
            _frog = FindObjectOfType<Frog>();
            Debug.Log("Объект найден");
        } else Debug.Log("Такого объекта нет");
    }

    private void Update()
    {
        if(_moveToFrog)
        {
            // The step is distance per second times the frame time, and MoveTowards stops exactly
            // on the target.
            transform.position = Vector2.MoveTowards(transform.position, _frogTongue.position, Time.deltaTime * _frog._frogTongue._backAttackSpeed);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The _stuckFly check limits the tongue to one fly at a time.
        if(collision.gameObject.tag == "Tongue" && _frog._frogTongue._stuckFly == null && _frog._frogTongue._attack == true)
        {
            _frogTongue = collision.transform;
            _moveToFrog = true;
            _frog._frogTongue._stuckFly = gameObject.transform;
            FindObjectOfType<AudioManager>().PlaySound("FlySound");
        }
    }
}
