// Stand-in for UnityEngine.UI.ToggleGroup: of its active toggles, turning one on turns the others off.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		private readonly List<Toggle> _toggles = new List<Toggle>();

		internal void RegisterToggle(Toggle toggle)
		{
			if (!_toggles.Contains(toggle))
			{
				_toggles.Add(toggle);
			}
		}

		internal void UnregisterToggle(Toggle toggle)
		{
			_toggles.Remove(toggle);
		}

		/// <summary>
		/// Unity throws an ArgumentException for a toggle outside the group; this stub checks
		/// nothing.
		/// </summary>
		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in _toggles.ToArray())
			{
				if (other != toggle)
				{
					other.isOn = false;
				}
			}
		}

		internal bool AnyOtherToggleOn(Toggle toggle)
		{
			foreach (Toggle other in _toggles)
			{
				if (other != toggle && other.isOn)
				{
					return true;
				}
			}
			return false;
		}
	}
}
