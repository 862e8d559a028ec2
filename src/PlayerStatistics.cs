/*
 * Keeps lifetime totals and best-round figures for the player in PlayerPrefs. Start subscribes to
 * Player.AlmostDied and loads the stored values; when the player starts dying, OnPlayerDeath
 * copies that round's counters, adds them to the totals, checks for a better medal and a longer
 * time, and writes every key back. Best counts are replaced together only when the round's time
 * beats the best time, so they describe the best-timed round.
 */
using JetBrains.Annotations;
using UnityEngine;

public class PlayerStatistics : MonoBehaviour
{
    private const string TotalTimeKey = "TotalTime";
    private const string TotalRoundsCountKey = "TotalRoundsCount";
    private const string TotalMistakesCountKey = "TotalMistakesCount";
    private const string TotalTurnsCountKey = "TotalTurnsCount";
    private const string TotalSkipCountKey = "TotalSkipCount";
    private const string TotalGatherCountKey = "TotalGatherCount";
    private const string BestTimeKey = "BestTime";
    private const string BestSkipCountKey = "BestSkipCount";
    private const string BestGatherCountKey = "BestGatherCount";
    private const string BestTurnsCountKey = "BestTurnsCount";
    private const string BestMistakesCountKey = "BestMistakesCount";
    private const string BestMedalIndexKey = "BestMedalIndex";

    /// <summary>
    /// A value of -1 means no medal yet, for which BestMedal returns null; 0 is Bronze.
    /// </summary>
    private int _bestMedalIndex;
    private Player _player;

    public static PlayerStatistics Instance
    {
        get { return FindObjectOfType<PlayerStatistics>(); }
    }

    public float LastTime { get; private set; }
    public float TotalTime { get; private set; }
    public int TotalRoundsCount { get; private set; }

    public int LastTurnsCount { get; private set; }
    public int LastMistakesCount { get; private set; }
    public float LastMistakesPercent {
        // Percent of turns that were mistakes, 0 when there were no turns: 3 of 12 gives 25.
        get { return LastTurnsCount == 0 ? 0f : LastMistakesCount * 100f / LastTurnsCount; }
    }
    public int TotalTurnsCount { get; private set; }
    public int TotalMistakesCount { get; private set; }
    public float TotalMistakesPercent {
        get { return TotalTurnsCount == 0 ? 0f : TotalMistakesCount * 100f / TotalTurnsCount; }
    }

    public int LastSkipCount { get; private set; }
    public int LastGatherCount { get; private set; }
    public float LastGatherPercent {
        // Share of passed coolers that were gathered: 6 gathered and 2 skipped give 75; 0 when
        // none were passed.
        get { return LastGatherCount == 0 && LastSkipCount == 0 ? 0f : LastGatherCount * 100f / (LastSkipCount + LastGatherCount); }
    }
    public int TotalSkipCount { get; private set; }
    public int TotalGatherCount { get; private set; }
    public float TotalGatherPercent {
        get { return TotalGatherCount == 0 && TotalSkipCount == 0 ? 0f : TotalGatherCount * 100f / (TotalSkipCount + TotalGatherCount); }
    }

    public Medal LastWonMedal { get; private set; }
    public Medal LastNextMedal { get; private set; }
    public Medal BestMedal
    {
        get { return Medal.TryGetMedalByIndex(_bestMedalIndex); }
    }
    public float BestTime { get; private set; }
    public int BestSkipCount { get; private set; }
    public int BestGatherCount { get; private set; }

    public float BestGatherPercent
    {
        get { return BestGatherCount == 0 && BestSkipCount == 0 ? 0f : BestGatherCount * 100f / (BestSkipCount + BestGatherCount); }
    }

    public int BestTurnsCount { get; private set; }
    public int BestMistakesCount { get; private set; }
    public float BestMistakesPercent {
        get { return BestTurnsCount == 0 ? 0f : BestMistakesCount * 100f / BestTurnsCount; }
    }

    public bool LastResultWasBest { get; private set; }
    public bool WasAnyAchievement { get; private set; }

    [UsedImplicitly]
    private void Start()
    {
        _player = Player.Instance;
        // AlmostDied fires as dying begins, so the figures are taken then, while the player still
        // counts PlayTime during the dissolve.
        _player.AlmostDied += OnPlayerDeath;

        Load();
    }

