/*
 * An event delegate handing its handlers one dialog item of type T.
 */
namespace Perception.Controls
{
    public delegate void DialogItemEventHandler<T>(object sender, T item);
}
