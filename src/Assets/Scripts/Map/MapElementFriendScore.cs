/*
 * Spawns a pooled score display from the "Objects" pool when the distance callback reaches one
 * position before this element, and despawns it one position after. SetPrefab must run before
 * Activate, because Activate uses the prefab, direction, image and score that SetPrefab stores.
 */
using _WildCity.Map;
using _WildCity.Procedual;
using AdvancedInspector;
using PathologicalGames;
using UnityEngine;

public class MapElementFriendScore : MapElement
{
	private readonly bool _isOnBridge;
	private GameObject _prefab;
	private GameObject _spawned;
	private SectionDirection _direction;
	private Sprite _image;
	private int _score;

	public MapElementFriendScore(bool isOnBridge)
	{
		_isOnBridge = isOnBridge;
	}

	public override bool IsWalkable
	{
		get { return true; }
	}

	public override void AddDistanceFunctionCalls(System.Action<int, System.Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
	{
		// For an element at absolute position 10, the display spawns at 9 (top edge) and despawns
		// at 11 (bottom edge).
		if (addStartDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute - 1, Activate, Edge.Top);
		if (addStopDistanceFunction) addFunction.Invoke(_logicalPositionAbsolute + 1, Deactivate, Edge.Bottom);
	}

	private void Deactivate()
	{
		Despawn();
	}

	private void Despawn()
	{
		// The null check makes Despawn do nothing if it runs before any Activate or runs twice.
		if (_spawned != null)
		{
			PoolManager.Pools["Objects"].Despawn(_spawned.transform);
			// Clearing the reference stops a later Despawn from returning a transform the pool may
			// already have reused.
			_spawned = null;
		}
	}

	private void Activate()
	{
		Quaternion rot = Quaternion.identity;
		// Only Left turns the display -90 degrees about Y; every other direction keeps the
		// identity rotation.
		if (_direction == SectionDirection.Left)
		{
			rot = Quaternion.Euler(0, -90, 0);
		}

		_spawned =
			PoolManager.Pools["Objects"].Spawn(_prefab.transform, _worldPosition, rot).
				gameObject;
		_spawned.GetComponent<FriendScoreDisplayIngame>().SetInfo(_image, _score);
		
		// On a bridge the display is raised one unit and tilted 50 degrees about Z, relative to
		// the rotation it was spawned with.
		if (_isOnBridge)
		{
			_spawned.transform.position += Vector3.up;
			_spawned.transform.Rotate(0, 0, 50);
		}
	}

	public void SetPrefab(GameObject prefab, SectionDirection direction, Sprite image, int score)
	{
		_score = score;
		_image = image;
		_direction = direction;
		_prefab = prefab;
	}
}
