/*
 * Base for moving enemies that carry a parameter object of type T, which SetParameters stores.
 */
using UnityEngine;

using _WildCity.Map;

namespace _WildCity.Enemies
{
    public abstract class PatrolingEnemy<T> : MovingEnemyBase where T : EnemyParameters
    {
        protected T _parameters;

        public void SetParameters(T parameters)
        {
            _parameters = parameters;
        }
    }

    public class EnemyParameters
    {
    }
}