    private void OnPlayerDeath()
    {
        LastTime = _player.PlayTime;
        TotalTime += _player.PlayTime;

        LastMistakesCount = _player.MistakesCount;
        LastTurnsCount = _player.TurnsCount;
        TotalMistakesCount += LastMistakesCount;
        TotalTurnsCount += _player.TurnsCount;

        LastGatherCount = _player.GatheredCount;
        LastSkipCount = _player.SkipCount;
        TotalSkipCount += LastSkipCount;
        TotalGatherCount += LastGatherCount;

        TotalRoundsCount++;

        Medal left, right;
        // A time of 100 gives Silver (index 1) and Gold; with a stored best of 0, the best index
        // becomes 1 and Silver is reported as won.
        Medal.GetNearestMedals(LastTime, out left, out right);
        // Only an improvement counts, and starting from -1 lets a first Bronze qualify.
        if (left != null && left.Index > _bestMedalIndex) {
            _bestMedalIndex = left.Index;
            LastWonMedal = left;
            WasAnyAchievement = true;
        }
        // The next medal is reported every round; it is null once Platinum's time is reached.
        LastNextMedal = right;

        // Strictly longer times only; a missing stored best loads as 0, so any positive first time
        // wins.
        if (LastTime > BestTime) {
            BestTime = LastTime;
            BestGatherCount = LastGatherCount;
            BestSkipCount = LastSkipCount;
            BestTurnsCount = LastTurnsCount;
            BestMistakesCount = LastMistakesCount;
            LastResultWasBest = true;
            WasAnyAchievement = true;
        }

        Save();
    }

    /// <summary>
    /// Writes every field through PlayerPrefs under its key; the percentages are not stored and are
    /// recomputed from the counts.
    /// </summary>
    private void Save()
    {
        PlayerPrefs.SetFloat(TotalTimeKey, TotalTime);
        PlayerPrefs.SetInt(TotalRoundsCountKey, TotalRoundsCount);
        PlayerPrefs.SetInt(TotalMistakesCountKey, TotalMistakesCount);
        PlayerPrefs.SetInt(TotalTurnsCountKey, TotalTurnsCount);
        PlayerPrefs.SetInt(TotalSkipCountKey, TotalSkipCount);
        PlayerPrefs.SetInt(TotalGatherCountKey, TotalGatherCount);
        PlayerPrefs.SetFloat(BestTimeKey, BestTime);
        PlayerPrefs.SetInt(BestGatherCountKey, BestGatherCount);
        PlayerPrefs.SetInt(BestSkipCountKey, BestSkipCount);
        PlayerPrefs.SetInt(BestTurnsCountKey, BestTurnsCount);
        PlayerPrefs.SetInt(BestMistakesCountKey, BestMistakesCount);
        PlayerPrefs.SetInt(BestMedalIndexKey, _bestMedalIndex);
    }

    private void Load()
    {
        // Missing keys read as 0, so a first launch starts all totals and best figures at zero.
        TotalTime = PlayerPrefs.GetFloat(TotalTimeKey);
        TotalRoundsCount = PlayerPrefs.GetInt(TotalRoundsCountKey);
        TotalMistakesCount = PlayerPrefs.GetInt(TotalMistakesCountKey);
        TotalTurnsCount = PlayerPrefs.GetInt(TotalTurnsCountKey);
        TotalSkipCount = PlayerPrefs.GetInt(TotalSkipCountKey);
        TotalGatherCount = PlayerPrefs.GetInt(TotalGatherCountKey);
        BestTime = PlayerPrefs.GetFloat(BestTimeKey);
        BestGatherCount = PlayerPrefs.GetInt(BestGatherCountKey);
        BestSkipCount = PlayerPrefs.GetInt(BestSkipCountKey);
        BestTurnsCount = PlayerPrefs.GetInt(BestTurnsCountKey);
        BestMistakesCount = PlayerPrefs.GetInt(BestMistakesCountKey);
        // The medal index needs HasKey because 0 is a valid index; a missing key becomes -1.
        if (PlayerPrefs.HasKey(BestMedalIndexKey)) {
            _bestMedalIndex = PlayerPrefs.GetInt(BestMedalIndexKey);
        } else {
            _bestMedalIndex = -1;
        }
    }
}
