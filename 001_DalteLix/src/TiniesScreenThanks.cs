/*
 * Thanks screen requested by callDemoScreenThanks after it clears the biomes and saves. Opening
 * calls SetupSilence, sets the fader, shows the footer instantly, and waits for the fader to be
 * fading. Footer close or valid closes the screen, and the wishlist input opens the wishlist.
 * Closing fades out, waits for the fade to end, then calls the home screen.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using DalteLix.Fader;
using DalteLix.Singleton;
using static UIOverlaySubscreen;
using UnityEngine;

public class TiniesScreenThanks : TiniesScreenInteractive
{
    public InputFooter footer;

    [SerializeField] UIComponentControllerInput input_wishlist;

    protected override float GetNoInputTime() => 1f;

    /* --- ACTION */

    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();
        FmodWrapper.Wrapper.SetupSilence();
        
        SingletonMono<Fader>.instance.CoverScreen(true);
        SingletonMono<Fader>.instance.RevealScreen(false);
        footer.bar.Init();
        footer.bar.AppearInstantly();
    }
    protected override IEnumerator execOpening()
    {
        yield return base.execOpening();
        yield return new WaitUntil(() => SingletonMono<Fader>.instance.IsFading);
    }


    protected override void reactAfterOpening()
    {
        base.reactAfterOpening();
        
        // The 1 s block set at creation may have run out during opening, so it restarts here and
        // counts from the end of opening.
        SetNoInputTime(1f);
        
        log("thanks.opened");
    }
    
    protected override bool OnButtonReleased(InputButtons type)
    {
        // Close and valid are checked before the wishlist input, so an input matching both a
        // footer entry and the wishlist closes the screen.
        if(footer.close != null && footer.close.matchInput(type))
        {
            close();
            return true;
        }

        if (footer.valid != null && footer.valid.matchInput(type))
        {
            close();
            return true;
        }

        if (input_wishlist != null && input_wishlist.matchInput(type))
        {
            UiSettingsHome.open_wishlist();
            return true;
        }

        return base.OnButtonReleased(type);
    }

    protected override void reactBeforeClosing()
    {
        base.reactBeforeClosing();
        log("thanks.closing.fade out");
        SingletonMono<Fader>.instance.FadeOut();
    }

    protected override IEnumerator execClosing()
    {
        // Waits for the FadeOut started in reactBeforeClosing before running the base closing.
        yield return new WaitUntil(() => !SingletonMono<Fader>.instance.IsFading);
        yield return base.execClosing();
    }

    protected override void reactAfterClosing()
    {
        base.reactAfterClosing();
        log("thanks.call home menu");
        ScreenHomeMenu.callHomeScreen();
    }

    /* ---
    *  // STATIC
    * --- */
    public static async UniTask callDemoScreenThanks()
    {
        Debug.LogWarning($"demo.thanks : clear context (biome)");
        await MiomesStreamer.clearBiomes();
        await SaveMgr.saveTravel(null);

        Debug.LogWarning($"demo.thanks : go to thanks screen");
        TinyScreenWatcher.callScreen(TinyScreen.thanks);
    }
}
