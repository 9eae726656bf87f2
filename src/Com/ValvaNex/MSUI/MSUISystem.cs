namespace Com.ValvaNex.MSUI
{
    /// <summary>
    /// Global switch for MSButtons: popups clear it while they animate and scenes set it again
    /// when they are ready for input.
    /// </summary>
    public class MSUISystem
    {
        public static bool interactable = true;
    }
}
