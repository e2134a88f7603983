/*
 * A plain holder of string fields that describe one USB device, with no behavior or validation.
 */
namespace SiENotifier
{
    public class UsbDevice2
    {
        public string name;
        public string deviceType;
        public string deviceString;
        public string vendorId;
        public string productId;
        public string serialNumber;
        public string vendorName;
        public string productName;
    }


}
