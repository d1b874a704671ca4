/*
 * A cleanable care activity that calls a local animation toggle when it starts, succeeds and
 * stops, and adds a short delayed routine after success. Every other override hands straight to
 * CareActivity_Cleanable, so the soil level, the minigame QTE setup and the soil visuals all come
 * from that class.
 */
using System.Collections;
using UnityEngine;

public class CareActivity_BriquerCoque :CareActivity_Cleanable
{
    #region [Region] Methods

    #region [Region] Communs

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }
    #endregion

    #region Activation & Success & Stop

    public override void Activation()
    {
        base.Activation();
        HandleAnimation(true);
    }

    private void HandleAnimation(bool value)
    {
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();
        // The base success handling runs first, then the coroutine starts on this component;
        // deactivating its GameObject during the 0.1 s wait cuts the routine short.
        StartCoroutine(OnActivitySuccessRoutine());
    }

    private IEnumerator OnActivitySuccessRoutine()
    {
        HandleAnimation(false);
        yield return StartCoroutine(CleanSuccessRoutine());
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();
        HandleAnimation(false);
    }
    #endregion

    #region Corouting
    private IEnumerator CleanSuccessRoutine()
    {
        yield return new WaitForSeconds(0.1f);
    }
    #endregion

    #region [Region] Soilage

    protected override void ShowAllSoilLevelVisuals(SoilLevel level)
    {
        base.ShowAllSoilLevelVisuals(level);
    }

    protected override void HideAllSoilLevelVisuals()
    {
        base.HideAllSoilLevelVisuals();
    }

    protected override bool SoilingLogic()
    {
        return base.SoilingLogic();
    }

    #endregion

    #endregion
}
