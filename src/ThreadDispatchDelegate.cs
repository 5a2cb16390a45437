/*
 * Declares two internal void delegate shapes, one taking no arguments and one taking a single
 * object argument.
 */
namespace StarForce
{
    internal delegate void ThreadDispatchDelegate();

    internal delegate void ThreadDispatchDelegateArg(object arg);
}
