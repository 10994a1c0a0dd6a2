/*
 * Shows the next friend to beat and how many points are still needed. The object hides itself when
 * LevelReached is negative or no friend is found.
 */
using THUtils;
using UnityEngine;
using UnityEngine.UI;
using Trollpants.CloudOnce;

public class ShowNextFriend : MonoBehaviour
{
    [SerializeField]
    private Image _avatar;
    [SerializeField]
    private Text _score;

    private Friend _nextFriend;

    private void Start()
    {
        if (CloudVariables.LevelReached < 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // Subscribed before the first refresh, so every later score change updates the display.
        ScoreManager.Instance.ScoreChanged += ChangeFriendAvatar;
        _nextFriend = FacebookHandler.Instance.FindNextFriend();
        ChangeFriendAvatar();
    }

    private void ChangeFriendAvatar()
    {
        if (_nextFriend == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // Fetches at most one new friend per change. For example, at a total of 120 against a
        // friend on 100, the next friend is fetched; if that friend has 150, the display shows 30.
        if (ScoreManager.Instance.ScoreTotal >= _nextFriend.Score)
        {
            _nextFriend = FacebookHandler.Instance.FindNextFriend();
            if (_nextFriend == null)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        _avatar.sprite = _nextFriend.Avatar;
        _score.text = (_nextFriend.Score - ScoreManager.Instance.ScoreTotal).ToString();
    }
}
