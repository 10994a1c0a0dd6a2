/*
 * Asset-backed settings that map each power-up type to its icon sprite and model prefab;
 * GetPowerupList caches the configured types, while GetSprite and InstantiateModel look a type up
 * in the same table.
 */
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using THUtils;
using UnityEngine;
using _WildCity.Data;

public class PowerupSettings : ScriptableSingleton<PowerupSettings>
{
    [SerializeField] private UIIconDictionary _settings = new UIIconDictionary();
    private List<PowerupType> _availablePowerupTypes;

    public List<PowerupType> GetPowerupList()
    {
        // The key list is rebuilt when missing or empty; the cached instance is returned, so
        // caller changes to it persist.
        if (_availablePowerupTypes == null || _availablePowerupTypes.Count == 0)
        {
            _availablePowerupTypes = _settings.Keys.ToList();
        }
        return _availablePowerupTypes;
    }

    public Sprite GetSprite(PowerupType type)
    {
        return _settings[type].Sprite;
    }

    public Transform InstantiateModel(PowerupType type)
    {
        return Instantiate(_settings[type].ModelPrefab);
    }
}

[System.Serializable]
public class UIIconDictionary : UDictionary<_WildCity.Data.PowerupType, PowerupSettingHolder>
{
}

[System.Serializable]
public class PowerupSettingHolder
{
    public Sprite Sprite;
    public Transform ModelPrefab;
}
