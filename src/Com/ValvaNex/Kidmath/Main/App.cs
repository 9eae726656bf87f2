/*
 * Static app-wide state: the selected player's index, where -1 means none is chosen, and whether
 * activities start locked.
 */
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.MSUI;
using Com.ValvaNex.Kidmath.Activity;
using Com.ValvaNex.Kidmath.Messaging;
using Com.ValvaNex.Kidmath.UI;

namespace Com.ValvaNex.Kidmath.Main
{
    public class App
    {
        public static int selectedPlayerIndex = -1;

        public static bool activityLocked = true;
    }
}
