/*
 * Maps each box type to the sprite used to show it, filled in through the inspector.
 */
using UnityEngine;
using System.Linq;
using AdvancedInspector;

using THUtils;


namespace _WildCity.Rewards
{
    using Google2u;

    public class RewardBoxSettings : ScriptableSingleton<RewardBoxSettings>
    {
		[System.Serializable]
        private class RewardBoxSpriteDictionary : UDictionary<GSBoxConfig.rowIds, Sprite> { }
		[Inspect]
        [SerializeField] private RewardBoxSpriteDictionary _rewardBoxSprites = new RewardBoxSpriteDictionary();


        public Sprite GetRewardBoxSprite(GSBoxConfig.rowIds type)
        {
            // A missing type falls back to the first sprite, or null when the map is empty.
            return _rewardBoxSprites.ContainsKey(type) ? _rewardBoxSprites[type] : _rewardBoxSprites.Values.FirstOrDefault();
        }


    }
}
