/*
 * Groups nearly equal points. Each point joins the first cluster whose center, the point that
 * opened it, lies within MathUtils.Precision, or else it opens a new one. The result holds one
 * cluster reference per input point, in enumeration order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Clusterizer
{
	public class PointsCluster
	{
		public Vector3 Center;
		public int CenterIndex;

		public bool Contains(Vector3 point)
		{
			return Vector3.Distance(Center, point) < MathUtils.Precision;
		}
	}

	public static PointsCluster[] ClusterizePoints(ICollection<Vector3> points)
	{
		List<PointsCluster> clusterCenters = new List<PointsCluster>();
		PointsCluster[] result = new PointsCluster[points.Count];
		int index = 0;
		foreach (Vector3 point in points)
		{
			int clusterIndex = -1;
			for (int i = 0; i < clusterCenters.Count; ++i)
			{
				if (clusterCenters[i].Contains(point))
				{
					clusterIndex = i;
					break;
				}
			}

			PointsCluster cluster;
			if (clusterIndex < 0)
			{
				cluster = new PointsCluster();
				cluster.Center = point;
				// CenterIndex is the input position of the opening point.
				cluster.CenterIndex = index;
				clusterCenters.Add(cluster);
			}
			else
			{
				cluster = clusterCenters[clusterIndex];
			}
			result[index] = cluster;

			++index;
		}
		return result;
	}
}
