/*
 * Fades a newly spawned block in: Start sets its material alpha to zero, and Update raises it by 3
 * per second.
 */
using JetBrains.Annotations;
using UnityEngine;

public class TrackBlockIntroducer : MonoBehaviour
{
    private const float FadeInSpeed = 3.0f;

    private float _time;
    [UsedImplicitly]
    private void Start()
    {
        var color = renderer.material.color;
        renderer.material.color = new Color(color.r, color.g, color.b, 0.0f);
    }


    [UsedImplicitly]
    private void Update()
    {
        var color = renderer.material.color;
        var alpha = color.a + Time.deltaTime*FadeInSpeed;
        renderer.material.color = new Color(color.r, color.g, color.b, alpha);
        // Removes only this component, not the block; rising from 0, this takes about a third of a
        // second.
        if (alpha >= 1.0f) Destroy(this);
    }
}
