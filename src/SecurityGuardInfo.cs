/*
 * Read-only bundle of one guard type's size, speed, lifetime and sliding radius. The parameterless
 * constructor leaves all four at zero.
 */
using UnityEngine;

public class SecurityGuardInfo
{
    public SecurityGuardInfo(){}

    public SecurityGuardInfo(float size, float speed, int lifeTime, float slidingArea)
    {
        this.size = size;
        this.speed = speed;
        this.lifeTime = lifeTime;
        this.slidingArea = slidingArea;
    }

    public float size { get; }
    public float speed { get; }
    public int lifeTime { get; }
    public float slidingArea { get; }
}
