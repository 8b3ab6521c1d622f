/*
 * Moves an object toward a waypoint. The waypoint is either picked at random from the children of
 * a parent object found by name in Awake, or set directly with SetPoint.
 */
using UnityEngine;

public class MoveToPoints : MonoBehaviour
{
    [HideInInspector] public Transform _movePoint;
    [SerializeField] private string _namePointsParent;
    [HideInInspector] public Transform[] _pointsToMove;
    private GameObject _pointsParent; 
    private int _totalPoints;
    public int _randMovePoint;
    private float _distanceToMovePoint;

    private void Awake()
    {
        // An empty name skips the lookup and leaves the waypoint array as it is.
        if(_namePointsParent != "")
        {
            FindPoints();
        }
    }

    private void Start()
    {
    }   

    public void MoveToPoint(float _speed)
    {
        if(_movePoint != null)
        {
            // Speed is in units per second, and the object stops exactly on the point.
            transform.position = Vector2.MoveTowards(transform.position, _movePoint.position, Time.deltaTime * _speed);
        }
    }

    public void GetRandomPoint()
    {
        // The integer Range excludes its upper bound: with 4 points the index is 0 to 3.
        _randMovePoint = Random.Range(0, _pointsToMove.Length);
        _movePoint = _pointsToMove[_randMovePoint];
    }

    public void SetPoint(Transform _target)
    {
        _movePoint = _target;    
    }

    private void FindPoints()
    {
        _pointsParent = GameObject.Find(_namePointsParent);
        _totalPoints = _pointsParent.transform.childCount;
        _pointsToMove = new Transform[_totalPoints];
        
        for(int i = 0; i < _totalPoints; i++)
        {
            _pointsToMove[i] = _pointsParent.transform.GetChild(i).transform;
        }
    }
}
