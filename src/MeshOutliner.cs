/*
 * Finds the boundary loops of a mesh. It keeps edges that belong to only one triangle, then chains
 * them into loops of world-space points using the MeshFilter's transform, each loop closed by
 * repeating its first point. Results replace the static outlines list on every call. Working data
 * sits in static fields shared by Outline and FindOutline.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MeshOutliner
{
	public class Edge
	{
		public int v1;

		public int v2;

		public bool inside;

		public Edge(int v1, int v2, bool inside)
		{
			// Endpoints are stored smaller first, so the same edge seen from two triangles
			// compares equal. Edge(5,2) and Edge(2,5) both hold v1=2, v2=5.
			this.v1 = ((v1 >= v2) ? v2 : v1);
			this.v2 = ((v1 >= v2) ? v1 : v2);
			this.inside = inside;
		}
	}

	public static List<List<Vector3>> outlines = new List<List<Vector3>>();

	private static Vector3[] vertices;

	private static int[] triangles;

	private static List<MeshOutliner.Edge> edges;

	private static List<int> cachedVerts;

	public static void Outline(Mesh mesh, MeshFilter mf)
	{
		MeshOutliner.vertices = mesh.vertices;
		MeshOutliner.triangles = mesh.triangles;
		MeshOutliner.edges = new List<MeshOutliner.Edge>();
		for (int i = 0; i < MeshOutliner.triangles.Length; i += 3)
		{
			MeshOutliner.Edge[] triangleEdges = new MeshOutliner.Edge[]
			{
				new MeshOutliner.Edge(MeshOutliner.triangles[i], MeshOutliner.triangles[i + 1], false),
				new MeshOutliner.Edge(MeshOutliner.triangles[i], MeshOutliner.triangles[i + 2], false),
				new MeshOutliner.Edge(MeshOutliner.triangles[i + 1], MeshOutliner.triangles[i + 2], false)
			};
			for (int j = 0; j < triangleEdges.Length; j++)
			{
				MeshOutliner.Edge e = triangleEdges[j];
				// A repeat sighting marks the stored edge inside instead of adding it, so the list
				// keeps one entry per distinct edge.
				int sharedIndex = MeshOutliner.edges.FindIndex((MeshOutliner.Edge x) => x.v1 == e.v1 && x.v2 == e.v2);
				if (sharedIndex == -1)
				{
					MeshOutliner.edges.Add(e);
				}
				else
				{
					MeshOutliner.edges[sharedIndex].inside = true;
				}
			}
		}
		MeshOutliner.edges = MeshOutliner.edges.FindAll((MeshOutliner.Edge x) => !x.inside);
		Transform transform = mf.transform;
		MeshOutliner.outlines = new List<List<Vector3>>();
		// Each pass uses up one chain of boundary edges, because FindOutline removes every edge it
		// visits. Chains of a single vertex are dropped below.
		while (MeshOutliner.edges.Count > 0)
		{
			MeshOutliner.cachedVerts = new List<int>();
			MeshOutliner.FindOutline(MeshOutliner.edges[0]);
			List<Vector3> list = new List<Vector3>();
			foreach (int index in MeshOutliner.cachedVerts)
			{
				Vector3 item = transform.TransformPoint(MeshOutliner.vertices[index]);
				list.Add(item);
			}
			if (list.Count > 1)
			{
				// The first point is appended again to close the loop, so vertices A, B, C give A,
				// B, C, A.
				Vector3 item2 = transform.TransformPoint(MeshOutliner.vertices[MeshOutliner.cachedVerts[0]]);
				list.Add(item2);
				MeshOutliner.outlines.Add(list);
			}
		}
	}

	/// <summary>
	/// Removes e and adds whichever endpoint is not yet visited, checking v1 first. It then
	/// recurses into any remaining edge touching that endpoint, and stops when both endpoints are
	/// visited or nothing touches it. For edges (0,1), (1,2), (0,2): (0,1) adds 0 and finds (0,2);
	/// that adds 2 and finds (1,2); that adds 1 and finds nothing, giving 0, 2, 1.
	/// </summary>
	private static void FindOutline(MeshOutliner.Edge e)
	{
		MeshOutliner.edges.Remove(e);
		int nextIndex = -1;
		if (!MeshOutliner.cachedVerts.Contains(e.v1))
		{
			MeshOutliner.cachedVerts.Add(e.v1);
			nextIndex = MeshOutliner.edges.FindIndex((MeshOutliner.Edge x) => x.v1 == e.v1 || x.v2 == e.v1);
		}
		else if (!MeshOutliner.cachedVerts.Contains(e.v2))
		{
			MeshOutliner.cachedVerts.Add(e.v2);
			nextIndex = MeshOutliner.edges.FindIndex((MeshOutliner.Edge x) => x.v1 == e.v2 || x.v2 == e.v2);
		}
		if (nextIndex != -1)
		{
			MeshOutliner.FindOutline(MeshOutliner.edges[nextIndex]);
		}
	}
}
