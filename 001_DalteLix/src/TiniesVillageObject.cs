/*
 * Base for village-map objects that adds village stages after the inherited setup.
 * execDelayedSetup waits until the construction manager exists and has deserialized and
 * TinySelector has a selection, and only then runs the base setup. setupDelayed then calls
 * onVillageSerialized and starts execDelayedVillage. That coroutine waits for care readiness only
 * when the village-care feature is unlocked, calls onVillageCare, and that hook waits for
 * IsCareDone before onVillageCareDone. The object registers with TinyFacebook in early setup and
 * again on rematerialize; subclasses override the empty hooks.
 */
using DalteLix.Factory;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// classe d'objet générique des maps potentiellement interactable
/// </summary>
public abstract class TiniesVillageObject:TiniesMiomeObject{

    protected override bool isVerbose(){
        return base.isVerbose()||Terbosity.Village;
    }

    /// <summary>
    /// False when GlobalVillageFeatures has no instance, as well as when villageCare is locked.
    /// </summary>
    public static bool IsVillageCarePresent=>
      GlobalVillageFeatures.Instance!=null
      &&GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageCare);



    //CORE

    protected override IEnumerator execDelayedSetup(){
      // The three waits run in order, so later conditions are checked only once the earlier ones
      // hold.
      yield return new WaitUntil(()=>TiniesConstructionManager.instance);
      yield return new WaitUntil(()=>TiniesConstructionManager.instance.HasDeserialize);
      yield return new WaitUntil(()=>TinySelector.instance != null&&TinySelector.instance.HasTinySelection);
      yield return base.execDelayedSetup();
    }

    protected override void setupDelayed(){
      base.setupDelayed();
      onVillageSerialized();
      StartCoroutine(execDelayedVillage());
    }
    protected virtual void onVillageSerialized(){}

    protected virtual IEnumerator execDelayedVillage(){
      if (IsVillageCarePresent){
        yield return new WaitUntil(()=>CareActivitiesShowManager.Instance.IsCareReady);
      }
      onVillageCare();
    }

    protected virtual void onVillageCare(){
      StartCoroutine(execDelayedVillageCare());
    }

    protected virtual IEnumerator execDelayedVillageCare(){
      // This wait does not depend on IsVillageCarePresent.
      yield return new WaitUntil(()=>CareActivitiesShowManager.Instance.IsCareDone);
      onVillageCareDone();
    }

    protected virtual void onVillageCareDone(){}

    protected override void setupInternalEarly(){
      base.setupInternalEarly();
      TinyFacebook.sub<TiniesVillageObject>(this);
    }


    public override string stringify(){
      return base.stringify()
      +stringifyFormatStatus(IsVillageCarePresent,"care.presence");
    }

    protected override void reactMaterialize(){
      base.reactMaterialize();
      TinyFacebook.sub<TiniesVillageObject>(this);
    }

}
