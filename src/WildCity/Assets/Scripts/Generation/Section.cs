/*
 * Describes one stretch of procedurally generated street as a ScriptableObject asset: its spawn
 * weight, its compatibility rules and the code that lays it into the level. InitializeSection
 * reads the shared SectionMap.ContinuousParameters and then advances them: world position, logical
 * position, street width and player path position. On the way it picks or creates a Curve and
 * calls the subclass's OnCreateSection. Fill must run after that: it stores the gameplay and
 * graphics layouts, marks street tiles walkable, runs gameplay modules and registers graphics.
 * Local points have X across the street, centred on zero, and Y along it; GetWorldPosition and
 * GetSectionPosition convert them according to SectionDirection.
 */
using AdvancedInspector;
using _WildCity.Map;
using _WildCity.Procedual.Sections;
using ProceduralToolkit;
using System;
using System.Collections.Generic;
using System.Linq;
using THUtils;
using UnityEngine;
using Random = UnityEngine.Random;
using RangeInt = AdvancedInspector.RangeInt;

namespace _WildCity.Procedual {
    /// <summary>
    /// Gameplay modules receive the section itself as their ISectionPlacement in GenerateModules.
    /// </summary>
    public abstract class Section : ScriptableObject, ISectionPlacement {
        /// <summary>
        /// Probability evaluates this curve at a value in 0..1, either the raw difficulty factor or
        /// a value remapped from level bounds; the default keys give a flat weight of 500.
        /// </summary>
        [SerializeField]
        [RangeValue(0, 5000)]
        AnimationCurve _probability = new AnimationCurve(new Keyframe(0, 500), new Keyframe(1, 500));
        /// <summary>
        /// SectionAtlas.Initialize drops sections with this flag from the pool loaded from
        /// Resources.
        /// </summary>
        [SerializeField]
        private bool _dontUse;

        /// <summary>
        /// CodeOnly means a usually abstract section is possible to use (e.g. a group of sections)
        /// </summary>
        [SerializeField]
        private bool _codeSection;

        /// <summary>
        /// The difficulty window only applies in SectionAtlas when both level bounds are -1; the
        /// section stays when difficulty factor × 100 lies within appear..disappear inclusive.
        /// </summary>
        [SerializeField]
        [RangeValue(0, 100)]
        private float _appearAtDifficultyPercent;
        [SerializeField]
        [RangeValue(0, 100)]
        float _disappearAtDifficultyPercent = 100;
        /// <summary>
        /// -1 means no lower level bound; otherwise levels below this number filter the section
        /// out, and the value also narrows the range Probability evaluates over.
        /// </summary>
        [SerializeField]
        int _appearAtLevel = -1;
        /// <summary>
        /// Exclusive upper bound: a level number equal to or above it removes the section, and
        /// Probability uses this value minus one as the last level.
        /// </summary>
        [SerializeField]
        int _disappearAtLevel = -1;
        [SerializeField]
        bool _requiresBlockerFillBefore;
        [SerializeField]
        bool _requiresBlockerFillAfter;
        [SerializeField]
        SectionRequirements _requirements;
        
        /// <summary>
        /// Built lazily by GetFreePlayerPath; a row can hold one point, or two when the path steps
        /// sideways.
        /// </summary>
        protected List<Point> _freePlayerPath;
        
        protected GameplayLayout _gameplayLayout;
        protected GenericGraphicsLayout _genericGraphicsLayout;
        /// <summary>
        /// Built once by GetStreetTiles and never cleared, so a width change after the first call
        /// is not reflected.
        /// </summary>
        protected List<StreetTileInformation> _streetTilesCached;
        /// <summary>
        /// Set from the continuous parameters and then from the curve width; StreetWidth overrides
        /// it when CustomStreetWidth is positive, but IsLocalXPositionSidewalk reads this field
        /// directly.
        /// </summary>
        protected int _streetWidth;

        [RangeValue(0, 5000), Inspect]
        public RangeFloat _setProbabilityCurve = new RangeFloat(500, 500);

