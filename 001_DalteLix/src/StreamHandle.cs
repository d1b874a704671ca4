/// <summary>
/// Abstract base that keeps the uid given at construction for derived stream handles.
/// </summary>
public abstract class StreamHandle
{
    protected string givenUid = string.Empty;

    public StreamHandle(string uid) {
        givenUid = uid;
    }
}
