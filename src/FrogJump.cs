using UnityEngine;

/// <summary>
/// Hops the frog. Frog's fly effects change the forces, and its timers restore the values kept in
/// Start.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class FrogJump : MonoBehaviour
{
    [Header("Jump Properties")]
    public float _jumpForceUp = 5;
    public float _jumpForceSide = 3;

    [HideInInspector] public float _startJumpForceUp;
    [HideInInspector] public float _startJumpForceSide;

    [HideInInspector] public Rigidbody2D _rb;

    // Start is called before the first frame update
    void Start()
    {
        _rb = GetComponent<Rigidbody2D>();

        _startJumpForceUp = _jumpForceUp;
        _startJumpForceSide = _jumpForceSide;
    }

    public void Jump(float side)
    {
        _rb.linearVelocity = new Vector2(side, _jumpForceUp);
    }
}