        /// <summary>
        /// Null for the first section, which makes GetFreePlayerPath choose a random start column
        /// instead of continuing the last one.
        /// </summary>
        Section _previousSection;

        public abstract int Length { get; }

        /// <summary>
        /// Filled by MarkNonStreetPoint and registered as blocked tiles in FillGraphicsLayout.
        /// </summary>
        List<Point> _nonStreetTileGraphics;
        private List<int> _horizontalStreetPositions = new List<int>();

        /// <summary>
        /// SectionAtlas halves this on each pick and eases it back toward 1 on every pick, to damp
        /// repeats.
        /// </summary>
        [HideInInspector]
        public float ProbabilityMultiplicator = 1;

        /// <summary>
        /// Called from InitializeSection once position, direction, width and curve are set, and
        /// before the world position is advanced by Length.
        /// </summary>
        protected internal abstract void OnCreateSection();

        [HideInInspector] public static readonly RangeInt SurroundingWidth = new RangeInt(-10, 10);

        protected Section() {
        }

        /// <summary>
        /// One point for every X across LevelGenerator.TotalLevelWidth, both ends included, all on
        /// the given point's Y.
        /// </summary>
        public static List<Point> GetLine(Point point) {
            List<Point> points = new List<Point>();
            for (int i = LevelGenerator.TotalLevelWidth.min; i <= LevelGenerator.TotalLevelWidth.max; i++) {
                points.Add(new Point(i, point.Y));
            }
            return points;
        }

        /// <summary>
        /// Covers X from -w/2 to w/2-1 using integer division; for width 5 that is -2..1, only four
        /// points.
        /// </summary>
        public static List<Point> GetPlayAreaLine(Point point, int streetwidth) {
            List<Point> points = new List<Point>();
            for (int i = -streetwidth / 2; i < streetwidth / 2; i++) {
                points.Add(new Point(i, point.Y));
            }
            return points;
        }

        public float AppearAtDifficultyPercent {
            get { return _appearAtDifficultyPercent; }
        }

        public bool CodeSection {
            get { return _codeSection; }
        }

        public virtual int CustomStreetWidth {
            get { return 0; } //Return 0 for orignal width
        }

        public float DisappearAtDifficultyPercent {
            get { return _disappearAtDifficultyPercent; }
        }

        public bool DontUse {
            get { return _dontUse; }
        }

        /// <summary>
        /// Forces the path to be built first; an empty path yields a new default Point.
        /// </summary>
        public Point LastFreePlayerPathPoint {
            get {
                GetFreePlayerPath();
                return _freePlayerPath.Count > 0 ? _freePlayerPath[_freePlayerPath.Count - 1] : new Point();
            }
        }

        /// <summary>
        /// IsCompatible uses the max of this range, so subclasses with variable length must report
        /// their longest case.
        /// </summary>
        protected virtual RangeInt LengthRange {
            get { return new RangeInt(Length, Length); }
        }

        public Section PreviousSection {
            get { return _previousSection; }
        }

        /// <summary>
        /// Without level bounds the curve is evaluated at DifficultyFactor directly. With bounds,
        /// min and max are the global difficulty curve at appearLevel/MaxDifficultyInLevel and
        /// (disappearLevel-1)/MaxDifficultyInLevel; for example appear 2, disappear 5 and max 10
        /// sample the global curve at 0.2 and 0.4. The factor is then passed through Map with that
        /// min..max range and a 0..1 target.
        /// </summary>
        public float Probability {
            get {
                var evaluation = DifficultyManager.DifficultyFactor;

                var mapLimited = false;
                var min = 0f;
                var max = 1f;
                if (_appearAtLevel != -1) {
                    min = DifficultySettings.Instance.GlobalDifficultyCurve.Evaluate((float) _appearAtLevel / DifficultySettings.Instance.MaxDifficultyInLevel);
                    mapLimited = true;
                }
                if (_disappearAtLevel != -1) {
                    max = DifficultySettings.Instance.GlobalDifficultyCurve.Evaluate((float)(_disappearAtLevel - 1) / DifficultySettings.Instance.MaxDifficultyInLevel);
                    mapLimited = true;
                }

                if (mapLimited) {
                    // Equal bounds would give Map an empty range, so the middle of the curve is
                    // used instead.
                    if (MonoBehaviourExtensions.Nearly(min, max, float.Epsilon)) {
                        evaluation = 0.5f;
                    } else {
                        evaluation = DifficultyManager.DifficultyFactor.Map(min, max, 0, 1);
                    }
                }
                return _probability.Evaluate(evaluation);

            }
        }

