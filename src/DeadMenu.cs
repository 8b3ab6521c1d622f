using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Shows the death panel and handles restart and the exit to the first scene.
/// </summary>
public class DeadMenu : MonoBehaviour
{
    [SerializeField] private GameObject _deadPanel;
    public Text _deathCause;


    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ActiveDeadPanel()
    {
        _deadPanel.SetActive(true);
    }

    public void RestartGame()
    {
        // Reloads the current scene by name, which resets the whole level state.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ExitMenu()
    {
        SceneManager.LoadScene(0);
    }
}
