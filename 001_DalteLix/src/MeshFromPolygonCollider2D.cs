/*
 * Turns the first path of the attached polygon collider into a triangle mesh on the attached
 * MeshFilter when the object is set up. A constrained triangulation of the path supplies the
 * triangles, and each triangle gets three vertices of its own. Generation also disables the
 * collider and makes it a trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TriangleNet.Geometry;
using TriangleNet.Meshing;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(PolygonCollider2D))]
public class MeshFromPolygonCollider2D : TiniesObjectUpdate
{
    protected override void setupInternal()
    {
        base.setupInternal();
        GenerateMesh();
    }

    public void GenerateMesh()
    {
        PolygonCollider2D polygonCollider2D = GetComponent<PolygonCollider2D>();
        polygonCollider2D.enabled = false;
        polygonCollider2D.isTrigger = true;
        var t = Triangulate(polygonCollider2D.GetPath(0)).ToList();
        
        var mf = GetComponent<MeshFilter>();

        // Convert the triangulation to an array of vertices
        var vertices = new Vector3[t.Count * 3];
        var triangles = new int[t.Count * 3];
        for (int i = 0; i < t.Count; i++)
        {
            // Vertices stay in the path's local coordinates, so the mesh lines up with the
            // collider under the same transform.
            vertices[i * 3] =
                new Vector2((float)t[i].vertices[0].x, (float)t[i].vertices[0].y);
            vertices[i * 3 + 1] = new Vector2(
                (float)t[i].vertices[1].x, (float)t[i].vertices[1].y);
            vertices[i * 3 + 2] = new Vector2(
                (float)t[i].vertices[2].x, (float)t[i].vertices[2].y);
            // Indices are written 2,1,0, reversing the triangulator's vertex order.
            triangles[i * 3] = i * 3 +2;
            triangles[i * 3 + 1] = i * 3 + 1;
            triangles[i * 3 + 2] = i * 3;
        }
        
        // Clear the mesh filter
        if (mf.sharedMesh == null)
        {
            mf.sharedMesh = new Mesh {name = "Generated Mesh"};
        }
        else
        {
            // An existing mesh is cleared and refilled rather than replaced, so the filter keeps
            // the same mesh object.
            mf.sharedMesh.Clear(false);
        }

        mf.sharedMesh.vertices = vertices;
        mf.sharedMesh.triangles = triangles;
    }

    private List<TriangleNet.Topology.Triangle> Triangulate(IEnumerable<Vector2> points)
    {
        var poly = new Polygon();

        // The whole path becomes one contour, and only the triangles inside it are returned.
        poly.Add(new Contour(points.Select(v => new Vertex(v.x, v.y))));
        
        return poly.Triangulate().Triangles.ToList();
    }
    
    /// <summary>
    /// Detaching the mesh makes the next GenerateMesh call create a new one.
    /// </summary>
    public void RemoveSharedMesh()
    {
        GetComponent<MeshFilter>().sharedMesh = null;
    }

}
