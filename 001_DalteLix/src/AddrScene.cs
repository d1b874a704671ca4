/*
 * Declares a static loadScene entry point that takes a name and a Scene callback.
 */
using UnityEngine.SceneManagement;

public class AddrScene : AddrMediaBase {
  const string mediaPath = "Assets/Medias/audios";

  public static void loadScene(string sceneName, System.Action<Scene> rdy) {}
}
