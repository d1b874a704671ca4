using System.Collections.Generic;
using System.IO;
using UnityEngine;

//user profile, written to the persistent data folder
public class RebindCustom : RebindDefault
{
  public static string UserFile => Path.Combine(Application.persistentDataPath, fileName);
  public static bool HasFile => File.Exists(UserFile);
  //load the user file OVER the defaults, falls back if there is none
  public override void load()
  {
    // Defaults are applied first, so binds absent from the user file fall back to the shipped or
    // hardcoded key.
    base.load();//defaults first
    if (!HasFile)
      return;
    Dictionary<string, string> map = read(UserFile);
    apply(map);
  }
  public override string stringify() => "user file: " + UserFile + (HasFile ? "" : " (missing)") + "\n" + base.stringify();

  public void save()
  {
    // Every slot is written, not only changed ones, so the file fully describes the profile.
    var lines = new List<string> { "// user bindings, bind=key" };
    for (int i = 0; i < slots.Length; i++)
      lines.Add(slots[i].bind + "=" + slots[i].key);
    try
    {
      // Write failures are swallowed; the in-memory keys stay changed even if nothing reached
      // disk.
      File.WriteAllLines(UserFile, lines);
    }
    catch (System.Exception)
    {
    }
  }


  //reset everything to defaults, delete the file
  public void reset(Rebind defaults)
  {
    try
    {
      // A failed delete is swallowed, and the keys are still copied from defaults.
      if (HasFile)
        File.Delete(UserFile);
    }
    catch (System.Exception)
    {
    }
    copyFrom(defaults);
  }
}
