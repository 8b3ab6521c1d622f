/*
 * Drives the main menu scene: it switches between the general and leaderboard panels, keeps a frog
 * hopping, and on Start Game fades a panel to opaque before loading scene 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    private GameObject _frog;

    [Header("Panels")]
    [SerializeField] private GameObject _leaderboard;       /* Доска лидеров */
    [SerializeField] private GameObject _general;           /* Главное содержимое меню */
    [SerializeField] private GameObject _fadePanel;         /* Плавное появление при начале игры */
 
    // Start is called before the first frame update
    void Start()
    {
        _frog = GameObject.FindGameObjectWithTag("Player");
        // Loops for the scene's lifetime and makes the Player-tagged frog jump every two seconds.
        StartCoroutine(JumpFrog());
    }

    // Update is called once per frame
    void Update()
    {
        // Escape returns to the general panel only while that panel is hidden, i.e. from the
        // leaderboard.
        if(Input.GetKeyDown(KeyCode.Escape) && !_general.activeSelf)
        {
            openGeneralPanel();
        }
    }

    public void StartGame()
    {
        StartCoroutine(Fade()); /* Fade переключает сцену */
    }    

    public void Leaderboard()
    {
        _leaderboard.SetActive(true);
        _general.SetActive(false);
    }
    
    private void openGeneralPanel()
    {
        _leaderboard.SetActive(false);
        _general.SetActive(true);
    }

    IEnumerator Fade()
    {
        float startP = 0.05f;
        // Alpha rises by 0.05 every 0.05 s, about twenty steps or one second, and a one-second
        // pause follows before the scene loads.
        while (startP <= 1) {
            var color = _fadePanel.GetComponent<Image>().color;
            color.a = startP;
            _fadePanel.GetComponent<Image>().color = color;
            yield return new WaitForSeconds(0.05f);
            startP += 0.05f;
        }

        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(1);
    }

    IEnumerator JumpFrog ()
    {
        while (true)
        {
            yield return new WaitForSeconds (2f);

            // The integer Range excludes its upper bound, so this gives 1 or 2, a left or a right
            // jump.
            var randomJump = Random.Range(1, 3);

            if(randomJump == 1)
            {
                _frog.GetComponent<FrogJump>().Jump(-4);
            }

            if(randomJump == 2)
            {
                _frog.GetComponent<FrogJump>().Jump(4);
            }
        }
    }
}
