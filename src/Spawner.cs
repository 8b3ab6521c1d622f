/*
 * Spawns enemies for the current level every _timeSpawn seconds until a timer reaches _timeToBoss,
 * then spawns one boss and stops. For each enemy it picks a prefab after removing types whose caps
 * are reached, increments that type's counter, picks a spawn point and instantiates the prefab.
 * These steps share _selectedEnemy and _spawnPosition, so they must run in that order. The public
 * StartCoroutine resets the timer, shows the level banner through LevelUI and restarts the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Spawner : MonoBehaviour
{
    [Header("Limiters")]
    [SerializeField] private int _maxCountEnemyes = 20;
    /// <summary>
    /// Working copy, rebuilt on every enemy pick and then filtered by the type caps.
    /// </summary>
    private List <GameObject> _prefabEnemysList = new List<GameObject>();
    /// <summary>
    /// Boss pool for the starting level; each picked boss is removed from it.
    /// </summary>
    private List <GameObject> _prefabsBossesList = new List<GameObject>();
    [SerializeField] private float _timeSpawn = 2;
    private LevelUI _levelUI;
    
    /// <summary>
    /// Enemys
    /// </summary>

    public int _currentCountEnemyes;         /* При спавне увеличивается на +1 */
    [Space]
    public int _countDefauts;                /* Количество мух с типом Default */
    public int _countBonuses;                /* Количество мух с типом Bonus */
    public int _countShoots;                 /* Количество мух с типом Shoot */

    [Header ("Enemys Prefabs")]
    [SerializeField] private PrefabsEnemys[] _prefabs;
    private GameObject _selectedEnemy;

    /// <summary>
    /// Bosses
    /// </summary>

    [Header ("BOSSES Prefabs")]
    [SerializeField] private prefabsBosses [] _prefabsBosses;
    private GameObject _selectedBoss;

    /// <summary>
    /// Spawnpoints
    /// </summary>

    [Header("Spawnpoints")]
    [SerializeField] private Transform[] _spawnPoints;
    /// <summary>
    /// SpawnBoss also uses this, so the boss appears at the last point chosen for an enemy.
    /// </summary>
    private Transform _selectedPoint;
    private Vector2 _spawnPosition;
    private int _pointNumber;



    /// <summary>
    /// Spawn timers
    /// </summary>

    // Текущий уровень
    public int _level;

    // Перестает спавнить врагов
    public bool _stopSpawn;
     
    // Время заспавнить босса
    public float _timeToBoss; 

    // Таймер времени заспавнить босса
    public float _timer;

    // Start is called before the first frame update
    void Start()
    {
        _levelUI = FindObjectOfType<LevelUI>();
        // _level is used as an index, so _prefabsBosses needs an entry for it.
        _prefabsBossesList.AddRange(_prefabsBosses[_level]._prefabs);
        // Calls this class's parameterless StartCoroutine, not MonoBehaviour's, which resets the
        // state and starts StartSpawn.
        StartCoroutine();
    }

    // Update is called once per frame
    void Update()
    {
        // Если босс не заспавнен, то
        if (!_stopSpawn)
        {
            //Идет таймер
            _timer += Time.deltaTime;
        }
    }

    private void GetRandomPrefabEnemy() //Получение случайного префаба
    {
        _prefabEnemysList.Clear();
        _prefabEnemysList.AddRange(_prefabs[_level]._prefabs);

        // ToList loops over a copy because CheckCountsEnemy removes items from _prefabEnemysList
        // during the loop.
        foreach (var enemyObj in _prefabEnemysList.ToList())
        {
            CheckCountsEnemy(enemyObj.GetComponent<Enemy>()._enemyType, enemyObj); //Проверка на наличие мух определенного типа
            
        }

        int _count;                                 //Получение номера префаба
        _count = Random.Range(0, _prefabEnemysList.Count);    //Выбор случайной мухи
        // If every type was filtered out, Range(0, 0) returns 0 and the level's first prefab is
        // used regardless of the caps.
        _selectedEnemy = _prefabEnemysList.Count > 0
            ? _prefabEnemysList[_count]
            : _prefabs[_level]._prefabs[_count];         //Выбирается префаб в зависимости от рандомайзера
    }

    private void CheckCountsEnemy(Enemy.EnemyType _enemyType, GameObject _enemyObj)
    {
        switch (_enemyType)
        {
            case Enemy.EnemyType._default:
                // Defaults are capped at 15: once 15 have spawned, the type is excluded.
                if (_countDefauts > 14)
                {
                    _prefabEnemysList.Remove(_enemyObj);
                }
                break;
            case Enemy.EnemyType._bonus:
                // Allows one bonus fly until ResetBonusEnemyes sets the count back to zero after
                // 20 seconds.
                if (_countBonuses != 0)
                {
                    _prefabEnemysList.Remove(_enemyObj);
                }
                break;
            case Enemy.EnemyType._shoot:
                // At most two shooters: once two have spawned, the type is excluded.
                if (_countShoots > 1)
                {
                    _prefabEnemysList.Remove(_enemyObj);
                }
                break;
        }
    }

    /// <summary>
    /// Counts the chosen enemy's type; CheckCountsEnemy uses these counters for the caps.
    /// </summary>
    private void CheckTypePrefabEnemy()
    {
        switch (_selectedEnemy.GetComponent<Enemy>()._enemyType)
        {
            case Enemy.EnemyType._default:
                _countDefauts++;
                break;
            case Enemy.EnemyType._bonus:

                _countBonuses++;
                break;
            case Enemy.EnemyType._shoot:
                _countShoots++;
                break;
        }
    }
    
    private void SpawnEnemy()
    {
        Instantiate(_selectedEnemy, _spawnPosition, Quaternion.identity);
        _currentCountEnemyes++;
    }
    
    private void GetRandomBoss()
    {
        // Draws an index below the pool's current size, takes that entry of the level's boss
        // array, and removes it from the pool.
        int _count = Random.Range(0, _prefabsBossesList.Count);               
        _selectedBoss = _prefabsBosses[_level]._prefabs[_count];
        _prefabsBossesList.Remove(_selectedBoss);
    } 

    /* Спавнит Босса */
    private void SpawnBoss()
    {
        Instantiate (_selectedBoss, _selectedPoint.position, Quaternion.identity);
        // Ends both the StartSpawn loop at its next check and the timer in Update.
        _stopSpawn = true;  /* Перестает спавнить мух */
        _levelUI.ShowStageText("БИТВА С БОССОМ!!!");
    }    
    
    /*Выбор случайной точки*/

    private void GetRandomPoint()
    {
        _pointNumber = Random.Range(0, _spawnPoints.Length);
        _selectedPoint = _spawnPoints[_pointNumber];
        _spawnPosition = _selectedPoint.position;
        // Mouse enemies ignore the spawn point and appear at ground height, y -3.5, at a random x
        // between -10 and 10.
        if(_selectedEnemy.GetComponent<Mouse>())
        {
            _spawnPosition = new Vector2 (Random.Range(10f, -10f), -3.5f);
        }
    }

    IEnumerator StartSpawn()
    {
        while(!_stopSpawn)
        {
            // The wait comes first, so the first spawn happens _timeSpawn seconds after the start.
            yield return new WaitForSeconds(_timeSpawn);

            // Example: with _timeSpawn 2 and _timeToBoss 30, there are about 14 enemy ticks before
            // the boss tick, and fewer spawns if the 20-enemy cap is reached.
            if (_timer < _timeToBoss)
            {
                if (_currentCountEnemyes < _maxCountEnemyes)
                {
                    GetRandomPrefabEnemy();
                    CheckTypePrefabEnemy();
                    GetRandomPoint();
                    SpawnEnemy();
                }
            }
            else
            {
                GetRandomBoss();
                SpawnBoss();
            }
        }
    }

    public void StartCoroutine()
    {
        // Resetting the timer and the flag lets the loop run again after a boss has stopped it.
        _timer = 0;
        _stopSpawn = false;
        var levelName = "Уровень " + _level;
        _levelUI.ShowStageText(levelName);
        StartCoroutine(StartSpawn());
    }   
    
    /// <summary>
    /// A caller must start this coroutine to reopen the bonus slot after 20 seconds.
    /// </summary>
    public IEnumerator ResetBonusEnemyes()
    {
        yield return new WaitForSeconds (20);
        _countBonuses = 0;
    }
}

/// <summary>
/// Holds one entry per level, indexed by _level.
/// </summary>
[System.Serializable]
class PrefabsEnemys
{
    public GameObject [] _prefabs; //В массив добавляются все префабы летающих объектов
}

[System.Serializable]
class prefabsBosses
{
    public GameObject [] _prefabs; //В массив добавляются все префабы боссов
}
