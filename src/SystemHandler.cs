/*
 * Holds a product name and a flag saying it must be set by hand; it also runs in edit mode and has
 * no behaviour of its own.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	[ExecuteInEditMode]
	public class SystemHandler : MonoBehaviour {

		public bool manualProductNameNeeded = false;
		public string manualProductName = "GameName";
	}
}
