/*
 * Registry asset for scraplings, where each entry pairs a signature with its recipe list and a UI
 * name and icon.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Engine/tech tree", order = 1)]
public class DataScraplingTechTree : ScriptableObject
{
  public ScraplingData[] scraplingRegistry;
}

[System.Serializable]
public class ScraplingData
{
  public DataSignature scrapling = null;
  public DataRecipeList recipe = null;

  [Header("UI/building")]
  public string ui_name;
  public Sprite ui_icon = null;
}

public class UpgradeData: ScraplingData
{
  /// <summary>
  /// Adds a second signature alongside the inherited scrapling entry.
  /// </summary>
  public DataSignature associated = null;
}
