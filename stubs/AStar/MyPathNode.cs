// Stand-in for the A* sample's grid node (MyPathNode): a cell of the grid, and whether it is a wall.
public class MyPathNode
{
    public bool IsWall;
    public int X;
    public int Y;
}
