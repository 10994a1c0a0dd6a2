/*
 * A main-menu tab that slides in or out sideways over MainMenuController's TransitionDuration and
 * deactivates itself once off screen. Outside play mode both moves happen instantly. By default it
 * also deactivates itself on its first Start.
 */
using UnityEngine;
using DG.Tweening;
using THUtils;

public class MenuTab : MonoBehaviour
{
    [SerializeField]
    private Canvas _canvas;

    private Tween _tween;

    [SerializeField]
    private bool _deactivateOnFirstStart = true;

    public RectTransform RectTransform { get; private set; }

    private void Awake()
    {
        RectTransform = GetComponent<RectTransform>();
    }

    public void Start()
    {
        if (_deactivateOnFirstStart)
        {
            gameObject.SetActive(false);
        }
    }

    public void LeaveScreen(int direction)
    {
        // Any sign maps to ±1, and Mathf.Sign gives 1 for 0. A positive direction leaves toward x
        // -1080 and enters from x +1080.
        direction = (int) Mathf.Sign(direction);

        if (Application.isPlaying)
        {
            // Killing the previous tween stops moves from overlapping. Because DOTween's Kill
            // skips OnComplete by default, an interrupted leave cannot deactivate a tab that is
            // entering.
            if (_tween != null)
            {
                _tween.Kill();
            }

            var targetPos = transform.localPosition.SetX(-direction * 1080);
            _tween = transform.DOLocalMove(targetPos, MainMenuController.Instance.TransitionDuration)
                .SetEase(Ease.InOutSine)
                .OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
           
        }
        else
        {
            transform.localPosition = transform.localPosition.SetX(0);
            gameObject.SetActive(false);
        }
    }

    public void EnterScreen(int direction)
    {
        direction = (int) Mathf.Sign(direction);

        var targetPos = transform.localPosition.SetX(0);
        if (Application.isPlaying)
        {
            if (_tween != null)
            {
                _tween.Kill();
            }

            gameObject.SetActive(true);
            transform.localPosition = transform.localPosition.SetX(direction * 1080);
            _tween = transform.DOLocalMove(targetPos, MainMenuController.Instance.TransitionDuration)
                .SetEase(Ease.InOutSine);
        }
        else
        {
            transform.localPosition = targetPos;
            gameObject.SetActive(true);
        }
    }
}
