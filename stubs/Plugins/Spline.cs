// Stand-in for the Spline plug-in: moves a point along a path of waypoints with easing.
using UnityEngine;

public enum EasingType { EASE_IN_OUT_SINE }

public static class Spline
{
    public class Path
    {
        public Vector3[] waypoints;
        public static explicit operator Path(Vector3[] waypoints) { return new Path { waypoints = waypoints }; }
    }

    /// <summary>Advances the 0..1 path position by speed * deltaTime / path length, eases it, and returns
    /// the point on the waypoints; the rotation turns toward the path there.</summary>
    public static Vector3 MoveOnPath(Path path, Vector3 current, ref float pathPosition, ref Quaternion rotation,
        float speed, float rotationSpeed, EasingType easing, bool loop, bool lookAhead)
    {
        Vector3[] points = path.waypoints;
        float length = 0f;
        for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
        if (length <= 0f) return points[0];
        pathPosition = Mathf.Min(1f, pathPosition + speed * Time.deltaTime / length);
        float along = (1f - Mathf.Cos(Mathf.PI * pathPosition)) / 2f * length;
        for (int i = 1; i < points.Length; i++)
        {
            float segment = Vector3.Distance(points[i - 1], points[i]);
            if (along <= segment || i == points.Length - 1)
            {
                rotation = Quaternion.LookRotation(points[i] - points[i - 1]);
                return Vector3.Lerp(points[i - 1], points[i], segment > 0f ? along / segment : 1f);
            }
            along -= segment;
        }
        return points[points.Length - 1];
    }
}
