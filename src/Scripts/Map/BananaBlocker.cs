/*
 * Park-biome blocker that kills the player and destroys any enemy that touches it, then removes
 * itself from the map. It reuses the blocker machinery but reports itself as a static enemy and
 * lets objects walk onto its tile. It registers only a deactivation distance function.
 */
using System;
using _WildCity.Enemies;
using _WildCity.Procedual.GraphicsSections;
using THUtils;
using UnityEngine;

namespace _WildCity.Map
{
    public class BananaBlocker : MapElementBlocker, ICollisionObject
    {
        private KillReason _killReason;
        public DeathAnims DeathAnim;

        public BananaBlocker(BlockerPrefab bananaPrefab) : base(BiomeType.Park, false, true, bananaPrefab, false)
        {
            _killReason = KillReason.Banana;
        }

        /// <summary>
        /// Hides the base property. Because the class lists ICollisionObject again, interface calls
        /// on this blocker resolve here and see StaticEnemy rather than Blocker.
        /// </summary>
        public new CollisionObjectType CollisionObjectType
        {
            get
            {
                return CollisionObjectType.StaticEnemy;
            }
        }

        /// <summary>
        /// Returns false, so MapElement.CollisionObjectEnter does not add the entering object to
        /// this tile. Besides the removal inside DestroyBlocker, it also queues a collision leave
        /// and element removal on MapManager 0.1 seconds later.
        /// </summary>
        public override bool CollisionObjectEntered(ICollisionObject other)
        {
            EnemyBase enemyBase = other as EnemyBase;
            if (enemyBase != null)
            {
                enemyBase.SetDestroyed();
            }
            if (other.CollisionObjectType == CollisionObjectType.Player)
            {
                Singleton<Player>.Instance.Die(_killReason, DeathAnim);
            }
            DestroyBlocker();
            Singleton<MapManager>.Instance.DelayExec(0.1f, delegate
            {
                Singleton<MapManager>.Instance.CollisionManualLeave(this, _worldPosition);
                Singleton<MapManager>.Instance.RemoveElement(this, _worldPosition);
            }, false, false);
            return false;
        }

        /// <summary>
        /// Registers only the Deactivate call one position past this element; unlike the base
        /// class, no Activate call is registered.
        /// </summary>
        public override void AddDistanceFunctionCalls(Action<int, Action, Edge> addFunction, bool addStartDistanceFunction, bool addStopDistanceFunction)
        {
            if (addStopDistanceFunction)
            {
                addFunction(_logicalPositionAbsolute + 1, Deactivate, Edge.Bottom);
            }
        }

        public override bool IsWalkable
        {
            get
            {
                return true;
            }
        }

        public GameObject GetBlockerPrefab()
        {
            return _blockerPrefabInstance.gameObject;
        }
    }
}