        public virtual Type RequiredSectionAfterType {
            get { return null; }
        }

        public virtual Type RequiredSectionBeforeType {
            get { return null; }
        }

        public SectionRequirements Requirements {
            get { return _requirements; }
        }

        public bool RequiresBlockerFillAfter {
            get { return _requiresBlockerFillAfter; }
        }

        public bool RequiresBlockerFillBefore {
            get { return _requiresBlockerFillBefore; }
        }

        public int RotationOffset {
            get { return SectionDirection == SectionDirection.Forward ? 0 : -90; }
        }

        public int SectionStartPosition {
            get { return LogicalStartPosition; }
        }

        public virtual Curve CurrentCurve { get; set; }

        /// <summary>
        /// Subclasses return true to keep the player path in one column, with no sideways steps.
        /// </summary>
        protected virtual bool StraightPlayerPath {
            get { return false; }
        }

        public int AppearAtLevel {
            get { return _appearAtLevel; }
            set { _appearAtLevel = value; }
        }

        public int DisappearAtLevel {
            get { return _disappearAtLevel; }
            set { _disappearAtLevel = value; }
        }

        public virtual int LogicalStartPosition { get; private set; }

        public SectionDirection SectionDirection { get; private set; }

        public virtual Point StartPosition { get; private set; }
        public Section OriginalSectionAsset { get; set; }

        public int StreetWidth {
            get { return CustomStreetWidth > 0 ? CustomStreetWidth : _streetWidth; }
            private set { _streetWidth = value; }
        }

        /// <summary>
        /// Rebuilt when missing, or when empty while Length is positive. A zero-length section gets
        /// an empty path. The start column continues LastPlayerPathPosition when there is a
        /// previous section, otherwise it is random. On each row the current column is recorded,
        /// and with PlayerPathCurvinessPercent chance a second point one column sideways is added
        /// and becomes the new column, so the path stays connected.
        /// </summary>
        public virtual List<Point> GetFreePlayerPath() {
            if (_freePlayerPath == null || (_freePlayerPath.Count == 0 && Length > 0)) {
                if (Length == 0) {
                    _freePlayerPath = new List<Point>();
                    return _freePlayerPath;
                }

                _freePlayerPath = new List<Point>();

                // Bounds the path columns; with StreetWidth 8 and DefaultLevelWidth 10 this is
                // min(8, 5) = 5, so a random start falls in -4..3 because the integer Random.Range
                // excludes its max.
                var sidewalkWidth = Mathf.Min(StreetWidth, CurrentCurve.Biome.DefaultLevelWidth/2);

                int y = 0;
                Point lastPoint;
                if (_previousSection != null) {
                    lastPoint = new Point(
                        SectionMap.ContinuousParameters.LastPlayerPathPosition, 
                        0);
                } else {
                    lastPoint = new Point(Random.Range(-sidewalkWidth + 1, sidewalkWidth - 1), y);
                }

                // The do-while records at least row 0; Length is positive here, so rows
                // 0..Length-1 are produced.
                do {
                    _freePlayerPath.Add(new Point(lastPoint.X, y));

                    if (!StraightPlayerPath) {
                        var curveSpawnRoll = Random.Range(0, 100);
                        if (curveSpawnRoll < DifficultyManager.PlayerPathCurvinessPercent) {
                            // At the left edge only +1 and at the right edge only -1 are offered,
                            // keeping a path that starts in -sidewalkWidth..sidewalkWidth-1 inside
                            // that range.
                            var possibleDeltas =
                                lastPoint.X == -sidewalkWidth ? new int[] {1}
                                : lastPoint.X == sidewalkWidth - 1 ? new[] {-1}
                                : new[] {1, -1};
                            var newDelta = ProceduralToolkit.RandomE.GetRandom(possibleDeltas);

                            _freePlayerPath.Add(new Point(lastPoint.X + newDelta, y));
                            lastPoint.X += newDelta;
                        }
                    }
                }
                    while (++y < Length);
            }

            return _freePlayerPath;
        }

