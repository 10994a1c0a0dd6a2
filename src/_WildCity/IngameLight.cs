/*
 * Sets the attached light's shadows to hard or none from the game settings, when settings exist,
 * and then refreshes the global shader keywords.
 */
using THUtils;
using UnityEngine;

namespace _WildCity
{
    [RequireComponent(typeof(Light))]
    public class IngameLight : MonoBehaviour
    {
	    private void Awake()
	    {
		    if (GameSettings.Instance)
		    {
				GetComponent<Light>().shadows = GameSettings.Instance.ShadowEnabled ? LightShadows.Hard : LightShadows.None;
		    }

		    MaterialSettings.Instance.RefreshGlobalShaderKeywords();
	    }
    }
}
