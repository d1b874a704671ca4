/*
 * Finds a LostTiniesKiller in the scene and sets its active state to value; if none is found,
 * nothing changes.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutSetLostTiniesKillerActive : Ticout 
{
	public bool value;

    public override void Execute(System.Action onDone) 
    {
		UnityEngine.Object.FindObjectOfType<LostTiniesKiller>()?.SetActive(value);
        onDone?.Invoke();
    }
}
