/*
 * Startup step that waits one second, locks the cursor, then loads the scene at build index 1.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;
using Cursor = UnityEngine.Cursor;

public class PrecheckMgr : MonoBehaviour
{
    private IEnumerator Start()
    {
        Terbosity.flow("precheck", "start");

        yield return new WaitForSeconds(1);

        lockCursor();

        Terbosity.flow("precheck", "load");

        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Leaves the cursor alone in the editor and in non-release builds.
    /// </summary>
    public static void lockCursor()
    {
        if (Application.isEditor)
        {
            return;
        }

        if (!TiniesStatics.IsRelease)
        {
            return;
        }

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible   = false;
    }
}
