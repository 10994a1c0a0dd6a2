/*
 * Refreshes global shader keywords on awake. Once the inventory has loaded, it sets the level
 * selection to one past the cloud-saved level reached.
 */
using _WildCity;
using THUtils;
using Trollpants.CloudOnce;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    private void Awake()
    {
        ScriptableSingleton<MaterialSettings>.Instance.RefreshGlobalShaderKeywords();

        if (PlayerInventory.HasLoaded)
        {
            Run();
        }
        else
        {
            PlayerInventory.Loaded += Run;
        }
    }

    void Run()
    {
        LevelSelectionMenu.LevelNumber = CloudVariables.LevelReached + 1;
    }
}
