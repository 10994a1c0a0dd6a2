/*
 * Button that reports clicks to ItemSelectionMenu and shows its enabled or disabled state only
 * through colors taken from that menu, starting as disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSelectionButton : MonoBehaviour
{
	private Button _button;

	public _WildCity.Data.PowerupType PowerupType;

	private void Start()
	{
		_button = GetComponent<Button>();
		SetColor(ItemSelectionMenu.Instance.DisableColor);
		_button.onClick.AddListener(ButtonClicked);
	}

	private void ButtonClicked()
	{
		ItemSelectionMenu.Instance.SelectButton(this);
	}

	public void Enable()
	{
		SetColor(ItemSelectionMenu.Instance.EnableColor);
	}

	public void Disable()
	{
		SetColor(ItemSelectionMenu.Instance.DisableColor);
	}

	private void SetColor(Color c)
	{
		// colors returns a struct copy, so it is edited and then assigned back.
		var colorBlock = _button.colors;
		colorBlock.normalColor = c;
		colorBlock.highlightedColor = c;
		colorBlock.disabledColor = c;
		_button.colors = colorBlock;
	}
}
