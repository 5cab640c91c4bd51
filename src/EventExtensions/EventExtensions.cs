/*
 * Extension methods that raise an event delegate taking zero to three parameters, but only when it
 * is not null, so a caller can fire an event with no subscribers without checking first.
 */
namespace EventExtensions
{
    public static class EventExtensions
    {


        public static void Fire(this EventDelegate eventDelegate)
        {
            // Invoking a null delegate would throw, so an event with no subscribers does nothing
            // here.
            if (eventDelegate != null)
                eventDelegate();
        }

        public static void Fire<T>(this EventDelegate<T> eventDelegate, T param)
        {
            if (eventDelegate != null)
                eventDelegate(param);
        }

        public static void Fire<T, U>(this EventDelegate<T, U> eventDelegate, T param1, U param2)
        {
            if (eventDelegate != null)
                eventDelegate(param1, param2);
        }

        public static void Fire<T, U, W>(this EventDelegate<T, U, W> eventDelegate, T param1, U param2, W param3)
        {
            if (eventDelegate != null)
                eventDelegate(param1, param2, param3);
        }
    }
}
