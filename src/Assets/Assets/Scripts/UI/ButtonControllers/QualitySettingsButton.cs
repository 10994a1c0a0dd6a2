/*
 * Cycles the graphics quality through Low, Medium and High, wrapping back to Low, each time the
 * button is clicked. The label shows the localized text under the key "Menu.Label." plus the level
 * name.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace _WildCity.Scripts.UI.ButtonControllers
{
    public class QualitySettingsButton : MonoBehaviour
    {
        [SerializeField]
        private Text _buttonText;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnButtonClick);
        }

        private void OnButtonClick()
        {
            switch (QualityManager.CurrentQualityLevel)
            {
                case QualityManager.QualityLevel.Low:
                    QualityManager.CurrentQualityLevel = QualityManager.QualityLevel.Medium;
                    break;
                case QualityManager.QualityLevel.Medium:
                    QualityManager.CurrentQualityLevel = QualityManager.QualityLevel.High;
                    break;
                case QualityManager.QualityLevel.High:
                    QualityManager.CurrentQualityLevel = QualityManager.QualityLevel.Low;
                    break;
            }
            // OnEnable is called directly to refresh the label after the change.
            OnEnable();
        }

        private void OnEnable()
        {
            _buttonText.text = LanguageManager.Instance.GetTextValue("Menu.Label." + QualityManager.CurrentQualityLevel);
        }
    }
}
