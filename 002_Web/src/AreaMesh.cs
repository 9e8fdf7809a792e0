/*
 * Represents one grid cell as a mesh code plus an order, and hands every conversion between codes,
 * integer grid coordinates and locations to AreaMeshMath. Moving a cell decodes its code to a
 * coordinate, shifts it and re-encodes it at the same order. The cell's far corner and the bounds
 * of its child cells are both found by adding (1, 1) in this way.
 */
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Size = 1)]
public struct AreaMesh
{
    /// <summary>
    /// The code is normalised to the given order. A coarser code is zero-padded so that it names
    /// its lowest child, and a finer code is truncated to its containing cell.
    /// </summary>
    public AreaMesh(long code, int order)
    {
        MeshCode = AreaMeshMath.ChangeMeshOrder(code, order);
        MeshOrder = order;
    }

    /// <summary>
    /// 位置情報を指定オーダーの AreaMesh コードに変換したものを取得する
    /// </summary>
    public AreaMesh(Location loc, int order) : this(AreaMeshMath.Location2MeshCodeNumber(loc, order), order) { }


    public long MeshCode { get; private set; }

    public int MeshOrder { get; private set; }


    /// <summary>
    /// Mutates this value in place; MeshOrder is kept and only the code changes.
    /// </summary>
    public void Add(Point<int> delta)
    {
        var org = AreaMeshMath.MeshCode2Coordinate(this);
        var delResult = new Point<int>(org.x_ + delta.x_, org.y_ + delta.y_);
        MeshCode = AreaMeshMath.Coordinate2MeshCodeNumber(delResult, MeshOrder);
    }

    public IEnumerable<AreaMesh> ChildrenMesh(int childOrder)
    {
        if (childOrder < MeshOrder)
        {
            yield break;
        }

        if (childOrder == MeshOrder)
        {
            yield return this;
            yield break;
        }

        // The cell's own code, decoded at the child order, gives its lowest child. The (1, 1)
        // neighbour's code gives the first child past the far corner, so the ranges below are
        // half-open.
        var start = AreaMeshMath.MeshCode2Coordinate(MeshCode, childOrder);
        var end = AreaMeshMath.MeshCode2Coordinate((this + new Point<int>(1, 1)).MeshCode, childOrder);

        foreach (var i in Enumerable.Range(start.x_, end.x_ - start.x_))
        {
            foreach (var j in Enumerable.Range(start.y_, end.y_ - start.y_))
            {
                var meshCode = AreaMeshMath.Coordinate2MeshCodeNumber(new Point<int>(i, j), childOrder);
                yield return new AreaMesh(meshCode, childOrder);
            }
        }
    }

    public Location[] SquareLocations()
        => new Location[] { ToLocation(), (this + new Point<int>(1, 1)).ToLocation() };

    public Location ToCenterLocation()
    {
        var sqLoc = SquareLocations();
        var dist = sqLoc[0].DistanceToLocation(sqLoc[1]);
        return sqLoc[0].MovedMeterLocation(dist / 2f);
    }

    public Location ToLocation()
        => AreaMeshMath.MeshCode2Location(this);

    public Point<int> ToCoordinate()
        => AreaMeshMath.MeshCode2Coordinate(this);


    /// <summary>
    /// The struct arrives by value, so Add shifts only the copy and the caller's operand is
    /// unchanged.
    /// </summary>
    static public AreaMesh operator+(AreaMesh mesh, Point<int> delta)
    {
        mesh.Add(delta);
        return mesh;
    }

    static public AreaMesh operator-(AreaMesh mesh, Point<int> delta)
        => mesh + new Point<int>(-delta.x_, -delta.y_);

    public override string ToString()
        => string.Format("(Code={0}, Order={1})", MeshCode, MeshOrder);
}
