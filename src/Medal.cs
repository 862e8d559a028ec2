/*
 * Defines four fixed medal tiers ordered by rising time threshold and finds which tiers a given
 * time lies between.
 */
using JetBrains.Annotations;
using UnityEngine;

public class Medal
{
    private static readonly Medal[] _medals = {
        new Medal { Name = "Bronze", Time = 40, Color = new Color32(205, 127, 050, 255) },
        new Medal { Name = "Silver", Time = 80, Color = new Color32(192, 192, 192, 255) },
        new Medal { Name = "Gold", Time = 160, Color = new Color32(255, 215, 000, 255) },
        new Medal { Name = "Platinum", Time = 300, Color = new Color32(229, 228, 226, 255) },
    };

    public string Name { get; private set; }
    public float Time { get; private set; }
    public Color Color { get; private set; }
    public int Index { get; private set; }

    /// <summary>
    /// Stamps each medal with its array position, so a higher Index always means a higher tier.
    /// </summary>
    static Medal()
    {
        for (var i = 0; i < _medals.Length; i++) {
            _medals[i].Index = i;
        }
    }

    [CanBeNull]
    public static Medal TryGetMedalByIndex(int index)
    {
        if (index < 0 || index >= _medals.Length)
            return null;
        return _medals[index];
    }

    /// <summary>
    /// Left is the highest medal whose Time is at most time, right the next one: for 100 the loop
    /// stops at Gold, index drops to 1, giving Silver and Gold. Below 40 left is null; at 300 or
    /// more right is null.
    /// </summary>
    public static void GetNearestMedals(float time, out Medal leftMedal, out Medal rightMedal)
    {
        var index = 0;
        for (; index < _medals.Length; index++) {
            if (time < _medals[index].Time)
                break;
        }
        index--;
        rightMedal = index < _medals.Length - 1 ? _medals[index + 1] : null;
        leftMedal = index >= 0 ? _medals[index] : null;
    }
}
