/*
 * Defines a fixed-width river section that draws a river and reports no street tiles of its own.
 * It turns the base class's street tiles into water in the gameplay layout. It then adds each
 * point of the free player path as walkable and places a tortoise graphic there, forming the
 * crossing.
 */
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual.GraphicsSections;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
	public class RiverSection : WaterSectionBase
	{
        [SerializeField]
        private Transform _tortoisePrefab;

		#region Implements VisualSection

		protected override void CreateSpecialVisuals()
		{
			SpecialVisuals.SpawnRiver(Point.Zero, this, Length);
		}

		public override List<StreetTileInformation> GetStreetTiles()
		{
			return new List<StreetTileInformation>(0);
		}

		public override int CustomStreetWidth
		{
			get
			{
				return 8;
			}
		}
		#endregion

		#region Implements Section

		protected override void FillGameplayLayout()
		{
			// Calls base.GetStreetTiles explicitly because this class's own override returns an
			// empty list; the base tiles supply the water area.
			foreach (var tile in base.GetStreetTiles())
			{
				var water = new MapElementWater();

				AddGameplayElement(
					tile.Position,
					water,
					true,
					true);
				AddCollisionObject(tile.Position, water);
			}

            // Runs after the water loop, so each path point receives its walkable element after
            // its water element.
            foreach (var point in GetFreePlayerPath())
            {
                AddGameplayElement(point, new MapElementWalkable(), true, true);
                AddGraphicsElement(point, _tortoisePrefab, Direction.D0);
            }
        }
		#endregion
	}
}
