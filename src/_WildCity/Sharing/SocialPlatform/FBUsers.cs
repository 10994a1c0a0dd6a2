/*
 * Fills one leaderboard row with a friend's name, score, avatar and placement, then parents the
 * row under the given leaderboard.
 */
using Trollpants.CloudOnce;
using UnityEngine;

public class FBUsers : MonoBehaviour
{
    [SerializeField]
    private Transform _avatar;
    [SerializeField]
    private UnityEngine.UI.Text _score;
    [SerializeField]
    private UnityEngine.UI.Text _name;
    [SerializeField]
    private UnityEngine.UI.Text _placement;

    public void SetUser(Friend friend, int placement, Transform leaderboard)
    {
        _name.text = friend.Name;
        _score.text = friend.Score.ToString();
        // Stores this row's Image on the friend, so the friend's Pic refers to this row's avatar.
        friend.Pic = _avatar.GetComponent<UnityEngine.UI.Image>();
        friend.Pic.sprite = friend.Avatar;
        _avatar.localScale = Vector3.one;
        _placement.text = placement.ToString() + ".";
        placement++;
        transform.SetParent(leaderboard);
        RectTransform rect = GetComponent<RectTransform>();
        rect.localScale = Vector3.one;
        // SetParent keeps world placement by default, which changes local values, so the scale is
        // reset to 1 and local z to 0.
        rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y, 0);
    }
}
