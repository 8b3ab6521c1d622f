/*
 * Moves an object toward a random target in the box x -10..10, y 0..5 and tilts it toward the
 * direction it is moving.
 */
using UnityEngine;

public class RandomMovement : MonoBehaviour
{
    private float _rotateSpeed = 3f;
    [HideInInspector] public Vector2 _movePosition;

    public void Move (float _speed)
    {   
        transform.position = Vector2.MoveTowards(transform.position, _movePosition, Time.deltaTime * _speed);

        // A target on the left eases the tilt toward +10°, otherwise toward -10°, at 3 × deltaTime
        // per frame.
        if(_movePosition.x < transform.position.x)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, 10), Time.deltaTime * _rotateSpeed);
        }
        else
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, -10), Time.deltaTime * _rotateSpeed);
        }
    }

    public void GetRandomPosition ()
    {
        _movePosition = new Vector2 (Random.Range(10f, -10f),Random.Range(5f, 0f));
    }
}
