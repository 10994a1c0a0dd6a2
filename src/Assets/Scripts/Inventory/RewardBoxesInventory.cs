/*
 * Keeps the player's reward box slots, the one selected box whose unlock timer runs, and a
 * separate box that opens straight from the menu, and persists the whole object as Base64-encoded
 * JSON in a cloud variable. Instance loads it lazily, and each call that changes stored state ends
 * in Save, which also makes the saved object the shared instance. Opening shows the contents first
 * and grants coins, lives, animals and powerups from the display's completion callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _WildCity.Data;
using _WildCity.Rewards;
using THUtils;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal.Utils;
using UnityEngine;

namespace _WildCity.Rewards
{
[Serializable]
public class RewardBoxesInventory
{
    /// <summary>
    /// Raised only when the opened box came from a slot, after that slot has been cleared.
    /// </summary>
    public event Action BoxOpenedFromInventory;
    /// <summary>
    /// Static so listeners get it for any inventory object; raised after everything in a box has
    /// been granted.
    /// </summary>
    public static event Action BoxContentApplied;

    /// <summary>
    /// Fixed-size slot list: a free slot holds a box with IsEmptyBox set, not null, and boxes are
    /// never removed.
    /// </summary>
    [SerializeField] public List<RewardBox> RewardBoxes;
    /// <summary>
    /// Holds at most one box with no open time; a later such box overwrites it.
    /// </summary>
    [SerializeField] public RewardBox AutoOpenRewardBoxInMenu;
    /// <summary>
    /// -1 means no box is selected; otherwise an index into RewardBoxes.
    /// </summary>
    [SerializeField] private int _selectedBoxIndex = -1;

    
    /// <summary>
    /// Fills every slot with RewardBox.Empty so the slot count equals capacity.
    /// </summary>
    public RewardBoxesInventory(int capacity)
    {
        RewardBoxes = new List<RewardBox>(capacity);
        for (var i = 0; i < capacity; i++)
        {
            RewardBoxes.Add(RewardBox.Empty);
        }

        SelectedBoxIndex = -1;
    }

    /// <summary>
    /// Repeated cards are grouped into counts first, so a box holding animals A, A, B makes two
    /// calls: AddAnimal(A, 2) and AddAnimal(B, 1).
    /// </summary>
    private static void ApplyBoxContent(RewardBox box)
    {
        // The box type name is passed as the source of the lives and coins.
        PlayerInventory.AddLifes(box.Lives, box.BoxType.ToString());
        PlayerInventory.AddCoins(box.Coins, false, box.BoxType.ToString());

        var animalGroups = from a in box.Animals
                           group a by a
            into x
                           select new { Type = x.Key, Count = x.Count() };
        
        foreach (var g in animalGroups)
            PlayerInventory.AddAnimal(g.Type, g.Count);

        var powerupGroups = from p in box.Powerups
                            group p by p
            into x
                            select new { Type = x.Key, Count = x.Count() };

        foreach (var g in powerupGroups)
            PlayerInventory.AddPowerup(g.Type, g.Count);


        TutorialManager.Instance.BoxOpened();

        OnBoxContentApplied();
    }
    
    public int SelectedBoxIndex
    {
        get { return _selectedBoxIndex; }
        private set { _selectedBoxIndex = value; }
    }


    // Save and Load
    public void Save()
    {
        // JsonUtility writes the serialized fields, the slots, the menu box and the selection,
        // then CloudManager saves them.
        CloudVariables.RewardBoxInventory = CloudOnceUtils.ToBase64String(JsonUtility.ToJson(this));

        CloudManager.Instance.Save();

        // After a save this object is the shared instance, even if it was built elsewhere.
        _instance = this;
    }

    public void AddBoxToInventory(RewardBox newBox)
    {
        // Boxes with no open time skip the slots and go to AutoOpenRewardBoxInMenu.
        if (newBox.TotalOpenTime <= 0)
        {
            AutoOpenRewardBoxInMenu = newBox;
            Save();
            return;
        }

        // The first free slot takes the box; with no free slot the box is not stored and nothing
        // is saved.
        for (int i = 0; i < RewardBoxes.Count; i++)
        {
            var box = RewardBoxes[i];
            if (box.IsEmptyBox)
            {
                RewardBoxes[i] = newBox;
                Save();
                return;
            }

        }
    }

    public void OpenBox(bool forceOpen, int slotId)
    {
        var box = RewardBoxes[slotId];
        OpenBox(box, forceOpen, slotId);
    }

    public void OpenBox(RewardBox box, bool forceOpen, int slotId = -1, Action onFinishedOpening = null)
    {
        // A box whose timer is still running opens only when forceOpen is set.
        if (box.TimeRemaining > 0 && !forceOpen)
            return;

        box.CheckGenerateBoxContent();

        // Contents are granted only when the display calls back; the slot is cleared and saved
        // below without waiting for that callback.
        Singleton<RewardBoxOpenDisplay>.Instance.ShowContent(box, () =>
        {
            ApplyBoxContent(box);
            if (onFinishedOpening != null) onFinishedOpening();
        });

        // Box form inventory?
        if (slotId >= 0)
        {
            // The same slot object is flagged empty in place rather than replaced.
            RewardBoxes[slotId].IsEmptyBox = true;
            RewardBoxes[slotId].IsUnlocking = false;
            RewardBoxes[slotId].IsUnlocked = false;

            // Opening the selected box also clears the selection, so IsUnlockInProgress turns
            // false.
            if (SelectedBoxIndex == slotId)
                SelectedBoxIndex = -1;

            OnBoxOpenedFromInventory();
        }

        Save();
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("box:open:" + box.BoxType);
    }


    public void SelectBox(int newBoxIndex)
    {

        // The old selection stops unlocking, and it is marked unlocked only if its time has run
        // out.
        if (SelectedBoxIndex >= 0 && SelectedBoxIndex < RewardBoxes.Count)
        {
            // Mark the Selected box as unlocked if its time has elapsed
            var oldSelectedBox = RewardBoxes[SelectedBoxIndex];
            if (oldSelectedBox.TimeRemaining <= 0)
                oldSelectedBox.IsUnlocked = true;

            oldSelectedBox.IsUnlocking = false;
        }

        if (newBoxIndex >= 0)
        {
            var newSelectedBox = RewardBoxes[newBoxIndex];
            // The unlock start is kept in UTC, while the notification below is scheduled in local
            // time for when TotalOpenTime has passed.
            newSelectedBox.BeganOpening = DateTime.UtcNow;
            newSelectedBox.IsUnlocking = true;
            SingletonAutoInstance<LocalNotificationsManager>.Instance.NormalChestOpen(
                DateTime.Now.AddSeconds(newSelectedBox.TotalOpenTime));
        }


        // Passing -1 only clears the selection and starts no timer.
        SelectedBoxIndex = newBoxIndex;

        Save();
    }

    public bool IsUnlockInProgress
    {
        get
        {
            // True only while the selected box still has time remaining.
            return SelectedBoxIndex >= 0 &&
                   RewardBoxes[SelectedBoxIndex].TimeRemaining > 0;
        }
    }

    static RewardBoxesInventory _instance;

    public static RewardBoxesInventory Instance
    {
        get
        {
            // Reloads when nothing is cached or the cached object has no slot list.
            if (_instance == null || _instance.RewardBoxes == null)
                LoadInstance();

            return _instance;
        }
    }

    public RewardBox CurrentBox
    {
        get
        {
            if (_selectedBoxIndex >= 0)
                return RewardBoxes[_selectedBoxIndex];
            return null;
        }
    }
    


    public bool IsFull
    {
        // A null slot counts as not filled.
        get { return RewardBoxes.All(o => o != null && !o.IsEmptyBox); }
    }

    public bool IsEmpty
    {
        // A null slot counts as empty.
        get { return RewardBoxes.All(o => o == null || o.IsEmptyBox); }
    }

    static void LoadInstance()
    {
        // An empty cloud variable leaves the current instance unchanged.
        if (!string.IsNullOrEmpty(CloudVariables.RewardBoxInventory))
        {
            _instance = JsonUtility.FromJson<RewardBoxesInventory>(CloudOnceUtils.FromBase64StringToString(CloudVariables.RewardBoxInventory));

            
        }

        // Any null slot discards the whole loaded inventory in favour of four fresh empty slots.
        if (_instance == null || _instance.RewardBoxes == null || _instance.RewardBoxes.Any(s => s == null))
        {

            _instance = new RewardBoxesInventory(4);
        }
    }

    public int GetBuyOpenPrice(RewardBox box)
    {
        // Three diamonds per minute left, so 600 seconds remaining costs 30; Normal boxes always
        // cost 5.
        var diamonds = Mathf.CeilToInt(box.TimeRemaining / 60 * 3);
        if (box.BoxType == Google2u.GSBoxConfig.rowIds.Normal)
            diamonds = 5;

        return diamonds;
    }

    private void OnBoxOpenedFromInventory()
    {
        var handler = BoxOpenedFromInventory;
        if (handler != null) handler();
    }
    private static void OnBoxContentApplied()
    {
        var handler = BoxContentApplied;
        if (handler != null) handler();
    }




}
}
