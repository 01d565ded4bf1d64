/*
 * Caches several standard image-effect components on this camera at Start. It then switches four
 * of them off every frame: both depth-of-field variants, screen-space ambient occlusion and motion
 * blur. Edge detection and vignette are looked up but left untouched.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class CameraFiltersHandler : MonoBehaviour 
	{
		private UnityStandardAssets.ImageEffects.EdgeDetection filter_edgeDetection;
		private UnityStandardAssets.ImageEffects.DepthOfField filter_dof;
		private UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration filter_vignette;
		private UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion filter_ssao;
		private UnityStandardAssets.ImageEffects.MotionBlur filter_motionBlur;
		private UnityStandardAssets.ImageEffects.DepthOfFieldDeprecated filter_dofDeprecated;

		void Start()
		{
			filter_edgeDetection = GetComponent<UnityStandardAssets.ImageEffects.EdgeDetection>();
			filter_dof = GetComponent<UnityStandardAssets.ImageEffects.DepthOfField>();
			filter_vignette = GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
			filter_ssao = GetComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>();
			filter_motionBlur = GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
			filter_dofDeprecated = GetComponent<UnityStandardAssets.ImageEffects.DepthOfFieldDeprecated>();
		}

		/// <summary>
		/// This runs every frame, so any code that re-enables one of these effects is overridden on
		/// the next frame. The null checks let the camera lack any of them.
		/// </summary>
		void Update()
		{
			if(filter_dof)
				filter_dof.enabled = false;

			if(filter_ssao)
				filter_ssao.enabled = false;

			if(filter_motionBlur)
				filter_motionBlur.enabled = false;

			if(filter_dofDeprecated)
				filter_dofDeprecated.enabled = false;
		}
	}
}
