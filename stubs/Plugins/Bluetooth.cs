// Stand-in for the Bluetooth plugin (a device): keeps what is sent; the host raises the listener's events.
// Plain state, no radio: the host plays the other phone by setting the link with SetConnected and
// raising BluetoothEventListener's events (found devices, received messages, scan end).
using System;
using System.Collections.Generic;

public class Bluetooth {
    static Bluetooth instance;

    /// <summary>Every message passed to Send, in order (also while not connected).</summary>
    public readonly List<string> Sent = new List<string>();
    /// <summary>The name this phone reports from DeviceName; the host may change it.</summary>
    public string Name = Environment.MachineName;

    bool enabled;
    bool connected;

    /// <summary>True after Discoverable until Stop or DisableBluetooth.</summary>
    public bool Visible { get; private set; }
    /// <summary>True after SearchDevice until Stop, DisableBluetooth or the host's scan end.</summary>
    public bool Searching { get; private set; }
    /// <summary>The address of the last Connect call, null before any.</summary>
    public string ConnectAddress { get; private set; }

    public static Bluetooth Instance() {
        if (instance == null) {
            instance = new Bluetooth();
        }
        return instance;
    }

    public bool IsEnabled() {
        return enabled;
    }

    public string EnableBluetooth() {
        enabled = true;
        return "SUCCESS";
    }

    public void DisableBluetooth() {
        Stop();
        enabled = false;
    }

    public bool IsConnected() {
        return connected;
    }

    /// <summary>Asks for a link to that address; the host decides whether it comes up (SetConnected).</summary>
    public void Connect(string address) {
        ConnectAddress = address;
    }

    public void Send(string message) {
        Sent.Add(message);
    }

    /// <summary>Makes this phone visible to others; false when Bluetooth is off.</summary>
    public bool Discoverable() {
        Visible = enabled;
        return Visible;
    }

    /// <summary>Starts a scan; false when Bluetooth is off. The host reports devices and the scan end.</summary>
    public bool SearchDevice() {
        Searching = enabled;
        return Searching;
    }

    /// <summary>Ends the scan, the visibility and the link.</summary>
    public void Stop() {
        Searching = false;
        Visible = false;
        connected = false;
    }

    public string DeviceName() {
        return Name;
    }

    /// <summary>Host hook: the other phone's link comes up or drops (only while Bluetooth is on).</summary>
    public void SetConnected(bool value) {
        connected = value && enabled;
    }

    internal void ScanFinished() {
        Searching = false;
    }
}

/// <summary>
/// The plugin's callbacks. Only this class can raise its events, so the host plays the other phone
/// through the Raise methods.
/// </summary>
public static class BluetoothEventListener {
    public static event Action<string> doneReadingEvent;
    public static event Action<string> doneSendingEvent;
    public static event Action<string> foundDeviceEvent;
    public static event Action<string> connectionStateEvent;
    public static event Action foundZeroDeviceEvent;
    public static event Action scanFinishEvent;

    /// <summary>A message from the other phone arrives.</summary>
    public static void RaiseDoneReading(string data) {
        doneReadingEvent?.Invoke(data);
    }

    public static void RaiseDoneSending(string data) {
        doneSendingEvent?.Invoke(data);
    }

    /// <summary>The scan finds a device with that name (also its address).</summary>
    public static void RaiseFoundDevice(string name) {
        foundDeviceEvent?.Invoke(name);
    }

    public static void RaiseConnectionState(string state) {
        connectionStateEvent?.Invoke(state);
    }

    public static void RaiseFoundZeroDevice() {
        foundZeroDeviceEvent?.Invoke();
    }

    /// <summary>The scan ends (the device stops searching first).</summary>
    public static void RaiseScanFinish() {
        Bluetooth.Instance().ScanFinished();
        scanFinishEvent?.Invoke();
    }
}
