/*
 * A debug tab for the miome streaming, opened with F4, 4 or numpad 4. On each show it rewrites the
 * statics log with the streamer state, the frame count and every scene with its loaded flag. While
 * a save is active, "detect miome" finds the miome the current tiny is crawling in. It also
 * records whether that miome's "_bg" and "_fg" layers are loaded, and these flags decide which
 * unload buttons appear. Two buttons travel to the village or to the forest entrance.
 */
using debugor;
using fwp.scenes;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class DebugTiniesStream : DebugLayer
{
    private MiomeHandle _miome;
    private TiniesScenesProfil _profil;
    /// <summary>
    /// Both flags are captured only when "detect miome" is pressed and are not refreshed after an
    /// unload. The buttons stay visible until the next detection.
    /// </summary>
    private bool _bg, _fg;
    private const string pattern_bg = "_bg";
    private const string pattern_fg = "_fg";
    private string lblMiome;

    protected override string GetTabDescription()
    {
        return "stream tooling";
    }

    protected override void setup()
    {
        base.setup();
        optiInLog(30);        
        mods.Add(new ModuleUnlockKeys(this, new ModuleUnlockKeys.Keys()
        {
            defaultKey = Key.F4,
            digit = Key.Digit4,
            numpad = Key.Numpad4
        }));        
    }

    protected override void reactVisible()
    {
        base.reactVisible();
        
        logs.Statics.clear();
        
        // The frame count is logged so successive dumps can be told apart.
        logs.Statics.append(MiomesStreamer.stringify());
        logs.Statics.append(UnityEngine.Time.frameCount.ToString());
        logs.Statics.append("scenes x" + SceneManager.sceneCount);
        
        for (int index = 0; index < SceneManager.sceneCount; index++)
        {
            Scene scene = SceneManager.GetSceneAt(index);
            logs.Statics.append(scene.name + "," + scene.isLoaded);
        }
    }


    /// <summary>
    /// Returns null at the first missing link: no tiny, a crawler that is not crawling, a crawler
    /// that is not the streamer's active one, or no crawl polygon. The miome is then looked up
    /// using the polygon GameObject's name as its uid.
    /// </summary>
    private MiomeHandle detectMiome()
    {
        var tiny = TinySelector.instance.getCurrentTiny();
        if (tiny == null)
        {
            return null;
        }

        var crawler = tiny.GetCapacityOfType<KappaCrawlerProxy>();
        if (!crawler.isCrawling())
        {
            return null;
        }

        if (!TiniesStreamCrawl.instance.isActiveCrawler(crawler))
        {
            return null;
        }

        var crawlPoly = TiniesStreamCrawl.instance.GetCrawlingPoly(crawler);
        if (crawlPoly == null)
        {
            return null;
        }

        return MiomesStreamer.getMiomeHandleByMiomeUid(crawlPoly.gameObject.name);
    }    
    
    protected override void drawContent()
    {
        base.drawContent();
        
        if (SaveMgr.SaveActive == null)
        {
            return;
        }

        drawLabel("TOGGLES", 300f, 20f);
        if (drawButton("detect miome"))
        {
            _miome = detectMiome();
            if (_miome != null)
            {
                _profil = _miome.profil;
                _bg = _profil.isSpecificLayersLoaded(pattern_bg);
                _fg = _profil.isSpecificLayersLoaded(pattern_fg);
                lblMiome = "miome: "+_miome.miomeUid;
                if (_bg)
                {
                    lblMiome += " +BG";
                }
                if (_fg)
                {
                    lblMiome += " +FG";
                }
            }
        }
        // _miome keeps the last detection result, so a failed detection resets the label to
        // "-none-".
        if (_miome == null)
        {
            drawLabel("miome: -none-",300,20);
        }
        else
        {
            drawLabel(lblMiome,300,20);
            // The && means the button is drawn only when that layer group was loaded at detection
            // time.
            if (_bg && drawButton("toggle.BG"))
            {
                var layerNames = _profil.SelectLayersNames(pattern_bg);
                // Unloads the layers whose names match the pattern, passing null as the second
                // argument. Nothing in this tab loads them again.
                _profil.runtimeUnloadSpecifics(layerNames, null);
            }
            
            if (_fg && drawButton("toggle.FG"))
            {
                var layerNames = _profil.SelectLayersNames(pattern_fg);
                _profil.runtimeUnloadSpecifics(layerNames, null);
            }
        }
        
        drawUnlocks();
    }

    private void drawUnlocks()
    {
        drawSpace();
        drawLabel("MIOMES", 300f, 20f);
        
        if (drawButton("village"))
        {
            MiomesStreamer.travelToVillage();
        }
        
        if (drawButton("forest"))
        {
            // The miome uid is passed as a literal string.
            MiomesStreamer.debugTravelToMiome("forest_entrance");
        }
    }
}
