/*
 * A modal popup with a message and a fixed play-anyway button that starts the game. It also shows
 * either an optional second action button or an open-all-boxes button. Show rewires listeners on
 * each call so handlers from earlier calls do not pile up. It then makes the panel block clicks
 * and plays its show animation.
 */
using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class PlayAnywayPopup : Singleton<PlayAnywayPopup>
{
    [SerializeField]
    private Graphic _bg;

    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private Text _text;

    [SerializeField]
    private Button _bgButton;

    [SerializeField]
    private Button _playAnywayButton;

    [SerializeField]
    private Button _secondButton;

    [SerializeField]
    private GameObject _openAllButton;

    [SerializeField]
    private Text _secondButtonText;

    private Animator _animator;

    protected override void Awake()
    {
        base.Awake();
        _playAnywayButton.onClick.AddListener(delegate { StartGameButton.Instance.StartGame(true); });
        _animator = _panel.GetComponent<Animator>();
    }

    /// <summary>
    /// In the normal mode the second button appears only when an action is given, and clicking it
    /// hides the popup before running the action. A background click only runs closeAction and does
    /// not hide the popup here. In open-all mode the child button hides the popup and calls
    /// OpenAllBoxesButton.OpenAll, ignoring its result.
    /// </summary>
    public void Show(string text, System.Action secondButtonAction = null, string secondButtonText = "", bool showOpenAllButton = false, System.Action closeAction = null)
    {
        _text.text = text;
        if (!showOpenAllButton)
        {
            _bgButton.onClick.RemoveAllListeners();
            _secondButton.onClick.RemoveAllListeners();
            _openAllButton.SetActive(false);
            if (secondButtonAction == null)
            {
                 _secondButton.gameObject.SetActive(false);
            }
            else
            {
                _secondButton.gameObject.SetActive(true);
                _secondButtonText.text = secondButtonText;
                _secondButton.onClick.AddListener(delegate
                {
                    HideInternal();
                    secondButtonAction();
                });
            }
            if (closeAction != null)
            {
                _bgButton.onClick.AddListener(delegate {closeAction(); });
            }
            ShowInternal();
        }
        else
        {
            _bgButton.onClick.RemoveAllListeners();
            _secondButton.gameObject.SetActive(false);
            _openAllButton.SetActive(true);

            var button = _openAllButton.GetComponentInChildren<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate
            {
                HideInternal();
                OpenAllBoxesButton.Instance.OpenAll();
            });
            ShowInternal();
        }
    }

    /// <summary>
    /// Enabling raycasts on the background lets it catch taps, so the UI behind the popup cannot be
    /// pressed.
    /// </summary>
    private void ShowInternal()
    {
        _bg.raycastTarget = true;
        _panel.SetActive(true);
        _animator.SetTrigger("show");
    }

    private void HideInternal()
    {
        _bg.raycastTarget = false;
        _panel.SetActive(false);
    }
}
