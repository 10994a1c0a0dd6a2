/*
 * Plays a Unity Ads video in three steps. A caller first stores callbacks, popup text and
 * optionally a button through SetAdData. The button, or the caller, then opens the popup panel,
 * and ShowAd plays the ad. While the ad runs, the UI event system is switched off.
 * HandleShowResult switches it back on, runs the finished or failed callback and clears both, so
 * each SetAdData call covers one shown ad.
 */
using THUtils;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityQuery;

/// <summary>
///     Invokes the Unity Ads SDK to show an ad when the player clicks a button.
/// </summary>
public class AdManager : Singleton<AdManager>
{
	[SerializeField] private GameObject _panel;

	private Button _button;

	private string _zoneID;
    private GameObject _eventSystem;
    [SerializeField]
    private Text _text;
    private System.Action _onFinishedAd;
    private System.Action _onFailedAd;
    private string _analyticsCategory;

    protected override void Awake()
    {
        base.Awake();
    }

    private void Start ()
    {
        // Captured in Start, so ShowAd and HandleShowResult rely on an EventSystem existing when
        // this object starts.
        _eventSystem = EventSystem.current.gameObject;
    }

	public void ShowAdPopup() 
	{
		_panel.SetActive(true);
        if (_button)
        {
            // The listener is removed after its first click, so a button passed to SetAdData opens
            // the popup only once per SetAdData call.
            _button.onClick.RemoveListener(ShowAdPopup);
        }
    }

	/// <summary>
	///     Show ad when UI button is clicked.
	/// </summary>
	public void ShowAd()
	{
	    if (_zoneID.IsNullOrEmpty())
	    {
	        _zoneID = null; // If not set, use default zone.
	    }

	    // If no ad is ready, nothing happens: the event system stays on and the stored callbacks
	    // are kept for a later attempt.
	    if (Advertisement.IsReady ())
		{
            _eventSystem.SetActive(false);
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show (_zoneID, options);
		}
	}

    /// <summary>
    ///     Called after an ad request has been shown.
    /// </summary>
    private void HandleShowResult ( ShowResult result )
	{
        // Input is restored before the callbacks run, so a callback can rely on the UI responding
        // again.
        _eventSystem.SetActive(true);
        switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ( "The ad was successfully shown." );
            if (_onFinishedAd != null)
            {
                _onFinishedAd.Invoke();
            }
			break;
		case ShowResult.Skipped:
			Debug.Log ( "The ad was skipped before reaching the end." );
			break;
		case ShowResult.Failed:
			Debug.LogError ( "The ad failed to be shown." );
                if (_onFailedAd != null)
                {
                    _onFailedAd.Invoke();
                }
                break;
		}
        // Callbacks are cleared for every result, including Skipped, which runs neither callback.
        _onFinishedAd = null;
        _onFailedAd = null;
    }
    /// <summary>
    ///     Sets Ad variables
    /// </summary>
    public void SetAdData(System.Action onFinishedAd, System.Action onFailedAd, string adText, string analyticsCategory = "Undefined", Button button = null)
	{
        _onFinishedAd = onFinishedAd;
        _onFailedAd = onFailedAd;
        _text.text = adText;
        _analyticsCategory = analyticsCategory;
        if (button)
        {
            _button = button;
            _button.onClick.AddListener(ShowAdPopup);
        }
    }
}
