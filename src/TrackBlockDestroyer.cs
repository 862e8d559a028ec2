/*
 * Fades a block out by lowering its material alpha by 10 per second, then destroys the whole
 * GameObject; from full opacity this takes about a tenth of a second.
 */
using JetBrains.Annotations;
using UnityEngine;

[UsedImplicitly]
public class TrackBlockDestroyer : MonoBehaviour
{
    private const float DissolveSpeed = 10.0f;


    [UsedImplicitly]
    private void Update()
    {
        var color = renderer.material.color;
        var alpha = color.a - Time.deltaTime*DissolveSpeed;
        renderer.material.color = new Color(color.r, color.g, color.b, alpha);
        if (alpha <= 0.0f) Destroy(gameObject);
    }
}
