/*
 * Extends the horizontal-enemy module for gazelles by drawing a trail across the full level width
 * on each spawn row and recording those rows. After the base generation, streets wider than 4 also
 * get a sign mesh on the row of the spawn point with the smallest Y, on the street side matching
 * that point's X sign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;
using ProceduralToolkit;
using THUtils;
using UnityEngine;

namespace _WildCity.Procedual.Sections.Gameplay
{
    [Serializable]
    public class GMGazellesHorizontal : GMHorizontalEnemies
    {
        [SerializeField] private VaryingLengthMesh _trailMesh;
        [SerializeField] private Mesh _signMesh;

        private int _leftX;
        private int _rightX;

        private List<int> _trailYs = new List<int>();

        /// <summary>
        /// Border columns come from the passed width, for example width 8 gives -4 and 3.
        /// </summary>
        public override void Init(List<Point> streetTiles, int streetwidth = 0)
        {
            base.Init(streetTiles, streetwidth);

            _leftX = -streetwidth / 2;
            _rightX = streetwidth / 2 - 1;
        }

        protected override void AddSpawn(Point point, SpawnFrom spawnFrom, ISectionPlacement sectionPlacement, ISpawner spawner)
        {
            // Every spawn row is appended; the list is never cleared here, so rows accumulate
            // across calls.
            _trailYs.Add(point.Y);

            List<Point> line = Section.GetLine(point);

            //trail
            if (_trailMesh != null)
            {
                // The trail starts at the first tile of the line and spans the total level width
                // (max minus min), pointing D180.
                sectionPlacement.AddGraphicsElement(line.First(),
                    _trailMesh.GetMesh(LevelGenerator.TotalLevelWidth.max - LevelGenerator.TotalLevelWidth.min),
                    Direction.D180);
            }
        }

        public override void Generate(ISectionPlacement sectionPlacement)
        {
            base.Generate(sectionPlacement);

            if (sectionPlacement.CurrentCurve.Width > 4)
            {
                PlaceSign(sectionPlacement);
            }
        }

        private void PlaceSign(ISectionPlacement sectionPlacement)
        {
            // Without spawn points there is no row to mark, so no sign is placed.
            if (_spawnPoints.Count == 0) return;
            Point minYpoint = _spawnPoints[0];
            // Strict less-than keeps the earliest point among those sharing the smallest Y.
            for (int i = 0; i < _spawnPoints.Count; i++)
            {
                if (_spawnPoints[i].Y < minYpoint.Y)
                {
                    minYpoint = _spawnPoints[i];
                }
            }

            Point point;
            // A point with positive X puts the sign one tile inside the right edge, otherwise one
            // inside the left; for width 8 that is X 3 or -3.
            if (minYpoint.X > 0)
            {
                point = new Point(_streetLayout.StreetWidth / 2 - 1, minYpoint.Y);
            }
            else
            {
                point = new Point(-_streetLayout.StreetWidth / 2 + 1, minYpoint.Y);
            }

            sectionPlacement.AddGraphicsElement(point, _signMesh, Direction.D0);
        }
    }
}
