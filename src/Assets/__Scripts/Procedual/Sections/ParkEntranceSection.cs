/*
 * Builds a fixed two-row section. The base class's street tiles are turned into water with
 * collision, a walkable lane is laid through local columns -1 and 0, and the entrance graphics and
 * river are spawned. The fill loop calls base.GetStreetTiles because this class's own override
 * returns an empty list.
 */
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual.GraphicsSections;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
	public class ParkEntranceSection : Section
	{
        [SerializeField]
        private GraphicsSections.GraphicsSectionBehaviour _graphicsSection;

	    #region Implements Section
		
		public override int Length
		{
			get
			{
				return 2;
			}
		}

		protected override void FillGameplayLayout()
		{
			foreach (var tile in base.GetStreetTiles())
			{
				var water = new MapElementWater();

				// Water at column -2 gets a direction block toward column -1, and water at column
				// 1 gets one toward column 0; these are the two tiles beside the walkable lane.
				CheckAddDirectionalBlocker(water, tile.Position);

				AddGameplayElement(
					tile.Position,
					water,
					true,
					true);
				AddCollisionObject(tile.Position, water);
			}

			// For Length 2 this adds four walkable tiles: (-1,0), (0,0), (-1,1) and (0,1).
			for (int y = 0; y < Length; ++y)
			{
				for (int x = -1; x < 1; ++x)
				{
					AddGameplayElement(new Point(x, y), new MapElementWalkable(), true, true);
				}
			}

			base.FillGameplayLayout();
		}

	    void CheckAddDirectionalBlocker(MapElementWater element, Point position)
	    {
	        if (position.X == -2)
	        {
	            var worldPoint = GetWorldPosition(new Point(-1, position.Y));
	            element.AddModifier(MapElementModifier.BlockDirection, worldPoint);
	        }
	        if (position.X == 1)
	        {
	            var worldPoint = GetWorldPosition(new Point(0, position.Y));
	            element.AddModifier(MapElementModifier.BlockDirection, worldPoint);
	        }
	    }

		/// <summary>
		/// Gives an empty list with capacity 0, so the water placement has to read the base class's
		/// tiles instead.
		/// </summary>
		public override List<StreetTileInformation> GetStreetTiles()
		{
			return new List<StreetTileInformation>(0);
		}

		protected override void CreateSpecialVisuals()
		{
            EnviormentGraphicsPlacer.PlaceGraphics(_graphicsSection, LogicalStartPosition, CurrentCurve, true, _genericGraphicsLayout);
		    // The river spawns at Point.Zero and spans all Length rows.
		    SpecialVisuals.SpawnRiver(Point.Zero, this, Length);
		}

	    public override int CustomStreetWidth
		{
			get
			{
				return 8;
			}
		}

		internal protected override void OnCreateSection()
		{
		}

		#endregion
	}
}
