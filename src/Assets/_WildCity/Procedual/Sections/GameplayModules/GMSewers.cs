/*
 * Gameplay module that turns random street tiles into open sewers. It first clears the free player
 * path from the layout, then draws a difficulty-scaled number of tiles. On each tile the section
 * reports free, it adds a drowning kill object and the sewer graphic.
 */
using System;
using System.Collections.Generic;
using THUtils;
using UnityEngine;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections.Gameplay
{
    /// <summary>
    /// Open sewers off the free player path: falling in drowns the player.
    /// </summary>
    [Serializable]
    public class GMSewers : GameplayModule<Parameters>
    {
        [SerializeField] private Transform _sewerPrefab;

        public override int Priority { get { return 2; } }

        public override void Generate(ISectionPlacement sectionPlacement)
        {
            _streetLayout.ClearFreePath(sectionPlacement.GetFreePlayerPath());
            List<Point> points = _streetLayout.AllTiles.GetRandomAmount(DGetRandom(_easy.Amount, _hard.Amount));

            for (int i = 0; i < points.Count; i++)
            {
                Point point = points[i];
                // A drawn tile that is already taken is skipped, not replaced, so fewer sewers
                // than the drawn amount can appear.
                if (sectionPlacement.IsFree(point))
                {
                    PlayerKillCollisionObject sewer = new PlayerKillCollisionObject(KillReason.Sewer);
                    sewer.DeathAnim = DeathAnims.Drowning;
                    sectionPlacement.AddCollisionObject(point, sewer);
                    sectionPlacement.AddGraphicsElement(point, _sewerPrefab, Direction.D0, false);
                }
            }
        }
    }
}
