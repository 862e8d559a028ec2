using UnityEngine;

/// <summary>
/// Carries the running cooler count that Track assigns to each block.
/// </summary>
public class TrackBlock : MonoBehaviour
{
    public int CoolersSpawnedBefore { get; set; }
}
