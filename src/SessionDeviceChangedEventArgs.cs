/*
 * Event data for a change of a session's device, holding the device before and after; the old
 * device may be null, but the updated one is required.
 */
using System;
using Pridavex.GarneMex.API.Model;

//
// INTERNAL - Session && Device
//
internal sealed class SessionDeviceChangedEventArgs : SessionEventArgs
{
    private Device _oldDevice;
    private Device _updatedDevice;

    internal SessionDeviceChangedEventArgs(Session session, Device oldDevice, Device updatedDevice) : base(session)
    {
        if(updatedDevice == null)
        {
            throw new ArgumentNullException("updatedDevice");
        }
        this.SetOldDevice(oldDevice);
        this.SetNewDevice(updatedDevice);
    }

    public Device OldDevice()
    {
        return _oldDevice;
    }

    private void SetOldDevice(Device value)
    {
        _oldDevice = value;
    }

    public Device NewDevice()
    {
        return _updatedDevice;
    }

    private void SetNewDevice(Device value)
    {
        _updatedDevice = value;
    }
    
    /// <summary>
    /// Reads the session's Device when called, so it can differ from NewDevice if the device
    /// changed again after the event was raised.
    /// </summary>
    public Device CurrentDevice()
    {
        return this.Session.Device;
    }
}
