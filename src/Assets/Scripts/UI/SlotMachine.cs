/*
 * Runs a slot machine paid for with coins or an ad, whose reels of recycled SlotImage tiles stop
 * one at a time. StartSlots fixes the outcome up front: it draws the number of matching reels from
 * configured probabilities, forces four matches once on a stored staged spin, and picks the sprite
 * each reel must land on. Update scrolls the reels and re-inits tiles that pass the bottom,
 * landing the chosen sprite on the current reel in stages. When every reel has stopped, it awards
 * coins from a reward box named after the match count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameAnalyticsSDK;
using Google2u;
using ProceduralToolkit;
using SmartLocalization;
using THUtils;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.UI;
using _WildCity.Rewards;

public class SlotMachine : Singleton<SlotMachine>
{
	[SerializeField]  int _spinCost = 50;
	[SerializeField]  Button _spinButton;
	[SerializeField]  Button _spinButtonAd;
	[SerializeField]  Text _spinAdCountdown;
	[SerializeField]  Button _backButton;
	[SerializeField]  Button _getPrizeButton;
	[SerializeField]  Text _spinCostText;
	[SerializeField]  RectTransform[] _slotParents;
	[SerializeField]  Image[] _highlights;
	[SerializeField]  Sprite[] _slotSprites;
	[SerializeField]  float _spinSpeed = 50;
	[SerializeField]  float _slotStopSpeed = 0.5f;
	[SerializeField]  SlotImage _imageHolder;
	[SerializeField]  GameObject _winGoldParent;
	[SerializeField]  Text _winGoldText;
	[SerializeField]  ParticleSystem _winParticleSystem;
	[SerializeField]  Animator _winAnimation;
	[SerializeField]  AudioSource _winAudio;

	/// <summary>
	/// True from StartSlots until the last reel stops; Update only spins the reels while it is set.
	/// </summary>
	bool _active;
	/// <summary>
	/// Reel currently being stopped; reels below this index are at rest and no longer moved.
	/// </summary>
	int _currentSlot;
	float _slotSpinTime;
	/// <summary>
	/// Stage flag for the current reel: 1 after its chosen sprite has been placed, so the next
	/// wrapped tile becomes the separator.
	/// </summary>
	int _nextIsSnap;
	bool _snap;
	int _same;

	List<int> _sameSlotIndices;
	
	List<List<SlotImage>> _slotList = new List<List<SlotImage>>();
	List<Sprite> _selectedSlotSprites = new List<Sprite>();

	protected override void Awake()
	{
		base.Awake();
		_spinCostText.text = _spinCost.ToString();
		_spinButton.onClick.AddListener(Buy);
		_spinButtonAd.onClick.AddListener(ShowAd);
		_getPrizeButton.onClick.AddListener(GetPrize);
		ShowPrizeButton(false);

		for (int i = 0; i < _slotParents.Length; i++)
		{
			List<SlotImage> cylinder = new List<SlotImage>();

			// Four tiles per reel, stacked at positions 0 to 3.
			for (int k = 0; k < 4; k++)
			{
				SlotImage slotImage = Instantiate(_imageHolder);
				slotImage.Init(_spinSpeed, _slotParents[i], RandomE.GetRandom(_slotSprites), k);
				cylinder.Add(slotImage);
			}
			_slotList.Add(cylinder);
		}
	}

	void GetPrize()
	{
		// Opens the box waiting to be auto-opened, clears it and saves; hiding the prize button
		// then re-enables the other buttons.
		RewardBoxesInventory.Instance.OpenBox(RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu, true);
		RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu = null;

		RewardBoxesInventory.Instance.Save();
		ShowPrizeButton(false);
	}

	void ShowPrizeButton(bool show)
	{
		_getPrizeButton.gameObject.SetActive(show);

		_spinButton.interactable = !show;
		_spinButtonAd.interactable = !show;
		_backButton.interactable = !show;
	}

	void Buy()
	{
		if (!PlayerInventory.UseCoins(_spinCost, Buy))
			return;
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", _spinCost, "Slotmachine", "Spin");
		StartSlots();
	}

	public void StartSlots(bool ad = false)
	{
		Highlight(null);
		// These stay disabled during the spin; ShowPrizeButton(false) turns them back on at the
		// end.
		_spinButton.interactable = false;
		_spinButtonAd.interactable = false;
		_backButton.interactable = false;
		_winGoldParent.SetActive(false);
		_currentSlot = 0;
		_slotSpinTime = -1;
		_selectedSlotSprites.Clear();
		// Cumulative pick: with probabilities 40, 30, 20 and rand 55, the running totals are 40
		// and then 70, so _same becomes 2; a rand above the total leaves _same at 0.
		float rand = UnityEngine.Random.value*100;

		string spinType = ad ? "ad" : "paid";
		_same = 0;

		var probabilities = GSSlotmachineConfig.Instance.GetRow(GSSlotmachineConfig.rowIds.Setting)._Probabilities;
		float totalProbability = 0;
		for (int i = 0; i < probabilities.Count; i++)
		{
			totalProbability += probabilities[i];
			if (rand <= totalProbability)
			{
				_same = i + 1;
				break;
			}
		}

		// Persistent spin counter, plus a staged spin number drawn once from 2 to 4, since Range's
		// integer upper bound is exclusive.
		int totalSlots = PlayerPrefs.GetInt("sc", 1);
		int staged = PlayerPrefs.GetInt("sw", -1);
		if (staged == -1)
		{
			staged = UnityEngine.Random.Range(2, 5);
			PlayerPrefs.SetInt("sw", staged);
		}

		// The staged spin forces four matches; the counter moves past it right after, so this
		// happens at most once.
		if (staged == totalSlots && _same < 4)
		{
			_same = 4;
			GameAnalytics.NewDesignEvent("slot:staged4:" + spinType);
			Debug.Log("<color=red>Analytics</color>" + "slot:staged4:" + spinType);
		}
		else
		{
			GameAnalytics.NewDesignEvent("slot:" + _same + ":" + spinType);
		}
		totalSlots++;
		PlayerPrefs.SetInt("sc", totalSlots);

		int target = UnityEngine.Random.Range(0, _slotSprites.Length);
		_sameSlotIndices = new List<int>();
		for (int i = 0; i < _slotParents.Length; i++)
		{
			_sameSlotIndices.Add(i);
		}
		_sameSlotIndices = _sameSlotIndices.GetRandomAmount(_same);

		//different
		List<int> differentSpriteIndices = new List<int>();
		// Matching reels get the target sprite. Every other reel redraws until its sprite differs
		// from the target and from the other non-matching reels, so the sprite set must be larger
		// than the number of non-matching reels.
		for (int i = 0; i < _slotParents.Length; i++)
		{
			if (_sameSlotIndices.Contains(i))
			{
				_selectedSlotSprites.Add(_slotSprites[target]);
				continue;
			}
			int sprite = target;
			while (sprite == target || differentSpriteIndices.Contains(sprite))
				sprite = UnityEngine.Random.Range(0, _slotSprites.Length);

			_selectedSlotSprites.Add(_slotSprites[sprite]);
			differentSpriteIndices.Add(sprite);
		}

		Debug.Log("Target Sprite: " + target + "; Slots: " + String.Join(", ", _sameSlotIndices.Select(i => i.ToString()).ToArray()));

		_active = true;
	}

	public void OnAdSuccess()
	{
		StartSlots(true);
		GameAnalytics.NewDesignEvent("adwatched:slotmachine:success");
	}

	public void OnAdFailed()
	{
		GameAnalytics.NewDesignEvent("adwatched:slotmachine:failed", 0);
	}

	public void ShowAd()
	{
		// The next ad spin time is set before the ad plays, so a failed ad still starts the wait.
		CloudVariables.SlotmachineAdSpinAvailable = DateTime.Now.AddMinutes(Google2u.GSTimingConfig.Instance.GetRow(GSTimingConfig.rowIds.SlotmachineAdTime)._TimeInMinutes);
		AdManager.Instance.SetAdData(OnAdSuccess, OnAdFailed, LanguageManager.Instance.GetTextValue("Ad.Slotmachine"), "Slotmachine");
		AdManager.Instance.ShowAd();
	}

	void Highlight(List<int> highlightIndices)
	{
		for (int i = 0; i < _highlights.Length; i++)
		{
			// Passing null turns off every highlight.
			_highlights[i].enabled = highlightIndices != null && highlightIndices.Contains(i);
		}
	}

	void Update()
	{
		if (DateTime.Now > CloudVariables.SlotmachineAdSpinAvailable)
		{
			_spinAdCountdown.gameObject.SetActive(false);
			if (!_active)
			{
				// The ad button is only re-enabled when no spin is running.
				_spinButtonAd.interactable = true;
			}
		}
		else
		{
			_spinAdCountdown.text = (CloudVariables.SlotmachineAdSpinAvailable.Subtract(DateTime.Now)).ToReadable(true, true);
			_spinAdCountdown.gameObject.SetActive(true);
			_spinButtonAd.interactable = false;
		}
		if (_active)
		{
			_slotSpinTime += Time.deltaTime;

			for (int i = _currentSlot; i < _slotParents.Length; i++)
			{
				List<SlotImage> cylinder = _slotList[i];

				// The current reel may stop once it has spun for _slotStopSpeed seconds.
				bool stop = _slotSpinTime >= _slotStopSpeed && i == _currentSlot;
				bool snap = _snap && i == _currentSlot;
				int separatorIndex = i != _currentSlot ? 0 : _nextIsSnap;

				bool hasToMoveNext = false;
				float overshoot = 0;

				for (int p = 0; p < cylinder.Count; p++)
				{
					SlotImage slotImage = cylinder[p];
					float moveOvershoot = slotImage.Move();
					if (moveOvershoot > 0)
						overshoot = moveOvershoot;

					if (moveOvershoot > 0)
					{
						// First stage: the first tile to wrap after the stop time gets the reel's
						// chosen sprite.
						if (stop && separatorIndex == 0 && !snap)
						{
							slotImage.Init(_spinSpeed, _slotParents[i], _selectedSlotSprites[i], 0, overshoot);
							_nextIsSnap = 1;
						}
						else if (separatorIndex > 0)
						{
							// Second stage: the next wrapping tile gets a random sprite and arms
							// the snap.
							if (separatorIndex == 1)
							{
								_nextIsSnap = 0;
								_snap = true;
								slotImage.Init(_spinSpeed, _slotParents[i], RandomE.GetRandom(_slotSprites), 0, overshoot);
							}
						}
						else if (snap)
						{
							hasToMoveNext = true;
							slotImage.Init(_spinSpeed, _slotParents[i], RandomE.GetRandom(_slotSprites), 0, overshoot );
						}
						else
						{
							slotImage.Init(_spinSpeed, _slotParents[i], RandomE.GetRandom(_slotSprites), 0, overshoot);
						}
					}
				}

				if (hasToMoveNext)
				{
					// Moving every tile back by the overshoot cancels the distance travelled past
					// the wrap point, so the reel rests on a whole-tile step.
					for (int pp = 0; pp < cylinder.Count; pp++)
					{
						cylinder[pp].MoveBack(overshoot);
					}
					_currentSlot++;
					_snap = false;
					_slotSpinTime = 0;
				}
			}

			if (_currentSlot == _slotParents.Length)
			{
				_active = false;
				// The match count selects the prize box, e.g. three matches give "Slotmachine_3".
				RewardBox box = RewardBoxFactory.CreateGenericRewardBox("Slotmachine_" + _same);
				PlayerInventory.MenuCountCoins += box.Coins;
				PlayerInventory.AddCoins(box.Coins, false, "Slotmachine");
				
				_winGoldText.text = "+" + box.Coins;
				_winGoldParent.SetActive(true);
				_winGoldParent.GetComponent<RectTransform>().DOPunchScale(Vector3.one * 2, 1);

				_winParticleSystem.Play();
				_winAudio.Play();
				_winAnimation.SetBool("shake", true);
				// More matches mean a longer celebration: four matches run 0.25 + 1.0 = 1.25
				// seconds.
				this.DelayExec(0.25f + 0.25f*_same, () =>
				{
					_winParticleSystem.Stop();
					_winAudio.Stop();
					_winAnimation.SetBool("shake", false);
				});
				ShowPrizeButton(false);

				// A single "matching" reel is no match, so highlights need at least two.
				Highlight(_sameSlotIndices.Count > 1 ? _sameSlotIndices : null);
			}
		}
	}

}
