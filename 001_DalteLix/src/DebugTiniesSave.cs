/*
 * A debug tab for inspecting and changing the active save. setup registers the F8, 8 and numpad 8
 * keys and stores the layer in a static field. Catalog presets arrive from outside through
 * injectPresets. Each time the tab is shown, the list of save-preset file names is rebuilt. Each
 * draw does nothing while no save exists. Otherwise it lays out columns counted from the right
 * screen edge, so column n starts n button widths left of it. The preset and catalog lists are
 * drawn only once presets have been injected. Reload and catalog buttons hide the layer after
 * acting.
 */
using System;
using System.Collections.Generic;
using debugor;
using fwp.verbosity;
using DalteLix.Map;
using UnityEngine;
using UnityEngine.InputSystem;

public class DebugTiniesSave : DebugLayerTinies
{
    /// <summary>
    /// Assigned in setup, so it refers to the most recently set-up layer.
    /// </summary>
    public static DebugTiniesSave instance;
    /// <summary>
    /// Bare file names, with no folders, rebuilt on every reactVisible.
    /// </summary>
    private string[] _saves;
    private CatalogPreset[] _presets;
    /// <summary>
    /// A copy of the map fog texture, taken by the "map: show fog" button and drawn in the
    /// bottom-right corner while a save exists.
    /// </summary>
    private Texture2D _fog;
    /// <summary>
    /// Lives only on this instance, so duplicate names restart at "copy (1)" each run.
    /// </summary>
    private int save_duplic_cnt;

    protected override string GetTabDescription()
    {
        return "save.view";
    }

    protected override void setup()
    {
        base.setup();
        instance = this;
        // The layer can be reached with F8, the 8 digit key or numpad 8.
        mods.Add(new ModuleUnlockKeys(this, new ModuleUnlockKeys.Keys()
        {
            defaultKey = Key.F8,
            digit = Key.Digit8,
            numpad = Key.Numpad8
        }));
    }

    public void injectPresets(CatalogPreset[] presets)
    {
        _presets = presets;
    }

    protected override void reactVisible()
    {
        base.reactVisible();
        // Rebuilt on each show, so preset files added while the game runs appear the next time the
        // tab opens.
        _saves = solveLocalSavesFiles();
    }

    protected override void drawContent()
    {
        base.drawContent();
        // Returns before every column, so even the preset and catalog lists stay hidden until a
        // save exists.
        if (!SaveMgr.HasSave)
        {
            return;
        }

        // Column numbers are offsets from the right edge: 1 is rightmost, 5 is the powers column,
        // 6 and 7 hold the save presets and 8 holds the catalogs.
        drawColumnSave(1);
        drawColumnAchievements(2);
        drawColumnExplo(3);
        drawColumnVillage(4);
        drawColumnPowers(5);

        // Both preset lists wait for injectPresets, even though drawSavesFlow reads _saves rather
        // than _presets.
        if (_presets != null)
        {
            drawSavesFlow();
            drawSaveCatalogs(8);
        }
    }

    public static string[] solveLocalSavesFiles()
    {
        string[] saves = SaveMgr.getStreamaSavesPresets();
        var output = new List<string>();
        foreach (string file in saves)
        {
            // Backslashes become slashes so one LastIndexOf finds the last separator. For example,
            // "dir\\sub\\a.sav" becomes "a.sav". With no separator, LastIndexOf gives -1, and +1
            // keeps the whole string.
            var packed = file.Replace("\\", "/");
            packed = packed.Substring(packed.LastIndexOf("/") + 1);
            output.Add(packed);
        }

        return output.ToArray();
    }

    private void drawSavesFlow()
    {
        // Only y is reset. x still holds the powers column position from the previous draw, so the
        // header lands there.
        guiPosition.y = 0;
        drawLabel("SAVE.PRESETS x" + _saves.Length, 300f, 20f);
        for (int i = 0; i < _saves.Length; i++)
        {
            string item = _saves[i];
            // Presets alternate between two columns. Index 0 goes at width − 6·BtnSizeW, index 1
            // at width − 7·BtnSizeW, index 2 back in column 6, and so on.
            guiPosition.x = UnityEngine.Screen.width - BtnSizeW * (6 + i % 2);
            if (drawButton(item,i%2 != 0))
            {
                Debug.LogWarning("debug.save.preset : " + item);
                // Reloads by the bare file name produced in solveLocalSavesFiles, then hides the
                // layer.
                SaveMgr.doReload(item);
                queryVisibility(false);
            }
        }
    }