        /// <summary>
        /// Needs Fill to have stored _gameplayLayout first.
        /// </summary>
        public MapElement GetElementAtPoint(Point point) {
            var worldPos = GetWorldPosition(point);
            return _gameplayLayout.GetElementAt(worldPos);
        }

        /// <summary>
        /// Must run before Fill, since it sets the position, direction, width and curve that every
        /// coordinate conversion and graphics call use.
        /// </summary>
        public virtual void InitializeSection(Section prev) {
            var parameters = SectionMap.ContinuousParameters;
            _previousSection = prev;

            StartPosition = parameters.WorldPosition;
            LogicalStartPosition = parameters.LogicalPosition;
            SectionDirection = parameters.Direction;
            _streetWidth = parameters.StreetWidth;

            // For sections other than curve and biome-transition types, the curve at the start
            // position is reused when its width matches. Otherwise a new Curve starting here is
            // added to CurveMap, so later lookups find the new width.
            if (!(this is CurveSection) && !(this is BiomeTransitionSection)) {
                var currentCurve =
                CurveMap.Instance.GetCurveForLogicalPosition(LogicalStartPosition);

                if (currentCurve.Width != StreetWidth) {
                    var newCurve = new Curve(StartPosition, LogicalStartPosition, SectionDirection, StreetWidth, currentCurve.Biome);

                    CurveMap.Instance.AddCurve(newCurve);
                    CurrentCurve = newCurve;
                } else {
                    CurrentCurve = currentCurve;
                }

                _streetWidth = CurrentCurve.Width;
            }

            OnCreateSection();
            //Rewrite StartPosition with new World Position according to length
            if (!(this is CurveSection) && !(this is BiomeTransitionSection)) {
                // The next section starts at local (0, Length), one row past this section's last
                // row.
                parameters.WorldPosition = GetWorldPosition(new Point(0, Length));
            }
            // Building the path here needs CurrentCurve already set and lets the next section's
            // path continue from this column.
            parameters.LastPlayerPathPosition = LastFreePlayerPathPoint.X;
            parameters.LogicalPosition += Length;
            // Blocks further horizontal sections for a gap; a start of 40, length 6 and
            // MinHorizontalSectionDistance 10 give 56.
            if (Requirements.IsHorizontal) {
                parameters.NextHorizontalSectionPosition = LogicalStartPosition + Length + CurrentCurve.Biome.MinHorizontalSectionDistance;
            }
            // Reserves room ahead and sets NoMoreHorizontalLanes, which IsCompatible then uses to
            // reject other sections that need curve distance.
            if (parameters.DistanceToNextCurve < Requirements.MinDistanceToCurve) {
                if (Requirements.MinDistanceToCurve > 0) {
                    parameters.DistanceToNextCurve = Length + Requirements.MinDistanceToCurve;
                    parameters.NoMoreHorizontalLanes = true;
                }
            }
        }

        public List<int> GetSidewalkXCoords() {
            // The two edge columns; width 8 gives -4 and 3.
            return new List<int>() {-(StreetWidth / 2), (StreetWidth / 2)-1};
        }

