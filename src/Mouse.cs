/*
 * Plays a dig cycle. The creature starts with its collider off; after 2 s it switches to the
 * _beast2 sprite, enables the collider and plays the digging particle. After 3 more seconds it
 * returns to _beast1 with the collider off, then destroys itself 2 s later.
 */
using System.Collections;
using UnityEngine;

public class Mouse : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;
    private Collider2D _collider;
    [SerializeField] private Sprite _beast1;
    [SerializeField] private Sprite _beast2;

    [SerializeField] private ParticleSystem _diggingParticle;
    // Start is called before the first frame update
    void Start()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();

        _collider = GetComponent<Collider2D>();
        _collider.enabled = false;

        StartCoroutine(Digging());
    }

    IEnumerator Digging()
    {
        yield return new WaitForSeconds(2f);
        _collider.enabled = true;
        _spriteRenderer.sprite = _beast2;
        _diggingParticle.Play();
        yield return new WaitForSeconds(3f);
        _spriteRenderer.sprite = _beast1;
        _collider.enabled = false;
        yield return new WaitForSeconds(2f);
        
        Destroy(gameObject);
    }
}
