/*
 * Holds one tab button's toggle, label and icon for MainMenuController to animate.
 */
using UnityEngine;
using DG.Tweening;
using THUtils;
using UnityEngine.UI;

public class MenuTabButton : MonoBehaviour
{
    public Toggle Toggle;
    public Text Text;
    public RectTransform IconRectTransform;
    public Image Icon;
}
