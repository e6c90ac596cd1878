// Stand-in for the A* sample's grid point (MapPoint): the cell that MySolver.Search takes, also the row type of the game's WorldMapConfig.
using System;

[Serializable]
public class MapPoint
{
    public int x;
    public int y;

    public MapPoint()
    {
    }

    public MapPoint(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
