/*
 * Holds identifying values for one Bluetooth device as strings, with no behaviour.
 */
namespace ObveRia.Models.Local
{
    public class BluetoothInfo
    {
        public string SerialNo { get; set; }

        public string DeviceName { get; set; }

        public string uuid { get; set; }

        public string MachineID { get; set; }
    }
}
