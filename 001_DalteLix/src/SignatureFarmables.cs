/*
 * Farmable ingredient that grows through ordered states, each state needing a number of cycles.
 * The current cycle count lives in a save blob. Passing a cycle increments it until the plant is
 * grown, and the sprite is chosen from cumulative cycle thresholds. Once grown it can be harvested
 * until the Encyclopedia contains it.
 */
using UnityEngine;
using static EncyclopedicData;

[CreateAssetMenuAttribute(menuName = "Lanravex/Signatures/ingr farmables", order = 1)]
public class SignatureFarmables : SignatureIngredients
{ 
  [Header("farmable")]
  [Header("each grow steps data")]
  public FarmState[] growStates;
  [Header("sprite for final state")]
  public Sprite finalState = null;


  #region tech resolvers
  [System.Serializable] public class FarmableSaveData : DataSpecific
  {
    public int cycle = 0;
    public override string ToString()
    {
      return "farm.cycle=" + cycle;
    }
  }

  [System.Serializable] public struct FarmState {
    public Sprite visual;
    [Tooltip("Quantité de cycles requis avant évolution / stade suivant")]
    public int requiredCycle;
  }

  public FarmableSaveData Blob
  {
    get
    {
      return SaveViewEncyclopedia.getFarmableBlob(this);
    }
  }

  /// <summary>
  /// Sum of every state's requiredCycle; states of 2 and 3 give 5.
  /// </summary>
  public int TotalCycles
  {
    get 
    { 
      int count = 0;
      foreach (FarmState entry in growStates)
      {
        count += entry.requiredCycle;
      }
      return count;
    }
  }

  public void passCycle()
  {
    int total = this.TotalCycles;
    int cycle = this.Blob.cycle;
    // Increments stop once grown, so the cycle caps at TotalCycles + 1.
    if(IsGrown)
      return;
    cycle++;
    Blob.cycle = cycle;
    // Marks the active save dirty so the new cycle gets written.
    SaveMgr.SaveActive.setDirty("farmable.grow");
  }

  public bool IsGrown
  {
    get
    {
      if (!SaveMgr.HasSave)
        return false;
      // Strictly greater, so with a total of 5 the plant counts as grown only at cycle 6.
      return this.TotalCycles < this.Blob.cycle;
    }
  }

  public bool CanHarvest
  {
    get
    {
      return this.IsGrown && !this.Harvested;
    }
  }

  public bool Harvested
  {
    get 
    {
      // Harvested means already in the Encyclopedia, so harvesting is tracked there and not in the
      // farm blob.
      return Encyclopedia.Instance.Contains(this);
    }
  }

  #endregion
  #region framework

  public Sprite GetSpriteByCycle()
  {
    int cycle = this.Blob.cycle;

    // With no states the final sprite is used whatever the cycle.
    if (growStates.Length == 0)
      return this.finalState;

    // Cycle 0 means nothing planted yet, so there is no sprite.
    if (cycle <= 0)
      return null;

    if (cycle > this.TotalCycles)
    {
      return this.finalState;
    }

    int reqired = 0;
    // Cumulative thresholds: with states 2 and 3, cycles 1–2 show state 0, cycles 3–5 show state
    // 1, and cycle 6 the final sprite.
    for (int i = 0; i < growStates.Length; i++)
    {
      reqired += growStates[i].requiredCycle;
      if (cycle <= reqired)
      {
        return growStates[i].visual;
      }
    }
    return this.finalState;
  }
  public override string ToString()
  {
    // Save-backed details are appended only while playing; edit mode returns just the base text.
    if (Application.isPlaying)
    {
      return base.ToString() + " | " + this.Blob
        + " | harvestable?" + this.CanHarvest
        + " | grown?" + this.IsGrown;
    }
    return base.ToString();
  }
  #endregion
}
