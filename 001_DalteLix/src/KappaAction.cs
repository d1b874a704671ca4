/// <summary>
/// Base for kappas that act, giving lazy access to the brain's appearance, feedbacks proxy and
/// event dispatcher.
/// </summary>
public abstract class KappaAction : KappaBase
{
    protected WrapperAppearance Appearance => brain.Appearance;


    private KappaFeedbacksProxy _feedbacks;
    protected KappaFeedbacksProxy feedbacks
    {
        get
        {
            // Resolved on first use, so brain must already be set by Init; a null lookup is
            // retried on the next access.
            if (_feedbacks == null)
            {
                _feedbacks = brain.GetConcreteCapacityOfType<KappaFeedbacksProxy>();
            }
            return _feedbacks;
        }
    }
    
    private KappaEventDispatcher _dispatcher;
    protected KappaEventDispatcher dispatcher
    {
        get
        {
            if (_dispatcher == null)
            {
                _dispatcher = brain.GetConcreteCapacityOfType<KappaEventDispatcher>();
            }
            return _dispatcher;
        }
    }
}
