/*
 * Stores the level number chosen in LevelSelectionMenu in a new MapManager.StartupParameters
 * override, then asks MapManager to load the game level.
 */
using _WildCity.Map;
using _WildCity.Procedual;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartSelectedLevel : MonoBehaviour
{
	public void StartCustom()
	{
		MapManager.StartupParameters = new ProcedualLevelParametersOverride();
		MapManager.StartupParameters.LevelNumber = LevelSelectionMenu.LevelNumber;
	    MapManager.LoadGameLevel(true);
	}
}
