/*
 * Holds a rock still until Fall makes its Rigidbody2D dynamic so gravity drops it; when it hits
 * Ground it spawns an impact effect and destroys itself.
 */
using UnityEngine;

public class Rock : MonoBehaviour
{
    private Rigidbody2D rb;

    [SerializeField] private GameObject _rockEffect;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    public void Fall()
    {
        rb.isKinematic = false;   
    }

    private void OnCollisionEnter2D (Collision2D collision) {
        if (collision.gameObject.tag == "Ground") {
            Instantiate(_rockEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