        /// <summary>
        /// Row-major tiles, Length × width of them. Non-sidewalk tiles in columns -1..1 get a
        /// centre strip on rows whose logical Y is even, giving a dashed line that stays in phase
        /// across sections; with LogicalStartPosition 7, local row 1 is logical 8 and gets a strip.
        /// </summary>
        public virtual List<StreetTileInformation> GetStreetTiles() {
            if (_streetTilesCached == null) {
                var width = StreetWidth;
                _streetTilesCached = new List<StreetTileInformation>(Length * width);
                for (var y = 0; y < Length; y++) {
                    for (var localX = -width / 2; localX < width / 2; localX++) {
                        var tileInformation = new StreetTileInformation(IsLocalXPositionSidewalk(localX), new Point(localX, y));
                        if (!IsLocalXPositionSidewalk(localX)) {
                            var centerStripCriteria = localX < 2 && localX > -2;
                            tileInformation.HasCenterStrip = (y + LogicalStartPosition) % 2 == 0 && centerStripCriteria;
                        }

                        _streetTilesCached.Add(tileInformation);
                    }
                }
            }

            return _streetTilesCached;

        }

        /// <summary>
        /// Also passes the logical row, LogicalStartPosition + Y, so the layout knows how far along
        /// the level the element sits.
        /// </summary>
        public void AddGameplayElement(Point point, MapElement element, bool addStartDistanceFunction = true, bool addStopDistanceFunction = true) {
            var worldPos = GetWorldPosition(point);

            //We need to get the height, world position does not give this information
            _gameplayLayout.AddElement(element, worldPos, LogicalStartPosition + point.Y, addStartDistanceFunction,
                addStopDistanceFunction);
        }

        //converts relative direction (left/right depending on which way the curve goes) to absolute direction (classic absolute cardinal direction)
        public float ConvertRelativeToAbsoluteDirection(float direction) {
            // Only Left shifts the angle; for example 180 becomes 90, and every other direction is
            // returned unchanged.
            if (SectionDirection == SectionDirection.Left) {
                direction -= 90;
            }
            return direction;
        }

        /// <summary>
        /// Does nothing when no element exists at that cell.
        /// </summary>
        public void AddCollisionObject(Point point, ICollisionObject collisionObject) {
            var worldPos = GetWorldPosition(point);
            var element = _gameplayLayout.GetElementAt(worldPos);

            if (element != null) {
                element.CollisionObjectEnter(collisionObject);
            }
        }

        /// <summary>
        /// Inverse of GetWorldPosition: start (10,0) and world (13,-2) give delta (-3,2), then
        /// (3,2), returned swapped as local (2,3).
        /// </summary>
        public Point GetSectionPosition(Point worldPosition) {
            if (SectionDirection == SectionDirection.Left) {
                return worldPosition - StartPosition;
            }

            var delta = StartPosition - worldPosition;
            delta.X *= -1;
            return new Point(delta.Y, delta.X);

        }

        public virtual Point GetWorldPosition(int x, int y) {
            return GetWorldPosition(new Point(x, y));
        }

        /// <summary>
        /// For Left, local coordinates are a plain offset. Otherwise local Y runs along world X and
        /// negated local X along world Y; start (10,0) with local (2,3) gives world (13,-2).
        /// </summary>
        public virtual Point GetWorldPosition(Point position) {
            if (SectionDirection == SectionDirection.Left) {
                return StartPosition + position;
            }

            position.X *= -1;
            return StartPosition + new Point(position.Y, position.X);
        }

        public bool IsWalkable(Point point) {
            var worldPoint = GetWorldPosition(point);
            return _gameplayLayout.IsWalkable(worldPoint);
        }

        /// <summary>
        /// An empty cell counts as free; an occupied one is free only if its top element is
        /// walkable and no collision object sits on it.
        /// </summary>
        public bool IsFree(Point point) {
            var worldPoint = GetWorldPosition(point);

            var element = _gameplayLayout.GetElementAt(worldPoint);

            if (element == null) {
                return true;
            }

            return element.TopMost.IsWalkable && element.CollisionObjectsOnMe.Count == 0;
        }

        /// <summary>
        /// The gameplay layout is filled before modules run so they can query and extend it, and
        /// graphics are registered last.
        /// </summary>
        public virtual void Fill(GameplayLayout gameplayLayout, GenericGraphicsLayout genericGraphicsLayout) {
            _genericGraphicsLayout = genericGraphicsLayout;
            _gameplayLayout = gameplayLayout;

            FillGameplayLayout();
            GenerateModules(this);
            FillGraphicsLayout();
        }


