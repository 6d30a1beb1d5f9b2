/*
 * Build flags, tables of sizes and timings for the variants, and Animator parameter hashes. Each
 * table is read by position, so its order must match the values used to index it.
 */
using System;
using UnityEngine;

public static class Constants
{
    public const bool isTesterBuild = true;
    public static readonly DateTime testerVersionExpireDate = new DateTime(2026, 6, 30);

    public const bool showRankingDialog = true;
    public const bool showAchievements = true;
    public const bool googleAnalyticsEditorEnabled = false;

    // Indexed by CellObject.sizeType (0..3); 0 is the normal size.
    public static readonly float[] cellSizes = { 0.6f, 0.8f, 1.0f, 0.45f };

    // Indexed by the timing enums: Standard, Quick, Slow (seconds).
    public static readonly float[] blinkMineTimmingActiveValues = { 1.5f, 1.0f, 2.0f };
    /// <summary>
    /// The active and inactive tables of a cell kind are indexed by the same timing value, e.g.
    /// Quick gives 1.0 s for both.
    /// </summary>
    public static readonly float[] blinkMineTimmingInactiveValues = { 1.5f, 1.0f, 2.0f };
    public static readonly float[] bounceBackTimmingActiveValues = { 2.0f, 1.0f, 3.0f };
    public static readonly float[] bounceBackTimmingInactiveValues = { 2.0f, 1.0f, 3.0f };
    public static readonly float[] routerRotationRoundTimeValues = { 4.0f, 2.0f, 6.0f };

    // Indexed by LevelCoreStar.coreStarSizeType - 1.
    public static readonly float[] levelCoreStarSizes = { 0.6f, 0.8f, 1.0f };

    /// <summary>
    /// Hashed once when the type loads, so Animator calls can use these ints instead of hashing
    /// strings on every call.
    /// </summary>
    public static readonly int strHashIdle = Animator.StringToHash("Idle");
    public static readonly int strHashHide = Animator.StringToHash("Hide");
    public static readonly int strHashVisible = Animator.StringToHash("Visible");
    public static readonly int strHashTakeReward = Animator.StringToHash("TakeReward");
}
