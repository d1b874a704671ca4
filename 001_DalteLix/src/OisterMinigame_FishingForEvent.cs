/*
 * Fishing game for an event that can award a treasure. After each successful catch, while no
 * treasure has been found, it rolls for the treasure with a 35% chance that becomes certain on the
 * third attempt. An unlock adds the treasure to the encyclopedia, shows discovery or trinket
 * feedback, plays confetti and raises onTreasureFished.
 */
using System;
using UnityEngine;

public class OisterMinigame_FishingForEvent : OisterMinigame_Fishing
{
    [SerializeField] private SignatureEncyclopedia treasureSignature;
    [SerializeField] private ParticleSystem[] confettiVfx;

    private bool fishedTreasure;
    /// <summary>
    /// Counts catches only while no treasure has been found; both fields start over each time the
    /// activity makes the game available.
    /// </summary>
    private int fishAttempts;

    private const float TreasureChance = 0.35f;
    /// <summary>
    /// The third attempt always unlocks: if rolls of 0.62 and 0.80 fail, attempt 3 succeeds
    /// whatever it rolls.
    /// </summary>
    private const int GuaranteedUnlockAttempt = 3;

    public Action onTreasureFished;

    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);
        fishedTreasure = false;
        fishAttempts = 0;
    }

    protected override void OnQteSuccess()
    {
        base.OnQteSuccess();
        if (!fishedTreasure)
            TryUnlockTreasure();
    }

    /// <summary>
    /// Returns empty here, so no subpart event is posted unless a subclass returns a non-empty ID.
    /// </summary>
    protected virtual string GetSubpartUID() => string.Empty;

    [ContextMenu("TestUnlockTreasure")]
    private void TestUnlockTreasure()
    {
        // Skips the roll and does not raise onTreasureFished.
        UnlockTreasure();
    }

    private void TryUnlockTreasure()
    {
        fishAttempts++;

        float randomRoll = UnityEngine.Random.value;

        bool guaranteedUnlock = fishAttempts >= GuaranteedUnlockAttempt;
        // Random.value lies in [0, 1], so a roll of exactly 0.35 still counts as a success.
        bool success = guaranteedUnlock || randomRoll <= TreasureChance;

        Debug.Log($"[Fishing] Attempt {fishAttempts} | Roll: {randomRoll:F2} | Chance: {TreasureChance} | Guaranteed: {guaranteedUnlock} | Unlocked: {success}");

        if (success)
        {
            Debug.Log("[Fishing] You successfully Unlock the Treasure !");
            UnlockTreasure();
            onTreasureFished?.Invoke();
        }
        else
            Debug.Log("[Fishing] Fail to Unlock Treasure, retry");
    }

    private void UnlockTreasure()
    {
        fishedTreasure = true;
        // Comparing the unlock state before and after the add tells a first discovery, where the
        // state changed, from a repeat find.
        bool beforeUnlock = isUnlocked();

        SaveViewEncyclopedia.Add(treasureSignature, 1);

        bool afterUnlock = isUnlocked();
        popFeedback(beforeUnlock != afterUnlock);
        LaunchVictoryFX();

        // Subpart encyclopedia event:
        string subpartUID = GetSubpartUID();
        if (!string.IsNullOrEmpty(subpartUID))
            SaveViewEvents.PostGlobals.onPickupSubPart(treasureSignature.Identity, subpartUID);
    }

    protected bool isUnlocked()
    {
        // A missing signature reads as locked. Both checks then return false, so the trinket
        // feedback is shown.
        if (treasureSignature == null)
            return false;

        return SaveViewEncyclopedia.IsUnlocked(treasureSignature);
    }

    private void popFeedback(bool justDiscovered)
    {
        if (justDiscovered)
            CommonUiMgr.instance.discoveryFeedback.callDiscover(treasureSignature);
        else
            CommonUiMgr.instance.discoveryFeedback.callTrinket(treasureSignature);
    }

    private void LaunchVictoryFX()
    {
        Debug.Log($"[OisterMinigameFishingEvent] LaunchVictoryFX");
        if (confettiVfx.Length < 1) return;
        foreach (var confetti in confettiVfx)
        {
            if (confetti == null) continue;
            // The object is activated before Play, so a confetti system placed inactive still
            // shows.
            confetti?.gameObject.SetActive(true);
            confetti?.Play();
        }
    }
}
