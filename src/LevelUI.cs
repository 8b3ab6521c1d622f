/*
 * Animates a stage banner with DOTween. The text slides in from the left with an overshooting ease
 * while it fades in, then after five seconds slides out to the right while it fades out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelUI : MonoBehaviour
{
    [SerializeField] private RectTransform _gameStageRect;
    [SerializeField] private Text _gameStageText;
    private float _moveDuration = 1;

    public void ShowStageText (string levelInformation)
    {
        _gameStageText.text = levelInformation;
        _gameStageText.color = new Color (255, 255, 255, 0);

        // Starts 1800 units to the left of its resting x of 0.
        _gameStageRect.transform.localPosition = new Vector3 (-1800, 500, 0);
        _gameStageRect.DOAnchorPos(new Vector2 (0,500), _moveDuration).SetEase (Ease.OutBack);
        _gameStageText.DOFade (1, _moveDuration);

        // Invoke finds the method by name, so renaming CloseStageText breaks the exit animation
        // without any compile error.
        Invoke ("CloseStageText", 5f);
    }

    private void CloseStageText ()
    {
        _gameStageRect.transform.localPosition = new Vector3 (0, 500, 0);
        _gameStageRect.DOAnchorPos(new Vector2 (1800,500), _moveDuration).SetEase (Ease.OutBack);
        _gameStageText.DOFade(0, _moveDuration);
    }

}
