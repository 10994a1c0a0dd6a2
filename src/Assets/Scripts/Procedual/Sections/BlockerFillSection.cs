/*
 * Section of settable length that fills the street with blockers, their count scaled to street
 * width and difficulty. Setup fixes the length, and SetEmpty optionally zeroes the ranges.
 * OnCreateSection then builds a fresh GMBlockers and overrides its amount from those ranges.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;
using _WildCity;
using _WildCity.Map;
using _WildCity.Procedual;

namespace _WildCity.Procedual.Sections {
	public class BlockerFillSection : Section
	{
	    private Gameplay.GMBlockers _blockers;

        [RangeValue(0, 100)]
	    [SerializeField] private RangeFloat _easyAmountPercentOfStreetWidth = new RangeFloat(0, 10);
        [RangeValue(0, 100)]
        [SerializeField] private RangeFloat _hardAmountPercentOfStreetWidth = new RangeFloat(0, 10);
	    private int _length = 1;
	    public void Setup(int length, int width) {
	        _length = length;
	    }

        /// <summary>
        /// Only has an effect when called before OnCreateSection, which reads these ranges;
        /// afterwards the count is already fixed.
        /// </summary>
        public void SetEmpty() {
            _easyAmountPercentOfStreetWidth = new RangeFloat(0, 0);
            _hardAmountPercentOfStreetWidth = new RangeFloat(0, 0);
        }

	    protected override internal void OnCreateSection()
	    {
	        _blockers = new Gameplay.GMBlockers();
	        // Each bound is the difficulty value picked between easy and hard, divided by 100,
	        // times StreetWidth, and rounded. For example, a value of 10 on a street 8 wide gives
	        // 0.8, which rounds to 1 blocker.
	        _blockers.OverrideAmount(new RangeInt(Mathf.RoundToInt(DifficultyManager.GetValue(_easyAmountPercentOfStreetWidth.min, _hardAmountPercentOfStreetWidth.min) / 100f * StreetWidth), Mathf.RoundToInt(DifficultyManager.GetValue(_easyAmountPercentOfStreetWidth.max, _hardAmountPercentOfStreetWidth.max) / 100f * StreetWidth)));
        }

	    public override int Length
	    {
	        // Lengths of zero or below are reported as 1.
	        get { return _length > 0 ? _length : 1; }
	    }

	    public override List<IGameplayModule> GetUsedModules()
	    {
	        return GameplayModulesToList(_blockers);
	    }
	}
}
