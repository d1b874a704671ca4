/*
 * Encyclopedia signature for things that can be built. It reads construction state and slot from a
 * per-signature save blob, and reports whether it is known from the Encyclopedia. Constructing it
 * can unlock further buildables, and codex entries are recognised by substrings in the sub id.
 */
using System;
using UnityEngine;
using static EncyclopedicData;

public class SignatureBuildable : SignatureEncyclopedia
{
  public Sprite lockedIcon = null;


  public bool IsKnown => Encyclopedia.Instance.Contains(this);
  public bool IsConstructed
  {
    get
    {
      // The blob comes from SaveViewEncyclopedia, so it reflects the active save.
      return SaveViewEncyclopedia.getBuildableBlob(this).constructed;
    }
  }

  public bool HasSlot
  {
    get
    {
      BuildableSaveData data = SaveViewEncyclopedia.getBuildableBlob(this);
      // A slot of -1, the default, means none is assigned; 0 and above count as a slot.
      return data.slot >= 0;
    }

  }

  [Serializable] public class BuildableSaveData : DataSpecific
  {
    public bool constructed = false;
    public override string ToString()
    {
      return "buildable.placed?" + constructed;
    }
    public int slot = -1;
  }

  /// <summary>
  /// obje(t)s uids that will be unlocked as So on construction
  /// </summary>
  [Tooltip("also added to encyclo when found/collected")]
  public SignatureBuildable[] unlockOnConstructed;

  /// <summary>
  /// Case-sensitive match on "codex_" anywhere in the sub.
  /// </summary>
  public bool IsCodex => IdentitySub.Contains("codex_");
  public bool IsCodexOfMeta(MetaType meta)
  {
    // Case-insensitive substring match of the meta name, e.g. meta building matches a sub
    // containing "Building"; the "codex_" marker is not checked here.
    return IdentitySub.ToLower().Contains(meta.ToString().ToLower());
  }
  public void unlockDependencies()
  {
    if (unlockOnConstructed == null)
      return;
    if (unlockOnConstructed.Length == 0)
      return;

    // Each listed buildable is added to the Encyclopedia; null entries are not filtered here.
    foreach (SignatureBuildable sign in unlockOnConstructed)
    {
      Encyclopedia.Instance.AddItem(sign);
    }

  }

  /// <summary>
  /// True as soon as one listed buildable is a codex.
  /// </summary>
  public bool UnlockAnyCodex
  {
    get
    {
      if (unlockOnConstructed == null)
        return false;

      foreach (SignatureBuildable sign in unlockOnConstructed)
      {
        if (sign.IsCodex)
          return true;
      }
      return false;
    }
  }

  public bool WillUnlockCodex(MetaType meta)
  {
    if (unlockOnConstructed == null)
      return false;

    foreach (SignatureBuildable sign in unlockOnConstructed)
    {
      if (sign.IsCodexOfMeta(meta))
        return true;
    }
    return false;
  }
}
