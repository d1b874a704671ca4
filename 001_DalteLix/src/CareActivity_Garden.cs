/*
 * A watering chore with no soiling: SoilingLogic always returns false and the soil visual hooks do
 * nothing. Activation hooks the QTE's success and failure events once and launches the QTE.
 * Alongside this, a coroutine moves the player to the start point and then sets the watering
 * animation bool. Success and stop both clear that bool and remove the QTE hooks.
 */
using UnityEngine;
using fwp.industries;
using DalteLix.Anify;
using System.Collections;

/// <summary>
/// Gere l'activite d'arrosage du jardin.
/// </summary>
public class CareActivity_Garden : CareActivityChores
{
    #region [Region] Fields

    [Header("Garden QTE References")]
    [Tooltip("QTE behavior")]
    [SerializeField] protected QTE qte;

    [SerializeField] private Transform playerStartPos;
    [SerializeField] private LanravexSpawnerTool spawner;
    /// <summary>
    /// The name of the bool passed to the spawner for the player animation; it is set true after
    /// the move on activation and false on success or stop.
    /// </summary>
    [SerializeField] string playerCleanAnim = "water";

    private bool hasSub = false;
    #endregion

    #region [Region] Methods

    protected override void setupInternalEarly()
    {
        if (HardLock) return;

        base.setupInternalEarly();

        activityType += "Garden";

        TinyFacebook.sub<CareActivity_Garden>(this);
    }

    public override bool InitializeObject() => base.InitializeObject();

    public override bool IsVillageActive() => base.IsVillageActive();

    public override void MakeAvailable()
    {        
        base.MakeAvailable();
    }

    public override void MakeUnavailable()
    {        
        base.MakeUnavailable();
    }

    #region [Region] Events
    public override void Activation()
    {
        base.Activation();

        if(qte != null)
        {
            this.sub();
            qte.Launch();
        }
        // Started even when there is no QTE, so the move and the animation happen either way.
        StartCoroutine(ActivationRoutine());
    }


    private IEnumerator ActivationRoutine()
    {
        // The animation bool is set only after the move-and-rotate routine completes.
        yield return spawner.MovePlayerMerlieThenRotate(playerStartPos, TicoutOrder.Flip.Right, 0.75f);
        HandleAnimation(true);
    }


    // qte called events

    protected virtual void sub()
    {
        if (this.hasSub) return;
        this.hasSub = true;

        qte.success += this.OnQteSuccess;
        qte.failure += this.OnQteFail;
    }

    protected virtual void unsub()
    {
        if (!this.hasSub) return;
        this.hasSub = false;

        qte.success -= this.OnQteSuccess;
        qte.failure -= this.OnQteFail;
    }

    protected virtual void OnQteSuccess() => this.OnActivitySuccess();

    // stop the activity and does not finish it
    protected virtual void OnQteFail() => this.OnActivityStop();

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();
        this.HandleAnimation(false);

        this.unsub();
    }

    public override void OnActivityStop()
    {        
        base.OnActivityStop();
        HandleAnimation(false);

        this.unsub();
    }

    private void HandleAnimation(bool value)
    {
        spawner.AnimatePlayerMerlieBool(playerCleanAnim, value);
    }

    #endregion

    #region [Region] Soilage
    /// <summary>
    /// Because of this, soiling never makes a garden activity available.
    /// </summary>
    protected override bool SoilingLogic() { return false; }

    protected override void ShowAllSoilLevelVisuals(SoilLevel level) { }

    protected override void HideAllSoilLevelVisuals() { }
    #endregion

    #endregion
}
