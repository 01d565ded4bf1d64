/*
 * Moves this object along a spline through the waypoint positions while keeping it turned toward
 * mainTarget; Start builds the spline once, and Update advances and applies it each frame.
 */
using UnityEngine;
using System.Collections.Generic;


namespace MelsaVex.VRSystem
{
	public class AnimatedCamera : MonoBehaviour 
	{
		public Transform mainTarget;
		public List<Transform> waypointList = new List<Transform>();
		public float speed = 1.0f;
		private BasicSpline positionSpline;

		void Start()
		{
			positionSpline = new BasicSpline();

			for(int i = 0; i < waypointList.Count; i++)
			{
				waypointList[i].transform.gameObject.SetActive(false);

				// The second argument is true only for the final waypoint.
				positionSpline.AddPoint(waypointList[i].transform.position, (i == (waypointList.Count - 1)));
			}

			positionSpline.Restart();
		}

		void Update()
		{
			Time.timeScale = 1.0f;

			positionSpline.UpdateUntilEnd(speed * Time.deltaTime);

			transform.position = positionSpline.GetActualPoint();

			transform.LookAt(mainTarget);
		}
	}
}
