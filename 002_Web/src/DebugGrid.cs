/*
 * Draws a flat line grid as a mesh on its own MeshFilter and MeshRenderer. The grid fills Region
 * with ColumnNum by RowNum cells in the xy plane and is then rotated onto the chosen face. Start
 * builds the mesh once. After that, every frame it snapshots the settings and rebuilds when any
 * differ from the previous frame, so both inspector edits and property sets show up. The public
 * ReGrid overloads also rebuild at once.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UniRx;
using UniRx.Triggers;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class DebugGrid : MonoBehaviour 
{
    public enum Face
    {
        xy, zx, yz,
    }

    /// <summary>
    /// Snapshot of the settings that affect the mesh, compared frame to frame in Start.
    /// </summary>
    private class Elem
    {
        public Rect  region_;
        public int   rowNum_;
        public int   colNum_;
        public Color gridColor_;
        public Face  gridFace_;
        public bool  reverse_;
    }

    [SerializeField]
    private Face gridFace_;
    [SerializeField]
    private Rect region_ = new Rect(Vector2.one * -1f, Vector2.one * 2f);
    [SerializeField]
    private int rowNum_ = 8;
    [SerializeField]
    private int columnNum_ = 8;
    [SerializeField]
    private Color gridColor_ = Color.green;
    [SerializeField]
    private bool reverse_ = true;

    private Mesh mesh_;
    private CachedComponentFinder<MeshRenderer> cachedMesh_ = new CachedComponentFinder<MeshRenderer>(string.Empty);

    public Rect Region
    {
        get
        {
            return region_;
        }
        set
        {
            region_ = value;
        }
    }

    public int RowNum
    {
        get
        {
            // Reads are clamped to at least 1, so the cell-size division never divides by zero.
            return Mathf.Max(1, rowNum_);
        }
        set
        {
            rowNum_ = value;
        }
    }

    public int ColumnNum
    {
        get
        {
            return Mathf.Max(1, columnNum_);
        }
        set
        {
            columnNum_ = Mathf.Max(1, value);
        }
    }

    public Color GridColor
    {
        get 
        {
            return gridColor_;
        }
        set 
        {
            gridColor_ = value;
        }
    }

    public Face GridFace
    {
        get
        {
            return gridFace_;
        }
    }

    private bool Reverse
    {
        get
        {
            return reverse_;
        }
    }

    private MeshRenderer MeshRender
    {
        get
        {
            return cachedMesh_.GetComponent(this.transform);
        }
    }

    private void Start()
    {
        GetComponent<MeshFilter>().mesh = mesh_ = new Mesh();
        mesh_ = ReGrid(mesh_);

        // Two snapshots are swapped every frame: after the swap, values[1] is refilled with the
        // current settings and values[0] holds the previous frame's. On the first frame the
        // current settings always differ from the blank snapshots, whose row count is 0, so the
        // grid is rebuilt once more then.
        Elem[] values = new[]{new Elem(), new Elem()};

        this.UpdateAsObservable()
            .Select(a => {
                Elem tmp = values[0];
                values[0] = values[1];
                values[1] = tmp;
                tmp.rowNum_ = RowNum;
                tmp.region_ = Region;
                tmp.colNum_ = ColumnNum;
                tmp.gridColor_ = GridColor;
                tmp.gridFace_ = GridFace;
                tmp.reverse_ = Reverse;
                return a;
            }).Where(_ => {
                return values[0].rowNum_ != values[1].rowNum_
                    || values[0].region_ != values[1].region_
                    || values[0].colNum_ != values[1].colNum_
                    || values[0].gridColor_ != values[1].gridColor_
                    || values[0].gridFace_ != values[1].gridFace_
                    || values[0].reverse_ != values[1].reverse_;
            })
            .Subscribe(_ => ReGrid(mesh_));
    }

    public void ReGrid(Rect rect, int columnNum, int rowNum)
    {
        if(rowNum == 0 || columnNum == 0)
        {
            return;
        }
        // Compared before the assignments below, since afterwards the values would always match.
        bool needsRegrid = RowNum != rowNum || ColumnNum != columnNum || Region != rect;
        Region = rect;
        RowNum = rowNum;
        ColumnNum = columnNum;
        if(needsRegrid)
        {
            ReGrid(mesh_);
        }
    }

    public void ReGrid(Vector2 center, Vector2 cellSize, int columnNum, int rowNum)
    {
        // Example: center (0,0), cellSize (0.5,0.5), 4 columns and 2 rows give dim (2,1) and a
        // rect from (-1,-0.5) to (1,0.5).
        var dim = Vector2.Scale(cellSize, new Vector2(columnNum, rowNum));
        Rect rect = new Rect(center - (dim * 0.5f), dim);
        ReGrid(rect, columnNum, rowNum);
    }
    

    private Mesh ReGrid(Mesh mesh)
    {
        // Reverse picks the "Sprites/Default" shader, otherwise "GUI/Text Shader". A new material
        // is assigned on every rebuild.
        MeshRender.material = Reverse ? new Material(Shader.Find("Sprites/Default")) : new Material(Shader.Find("GUI/Text Shader"));

        mesh.Clear();
        if(ColumnNum == 0 || RowNum == 0)
        {
            return mesh;
        }

        Vector2 cellSize = new Vector2(Region.width / ColumnNum, Region.height / RowNum);

        var minPos = Region.min;
        var maxPos = Region.max;
        var cs = cellSize;
        // Each row edge and each column edge is one line with two vertices. An 8 by 8 grid gives
        // (8+8+2)*2 = 36 vertices, which make 18 lines.
        var indexesNum = (RowNum + ColumnNum + 2) * 2;
        var vertices = new Vector3[indexesNum];
        foreach(int rowIndex in Enumerable.Range(0, RowNum + 1))
        {
            float posY = minPos.y + (cs.y * rowIndex);

            vertices[2 * rowIndex]              = new Vector3(minPos.x, posY, 0f);
            vertices[2 * rowIndex + 1]          = new Vector3(maxPos.x, posY, 0f);
        }
        foreach (int columnIndex in Enumerable.Range(0, ColumnNum + 1))
        {
            float posX = minPos.x + (cs.x * columnIndex);
            // Horizontal lines take indices 0 to 2*RowNum+1, so vertical lines start right after
            // them at 2*(RowNum+1).
            int vertexIndex = 2 * (columnIndex + RowNum + 1);
            vertices[vertexIndex]               = new Vector3(posX, minPos.y, 0f);
            vertices[vertexIndex + 1]           = new Vector3(posX, maxPos.y, 0f);
        }

        Vector3 direction;
        switch (GridFace)
        {
            default:
            case Face.xy:
                direction = Vector3.forward;
                break;
            case Face.zx:
                direction = Vector3.up;
                break;
            case Face.yz:
                direction = Vector3.right;
                break;
        }

        mesh.vertices = RotationVertices(vertices, direction);
        mesh.uv = Enumerable.Repeat(Vector2.zero, indexesNum).ToArray();
        mesh.colors = Enumerable.Repeat(GridColor, indexesNum).ToArray();
        // The indices run 0..n-1 in order, so with Lines topology each consecutive pair of
        // vertices forms one segment.
        mesh.SetIndices(Enumerable.Range(0, indexesNum).ToArray(), MeshTopology.Lines, 0);
        return mesh;
    }

    private Vector3[] RotationVertices(Vector3[] vertices, Vector3 rotDirection)
    {
        Vector3[] rVertices = new Vector3[vertices.Length];
        for(int index = 0; index < vertices.Length; index++)
        {
            // LookRotation turns local +z onto the given direction. Forward leaves the grid in the
            // xy plane, up lays it in the zx plane, and right puts it in the yz plane.
            rVertices[index] = Quaternion.LookRotation(rotDirection) * vertices[index];
        }
        return rVertices;
    }
}
