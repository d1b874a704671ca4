/*
 * Declares TiniesErrorCatcher as a subclass of ErrorCatcherDisplay that adds and overrides
 * nothing.
 */
using fwp.debug;

public class TiniesErrorCatcher : ErrorCatcherDisplay
{

}
