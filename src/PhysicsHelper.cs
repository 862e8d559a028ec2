/*
 * Wraps Physics.Raycast so a miss comes back as null instead of a false result and an unused hit.
 */
using UnityEngine;

public static class PhysicsHelper
{
    public static RaycastHit? Raycast(Vector3 origin, Vector3 direction, float distance = float.MaxValue)
    {
        RaycastHit hit;
        var hitSomething = Physics.Raycast(origin, direction, out hit, distance);
        if (!hitSomething) return null;
        return hit;
    }
}