        /// <summary>
        /// Streets of width 2 or less have no sidewalk; otherwise the first and last columns are
        /// sidewalk, e.g. -4 and 3 for width 8.
        /// </summary>
        public virtual bool IsLocalXPositionSidewalk(int localX) {
            return _streetWidth > 2 && (localX <= -(_streetWidth / 2) || localX >= (_streetWidth / 2 - 1));
        }

        public List<int> GetSidewalkXPositions() {
            var list = new List<int>();
            for (var localX = -StreetWidth / 2; localX < StreetWidth / 2; localX++) {
                if (IsLocalXPositionSidewalk(localX)) {
                    list.Add(localX);
                }
            }
            return list;
        }

        public List<int> GetStreetXPositions() {
            var list = new List<int>();
            for (var localX = -StreetWidth / 2; localX < StreetWidth / 2; localX++) {
                if (!IsLocalXPositionSidewalk(localX)) {
                    list.Add(localX);
                }
            }
            return list;
        }

        /// <summary>
        /// Every column from -StreetWidth/2 to StreetWidth/2-1, the same span GetStreetTiles walks.
        /// </summary>
        public List<int> GetAllXPositions() {
            var list = new List<int>();
            for (var localX = -StreetWidth / 2; localX < StreetWidth / 2; localX++) {
                list.Add(localX);
            }
            return list;
        }

        public void MarkHorizontalStreetPosition(int yPosition) {
            _horizontalStreetPositions.Add(yPosition);
        }

        /// <summary>
        /// Checks run in order and the first failed requirement rejects the section; only sections
        /// passing all of them reach the weighted pick in SectionAtlas.
        /// </summary>
        public virtual bool IsCompatible(ContinuousParameters parameters) {
            //Curve Section must spawn horizontally (no curve can swap between horizontal and vertical sections)
            if (Requirements.MinDistanceToCurve > 0 && parameters.NoMoreHorizontalLanes) {
                return false;
            }
            
            //We could maybe have a problem with the player spawning in the air with unfinished graphics
            if (Requirements.MinDistanceToCurve > 0) {
                // Requires room for the longest possible length plus the minimum gap before the
                // next curve.
                if (parameters.DistanceToNextCurve < (Requirements.MinDistanceToCurve + LengthRange.max)) {
                    return false;
                }
            }

            if (Requirements.MinDistanceToCurve > 0) {
                if (parameters.DistanceToLastCurve < Requirements.MinDistanceToCurve) {
                    return false;
                }
            }

            if (Requirements.MinDistanceToRiver > 0) {
                if (parameters.DistanceToRiver < Requirements.MinDistanceToRiver) {
                    return false;
                    
                }
            } 

            if (Requirements.MinDistanceToVerticalSection > 0) {
                if (parameters.DistanceToVerticalSection < Requirements.MinDistanceToVerticalSection) {
                    return false;
                }
            }

            if (Requirements.AfterCurveSection && !parameters.LastSectionWasCurve) {
                return false;
            }

            // Horizontal sections wait until LogicalPosition reaches the position set by the last
            // horizontal section.
            if (Requirements.IsHorizontal && parameters.NextHorizontalSectionPosition > parameters.LogicalPosition) {
                return false;
            }

            if (Requirements.MinStreetWidth > parameters.StreetWidth) {
                return false;
            }

            if (Requirements.PlayerPathNotSidewalk) {
                // Rejects when the incoming player path column is an edge column of the current
                // width.
                if (parameters.LastPlayerPathPosition == -parameters.StreetWidth/2 || parameters.LastPlayerPathPosition == (parameters.StreetWidth / 2) - 1) {
                    return false;
                }
            }

            // The longest variant must fit into the remaining level length.
            if (LengthRange.max > parameters.LevelLengthLeft) {
                return false;
            }

            return true;
        }

        public override string ToString() {
            // Instantiated copies carry a "(Clone)" suffix, which is removed so logs show the
            // asset name.
            return name.Replace("(Clone)", string.Empty);
        }

