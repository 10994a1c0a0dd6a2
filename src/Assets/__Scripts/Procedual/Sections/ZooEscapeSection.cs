/*
 * A fixed three-row end section. It places the biome's level-end graphics when the biome has one,
 * registers lanes over its length plus ten more positions, lays a level-filling tile just past it
 * and spawns the gate prefab at the origin. Two trigger blockers in row 1 call OpenGate whenever a
 * collision object enters. OpenGate opens the gate mesh only if a ZooGateMesh instance exists.
 */
using System;
using _WildCity.Map;
using _WildCity.Procedual.GraphicsSections;
using ProceduralToolkit;
using UnityEngine;

namespace _WildCity.Procedual.Sections
{
	public class ZooEscapeSection : Section
	{
        [SerializeField]
        private Transform _gatePrefab;

		#region Implements Section
		
		public override int Length
		{
			get
			{
				return 3;
			}
		}

		#region Implements VisualSection

		protected override void CreateSpecialVisuals()
		{
		    var levelEndSection = CurrentCurve.Biome.LevelendSection;
		    if (levelEndSection != null)
		    {
		        var graphicsSection = levelEndSection.GraphicsSection;
		        EnviormentGraphicsPlacer.PlaceGraphics(graphicsSection, SectionStartPosition, CurrentCurve, true, _genericGraphicsLayout);
		    }

			// Registers Length + 10 = 13 lanes. The flag is false for i from 0 to 2, inside the
			// section, and true for i from 3 to 12, beyond it.
			for (int i = 0; i < Length + 10; ++i)
			{
				SectionMapGenerator.RegisterHorizontalLane(LogicalStartPosition + i, i >= Length);
			}

			// Begins at LogicalStartPosition + Length, the first row after this section.
			SpecialVisuals.PlaceLevelFillingTile(
				LogicalStartPosition + Length,
				CurrentCurve,
				25,
                CurrentCurve.Biome.DefaultGroundMesh);
			AddGraphicsElement(new Point(0, 0), _gatePrefab, Direction.D0);
        }
		#endregion

		internal protected override void OnCreateSection()
		{
		}
		#endregion

		#region Implements Section

		protected override void FillGameplayLayout()
		{
			base.FillGameplayLayout();

			// Places the triggers at (0,1) and (-1,1).
			for (int x = 0; x < 2; ++x)
			{
				TriggerBlocker triggerBlocker = new TriggerBlocker(OpenGate);
				AddGameplayElement(new Point(-x, 1), triggerBlocker, true, true);
			}
		}

		private void OpenGate()
		{
            if (ZooGateMesh.Instance)
                ZooGateMesh.Instance.OpenGate();
		}
		#endregion

		#region Nested classes

		private class TriggerBlocker : MapElementBlocker
		{
			private readonly Action _onEntered;

			public TriggerBlocker(Action onEntered) : base(GraphicsSections.BiomeType.Zoo, true, false, null, false)
			{
				_onEntered = onEntered;
			}

			public override bool CollisionObjectEntered(ICollisionObject other)
			{
				if (_onEntered != null)
				{
					_onEntered();
				}
				// The callback fires before the base handling, on every entry, whatever object
				// enters.
				return base.CollisionObjectEntered(other);
			}
		}
		#endregion
	}
}
