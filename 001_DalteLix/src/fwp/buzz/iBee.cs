/*
 * Declares the bee contracts: a state description, and for dynamic bees, setting and clearing a
 * message.
 */
namespace fwp.buzz
{
    public interface iBee
    {
        string stringifyBeeState();
    }

    public interface iBeeDyn : iBee
    {
        void setBuzz(string msg);
        void clearBuzz();
    }
}
