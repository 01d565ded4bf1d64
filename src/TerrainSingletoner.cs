/*
 * At start, stores this object's Terrain component in a static field for global access.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class TerrainSingletoner : MonoBehaviour {

		public TerrainSingletoner() {
		}

		public static Terrain Singleton = null;

		// Use this for initialization
		void Start () {
			Singleton = GetComponent<Terrain> ();
		}
	}
}
