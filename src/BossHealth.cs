/*
 * Tracks a boss's health, lowers it when an object tagged "Tongue" enters its trigger, and mirrors
 * the value on a UI slider. Each hit flashes a blink material for 0.1 s and raises the Frog's
 * _hungry by 25, capped at 100. At zero or less it plays the "Die" trigger, lets the body fall,
 * hides the slider, fades the sprite out, and then tells the Spawner to advance _level and start
 * its coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BossHealth : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;
    private Animator _animator;
    public enum BossType
    {
        Fly,
        Mouse,
        Grasshoper,
        _sad
    }

    [Header("Live Properties")]
    public bool _live = true;

    private Spawner _spawner;
    
    private Material _defaultSpriteMaterial;
    [SerializeField] private Material _flyBlink;
    private GameObject _frog;

    public float _health;
    [SerializeField] private Slider _healthSlider;
    public BossType _bossType;

    // Start is called before the first frame update
    void Start()
    {
        _animator = GetComponent<Animator>();
        
        _spawner = FindObjectOfType<Spawner>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        
        _defaultSpriteMaterial = _spriteRenderer.material;
        _frog = GameObject.FindGameObjectWithTag("Player");

        // The slider's maximum is the starting health from the Inspector, so the bar begins full
        // and later just takes the raw health value.
        _healthSlider.maxValue = _health;
        _healthSlider.value = _healthSlider.maxValue;
    }

    public void TakeDamage(float _damage)
    {
        StartCoroutine(TakeDamageEffect());
        
        Frog frog = FindObjectOfType<Frog>();
        // Example: _hungry at 90 plus 25 gives 115, which the check below cuts back to 100.
        frog._hungry = frog._hungry + 25;

        if (frog._hungry > 100)
        {
            frog._hungry = 100;
        }

        _health = _health - _damage;
        _healthSlider.value = _health;
        if (_health <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        _live = false;
        
        _animator.SetTrigger("Die");
        
        // Gravity lets the dead boss drop; FlyBossAttacks, where present, holds it in place once
        // it lands.
        GetComponent<Rigidbody2D>().gravityScale = 1;
        _healthSlider.gameObject.SetActive(false);

        StartCoroutine(Fade());
        
        _spawner._level++;
        _spawner.StartCoroutine();
    }

    IEnumerator TakeDamageEffect()
    {
        _spriteRenderer.material = _flyBlink;
        
        yield return new WaitForSeconds(0.1f);
        
        _spriteRenderer.material = _defaultSpriteMaterial;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The _live check means tongue hits during the death fade do not call Die again or advance
        // the Spawner a second time.
        if (collision.gameObject.tag == "Tongue" && _live == true)
        {
            TakeDamage(_frog.GetComponent<FrogTongue>()._damage);
        }
    }

    IEnumerator Fade()
    {
        // Steps of 0.05 from 1 give about 20 passes of 0.5 s each, so the fade lasts around ten
        // seconds before the last one-second wait and the destroy.
        for (float i = 1; i >= 0; i -= 0.05f)
        {
            Color temp = _spriteRenderer.color;
            temp.a = i;
            _spriteRenderer.color = temp;
            yield return new WaitForSeconds(0.5f);
        }
        
        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }
}
