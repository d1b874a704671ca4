/*
 * Cycles through environment scenes named "bench_enviro_" plus an entry of enviros, using the BL
 * and BR buttons. setupInternal loads the first entry. onButton picks the neighbour of the loaded
 * scene, and swapEnviro recycles factory objects, unloads the current scene and loads the new one.
 * pendingEnviro holds the latest requested name, so a load callback for an older request unloads
 * its own scene instead of replacing curEnviro.
 */
using UnityEngine;
using fwp.scenes;
using fwp.industries;
using fwp.industries.facebook;
using UnityEngine.SceneManagement;
public class BenchEnviro : TiniesObject, ISelectableButton, ISelectableAbsorb, ISelectable, iTiniesFacebook, IFacebook {

    public string[] enviros = new string[] {"simple", "complexe"};
    Scene curEnviro;
    string pendingEnviro;

    const string prefix = "bench_enviro_";
    protected override void setupInternal() {
        base.setupInternal();
        swapEnviro(enviros[0]);
    }

    /// <summary>
    /// Matches by substring and returns the first hit, so a full scene name such as
    /// "bench_enviro_complexe" maps to 1. Returns -1 when nothing matches.
    /// </summary>
    int getEnviroIndex(string nm) {
        for (int i = 0; i < enviros.Length; i++)
        {
            if(nm.Contains(enviros[i])){
                return i;
            }
        }
        return -1;
    }

    int getNextEnviro(string nm, int dir) {
        int idx = 0;
        if(nm.Length > 0) {
            idx = getEnviroIndex(nm);
        }

        // An unmatched name gives -1 here, so dir 1 lands on 0 and dir -1 on -2, which wraps to
        // the last entry.
        idx+= dir;
        if(idx >= enviros.Length) {
            idx = 0;
        }
        if(idx < 0) {
            idx = enviros.Length - 1;
        }
        return idx;
    }

    public bool onButton(InputButtons type, bool status) {
        if(!status) return false;
        
        int dir = 0;
        switch (type)
        {
            case InputButtons.BL:
                dir = -1;
                break;
            case InputButtons.BR:
                dir = 1;
                break;
        }

        if(dir == 0) {
            return false;
        }

        var idx = 0;
        // With no scene loaded, BR starts at index 1 and BL at the last index; with two entries
        // both give 1.
        if(!curEnviro.IsValid()) {
            idx = dir;            
            if(idx  < 0) {
                idx = enviros.Length - 1;
            }
        } else {
            idx = getNextEnviro(curEnviro.name, dir);
        }
        
        swapEnviro(enviros[idx]);

        return true;
        
    }

    void swapEnviro(string nm){
        Debug.Log("recycle everything !");
        FactoriesMgr.recycleEverything();
        Debug.Log("swap enviro : "+nm);
        pendingEnviro = prefix+nm;
        // An empty name only unloads, and pendingEnviro is left as the bare prefix, so any load
        // still in flight is discarded by its callback.
        if(nm.Length <= 0){
            unloadCurrent();
            return;
        }
        unloadCurrent();
        SceneLoader.loadScene(prefix+nm,(s) => {
            // A later swap has changed pendingEnviro, so this scene is stale and is unloaded
            // instead of becoming current.
            if(s.name != pendingEnviro) {
                SceneManager.UnloadSceneAsync(s.handle);
                return;
            }
            if(curEnviro != s.handle) unloadCurrent();
            curEnviro = s.handle;
            Debug.Log("loaded enviro : "+s.name, this);
        });
    }

    void unloadCurrent() {
        if(curEnviro.isLoaded){
            SceneManager.UnloadSceneAsync(curEnviro);
            // Resetting to default makes IsValid false, which onButton relies on to take its
            // no-scene path.
            curEnviro = default;
        }
    }

    public void onSelected() {
    }

    public void onUnselected() {
    }

    public bool IsSelectable() {
        return true;
    }

    public bool isAbsorb() {
        return true;
    }
}
