/*
 * A path through its points in the order they were added, made of straight segments between
 * consecutive points. Distances are measured along the path from the first point, and the actual
 * point is the one at the distance reached by Update or UpdateUntilEnd since the last Restart.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
	public class BasicSpline
	{
		List<Vector3> pointList = new List<Vector3>();
		/// <summary>
		/// Distance along the path at each point: the first is 0 and the last is TotalLength.
		/// </summary>
		List<float> distanceList = new List<float>();
		bool finished = false;
		float actualDistance = 0.0f;

		public BasicSpline()
		{
		}

		/// <summary>
		/// Appends a point; last marks it as the final one, and points added after it are ignored.
		/// </summary>
		public void AddPoint(Vector3 point, bool last)
		{
			if (finished)
			{
				Debug.LogWarning("BasicSpline: point added after the final one is ignored");
				return;
			}

			if (pointList.Count == 0)
				distanceList.Add(0.0f);
			else
				distanceList.Add(distanceList[distanceList.Count - 1] + Vector3.Distance(pointList[pointList.Count - 1], point));

			pointList.Add(point);
			finished = last;
		}

		public float TotalLength
		{
			get
			{
				if (distanceList.Count == 0)
					return 0.0f;
				return distanceList[distanceList.Count - 1];
			}
		}

		/// <summary>
		/// Point at the given distance along the path, clamped to its ends: e.g. on the path
		/// (0,0,0), (10,0,0), (10,10,0), a distance of 15 gives (10,5,0). Zero with no points.
		/// </summary>
		public Vector3 GetPoint(float distance)
		{
			if (pointList.Count == 0)
				return Vector3.zero;

			if (distance <= 0.0f)
				return pointList[0];
			if (distance >= TotalLength)
				return pointList[pointList.Count - 1];

			for (int i = 1; i < pointList.Count; i++)
			{
				if (distance <= distanceList[i])
				{
					float segmentLength = distanceList[i] - distanceList[i - 1];
					if (segmentLength <= 0.0f)
						return pointList[i];

					float t = (distance - distanceList[i - 1]) / segmentLength;
					return Vector3.Lerp(pointList[i - 1], pointList[i], t);
				}
			}

			return pointList[pointList.Count - 1];
		}

		public void Restart()
		{
			actualDistance = 0.0f;
		}

		/// <summary>
		/// Advances by step and starts over past the end, keeping what is left: on a path of length
		/// 10, a distance of 8 advanced by 5 becomes 3.
		/// </summary>
		public void Update(float step)
		{
			float total = TotalLength;
			actualDistance += step;

			if (total <= 0.0f)
			{
				actualDistance = 0.0f;
				return;
			}

			actualDistance = actualDistance % total;
			if (actualDistance < 0.0f)
				actualDistance += total;
		}

		/// <summary>
		/// Advances by step and stops at the end, where it stays until Restart.
		/// </summary>
		public void UpdateUntilEnd(float step)
		{
			actualDistance = Mathf.Clamp(actualDistance + step, 0.0f, TotalLength);
		}

		public Vector3 GetActualPoint()
		{
			return GetPoint(actualDistance);
		}
	}
}
