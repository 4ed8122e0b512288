/*
 * Generic event arguments carrying one value of type T, fixed at construction and exposed
 * read-only as EventParameter.
 */
namespace DorsaTro.Comms
{
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T aT)
        {
            _EventParameter = aT;
        }

        public T EventParameter
        {
            get
            {
                return _EventParameter;
            }
        }

        T _EventParameter;
    }
}
