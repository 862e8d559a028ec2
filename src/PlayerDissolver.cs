/*
 * Fades its renderer's material alpha by one per second, so a fully opaque cube vanishes in a
 * second, then destroys its game object and raises Done.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

public class PlayerDissolver : MonoBehaviour
{
    private const float DissolveSpeed = 1.0f;

    public event Action Done = delegate { };

    [UsedImplicitly]
    private void Update()
    {
        var color = renderer.material.color;
        var alpha = color.a - Time.deltaTime * DissolveSpeed;
        renderer.material.color = new Color(color.r, color.g, color.b, alpha);
        if (alpha <= 0) {
            Destroy(gameObject);
            Done();
        }
    }
}
