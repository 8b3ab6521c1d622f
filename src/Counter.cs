/*
 * Counts eaten bugs and elapsed play time and writes both to TMP text fields. The timer advances
 * every frame until another script sets _stopTimer.
 */
using TMPro;
using UnityEngine;

public class Counter : MonoBehaviour
{
    private Frog _frog;
    
    public int _eatenBugs = 0;
    [SerializeField] private TMP_Text _eatenBugsText;

    public bool _stopTimer = false;
    public float _timer = 0;
    public TMP_Text _timerText;

    void Start()
    {
        _frog = FindObjectOfType<Frog>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_stopTimer == false)
        {
            _timer = _timer + Time.deltaTime;
            // The label shows whole seconds rounded to the nearest, while _timer keeps the exact
            // total.
            _timerText.text = Mathf.Round(_timer).ToString();
        }
    }

    private void LoadData()
    {
    }

    public void EatenBug()
    {
        _eatenBugs++;
        _eatenBugsText.text = _eatenBugs.ToString();
    }
}
