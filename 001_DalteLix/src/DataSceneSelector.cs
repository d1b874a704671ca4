/*
 * Editor asset holding the scene selector tabs: a progress bar toggle, category folder paths and
 * specific scene names, with defaults filled in.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Lanravex/Editor/custom scene selector tabs", order = 1)]
public class DataSceneSelector : ScriptableObject
{
    public bool displayProgressBar = true;

    public string[] categories = new string[] { "Regions/Playground", "Scenes/Ld", "Scenes/Simulators", "Scenes/Inte", "Scenes/Overlays", "Scenes/Screens", "Scenes/Resources", "Scenes/Sdks" };
    public string[] specifics = new string[] { "precheck", "game", "empty", "debug", "benchmark" };
}
