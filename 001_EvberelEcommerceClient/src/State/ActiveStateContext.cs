/*
 * Holds a value of any type with loading and initialization flags.
 */
namespace Evberel.Ecommerce.Client.State
{
    public class ActiveStateContext<T>
    {
        public bool Loading { get; set; }

        public bool Initialized { get; set; }

        public T    Context { get; set; }
    }
}
