using UnityEngine;

/// <summary>
/// scraplingCellar : the scrapling's tower building
/// (named "cellar" for historical reasons)
/// </summary>
public class ScraplingCellar : OisterBuilding {

}
