/*
 * Acts only when the current controllable is a BrainBase. In that case value goes to the cinematic
 * input blocker, and blocking also stops that brain; otherwise nothing changes.
 */
using DalteLix.Singleton;
using DalteLix.Tico;

[System.Serializable]
public class TicoutSetInputsBlockerActive : Ticout 
{
    public bool value = false;

    public override void Execute(System.Action onDone) 
    {
        BrainBase sele = TinySelector.instance.getCurrentControllable() as BrainBase;
        if(sele != null)
        {
            CinematicMgr.get().cinematicBlockerInput(value);

            if (value)
            {
                BrainUtility.Stop(sele);
            }
        }
        onDone?.Invoke();
    }
}
