using UnityEngine;
using DG.Tweening;
using MiveRix;
using UnityEngine.UI;

public class MenuTabButton : MonoBehaviour
{
    public Toggle Toggle;
    public Text Text;
    public RectTransform IconRectTransform;
    public Image Icon;
}
