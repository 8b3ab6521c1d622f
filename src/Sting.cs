/*
 * A projectile that Start launches toward pos at speed 10 and rotates to match its flight; it is
 * destroyed when it hits Ground.
 */
using UnityEngine;

public class Sting : MonoBehaviour
{
    private float _force = 10;
    [HideInInspector] public Vector3 pos;

    private Rigidbody2D _rigidbody;

    // Start is called before the first frame update
    void Start()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        // pos must be set before Start runs, for example right after Instantiate.
        Vector3 dir = pos - transform.position;
        _rigidbody.linearVelocity = new Vector2 (dir.x, dir.y).normalized * _force;
        // Example: with pos straight below, atan2(1, 0) = 90°, and adding 90 gives 180°.
        float rot = Mathf.Atan2 (-dir.y,-dir.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler (0, 0, rot + 90);
    }

    private void OnCollisionEnter2D (Collision2D collision) {
        if (collision.gameObject.tag == "Ground") {
            Destroy(gameObject);
        }
    }
}
