/*
 * Names easing curves; QuadInOut is the only one.
 */
namespace Shared
{
    public enum EaseType
    {
        QuadInOut
    }
}
