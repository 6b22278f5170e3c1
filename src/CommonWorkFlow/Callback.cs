/*
 * Declares a delegate type for methods that take no arguments and return nothing.
 */
namespace CommonWorkFlow
{
    public delegate void Callback();
}
