// Stand-in for UnityEngine.Animator: nothing is animated; it keeps its parameters, a trigger being a bool that stays set until reset.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		private readonly Dictionary<string, int> _integers = new Dictionary<string, int>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetTrigger(string name)
		{
			_bools[name] = true;
		}

		public void ResetTrigger(string name)
		{
			_bools[name] = false;
		}

		public void SetBool(string name, bool value)
		{
			_bools[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			_integers[name] = value;
		}

		public int GetInteger(string name)
		{
			int value;
			return _integers.TryGetValue(name, out value) ? value : 0;
		}
	}
}
