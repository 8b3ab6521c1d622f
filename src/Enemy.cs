/*
 * Removes a spawned enemy. Die lowers the Spawner's live-enemy count and the count for its type,
 * spawns an optional death particle and destroys the object.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Enemy : MonoBehaviour
{
    public enum EnemyType
    {
        _default,
        _shoot,
        _bonus
    }

    private Spawner _spawner;

    
    public EnemyType _enemyType;

    [SerializeField] private GameObject _deadParticle;

    // Start is called before the first frame update
    void Start()
    {
        _spawner = FindObjectOfType<Spawner>();
    }
    

    public void Die()
    {
        _spawner._currentCountEnemyes--;

        switch (_enemyType)
        {
            case EnemyType._default:
                _spawner._countDefauts--;
                break;
            case EnemyType._bonus:
                // Bonus enemies keep no count. Instead the Spawner's ResetBonusEnemyes coroutine
                // runs on the Spawner, so it keeps going after this object is destroyed below.
                _spawner.StartCoroutine(_spawner.ResetBonusEnemyes());
                break;
            case EnemyType._shoot:
                _spawner._countShoots--;
                break;
        }

        if (_deadParticle != null)
        {
            Instantiate(_deadParticle, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
