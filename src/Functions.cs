using UnityEngine;

/// <summary>
/// Angle helpers shared by the scripts.
/// </summary>
public static class Functions
{
    /// <summary>
    /// Wraps an angle into (-180, 180].
    /// </summary>
    public static float AngleSingle180(float _angle)
    {
        _angle %= 360f;
        if (_angle > 180f)
        {
            _angle -= 360f;
        }
        else if (_angle <= -180f)
        {
            _angle += 360f;
        }
        return _angle;
    }

    public static float AngleSingle180Abs(float _angle)
    {
        return Mathf.Abs(AngleSingle180(_angle));
    }
}
