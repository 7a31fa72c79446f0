namespace ShareView
{
    // Types that StreamContext only declares fields of; nothing calls a member of them.
    class ChannelList_Popup
    {
    }

    class DropChannel_Popup
    {
    }

    class Device_Popup
    {
    }

    class DevicePropertyPage_Popup
    {
    }

    class CustomDialog_Popup
    {
    }

    class Managed_Device
    {
    }

    class Managed_Streamer
    {
    }

    /// <summary>
    /// The shared context that StreamContext.SingletonLock creates once.
    /// </summary>
    class SINGLETONCTXT
    {
    }
}
