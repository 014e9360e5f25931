using UnityEngine;

/// <summary>
/// Random directions for the fly behaviours.
/// </summary>
public static class MyMath {

    //random unit vector orthogonal to dir
    public static Vector3 getRandomOrto(Vector3 dir) {
        Vector3 d = dir.normalized;
        // Any axis not parallel to dir gives a first vector in the plane orthogonal to it.
        Vector3 axis = Mathf.Abs(d.y) < 0.9f ? Vector3.up : Vector3.right;
        Vector3 a = Vector3.Cross(d, axis).normalized;
        Vector3 b = Vector3.Cross(d, a);
        float angle = UnityEngine.Random.Range(0f, 2f * Mathf.PI);
        return a * Mathf.Cos(angle) + b * Mathf.Sin(angle);
    }

    //random unit vector orthogonal to dir that turns more than 90 degrees away from last
    public static Vector3 getRandomOrtoMore90(Vector3 dir, Vector3 last) {
        Vector3 orto = getRandomOrto(dir);
        // The opposite of a vector less than 90 degrees from last is more than 90 degrees from it.
        if (Vector3.Dot(orto, last) > 0) {
            orto = -orto;
        }
        return orto;
    }
}
