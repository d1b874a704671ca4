/*
 * Starts the reactor when value is true and stops it when false, then completes; value defaults to
 * false.
 */
using DalteLix.Singleton;
using DalteLix.Tico;

[System.Serializable]
public class TicoutSetBrainEventReactorActive : Ticout 
{
	public BrainEventReactor reactor;
	public bool value = false;

	public override void Execute(System.Action onDone) 
	{
		if (value)
		{
			reactor.StartToReact();
		}
		else
		{
			reactor.StopToReact();
		}
		onDone?.Invoke();
	}
}
