/*
 * Shows a random localized hint each time the object is enabled, with no repeats until every
 * "Hint." key has been shown. Each shown key moves from the available list to the used list. When
 * the available list runs out, the used list becomes the available one and drawing starts over.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class ShowHints : MonoBehaviour
{
    [SerializeField] private Text _text;
    private List<string> _availableHints;
    private List<string> _usedHints;

    public void OnEnable()
    {
        if (_availableHints == null)
        {
            _availableHints = LanguageManager.Instance.GetKeysWithinCategory("Hint.");
            _usedHints = new List<string>();
        }

        SetText();
    }

    private void SetText()
    {
        if (_availableHints.Count == 0)
        {
            // With no hint keys at all, a fixed fallback text is shown instead.
            if (_usedHints.Count == 0 || _text == null)
            {
                _text.text = "Too bad. You just died..";
            }
            else
            {
                _availableHints = _usedHints;
                _usedHints = new List<string>();
                SetText();
            }
        }
        else
        {
            int newHint = Random.Range(0, _availableHints.Count);
            _text.text = LanguageManager.Instance.GetTextValue(_availableHints[newHint]);
            _usedHints.Add(_availableHints[newHint]);
            _availableHints.Remove(_availableHints[newHint]);
        }
    }
}