    private void drawSaveCatalogs(int column)
    {
        guiPosition.x = UnityEngine.Screen.width - BtnSizeW * column;
        guiPosition.y = 0;
        drawLabel("SAVE.CATALOGS x" + _presets.Length, 300f, 20f);

        foreach (var catalog in _presets)
        {
            if (drawButton(catalog.name))
            {
                Debug.LogWarning("debug.save.catalogs :" + catalog);
                catalog.apply();
                // After a catalog is applied, the home menu is told the save was reloaded, if that
                // screen exists.
                ScreenHomeMenu screenHome =TiniesOverlay.get<ScreenHomeMenu>();
                if (screenHome != null)
                {
                    screenHome.reloadedSave();    
                }

                queryVisibility(false);
            }
        }
    }

    private void drawColumnAchievements(int column)
    {
        guiPosition.x = UnityEngine.Screen.width - BtnSizeW * column;
        // Starts 30 pixels down because this column has no header label.
        guiPosition.y = 30;

        // With no achievements instance the column stays empty.
        if (TiniesAchievements.Instance == null)
        {
            return;
        }

        if (drawButton("reset all"))
        {
            UnityEngine.Debug.LogWarning("reset all achievements & stats");
            TiniesAchievements.Instance.resetAll();
        }
    }

    private void drawColumnSave(int column)
    {
        guiPosition.x = Screen.width - BtnSizeW * column;
        guiPosition.y = 30;

        if (drawButton("stringify"))
        {
            optiInLog(25f);
            // The log is cleared first, so each press replaces the previous dump instead of adding
            // to it.
            logs.Statics.clear();
            if (SaveMgr.SaveActive == null)
            {
                logs.Statics.append("no save");
            }
            else
            {
                logs.Statics.append(Environment.NewLine);

                logs.Statics.append("SAVE.stringified");
                logs.Statics.append(SaveMgr.SaveActive.stringify());
            }
        }

        if (drawButton("terbo"))
        {
            // This button only switches off. If EXPERIMENT is on, toggling turns it off. Otherwise
            // the flags of all three enum types are cleared, and EXPERIMENT is never switched on
            // here.
            if (Verbosity.isToggled(VerbosityUniversal.EXPERIMENT))
            {
                Verbosity.toggle(VerbosityUniversal.EXPERIMENT);
            }
            else
            {
                Verbosity.clear(typeof(VerbosityUniversal));
                Verbosity.clear(typeof(VerbosityUnity));
                Verbosity.clear(typeof(TerbositySection));
            }
        }

        if (SaveMgr.HasSave)
        {
            if (drawButton("dirty"))
            {
                SaveMgr.SaveActive.setDirty("debug.force dirty");
            }

            if (drawButton("save"))
            {
                // The save is marked dirty with its own reason before edSave runs with a different
                // reason string.
                SaveMgr.SaveActive.setDirty("debug.force save");
                SaveMgr.edSave("debug layer:forced");
            }

            if (drawButton("save (clear)"))
            {
                // Clears the active save, then writes it with edSave.
                SaveMgr.SaveActive.clear("debug.layer.save.F.button");
                SaveMgr.edSave("debug layer:clear");
            }

            if (drawButton("save (duplicate)"))
            {
                // Incremented before use, so the first copy is named "copy (1)".
                save_duplic_cnt++;
                string dupliCopy = "copy (" + save_duplic_cnt + ")";
                SaveMgr.SaveActive.duplicate(dupliCopy);
            }            
            if (_fog!= null)
            {
                float fogScreenSize;
                // The width field is assigned after height, which sets fogScreenSize to 100, so
                // the rect is 100×100. It sits 120 pixels from the right and bottom edges, leaving
                // a 20-pixel margin.
                GUI.DrawTexture(new Rect
                {
                    x= Screen.width - 120,
                    y= Screen.height - 120,
                    height= fogScreenSize =100,
                    width= fogScreenSize
                }, _fog);
            }            
        }
    }

    private void drawColumnVillage(int column)
    {
        guiPosition.x = UnityEngine.Screen.width - BtnSizeW * column;
        guiPosition.y = 0;

        drawLabel("VILLAGE", 300f, 20f);
        
        if (drawButton("buildables"))
        {
            DebugUnlocker.unlockAllBuildables();        
        }
        if (drawButton("collectibles"))
        {
            DebugUnlocker.unlockAllCollectibles();        
        }
        if (drawButton("treasures"))
        {
            DebugUnlocker.unlockAllTreasures();        
        }
        if (drawButton("vistas"))
        {
            DebugUnlocker.unlockAllVistas();        
        }
        if (drawButton("fossils"))
        {
            DebugUnlocker.unlockAllFossils();        
        }
        if (drawButton("feats.village"))
        {
            DebugUnlocker.unlockVillages();        
        }
        if(drawButton("test.kitchen"))
        {
            // The null-conditional call skips any unlock entry that is not set, with no warning.
            GuardianData.Instance.unlock_vill_kitchen?.apply();        
        }
        if(drawButton("test.mood"))
        {
            GuardianData.Instance.unlock_vill_moods?.apply();
        }        
        if (drawButton("test.flower"))
        {
            GuardianData.Instance.unlock_vill_flowers?.apply();        
        }
        if (drawButton("lantern++"))
        {
            // Logs the lantern count and the population after the step is added.
            GlobalVillageFeatures.Instance.incrLanternStep();        
            Debug.Log("> lantern x" + GlobalVillageFeatures.Instance.lanternCount);        
            Debug.Log("> populous x" + SaveViewEvents.CountPopulationGiga());        
        }
    }


