/*
 * Static-instance MonoBehaviour whose scene becomes the active scene on Start. move detaches an
 * object and puts it into this object's scene. isInBucket tests membership by comparing scene
 * names.
 */
using fwp.halpers;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BucketLid : MonoBehaviour
{
    public static BucketLid instance;
    /// <summary>
    /// The last BucketLid to run Awake becomes the instance.
    /// </summary>
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        SceneManager.SetActiveScene(gameObject.scene);
    }

    public void move(MonoBehaviour mono)
    {
        //invert references aka child take care of his father
        if (mono.gameObject.transform.parent != null)
            mono.gameObject.transform.SetParent(null);

        HalperScene.setupObjectChildOfSceneOfObject(mono.gameObject, gameObject);
    }

    public bool isInBucket(MonoBehaviour other)
    {
        if (other == null)
            return false;
        // Compares scene names, so two scenes with the same name count as the same bucket.
        return gameObject.scene.name == other.gameObject.scene.name;
    }
}
