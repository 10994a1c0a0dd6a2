/*
 * Reads a seed and a curve toggle from UI fields into a new MapManager.StartupParameters override,
 * sets a start width of 6, then loads the Dummy1 scene.
 */
using _WildCity.Map;
using _WildCity.Procedual;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartLevelCustom : MonoBehaviour
{
    [SerializeField]
    private InputField _seed;
    [SerializeField]
    private InputField _length;
    [SerializeField]
    private Toggle _hasCurves;

	public void StartCustom()
	{
	    // int.Parse throws FormatException on empty or non-numeric text, which stops the method
	    // before the parameters are replaced or the scene loads.
	    int seed = int.Parse(_seed.text);
	    int length = int.Parse(_length.text);
		MapManager.StartupParameters = new ProcedualLevelParametersOverride();
		MapManager.StartupParameters.Seed = seed;
		MapManager.StartupParameters.LevelHasCurves = _hasCurves.isOn;
		MapManager.StartupParameters.StartWidth = 6;
		SceneManager.LoadScene("Dummy1");
	}
}
