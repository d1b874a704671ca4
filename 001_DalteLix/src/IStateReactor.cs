/// <summary>
/// Generic callback told each new state value of type T.
/// </summary>
public interface IStateReactor<T>
{
    void stateChanged(T state);
}
