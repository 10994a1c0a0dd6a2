/*
 * Shows one level's number, length, stars, optional reward chest and friend avatars, and sends
 * clicks to level selection. Setting LevelNumber runs InitLevelStuff, which works out the length
 * and finds the chest. A static field is shared by all instances, so only one button is
 * highlighted at a time. Avatars fill slots in order after ClearFriends resets the index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityQuery;
using Google2u;
using _WildCity.Rewards;

public class LevelSelectionButton : MonoBehaviour
{
	private Button _button;

	private int _levelNumber;

	public Text _LevelNumberText, _LevelLengthText;

	[SerializeField] private GameObject[] _stars;

	public int LevelNumber
	{
		get { return _levelNumber; }
		set
		{
			_levelNumber = value;
			InitLevelStuff();
		}
	}

	[SerializeField]
	GameObject _highlight;

	[SerializeField] GameObject _chest;
	[SerializeField] RectTransform _facebookFriendDisplay;
	[SerializeField] UnityEngine.UI.Image[] _facebookFriends;

	int _length;

	private RectTransform _rectTransform;

	public RectTransform RectTransform
	{
		get { return _rectTransform; }
	}

	private static LevelSelectionButton _highlightedButton;

	public static LevelSelectionButton HighlightedButton
	{
		get { return _highlightedButton; }
	}

	void Awake()
	{
		_rectTransform = GetComponent<RectTransform>();
		_button = GetComponent<Button>();
		_button.onClick.AddListener(ButtonClicked);
	}
	void InitLevelStuff() {
		DifficultyManager.ClearCachedValues();
		// The factor is the level divided by MaxDifficultyInLevel; level 10 with a max of 40 gives
		// 0.25. Clearing caches and the override on both sides keeps this value out of other
		// difficulty lookups.
		DifficultyManager.DifficultyFactorEditorOverride = (float)LevelNumber / (float)THUtils.ScriptableSingleton<DifficultySettings>.Instance.MaxDifficultyInLevel;
		_length = DifficultyManager.GetLevelLengthForLevel(LevelNumber);
		DifficultyManager.DifficultyFactorEditorOverride = null;
		DifficultyManager.ClearCachedValues();
		// Levels are zero-based inside the code, so level 0 is shown as "1".
		_LevelNumberText.text = "" + (LevelNumber + 1);
		_LevelLengthText.text = _length.ToString();
		
		_chest.SetActive(false);
		// The first config row unlocking after this level decides the chest; later matches are
		// ignored.
		for (int i = 0; i < GSAreaBoxConfig.Instance.Rows.Count; i++)
		{
			GSAreaBoxConfigRow row = GSAreaBoxConfig.Instance.Rows[i];
			if (row._UnlockAfterLevel == LevelNumber)
			{
				// _BoxType must name a GSBoxConfig.rowIds value, or Enum.Parse throws.
				_chest.GetComponentInChildren<Image>(true).sprite = THUtils.ScriptableSingleton<RewardBoxSettings>.Instance.GetRewardBoxSprite((Google2u.GSBoxConfig.rowIds) Enum.Parse(typeof(Google2u.GSBoxConfig.rowIds), row._BoxType));
				_chest.SetActive(true);
				// Clearing listeners first stops handlers from piling up when LevelNumber is set
				// again.
				_chest.GetComponent<Button>().onClick.RemoveAllListeners();
				_chest.GetComponent<Button>().onClick.AddListener(() =>
				{
					RewardBox box = RewardBoxFactory.CreateGenericRewardBox(row._BoxType, onlyMinValue: true);
					RewardBoxPopup.Instance.Show(box);
				});
				break;
			}
		}
	}

	public void SetStars(int count)
	{
		// Three star slots are assumed; a count of 2 shows the first two, and 3 or more shows all
		// three.
		for (var i = 0; i < 3; i++)
			_stars[i].SetActive(i < count);
	}

	float _facebookFriendPos;

	public void SetPosition(bool right)
	{
		// The first positive x is kept as the right-side offset, and left mirrors it: x=50 gives
		// 50 or -50.
		if (_facebookFriendPos <= 0)
		{
			_facebookFriendPos = _facebookFriendDisplay.anchoredPosition.x;
		}
		if (right)
			_facebookFriendDisplay.anchoredPosition = _facebookFriendDisplay.anchoredPosition.WithX(_facebookFriendPos);
		else
			_facebookFriendDisplay.anchoredPosition = _facebookFriendDisplay.anchoredPosition.WithX(-_facebookFriendPos);
		

	}

	int _facebookFriendIndex = 0;

	public void ClearFriends()
	{
		_facebookFriendIndex = 0;
		for (int i = 0; i < _facebookFriends.Length; i++)
		{
			var friendImage = _facebookFriends[i];
			if (friendImage == null)
			{
				Debug.LogError("EMPTY!!!!!",this);
				continue;
			}
			friendImage.gameObject.SetActive(false);
		}
	}

	public void AddFriend(Sprite avatar)
	{
		// Unity's == treats destroyed objects as null, so an avatar arriving after destruction is
		// dropped.
		if (this == null || gameObject == null)
		{
			return;
		}

		// Avatars beyond the number of slots are ignored.
		if (_facebookFriendIndex >= _facebookFriends.Length)
			return;
		
		_facebookFriends[_facebookFriendIndex].sprite = avatar;
		_facebookFriends[_facebookFriendIndex].gameObject.SetActive(true);
		_facebookFriendIndex++;
	}

	private void ButtonClicked()
	{
		LevelSelectionMenu.LevelNumber = LevelNumber;
		SetHighlight(true);
		// Stores the level in the static menu field and highlights this button before jumping
		// straight to tab 2.
		MainMenuController.Instance.GoToTab(2,instantMove:true);
	}

	public void Enable()
	{
		_button.interactable = true;
	}

	public void SetHighlight(bool enable)
	{
		if (enable)
		{
			if (_highlightedButton != null)
			{
				// Turning the previous highlight off keeps a single highlighted button.
				_highlightedButton._highlight.SetActive(false);
			}
			_highlightedButton = this;
		}

		// Passing false hides this highlight but leaves HighlightedButton unchanged.
		_highlight.SetActive(enable);
	}

	public void Disable()
	{
		_button.interactable = false;
	}

	private void SetColor(Color c)
	{
		var colorBlock = _button.colors;
		// Setting the same color for every state keeps the button looking the same when
		// interactable or not.
		colorBlock.normalColor = c;
		colorBlock.highlightedColor = c;
		colorBlock.disabledColor = c;
		_button.colors = colorBlock;
	}
}
