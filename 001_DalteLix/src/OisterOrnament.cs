/*
 * An ornament pooled by the ornament factory. Dematerializing hands it back for recycling, and
 * destroying it notifies the factory. Its candidate name joins the signature's sub identity with a
 * two-digit variant index read from the object name.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using fwp.industries;

public class OisterOrnament : OisterBase,IFactoryRandomPoolObject
{
    public SignatureOrnament signature;
    public string GetCandidateName()
    {
        return signature.IdentitySub+"-"+getVariantIndex().ToString("00");
    }

    #region factories
    public void OnRecycledByFactory()
    {
        if(!Preexist)
            dematerialize();
    }

    public SignatureRandomPool getSignature()=>signature;

    public int getSerialUidHash()=> GetSerialUid().GetHashCode();

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub<OisterOrnament>(this);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        FactoriesMgr.getFactory<FactoryOrnament>().recycle(this);
    }
    protected override void onDestroy()
    {
        base.onDestroy();
        FactoriesMgr.getFactory<FactoryOrnament>().destroy(this);
    }

    #endregion

    public int getVariantIndex()
    {
        // Takes the second piece of a split on runs of non-digits, so a name like Star_04 splits
        // into an empty piece and 04, giving 4. A piece that cannot be parsed logs an error and
        // yields 0.
        string digits = Regex.Split(name, @"\D+")[1];
        int result = 0;
        if (!int.TryParse(digits, out result))
        {
            Debug.LogError($"can't cast {digits} to integer");
        }
        return result;
    }

    public string getSUID()=>serial.GetSUIDBuffered();
    
    public string setSUID(string suid) => serial.overrideSUID(suid);
}
