/*
 * Maps each box type from the generated box config to a model prefab through a dictionary
 * serialized on this asset, and creates a fresh copy of that prefab each time one is requested.
 */
using System;
using AdvancedInspector;
using UnityEngine;
using THUtils;

/**
 * \addtogroup WildCity
 * @{
 * \addtogroup terrain
 * @{
 * \addtogroup graphics
 * @{
 */

public class BoxModelSettings : ScriptableSingleton <BoxModelSettings>
{

    [SerializeField]
    private BoxModelDictionary _settings = new BoxModelDictionary();

    public Transform InstantiateModel(Google2u.GSBoxConfig.rowIds boxType)
    {
        return Instantiate(_settings[boxType].ModelPrefab);
    }
}
[Serializable]
public class BoxModelDictionary : UDictionary <Google2u.GSBoxConfig.rowIds, BoxModelSettingHolder> { }
[Serializable]
public class BoxModelSettingHolder
{
    public Transform ModelPrefab;
}
