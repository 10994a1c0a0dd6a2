/*
 * Keeps up to two selected item buttons, newest first, enabling each chosen button and disabling
 * any removed one, and exposes the menu's enable and disable colors.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSelectionMenu : THUtils.Singleton<ItemSelectionMenu>
{
	[SerializeField] private Color _disableColor;
	[SerializeField] private Color _enableColor;

	private List<ItemSelectionButton> _selectedButtons = new List<ItemSelectionButton>(2);

	public Color DisableColor
	{
		get { return _disableColor; }
	}

	public Color EnableColor
	{
		get { return _enableColor; }
	}

	public void Start()
	{
		UpdatePowerupSelection();
	}

	public void SelectButton(ItemSelectionButton button)
	{
		if (_selectedButtons.Contains(button))
		{
			_selectedButtons.Remove(button);
			button.Disable();
		}
		else
		{
			// With [B, A] selected, choosing C disables A and leaves [C, B].
			if (_selectedButtons.Count >= 2)
			{
				_selectedButtons[1].Disable();
				_selectedButtons.RemoveAt(1);
			}
			_selectedButtons.Insert(0, button);
			button.Enable();
		}
		UpdatePowerupSelection();
	}
	
	void UpdatePowerupSelection()
	{
	}
}
