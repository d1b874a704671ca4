using System;

/// <commentary>
/// historic class SEEN. for backward compatible the 'EncyclopedicData.seen' serves this purpose.
/// </commentary>
public static class SaveViewEncyclopedia
{
  /// <summary>
  /// its all [STATIC] type dependent. don't be silly.
  /// </summary>
  public static SignatureFarmables.FarmableSaveData getFarmableBlob(SignatureFarmables s)
  {
    if (!SaveMgr.HasSave) return null;
    return FetchData(s.Identity)
      .fetchSpecificBlob<SignatureFarmables.FarmableSaveData>();
  }

  public static SignatureBuildable.BuildableSaveData getBuildableBlob(SignatureBuildable s)
  {
    if (!SaveMgr.HasSave) return null;
    return FetchData(s.Identity)
      .fetchSpecificBlob<SignatureBuildable.BuildableSaveData>();
  }

  public static int GetBuildableSlot(SignatureBuildable s)
  {
    var blob = getBuildableBlob(s);
    if (blob != null) return blob.slot;
    return -1;
  }


  /// <summary>
  /// mark as SEEN, used to count flags from Editor menu
  /// </summary>
  /// <returns>TRUE on entering. Need refunding.</returns>
  public static bool SetSeen(SignatureEncyclopedia s)
  {
    var mem = FetchData(s.Identity);
    if (mem != null && !mem.seen)
    {
      mem.seen = true;
      SaveMgr.SaveRuntime.setDirty("seen" + ":" + s.Identity.ToString());
      return true;
    }
    return false;
  }


  /// <summary>
  /// mark as REVEALED, used to count flags from Editor menu
  /// </summary>
  /// <returns>TRUE on entering. Need refunding.</returns>
  public static bool SetRevealed(SignatureEncyclopedia s)
  {
    var mem = FetchData(s.Identity);
    if (mem != null && !mem.revealed)
    {
      mem.revealed = true;
      // Uses the same "seen" dirty tag as SetSeen.
      SaveMgr.SaveRuntime.setDirty("seen" + ":" + s.Identity.ToString());
      return true;
    }
    return false;
  }

  /// <summary>
  /// FetchData returns null without a save, so these calls assume one exists. Unlisted signatures
  /// are treated as not disabled.
  /// </summary>
  public static bool IsDisabled(SignatureEncyclopedia s)
  {
    if (!Encyclopedia.Instance.Contains(s)) return false;
    var mem = FetchData(s.Identity);
    return mem.disabled;
  }


  public static void SetDisabled(SignatureEncyclopedia s, bool flag)
  {
    if (!Encyclopedia.Instance.Contains(s)) return;
    var mem = FetchData(s.Identity);
    mem.disabled = flag;
  }


  // everything will fallback on that one firstly
  public static EncyclopedicData Add(SignatureEncyclopedia sign, int qty = 1)
  {
    TinyIdentity id = sign.Identity;

    var data = FetchData(id);
    if (data.quantity <= 0 && qty > 0)
    {
      // trigger next time, from now discovered signature
      SaveViewEvents.PostGlobals.onDiscoveredIdentity(id);
    }
    data.quantity += qty;
    if (data.quantity >= sign.unlockQuantity)
    {
      Encyclopedia.Instance.AddItem(sign);
    };
    return data;
  }

  public static int Count(SignatureEncyclopedia sign)
  {
    return Count(sign.Identity);
  }


  public static int Count(TinyIdentity id)
  {
    var data = GetData(id);
    if (data == null) return 0;
    return data.quantity;
  }

  /// <summary>
  /// Needs one more than the unlock quantity. Example: with unlockQuantity 3, a count of 4 is
  /// required.
  /// </summary>
  public static bool IsUnlockedLesson(SignatureEncyclopedia sign)
  {
    return Count(sign) >= sign.unlockQuantity + 1;
  }

  public static bool IsUnlocked(SignatureEncyclopedia sign) => Encyclopedia.Instance.Contains(sign.Identity);

  // access version : create if there aint
  public static EncyclopedicData FetchData(TinyIdentity id)
  {
    if (!SaveMgr.HasSave) return null;
    var blob = GetData(id);
    if (blob == null)
    {
      blob = new EncyclopedicData(id);
      SaveMgr.SaveActive.injectBlob(blob);
    }
    return blob;
  }


  public static EncyclopedicData GetData(TinyIdentity id)
  {
    EncyclopedicData blob = null;
    if (SaveMgr.SaveActive != null)
    {
      var gen = SaveMgr.SaveActive.getCouple(SaveQuery.genEncycloDataGUID(id));
      if (gen != null)
      {
        blob = gen.IBlob as EncyclopedicData;
      }
    }
    return blob;
  }
}