        public virtual List<IGameplayModule> GetUsedModules() {
            // Null means no modules; GenerateModules then returns at once.
            return null;
        }

        /// <summary>
        /// The list is created on first use, so sections that mark nothing keep it null.
        /// </summary>
        public void MarkNonStreetPoint(Point position) {
            if (_nonStreetTileGraphics == null) {
                _nonStreetTileGraphics = new List<Point>();
            }
            _nonStreetTileGraphics.Add(position);
            //The registering for graphics happens in FillGraphicsLayout
        }

        public void AddGraphicsElement(Point point, Mesh mesh, Direction rotation = Direction.D0, bool castShadow = true, Vector3 placementOffset = new Vector3()) {
            var p = this.GetWorldPosition(point);
            // Left sections add -90 to the Direction's integer value; other directions use the
            // value as is.
            int r = (SectionDirection == SectionDirection.Left ? -90 : 0) + (int)rotation;
            _genericGraphicsLayout.AddMesh(p, CurrentCurve, mesh, Point.One, Vector3.one, placementOffset, r, castShadow);
        }

        public void AddGraphicsElement(Point point, Transform transform, Direction rotation = Direction.D0, bool castShadow = true) {
            var p = this.GetWorldPosition(point);
            int r = (SectionDirection == SectionDirection.Left ? -90 : 0) + (int)rotation;
            _genericGraphicsLayout.AddPrefab(p, CurrentCurve, transform, Point.One, Vector3.one, Vector3.zero, r, castShadow);
        }

        /// <summary>
        /// Each module is initialised with every street tile position and the width, then all are
        /// sorted by ascending Priority and generated in that order, so lower priorities see the
        /// layout first.
        /// </summary>
        protected virtual void GenerateModules(ISectionPlacement sectionPlacement) {
            var modules = GetUsedModules();

            if (modules == null || modules.Count == 0) {
                return;
            }

            for (var i = 0; i < modules.Count; i++) {
                modules[i].Init(GetStreetTiles().Select(s=>s.Position).ToList(), StreetWidth);
            }

            modules.Sort((a, b) => a.Priority.CompareTo(b.Priority));

            for (var i = 0; i < modules.Count; i++) {
                var usedModule = modules[i];
                usedModule.Generate(sectionPlacement);
            }
        }

        protected virtual void CreateSpecialVisuals() { }

        /// <summary>
        /// Every tile, sidewalks included, gets a walkable element; subclasses can override to
        /// place other elements.
        /// </summary>
        protected virtual void FillGameplayLayout() {
            var streetTiles = GetStreetTiles();

            foreach (var tile in streetTiles) {
                AddGameplayElement(tile.Position, new MapElementWalkable());
            }
        }

        protected List<IGameplayModule> GameplayModulesToList(params IGameplayModule[] modules) {
            var list = new List<IGameplayModule>();
            list.AddRange(modules);
            return list;
        }

        [Inspect]
        private void SetProbabilityCurveValues() {
        }

        /// <summary>
        /// Registers the section's logical span with its curve, then each marked point as blocked
        /// relative to LogicalStartPosition, and finally lets subclasses add visuals.
        /// </summary>
        void FillGraphicsLayout() {
            StreetGraphicsManager.Instance.RegisterSection(LogicalStartPosition, Length, CurrentCurve);

            if (_nonStreetTileGraphics != null) {
                foreach (var point in _nonStreetTileGraphics) {
                    StreetGraphicsManager.Instance.RegisterBlockedTile(LogicalStartPosition, point);
                }
            }
            CreateSpecialVisuals();
        }

        /// <summary>
        /// Position is local to the section; HasCenterStrip is only set by GetStreetTiles, for
        /// street columns.
        /// </summary>
        public struct StreetTileInformation {
            public readonly bool IsSidewalk;

            public readonly Point Position;
            public bool HasCenterStrip;

            public StreetTileInformation(bool isSidewalk, Point position) {
                IsSidewalk = isSidewalk;
                Position = position;
                HasCenterStrip = false;
            }
        }
    }
}
