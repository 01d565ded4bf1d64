/*
 * Draws an on-screen frame-rate counter and, when showSpecialDebug is set, six strings that other
 * code can write into the static DEBUG_ fields. Update averages the frame count over windows of
 * m_refreshTime seconds, OnGUI draws the latest value, and Start creates the style OnGUI needs.
 */
using MelsaVex.VRSystem;
using UnityEngine;


namespace MelsaVex.VRSystem
{
	public class DebugHandler : MonoBehaviour
	{
		public static string DEBUG_1 = string.Empty;
		public static string DEBUG_2 = string.Empty;
		public static string DEBUG_3 = string.Empty;
		public static string DEBUG_4 = string.Empty;
		public static string DEBUG_5 = string.Empty;
		public static string DEBUG_6 = string.Empty;
		
		void Start()
		{  
			style = new GUIStyle();
			style.normal.textColor = Color.black;
		}

		private int m_frameCounter = 0; 
		private float m_timeCounter = 0; 
		private float m_lastFramerate = 0;
		public float m_refreshTime = 0.5f; 

		public bool showSpecialDebug = false;

		private GUIStyle style;
		
		void OnGUI()
		{
			float DEBUG_POINT_X = 512f;
			// The font is 8% of screen height: 1080 px gives 8640 / 100 = 86.
			style.fontSize = (4*Screen.height*2)/100;
			
			if (GeneralConfig.VR_ENABLED)
			{
				float font_multiplier = 1.5f;
				DEBUG_POINT_X = 130f; //right in vr
				// In VR 1.5 * 1080 * 1.5 / 100 = 24.3 becomes 24.
				style.fontSize = (int)(font_multiplier*Screen.height*font_multiplier/100f);
			}
			
			float render_point_y = 90f;
			
			GUI.Label(new Rect(DEBUG_POINT_X, render_point_y, 200, 200), ""+(int)m_lastFramerate, style);

			if (showSpecialDebug)
			{
				//DEBUG:
				GUI.Label(new Rect(DEBUG_POINT_X, render_point_y+3f*30, 200, 200), "D1: "+DEBUG_1, style);
				GUI.Label(new Rect(DEBUG_POINT_X, render_point_y+4f*30, 200, 200), "D2: "+DEBUG_2, style);
				GUI.Label(new Rect(DEBUG_POINT_X, render_point_y+5f*30, 200, 200), "D3: "+DEBUG_3, style);
				GUI.Label(new Rect(DEBUG_POINT_X, render_point_y+6f*30, 200, 200), "D4: "+DEBUG_4, style);
				GUI.Label(new Rect(DEBUG_POINT_X, render_point_y+7f*30, 200, 200), "D5: "+DEBUG_5, style);
				GUI.Label(new Rect(DEBUG_POINT_X, render_point_y+8f*30, 200, 200), "D6: "+DEBUG_6, style);
			}
		} 
		
		void Update()
		{ 
			if (m_timeCounter < m_refreshTime)
			{ 
				m_timeCounter += Time.deltaTime; 
				m_frameCounter++; 
			}
			else
			{ 
				// Frames divided by elapsed time: 30 frames in 0.5 s gives 60. The frame that ends
				// the window is not counted.
				m_lastFramerate = m_frameCounter/m_timeCounter; 
				m_frameCounter = 0; 
				m_timeCounter = 0.0f; 
			}
		}
	}
}