    private void drawColumnPowers(int column)
    {
        guiPosition.x = UnityEngine.Screen.width - BtnSizeW * column;
        guiPosition.y = 0;

        drawLabel("UNLOCKS-POWERS", 300f, 20f);
        if (drawButton("(all) powers v1"))
        {
            DebugUnlocker.unlockPowerBasics();        
        }
        if (drawButton("(all) powers v2"))
        {
            DebugUnlocker.unlockPowerUpgrades();        
        }
        
        // One button is drawn for each of these four powers. Other powers have no individual
        // button here.
        drawPower(GameplayFeaturePower.powerUmbrella);
        drawPower(GameplayFeaturePower.powerMiner);
        drawPower(GameplayFeaturePower.powerGrappler);
        drawPower(GameplayFeaturePower.powerDiver);
    }
    /// <summary>
    /// The label lists the tiers already unlocked, and each press adds one tier. A locked power
    /// gains v1, a v1 power gains v2, and a power with both ignores the press. For example, with
    /// only the basic tier the label reads "&lt;power&gt; v1", and a press unlocks the upgrade.
    /// </summary>
    private void drawPower(GameplayFeaturePower power)
    {
        string label = power.ToString();
        bool basic = power.IsUnlocked();
        bool upgrade = SaveViewEvents.isPowerV2Unlocked(power);
        if(basic)
            label += " v1";
        if(upgrade)
            label += " v2";
        
        if (drawButton(label))
        {
            if(!basic)
                SaveViewEvents.setPowerUnlock(power);
            else if(!upgrade)
                SaveViewEvents.setPowerUpgUnlock(power);
        }
    }

    private void drawColumnExplo(int column)
    {
        guiPosition.x = UnityEngine.Screen.width - BtnSizeW * column;
        guiPosition.y = 0;
        
        drawLabel("EXPLORATION", 300f, 20f);
        if (drawButton("artefacts"))
        {
            DebugUnlocker.unlockAllArtefacts();        
        }
        if (drawButton("vanguardias"))
        {
            DebugUnlocker.unlockVanguardias();        
        }
        if (drawButton("lanravex"))
        {
            DebugUnlocker.unlockLanravex();        
        }
        if (drawButton("feats.explo"))
        {
            DebugUnlocker.unlockExplos();        
        }
        drawLabel("MAP", 300f, 20f);    
        if (drawButton("map: show fog"))
        {
            // Takes a copy rather than a live reference. The save column, drawn earlier in the
            // same pass, shows it from the next draw on.
            _fog=MapFogSerializor.Instance.MapLayer.Fog.edGetTextureCopy();
        }
        if (drawButton("map: fill"))
        {
            var map = Map.instance;
            if (map == null)
            {
                UnityEngine.Debug.LogWarning("no map present");
                // Returning leaves drawColumnExplo, so the buttons below are not drawn in this
                // pass.
                return;
            }
            var mapLayer = map.GetLayerOfType<BaseMapLayer>();
            if (mapLayer != null)
            {
                // A missing layer is skipped with no message, unlike the dump button below, which
                // warns.
                mapLayer.Fill();
            }
        }

        if (drawButton("map: dump brush png"))
        {
            var map = Map.instance;
            if (map == null)
            {
                Debug.LogWarning("no map present");
                return;
            }

            var mapLayer = map.GetLayerOfType<BaseMapLayer>();
            if (mapLayer == null)
            {
                Debug.LogWarning("no map layer presence ?");
                return;
            }

            mapLayer.debugSaveTextureToDisk();
        }
        
        if(drawButton("map: unlock (some) cairns"))
        {
            // Unlocks map-related progress plus up to four random cairn pages through
            // HelperUnlockMap.
            HelperUnlockMap.unlockRandomCairns();    
        }
        if(drawButton("map: talkTo.carto"))
        {
            HelperUnlockMap.talkToCarto();    
        }        
        if(drawButton("map: talkTo.obs"))
        {
            HelperUnlockMap.talkToObs();    
        }
    }
}
