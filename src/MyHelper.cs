using UnityEngine;

public static class MyHelper
{
    public enum KnobName {RotationMap, KnobA, KnobB, KnobAB, Waves, SwirlsOrientation};

    /// <summary>
    /// Wraps a into [0,b), negative values included: -0.25 modulo 1 gives 0.75.
    /// </summary>
    public static float Modulo(float a, float b)
    {
        return ((a % b) + b) % b;
    }

    public static Vector2 Modulo(Vector2 a, float b)
    {
        return new Vector2(Modulo(a.x, b), Modulo(a.y, b));
    }

    /// <summary>
    /// Linear, unclamped: value a maps to c and b to d.
    /// </summary>
    public static float Map(float value, float a, float b, float c, float d)
    {
        return c + (value - a) * (d - c) / (b - a);
    }

    public static Vector3 VectorWith0(Vector3 v, int index)
    {
        v[index] = 0;
        return v;
    }

    public static Vector3 VectorWith0(Vector3 v, Axis axis)
    {
        return VectorWith0(v, (int)axis);
    }

    public static Vector2 Vector3ToVector2(Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    /// <summary>
    /// Returns a shuffled copy; the array given is left as it is.
    /// </summary>
    public static T[] ShuffleArray<T>(T[] array)
    {
        T[] result = (T[])array.Clone();
        for (int i = result.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T tmp = result[i];
            result[i] = result[j];
            result[j] = tmp;
        }
        return result;
    }

    /// <summary>
    /// Point of the terrain disk that shows posOnTexture: its offset from the view centre, wrapped
    /// to the nearest copy of the map, divided by the zoom, turned by the world's rotation; y is the
    /// relief under it times the max height.
    /// </summary>
    public static Vector3 GetPositionOnWorld(Vector2 posOnTexture)
    {
        Vector2 center = Modulo(-World.Instance.showPositionInWorld, 1f);
        Vector2 offset = posOnTexture - center;
        offset.x = Modulo(offset.x + 0.5f, 1f) - 0.5f;
        offset.y = Modulo(offset.y + 0.5f, 1f) - 0.5f;
        offset = offset / World.Instance.zoomWorld;

        float angle = World.Instance.currentRotateProgress;
        float x = offset.x * Mathf.Cos(angle) - offset.y * Mathf.Sin(angle);
        float z = offset.x * Mathf.Sin(angle) + offset.y * Mathf.Cos(angle);

        // The relief texture covers the disk of radius 5: -5..5 on x and z is 0..1.
        Vector2 posOnDisk = new Vector2(Map(x, -5f, 5f, 0f, 1f), Map(z, -5f, 5f, 0f, 1f));
        float y = DrawQuadShade.Instance.GetValueOnTextureWorld(posOnDisk) * World.maxHeight;
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Inverse of GetPositionOnWorld on x and z, negated: the map position under the point is
    /// Modulo(-result, 1).
    /// </summary>
    public static Vector2 GetPosOnTextureFrom3DPoint(Vector3 point)
    {
        float angle = World.Instance.currentRotateProgress;
        float x = point.x * Mathf.Cos(angle) + point.z * Mathf.Sin(angle);
        float y = -point.x * Mathf.Sin(angle) + point.z * Mathf.Cos(angle);

        Vector2 center = Modulo(-World.Instance.showPositionInWorld, 1f);
        Vector2 posOnTexture = center + new Vector2(x, y) * World.Instance.zoomWorld;
        return -posOnTexture;
    }
}
