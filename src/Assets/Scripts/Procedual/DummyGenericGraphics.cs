/*
 * Asset type derived from ScriptableSingleton that exposes three serialized mesh references:
 * grass, water and street.
 */
using UnityEngine;
using THUtils;

namespace _WildCity.Procedual
{
	public class DummyGenericGraphics : ScriptableSingleton<DummyGenericGraphics>
	{
		[SerializeField]
		public Mesh GrassMesh;
		[SerializeField]
		public Mesh WaterMesh;
		[SerializeField]
		public Mesh StreetMesh;
	}
}
