/*
 * Boots the game with the pause overlay's scene laid out in code and continues past the home menu.
 * It then opens and closes the pause overlay, and calls the home screen, which must write the save
 * file and reopen the home menu. Throughout, no exception may be logged.
 */
using System.IO;
using DalteLix.Host;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class PauseTests : EngineTest
    {
        /// <summary>
        /// This is the setup callback for the pause scene. It builds the overlay root, a menu with
        /// a CanvasGroup, and a footer whose valid and close hints sit on PAD_SOUTH and PAD_EAST.
        /// </summary>
        static void LayOutPause(Scene scene)
        {
            var root = GameBoot.Root("overlay-pause");
            var canvas = GameBoot.Child<Canvas>(root, "canvas").gameObject;
            root.AddComponent<OverlayPause>();
            var menu = GameBoot.Child<UIPauseMenu>(canvas, "pause");
            menu.gameObject.AddComponent<CanvasGroup>();
            var bar = GameBoot.Child<UIComponentControllerInputBar>(menu.gameObject, "footer");
            SetField(menu, "footer", new UIOverlaySubscreen.InputFooter
            {
                bar = bar,
                valid = GameBoot.Hint(bar.gameObject, "valid", GameBoot.Verb("valid", InputButtons.PAD_SOUTH)),
                close = GameBoot.Hint(bar.gameObject, "close", GameBoot.Verb("back", InputButtons.PAD_EAST))
            });
            menu.buttonsContainer = GameBoot.Child<UIComponentMultipart>(menu.gameObject, "buttons");
            // Seven text buttons are made; each is assigned to the menu's private field of the
            // same name and, in the same order, to the multipart's parts.
            var buttons = new DalteLix.UIComponent.UIComponent[7];
            string[] names = { "bContinue", "bLastCheckpoint", "bBackVillage", "bBackExplo", "bControls", "bSettings", "bHome" };
            for (int i = 0; i < names.Length; i++)
            {
                var button = GameBoot.Child<UIComponentText>(menu.buttonsContainer.gameObject, names[i]);
                button.text = button.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                SetField(menu, names[i], button);
                buttons[i] = button;
            }
            SetField(menu.buttonsContainer, "parts", buttons);
            root.SetActive(true);
        }

        [Fact]
        public void PauseOpensAndClosesAndBackHomeSavesAndReopensTheHomeMenu()
        {
            GameBoot.Start();
            var exceptions = new System.Collections.Generic.List<string>();
            // Only log messages of type Exception are collected; the handler is attached before
            // the boot is run to the home menu.
            Application.logMessageReceived += (message, trace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            // The pause scene setup is registered before booting, so it is in place when that
            // scene is loaded.
            SceneManager.SetSceneSetup("Assets/Scenes/Overlays/overlay-pause.unity", LayOutPause);
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            var home = fwp.screens.ScreensManager.getScreen<ScreenHomeMenu>(string.Empty);
            // Sending CONTINUE with a null sender leaves the home menu; after 120 frames it must
            // be gone or closed.
            home.Notify(null, "CONTINUE");
            Engine.Frames(120);
            Assert.False(home != null && home.isOpened());

            OverlayPause pause = null;
            // The callback captures the opened overlay, which is read after 60 frames.
            TiniesOverlay.openOverlay<OverlayPause>(TiniesOverlays.pause, ovl => pause = ovl);
            Engine.Frames(60);
            Assert.True(pause.isOpened());
            Assert.True(TiniesOverlay.IsOverlayOpened(TiniesOverlays.pause));
            // Notifying "Close" shuts the pause overlay.
            pause.Notify(null, "Close");
            Engine.Frames(60);
            Assert.False(TiniesOverlay.IsOverlayOpened(TiniesOverlays.pause));

            string file = Application.persistentDataPath + "/saves/save.save";
            // The save file is removed first, so its presence afterwards shows that calling the
            // home screen wrote it.
            File.Delete(file);
            ScreenHomeMenu.callHomeScreen();
            Engine.Frames(300);
            Assert.True(File.Exists(file));
            Assert.True(fwp.screens.ScreensManager.getScreen<ScreenHomeMenu>(string.Empty).isOpened());
            // No exception may have been logged at any point since the handler was attached.
            Assert.Empty(exceptions);
        }
    }
}
