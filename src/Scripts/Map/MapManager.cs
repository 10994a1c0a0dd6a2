using System.Collections.Generic;
using _WildCity.Procedual;
using THUtils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace _WildCity.Map
{
    /// <summary>
    /// The map of the level scene: builds the level, holds its grid of map elements and the collisions on it,
    /// moves the rows with the camera and stops the level.
    /// </summary>
    public class MapManager : Singleton<MapManager>
    {
        private const string LevelSceneName = "Ingame";
        private const string LoadingSceneName = "Loading";

        /// <summary>
        /// How far (along its axis) an object may still be before a tile's center to count as having reached it.
        /// </summary>
        private const float CenterReachedTolerance = 0.01f;

        /// <summary>
        /// What differs in the next level from the parameters of the level scene (level number, seed, ...).
        /// </summary>
        public static ProcedualLevelParametersOverride StartupParameters;

        /// <summary>
        /// The number of the last level the player finished (-1: none yet).
        /// </summary>
        public static int LastPlayedLevel = -1;

        [SerializeField]
        private ProcedualLevelParameters _parameters = new ProcedualLevelParameters();

        private SectionMap _sectionMap;
        private CurveMap _curveMap;
        private GameplayLayout _gameplayLayout;
        private int _levelLength;
        private bool _levelStopped;
        private CameraNotifier _cameraNotifier;

        public ProcedualLevelParameters Parameters
        {
            get { return _parameters; }
        }

        public int LevelLength
        {
            get { return _levelLength; }
        }

        public SectionMap SectionMap
        {
            get { return _sectionMap; }
        }

        public CurveMap CurveMap
        {
            get { return _curveMap; }
        }

        /// <summary>
        /// The map elements of the level by world position.
        /// </summary>
        public GameplayLayout GameplayLayout
        {
            get { return _gameplayLayout; }
        }

        public bool LoadingScreenClosed { get; private set; }

        public static void LoadGameLevel(bool showLoadingScreen = false)
        {
            if (showLoadingScreen)
            {
                SceneManager.LoadScene(LoadingSceneName);
                SceneManager.LoadSceneAsync(LevelSceneName);
            }
            else
            {
                SceneManager.LoadScene(LevelSceneName);
            }
        }

        public static Point GetMapPos(Transform transform)
        {
            return GetMapPos(transform.position);
        }

        public static Point GetMapPos(Vector3 worldPosition)
        {
            return new Point(worldPosition);
        }

        protected override void Awake()
        {
            base.Awake();

            // the results menu of the last level leaves the game paused
            Time.timeScale = 1f;

            if (StartupParameters != null)
            {
                StartupParameters.Apply(_parameters);
            }
            DifficultyManager.ClearCachedValues();

            // the maps are filled in place: the sections reach them through this manager while they are built
            GenericGraphicsLayout graphicsLayout;
            LevelGenerator.CreateLevel(_parameters, out _sectionMap, out _gameplayLayout, out graphicsLayout, out _curveMap);
            _levelLength = DifficultyManager.LevelLength;

            CoinSpawner.Instance.SpawnCoins(_gameplayLayout, _sectionMap, _levelLength);
            FriendScoreSpawner.Instance.SpawnFriends(_parameters.LevelNumber, _gameplayLayout, _sectionMap);
            GraphicsManager.Instance.SetGraphicsLayout(graphicsLayout);
        }

        private void Start()
        {
            _cameraNotifier = CameraNotifier.Instance;
            _cameraNotifier.CameraTopPositionChanged += CameraTopPositionChanged;
            _cameraNotifier.CameraBottomPositionChanged += CameraBottomPositionChanged;

            LoadingScreenClosed = true;
        }

        protected override void OnDestroy()
        {
            if (_cameraNotifier != null)
            {
                _cameraNotifier.CameraTopPositionChanged -= CameraTopPositionChanged;
                _cameraNotifier.CameraBottomPositionChanged -= CameraBottomPositionChanged;
            }
            base.OnDestroy();
        }

        private void CameraTopPositionChanged(int logicalPosition, Curve curve)
        {
            _gameplayLayout.TopMoved(logicalPosition);
        }

        private void CameraBottomPositionChanged(int logicalPosition, Curve curve)
        {
            _gameplayLayout.BottomMoved(logicalPosition);
        }

        /// <summary>
        /// The player died or won: the camera stops until the player moves again.
        /// </summary>
        public void StopLevel()
        {
            _levelStopped = true;
            CameraController.Instance.StopCamera(true);
        }

        public void PlayerStartedMoving()
        {
            if (_levelStopped)
            {
                _levelStopped = false;
                CameraController.Instance.StopCamera(false);
            }
        }

        #region Map elements

        public void AddElement(MapElement element, Point point, int logicalPosition)
        {
            _gameplayLayout.AddElement(element, point, logicalPosition);
        }

        /// <summary>
        /// Takes the element out of the stack of elements on the point. The collisions on a removed bottom element
        /// go to the element that becomes the bottom.
        /// </summary>
        public void RemoveElement(MapElement element, Point point)
        {
            Dictionary<Point, MapElement> elements = _gameplayLayout.GetElements();
            MapElement bottom;
            if (!elements.TryGetValue(point, out bottom))
            {
                return;
            }

            if (bottom == element)
            {
                MapElement newBottom = element.OnTopOfMe;
                if (newBottom == null)
                {
                    elements.Remove(point);
                }
                else
                {
                    newBottom.CollisionObjectsOnMe.AddRange(element.CollisionObjectsOnMe);
                    element.CollisionObjectsOnMe.Clear();
                    elements[point] = newBottom;
                }
                element.OnTopOfMe = null;
                return;
            }

            for (MapElement below = bottom; below.OnTopOfMe != null; below = below.OnTopOfMe)
            {
                if (below.OnTopOfMe == element)
                {
                    below.OnTopOfMe = element.OnTopOfMe;
                    element.OnTopOfMe = null;
                    return;
                }
            }
        }

        /// <summary>
        /// The bottom element on the point (null if there is none), it holds the collisions of the tile.
        /// </summary>
        public MapElement GetMapElementAt(Point point)
        {
            return _gameplayLayout.GetElementAt(point);
        }

        public MapElement GetMapElementAt(int x, int y)
        {
            return GetMapElementAt(new Point(x, y));
        }

        public bool IsWalkable(Point point)
        {
            return _gameplayLayout.IsWalkable(point, false);
        }

        /// <summary>
        /// Whether the player can jump from fromPosition to (x, y). The invincible player walks through blockers.
        /// </summary>
        public bool IsWalkable(int x, int y, bool invincible, Point fromPosition)
        {
            return _gameplayLayout.IsWalkable(new Point(x, y), invincible, fromPosition);
        }

        /// <summary>
        /// Walkable and nothing on it.
        /// </summary>
        public bool IsFree(Point point)
        {
            MapElement element = GetMapElementAt(point);
            return element != null && element.TopMost.IsWalkable && element.CollisionObjectsOnMe.Count == 0;
        }

        /// <summary>
        /// No element at all on the point.
        /// </summary>
        public bool IsEmpty(int x, int y)
        {
            return _gameplayLayout.IsEmpty(x, y);
        }

        /// <summary>
        /// The points of the row at the logical position, across the whole level width.
        /// </summary>
        public List<Point> GetLine(int logicalPosition)
        {
            Curve curve = _curveMap.GetCurveForLogicalPosition(logicalPosition);
            Point center = new Point(curve.GetWorldPosition(logicalPosition));
            Point across = curve.IsRightDirection ? new Point(0, 1) : new Point(1, 0);

            List<Point> line = new List<Point>();
            for (int i = LevelGenerator.TotalLevelWidth.min; i <= LevelGenerator.TotalLevelWidth.max; i++)
            {
                line.Add(center + across * i);
            }
            return line;
        }

        public void AddModifier(MapElementModifier modifier, Point point)
        {
            MapElement element = GetMapElementAt(point);
            if (element != null)
            {
                element.AddModifier(modifier);
            }
        }

        public bool ContainsModifier(MapElementModifier modifier, Point point)
        {
            MapElement element = GetMapElementAt(point);
            object data;
            return element != null && element.ContainsModifier(modifier, out data);
        }

        #endregion

        #region Collisions

        public void CollisionManualEnter(ICollisionObject obj, Point point)
        {
            MapElement element = GetMapElementAt(point);
            if (element != null)
            {
                element.CollisionObjectEnter(obj);
            }
        }

        /// <summary>
        /// Returns whether the object was on the point.
        /// </summary>
        public bool CollisionManualLeave(ICollisionObject obj, Point point)
        {
            MapElement element = GetMapElementAt(point);
            if (element == null || !element.CollisionObjectsOnMe.Contains(obj))
            {
                return false;
            }
            element.CollisionObjectLeave(obj);
            return true;
        }

        public void CollisionManualTryLeave(ICollisionObject obj, Point point)
        {
            MapElement element = GetMapElementAt(point);
            if (element != null)
            {
                element.CollisionObjectTryLeave(obj);
            }
        }

        public void CollisionMove(ICollisionObject obj, Point from, Point to)
        {
            CollisionManualLeave(obj, from);
            CollisionManualEnter(obj, to);
        }

        /// <summary>
        /// Tells the notify once the position, moving along the axis, reaches the center of a new tile.
        /// Returns the tile whose center was reached last.
        /// </summary>
        public Point CheckReachedCenter(Vector3 position, Point lastCenter, Vector3 axis, ICenterReachedNotify notify)
        {
            Point tile = GetMapPos(position);
            if (tile == lastCenter)
            {
                return lastCenter;
            }

            Vector3 fromCenter = position - tile.AsVector3;
            fromCenter.y = 0f;
            if (Vector3.Dot(fromCenter, axis) < -CenterReachedTolerance)
            {
                return lastCenter;
            }

            notify.ObjectCenterReached(tile);
            return tile;
        }

        #endregion
    }
}
