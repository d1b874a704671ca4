/// <summary>
/// Adds no members; it behaves exactly as OisterNpcDialogs under its own type.
/// </summary>
public class OisterNpcReminderDialogs : OisterNpcDialogs
{
}
