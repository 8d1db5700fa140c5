// Stands in for the Vectrosity asset (VectorLine, Vector, VectorManager): lines kept as plain state, with
// the circle Tower draws for its range computed for real.
using UnityEngine;

public enum LineType { Continuous, Discrete }
public enum Visibility { Dynamic, Static, Always, None }
public enum Brightness { Fog, None }

public class VectorLine
{
    public string name;
    public Vector3[] points3;
    public Color color;
    public Material material;
    public float lineWidth;
    public LineType lineType;
    public GameObject vectorObject;
    public bool active = true;

    public VectorLine(string name, Vector3[] points, Color color, Material material, float width) : this(name, points, color, material, width, LineType.Discrete) { }
    public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType)
    {
        this.name = name; points3 = points; this.color = color; this.material = material; lineWidth = width; this.lineType = lineType;
        vectorObject = new GameObject("Vector " + name);
        vectorObject.AddComponent<MeshRenderer>();
    }
}

public static class Vector
{
    /// <summary>Fills the line's points with a circle of the given radius about origin, in the plane
    /// whose normal is upVector; the last point closes the circle.</summary>
    public static void MakeCircleInLine(VectorLine line, Vector3 origin, Vector3 upVector, float radius, int segments, float pointRotation)
    {
        Quaternion plane = Quaternion.FromToRotation(Vector3.up, upVector);
        for (int i = 0; i <= segments && i < line.points3.Length; i++)
        {
            float a = (i * 360f / segments + pointRotation) * Mathf.Deg2Rad;
            line.points3[i] = origin + plane * new Vector3(Mathf.Sin(a) * radius, 0, (float)System.Math.Cos(a) * radius);
        }
    }
    /// <summary>Places the line's object at the transform, as drawing it there would.</summary>
    public static void DrawLine(VectorLine line, Transform transform)
    {
        if (line == null || line.vectorObject == null) return;
        line.vectorObject.transform.position = transform.position;
        line.vectorObject.transform.rotation = transform.rotation;
    }
    public static void DestroyLine(ref VectorLine line)
    {
        if (line == null) return;
        if (line.vectorObject != null) Object.Destroy(line.vectorObject);
        line = null;
    }
}

public static class VectorManager
{
    /// <summary>Ties the line to the object: the line's object becomes its child.</summary>
    public static void ObjectSetup(GameObject go, VectorLine line, Visibility visibility, Brightness brightness)
    {
        line.vectorObject.transform.parent = go.transform;
    }
}
