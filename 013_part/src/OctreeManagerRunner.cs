/*
 * Drives the manager each frame from a MonoBehaviour kept across scene loads. createRunner reuses
 * a runner already in the scene or creates one, and Update passes the viewer's position and size
 * to each candidate's checkCircle.
 */
using UnityEngine;

public class OctreeManagerRunner : MonoBehaviour
{
    public static OctreeManagerRunner instance;
    OctreeManager om;

    public static void createRunner()
    {
        if (OctreeManager.active == false) {  return; }
        if (instance == null)
        {
            instance = GameObject.FindAnyObjectByType<OctreeManagerRunner>();
            if (instance == null)
            {
                instance = new GameObject("[octree]").AddComponent<OctreeManagerRunner>();
                DontDestroyOnLoad(instance);
            }
        }
    }

    void Start()
    {
        om = OctreeManager.instance;
    }

    void Update()
    {
        iOctreeViewer target = om.viewer;
        if (target == null) return;

        Vector2 viewPosition = target.getBbox().transform.position;
        float cellSize =target.getSize();

        // Null entries are skipped, and the array is read fresh each frame, so a refresh takes
        // effect on the next Update.
        OctreeCandidate[] cands =om.cands;
        for (int i = 0; i < cands.Length; i++)
        {
            if(cands[i]!=null)
                cands[i].checkCircle(viewPosition, cellSize);
        }
    }

    public void setActivity( bool flag ) { 
        enabled = flag;
    }



}
