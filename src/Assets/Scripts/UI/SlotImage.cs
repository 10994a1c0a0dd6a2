/*
 * One tile of a slot reel. Init places it on a reel at a slot position, Move scrolls it down and
 * reports how far it passed the bottom bound, and MoveBack shifts it up.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotImage : MonoBehaviour
{
	RectTransform _transform;
	Image _image;

	bool _init;
	float _speed;
	Vector2 _endPosition;

	public Image Image
	{
		get { return _image; }
	}

	public void Init(float speed, Transform parent, Sprite sprite, int position = 0, float offset = 0)
	{
		if (!_init)
		{
			_transform = GetComponent<RectTransform>();
			_endPosition = _transform.sizeDelta;
			_endPosition.x = 0;
			_endPosition.y *= -2;
			_image = GetComponentInChildren<Image>();
		}
		_image.sprite = sprite;
		_transform.SetParent(parent);
		_transform.localScale = Vector3.one;
		// Tiles stack downward from twice the height: with height 100, position 0 is at y 200 and
		// position 3 at -100, and the end bound is -200.
		_transform.anchoredPosition = new Vector2(0, _transform.sizeDelta.y*2 - _transform.sizeDelta.y*position - offset);
		_speed = speed;
		_init = true;
	}

    public float Move()
	{
		_transform.anchoredPosition = new Vector2(0, _transform.anchoredPosition.y - _speed*Time.deltaTime);
	    if (_transform.anchoredPosition.y < _endPosition.y)
	    {
	        return -_transform.anchoredPosition.y + _endPosition.y;
	    }
	    return 0;
	}

    public void MoveBack(float overShoot)
	{
        _transform.anchoredPosition = new Vector2(0, _transform.anchoredPosition.y + overShoot);
    }
}
