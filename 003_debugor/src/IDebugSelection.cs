/// <summary>
/// Declares two string producers: a text form, and a sanity report that takes a refresh flag.
/// </summary>
public interface iDebugSelection {
    string stringify();
    string sanity(bool refresh);
}
