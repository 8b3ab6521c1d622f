using UnityEngine;

/// <summary>
/// A left click sends the tongue's tip to the cursor; it catches only on the way out, then comes
/// back to the frog and rests.
/// </summary>
public class FrogTongue : MonoBehaviour
{
    [Header("Attack Properties")]
    public float _damage = 10;
    [SerializeField] private float _attackSpeed = 20;
    public float _backAttackSpeed = 15;

    /// <summary>
    /// The tip is a child tagged "Tongue" with a trigger collider, active only while it is out.
    /// </summary>
    [SerializeField] private Transform _tongue;
    private Vector2 _target;

    [HideInInspector] public bool _attack;
    [HideInInspector] public Transform _stuckFly;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && _tongue.gameObject.activeSelf == false)
        {
            _target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _tongue.position = transform.position;
            _tongue.gameObject.SetActive(true);
            _attack = true;
        }

        if (_tongue.gameObject.activeSelf == false)
        {
            return;
        }

        if (_attack == true)
        {
            _tongue.position = Vector2.MoveTowards(_tongue.position, _target, Time.deltaTime * _attackSpeed);

            // A caught fly turns the tongue back at once.
            if (Vector2.Distance(_tongue.position, _target) < 0.1f || _stuckFly != null)
            {
                _attack = false;
            }
        }
        else
        {
            _tongue.position = Vector2.MoveTowards(_tongue.position, transform.position, Time.deltaTime * _backAttackSpeed);

            if (Vector2.Distance(_tongue.position, transform.position) < 0.1f)
            {
                _tongue.gameObject.SetActive(false);
            }
        }
    }
}
