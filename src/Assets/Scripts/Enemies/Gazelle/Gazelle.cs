/*
 * Moving enemy that adds no behaviour of its own to MovingEnemyBase.
 */
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Enemies
{
    public class Gazelle : MovingEnemyBase
    {
    }
}
