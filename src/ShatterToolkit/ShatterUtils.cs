using UnityEngine;
namespace ShatterToolkit
{
    public static class Tools
    {
        /// <summary>
        /// Check if a point is inside a triangle, assuming it is coplanar with
        /// the triangle, and return true iff it is.
        /// </summary>
        public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0,
            ref Vector3 triangle1, ref Vector3 triangle2)
        {
            // Length and sign of the normal follow the vertex winding; only its direction matters
            // below.
            Vector3 triangleNormal = Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0);
            return IsPointInsideTriangle(ref point, ref triangle0, ref triangle1, ref triangle2, ref triangleNormal);
        }

        /// <summary>
        /// Check if a point is inside a triangle, assuming it is coplanar with
        /// the triangle, and return true iff it is.
        /// </summary>
        public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0,
            ref Vector3 triangle1, ref Vector3 triangle2, ref Vector3 triangleNormal)
        {
            // A zero cross product means a degenerate triangle, where the sign tests below are
            // meaningless.
            if (Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0) == Vector3.zero) // This should never be true, but just to be safe we check
                return false;

            Vector3 v0 = triangle0 - point;
            Vector3 v1 = triangle1 - point;
            Vector3 v2 = triangle2 - point;

            // Inside when each point-edge sub-triangle winds like the normal; zero products pass,
            // so points on edges and vertices count as inside.
            if (Vector3.Dot(Vector3.Cross(v0, v1), triangleNormal) < 0 ||
                Vector3.Dot(Vector3.Cross(v1, v2), triangleNormal) < 0 ||
                Vector3.Dot(Vector3.Cross(v2, v0), triangleNormal) < 0)
                return false;

            return true;
        }
    }

    /// <summary>
    /// A triangle edge.
    /// </summary>
    public class Edge
    {
        public int index;
        public Point point0;
        public Point point1;
        public Vector3 line;

        public Edge(Point point0, Point point1)
        {
            this.point0 = point0;
            this.point1 = point1;
            // Not normalized; its length is the edge length.
            this.line = point1.position - point0.position;
        }
    }
}
