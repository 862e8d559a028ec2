/*
 * Destroys its game object as soon as it starts and raises Done straight away.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

public class PlayerExploder : MonoBehaviour
{
    public event Action Done = delegate { };

    [UsedImplicitly]
    private void Start()
    {
        Destroy(gameObject);
        Done();
    }
}
