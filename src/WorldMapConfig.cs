/*
 * Turns a list of map points into two grids and a path solver. PointArray marks each point in a
 * Width × Height grid. FixedPointArray is 5 times larger on each axis and marks a full 5 × 5 block
 * for each point. Every marked fine cell becomes a wall node for MySolver, and SearchPath returns
 * the route as Vector3 cells with z 0. AfterLoad must run before SearchPath, which uses the solver
 * built here.
 */
using System;
using System.Collections.Generic;
using Voyage;
using UnityEngine;

[Serializable]
[CustomConfigBuilder("MapConfigBuilder")]
public class WorldMapConfig : ConfigWithItemList<MapPoint>
{
	public int Width;

	public int Height;

	public int[,] PointArray = new int[0, 0];

	public int[,] FixedPointArray = new int[0, 0];

	private MySolver<MyPathNode, object> m_PathSeacher;

	public override void AfterLoad()
	{
		// Both arrays are reallocated, so marks from an earlier load are dropped.
		this.PointArray = new int[this.Width, this.Height];
		this.FixedPointArray = new int[this.Width * 5, this.Height * 5];
		foreach (MapPoint item in this.ItemList) {
			// Point coordinates must lie inside Width and Height, or indexing throws
			// IndexOutOfRangeException.
			this.PointArray[item.x, item.y] = 1;
			// Center of the point's block: point (1, 3) gives (7, 17).
			MapPoint mapPoint = new MapPoint(item.x * 5 + 2, item.y * 5 + 2);
			this.FixedPointArray[mapPoint.x, mapPoint.y] = 1;
			// With the center, these 25 marks cover offsets -2 to +2 on both axes, so point (1, 3)
			// fills x 5..9 and y 15..19, exactly its own block.
			this.FixedPointArray[mapPoint.x, mapPoint.y - 1] = 1;
			this.FixedPointArray[mapPoint.x, mapPoint.y - 2] = 1;
			this.FixedPointArray[mapPoint.x, mapPoint.y + 1] = 1;
			this.FixedPointArray[mapPoint.x, mapPoint.y + 2] = 1;
			this.FixedPointArray[mapPoint.x - 1, mapPoint.y] = 1;
			this.FixedPointArray[mapPoint.x - 1, mapPoint.y + 1] = 1;
			this.FixedPointArray[mapPoint.x - 1, mapPoint.y + 2] = 1;
			this.FixedPointArray[mapPoint.x - 1, mapPoint.y - 1] = 1;
			this.FixedPointArray[mapPoint.x - 1, mapPoint.y - 2] = 1;
			this.FixedPointArray[mapPoint.x - 2, mapPoint.y] = 1;
			this.FixedPointArray[mapPoint.x - 2, mapPoint.y + 1] = 1;
			this.FixedPointArray[mapPoint.x - 2, mapPoint.y + 2] = 1;
			this.FixedPointArray[mapPoint.x - 2, mapPoint.y - 1] = 1;
			this.FixedPointArray[mapPoint.x - 2, mapPoint.y - 2] = 1;
			this.FixedPointArray[mapPoint.x + 1, mapPoint.y] = 1;
			this.FixedPointArray[mapPoint.x + 1, mapPoint.y + 1] = 1;
			this.FixedPointArray[mapPoint.x + 1, mapPoint.y + 2] = 1;
			this.FixedPointArray[mapPoint.x + 1, mapPoint.y - 1] = 1;
			this.FixedPointArray[mapPoint.x + 1, mapPoint.y - 2] = 1;
			this.FixedPointArray[mapPoint.x + 2, mapPoint.y] = 1;
			this.FixedPointArray[mapPoint.x + 2, mapPoint.y + 1] = 1;
			this.FixedPointArray[mapPoint.x + 2, mapPoint.y + 2] = 1;
			this.FixedPointArray[mapPoint.x + 2, mapPoint.y - 1] = 1;
			this.FixedPointArray[mapPoint.x + 2, mapPoint.y - 2] = 1;
		}
		// One node per fine cell, holding its grid coordinates; the cells marked above become
		// walls.
		MyPathNode[,] nodes = new MyPathNode[this.Width * 5, this.Height * 5];
		for (int i = 0; i < nodes.GetLength(0); i++) {
			for (int j = 0; j < nodes.GetLength(1); j++) {
				nodes[i, j] = new MyPathNode
				{
					IsWall = (this.FixedPointArray[i, j] == 1),
					X = i,
					Y = j
				};
			}
		}
		// Built once here and reused by every SearchPath call.
		this.m_PathSeacher = new MySolver<MyPathNode, object>(nodes);
		Debug.Log("world map config load success......" + this.FixedPointArray.Length);
	}

	public Vector3[] SearchPath(MapPoint start, MapPoint end)
	{
		List<Vector3> path = new List<Vector3>();
		// An unreachable or walled target gives no path, and so no points.
		LinkedList<MyPathNode> pathNodes = this.m_PathSeacher.Search(start, end, null);
		if (pathNodes != null) {
			LinkedList<MyPathNode>.Enumerator enumerator = pathNodes.GetEnumerator();
			while (enumerator.MoveNext()) {
				MyPathNode current = enumerator.Current;
				// Node X and Y are fine-grid indices, not scaled back to map points.
				path.Add(new Vector3(current.X, current.Y, 0f));
			}
		}
		return path.ToArray();
	}
}
