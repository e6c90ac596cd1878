// Stand-in for the A* sample's solver (MySolver): an A* search over a grid of nodes, moving to the 8 neighbours of a cell, never through a wall nor across the corner of one.
using System;
using System.Collections.Generic;

public class MySolver<TPathNode, TUserContext> where TPathNode : MyPathNode
{
    private readonly TPathNode[,] m_Grid;

    public MySolver(TPathNode[,] grid)
    {
        m_Grid = grid;
    }

    /// <summary>
    /// The nodes from start to end, both included, or null when no path joins them.
    /// </summary>
    public LinkedList<TPathNode> Search(MapPoint start, MapPoint end, TUserContext userContext)
    {
        int width = m_Grid.GetLength(0);
        int height = m_Grid.GetLength(1);
        if (!Open(start.x, start.y) || !Open(end.x, end.y))
        {
            return null;
        }
        double[,] cost = new double[width, height];
        int[,] cameFrom = new int[width, height];
        bool[,] closed = new bool[width, height];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                cost[i, j] = double.MaxValue;
            }
        }
        PriorityQueue<int, double> open = new PriorityQueue<int, double>();
        cost[start.x, start.y] = 0;
        open.Enqueue(start.x * height + start.y, Estimate(start.x, start.y, end));
        int cell;
        while (open.TryDequeue(out cell, out _))
        {
            int x = cell / height, y = cell % height;
            if (closed[x, y])
            {
                continue;
            }
            closed[x, y] = true;
            if (x == end.x && y == end.y)
            {
                LinkedList<TPathNode> path = new LinkedList<TPathNode>();
                for (int c = cell; ; c = cameFrom[c / height, c % height])
                {
                    path.AddFirst(m_Grid[c / height, c % height]);
                    if (c == start.x * height + start.y)
                    {
                        return path;
                    }
                }
            }
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dy = -1; dy <= 1; dy++)
                {
                    int nx = x + dx, ny = y + dy;
                    if ((dx == 0 && dy == 0) || !Open(nx, ny) || !Open(x, ny) || !Open(nx, y))
                    {
                        continue;
                    }
                    double next = cost[x, y] + (dx != 0 && dy != 0 ? Math.Sqrt(2) : 1);
                    if (next < cost[nx, ny])
                    {
                        cost[nx, ny] = next;
                        cameFrom[nx, ny] = cell;
                        open.Enqueue(nx * height + ny, next + Estimate(nx, ny, end));
                    }
                }
            }
        }
        return null;
    }

    private bool Open(int x, int y)
    {
        return x >= 0 && y >= 0 && x < m_Grid.GetLength(0) && y < m_Grid.GetLength(1) && !m_Grid[x, y].IsWall;
    }

    /// <summary>
    /// The octile distance: never more than the cost left.
    /// </summary>
    private static double Estimate(int x, int y, MapPoint end)
    {
        int dx = Math.Abs(x - end.x), dy = Math.Abs(y - end.y);
        return Math.Max(dx, dy) + (Math.Sqrt(2) - 1) * Math.Min(dx, dy);
    }
}
