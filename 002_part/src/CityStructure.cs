/*
 * Component that only logs an error asking for its own removal; it also holds a helper that snaps
 * points to a half-unit grid with y fixed at 5.
 */
using UnityEngine;

public class CityStructure : MonoBehaviour
{
    public bool left;
    public bool right;
    public bool down;
    public bool up;
    public int HeightRedChecks;
    public int WidthRedCheck;
    public Vector3 offset = new Vector3();
    private void Awake()
    {
        Debug.LogError("Удали скрипт CityStructure с обьекта " + name);
    }
    private static Vector3 Align(Vector3 p)
    {
        // x and z snap to whole or half steps: 3.1 becomes 3, 3.4 becomes 3.5 and 3.8 becomes 4.
        // For negative values the remainder is negative, so the first branch applies and -3.8
        // becomes -3.
        double fraction = 1;
        double n;
        n = p.x % fraction;
        if (n < 0.25d)
            p.x -= (float)n;
        else if (n > 0.75d)
            p.x = (float)(p.x - n + fraction);
        else
            p.x = (float)(p.x - n + fraction / 2);
        n = p.z % fraction;
        if (n < 0.25d)
            p.z -= (float)n;
        else if (n > 0.75d)
            p.z = (float)(p.z - n + fraction);
        else
            p.z = (float)(p.z - n + fraction / 2);
        p.y = 5;
        return p;
    }
}
