/// <summary>
/// What one gathered cooler does to the heat, as the HUD shows it.
/// </summary>
public static class Cooler
{
    /// <summary>
    /// Player.OnTriggerEnter keeps 80% of the heat, so one cooler takes 20% of it away.
    /// </summary>
    public const string CooldownAmountPercentString = "20";
}
