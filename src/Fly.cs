/*
 * Holds settings for each fly that the movement scripts share: a type tag, a speed picked between
 * _minSpeed and _maxSpeed, and an optional lifetime after which the Enemy component's Die removes
 * the fly. Behaviour scripts read _speed and _moveToFrog._moveToFrog each frame and call
 * GetRandomSpeed when they choose a new target.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MoveToFrog))]
public class Fly : MonoBehaviour
{
    public enum FlyType
    {
        _peaceful,
        _intoxicated,
        _jumpBoost,
        _angry,
        _drug,
        _bee,
        _kick,
        _slowly,
        _rock
    }

    private Frog _frog;
    [HideInInspector] public MoveToFrog _moveToFrog;

    [HideInInspector] public float _speed;
    [Range(0, 10)] public float _minSpeed = 0.5f, _maxSpeed = 7;

    [SerializeField] private float _lifeTime = 15;
    [SerializeField] private bool _lifeTimer;

    public GameObject _deadEffect;
    
    public FlyType _flyType;

    // Start is called before the first frame update
    void Start()
    {
        _frog = FindObjectOfType<Frog>();
        _moveToFrog = GetComponent<MoveToFrog>();

        GetRandomSpeed();
        
        if (_lifeTimer == true)
        {
            StartCoroutine(StartDie());
        }
    }

    IEnumerator StartDie()
    {
        yield return new WaitForSeconds(_lifeTime);
        
        GetComponent<Enemy>().Die();
    }

    public void GetRandomSpeed()
    {
        // Float Random.Range includes both ends, so the default settings give a speed from 0.5 to
        // 7.
        _speed = Random.Range(_minSpeed, _maxSpeed);
    }
}
