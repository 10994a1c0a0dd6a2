using UnityEngine;
using UnityEngine.UI;

namespace _WildCity.Map
{
	/// <summary>
	/// The marker on the street that shows where a friend's score is.
	/// </summary>
	public class FriendScoreDisplayIngame : MonoBehaviour
	{
		[SerializeField]
		private Image _avatar;
		[SerializeField]
		private Text _score;

		public void SetInfo(Sprite avatar, int score)
		{
			_avatar.sprite = avatar;
			_score.text = score.ToString();
		}
	}
}
