/*
 * Assigns a randomly chosen texture from textureList to this renderer's material on Awake.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
	public class TextureRandomizer : MonoBehaviour 
	{
		public List<Texture> textureList = new List<Texture>();

		void Awake()
		{
			if(GetComponent<Renderer>() && textureList.Count > 0)
			{
				// The integer Range excludes its maximum, so three textures give index 0, 1 or 2.
				int maxPossibleIndex = Random.Range(0, textureList.Count);
				if(maxPossibleIndex >= textureList.Count)
					maxPossibleIndex = 0;

				GetComponent<Renderer>().material.mainTexture = textureList[maxPossibleIndex];
			}
		}
	}
}
