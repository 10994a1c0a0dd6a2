/*
 * Shows the player's life count in a Text and animates each change. When PlayerInventory's count
 * differs from the last one shown, the number counts from the old value to the new one after a
 * short delay, while the text gets a punch-scale bounce. LifeAmountChanged drives updates only
 * while the object is enabled, because OnDisable unsubscribes and OnEnable subscribes again.
 */
using _WildCity;
using DG.Tweening;
using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class LifeDisplay : MonoBehaviour
{
    /// <summary>
    /// Wait before each change animation, shared by all instances. It is reset to 0.1 once a change
    /// is scheduled, so a longer value set elsewhere applies to one change only.
    /// </summary>
    public static float Delay = 0.1f;

    private int _lastLifesCount;
    private Tweener _doPunchScale;

    private Text _text;

    public void Start()
    {
        _text = GetComponent<Text>();
        _lastLifesCount = PlayerInventory.Lifes;

        UpdateLifes();

        PlayerInventory.LifeAmountChanged += OnLifesAmountChanged;
    }

    void OnLifesAmountChanged()
    {
        UpdateLifes();
    }

    public void OnEnable()
    {
        // enabled again after Start: listen again and show what changed meanwhile
        if (_text == null)
            return;

        UpdateLifes();
        PlayerInventory.LifeAmountChanged += OnLifesAmountChanged;
    }

    public void OnDisable()
    {
        PlayerInventory.LifeAmountChanged -= OnLifesAmountChanged;
    }

    void UpdateLifes()
    {
        // Positive means lives were lost. For example, last shown 5 and now 3 gives 2, and the
        // text reads 5, 4, 3 as the tween brings the difference to 0 over 0.75 s.
        var difference = _lastLifesCount - PlayerInventory.Lifes;

        // Finishing a running bounce and resetting the scale keeps bounces from stacking.
        if (_doPunchScale != null && !_doPunchScale.IsComplete())
        {
            _doPunchScale.Complete();
        }

        _text.transform.localScale = Vector3.one;

        if (difference > 0)
        {
            _lastLifesCount = PlayerInventory.Lifes;

            this.DelayExec(Delay, () =>
            {
                DOTween.To(() => difference, x =>
                {
                    difference = x;
                    _text.text = (PlayerInventory.Lifes + difference).ToString();
                }, 0, 0.75f);

                _doPunchScale = _text.transform.DOPunchScale(new Vector3(1.1f, 1.1f, 1.1f), 1f, 3, 0).OnComplete(
                    () =>
                    {
                        _text.transform.localScale = Vector3.one;
                    }
                );
            });

            Delay = 0.1f;
        }
        else if (difference < 0)
        {
            // Gains count up over 1.5 s. From 3 to 5 the difference becomes 2, and Lifes minus it
            // reads 3, 4, 5.
            difference *= -1;

            _lastLifesCount = PlayerInventory.Lifes;

            this.DelayExec(Delay, () =>
            {
                DOTween.To(() => difference, x =>
                {
                    difference = x;
                    _text.text = (PlayerInventory.Lifes - difference).ToString();
                }, 0, 1.5f);

                _doPunchScale = _text.transform.DOPunchScale(new Vector3(1.1f, 1.1f, 1.1f), 1f, 3, 0).OnComplete(
                    () =>
                    {
                        _text.transform.localScale = Vector3.one;
                    }
                );
            });

            Delay = 0.1f;
        }
        else
        {
            _text.text = PlayerInventory.Lifes.ToString();
        }
    }
}
