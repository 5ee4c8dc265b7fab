// Stand-in for Plugin.BluetoothLE: the phone's adapter is on and finds no device; a scan runs
// until StopScan, which completes it.
using System;
using System.Collections.Generic;

namespace Plugin.BluetoothLE
{
    public static class CrossBleAdapter
    {
        public static IAdapter Current { get; } = new Adapter();
    }

    public interface IAdapter
    {
        AdapterStatus Status { get; }
        bool IsScanning { get; }
        IObservable<IScanResult> Scan();
        void StopScan();
        bool CanOpenSettings();
        void OpenSettings();
    }

    public enum AdapterStatus
    {
        PoweredOn
    }

    public interface IScanResult
    {
        IDevice Device { get; }
        IAdvertisementData AdvertisementData { get; }
    }

    public interface IDevice
    {
        string Name { get; }
        object NativeDevice { get; }
    }

    public interface IAdvertisementData
    {
        Guid[] ServiceUuids { get; }
    }

    class Adapter : IAdapter, IObservable<IScanResult>
    {
        readonly List<IObserver<IScanResult>> scanners = new List<IObserver<IScanResult>>();

        /// <summary>
        /// Always PoweredOn here, unlike the library, which reports the adapter's actual state.
        /// </summary>
        public AdapterStatus Status => AdapterStatus.PoweredOn;

        public bool IsScanning
        {
            get { lock (scanners) return scanners.Count > 0; }
        }

        public IObservable<IScanResult> Scan() => this;

        public IDisposable Subscribe(IObserver<IScanResult> observer)
        {
            lock (scanners) scanners.Add(observer);
            return new Unsubscriber(() => { lock (scanners) scanners.Remove(observer); });
        }

        public void StopScan()
        {
            IObserver<IScanResult>[] stopped;
            lock (scanners)
            {
                stopped = scanners.ToArray();
                scanners.Clear();
            }
            foreach (var observer in stopped) observer.OnCompleted();
        }

        public bool CanOpenSettings() => false;

        /// <summary>
        /// Does nothing here, unlike the library, which opens the platform's Bluetooth settings
        /// where it can.
        /// </summary>
        public void OpenSettings()
        {
        }

        class Unsubscriber : IDisposable
        {
            readonly Action dispose;
            public Unsubscriber(Action dispose) => this.dispose = dispose;
            public void Dispose() => dispose();
        }
    }
}
