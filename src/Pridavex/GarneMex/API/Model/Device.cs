using System;
using System.Net;
using Microsoft.Phone.Info;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// This class represents a mobile device, on which a Game is running.
    /// </summary>
    
    public sealed class Device : Entity, IEquatable<Device>
    {
        private string deviceUniqueID;
        private string name;
        private string systemName;
        private string fingerprint;
        private string systemModel;
        private Version systemVersion;

        // Backend attributes
        private DeviceState state;
        private byte[] certificate;
        private bool isActive;

        /// <summary>
        /// Only the id and the activation flag are set; every descriptive field stays null until a
        /// factory method or LoadFrom fills it.
        /// </summary>
        internal Device(string id, bool isActive) : base(id)
        {
            this.SetIsActive(isActive);
        }

        internal Device(Device device, IJsonValue entityKeyPath, bool activationRequest)
            : this(device, entityKeyPath, 0, activationRequest)
        {
        }
        
        /// <summary>
        /// The id comes from the "id" key of the server record, or null when no record is given;
        /// the copied device supplies only the descriptive fields.
        /// </summary>
        internal Device(Device device, IJsonValue entityKeyPath, int httpStatus, bool activationRequest) : base(entityKeyPath != null ? entityKeyPath["id", (string)null].StringValue : null)
        {
            if (device != null)
            {
                this.SetDeviceUniqueID(device.GetUniqueId());
                this.SetName(device.Name);
                this.SetModel(device.Model);
                this.SetSystemName(device.SystemName);

                // Version is a reference type, so the copy shares the same Version instance with
                // the source device.
                this.SetSystemVersion(device.SystemVersion);
                this.SetState(device.GetState());
                this.SetFingerprint(device.GetFingerprint());
                // The byte array is shared, not cloned, so both devices see any change made to its
                // contents.
                this.SetCertificateBytes(device.GetCertificateBytes());
                this.SetIsActive(device.IsActive());
            }

            // Override 'state'
            this.SetState((HttpStatusCode)httpStatus);

            if (entityKeyPath != null)
            {
                // Loaded after the status override, so a "state" key in the record wins over the
                // HTTP status.
                this.LoadFrom(entityKeyPath);
            }

            // Applied last, so the activation request always overrides both the copied flag and a
            // "has_pro_license" value from the record.
            this.SetIsActive(activationRequest);
        }

        /// <summary>
        /// The entity id starts as null; only the device unique id is required, and an empty string
        /// is rejected as well as null.
        /// </summary>
        internal Device(string deviceUniqueID, string name, string model, string systemName, Version systemVersion, bool hasProLicense) : base((string)null)
        {
            if (string.IsNullOrEmpty(deviceUniqueID))
            {
                throw new ArgumentNullException("deviceUniqueID");
            }

            this.SetDeviceUniqueID(deviceUniqueID);
            this.SetName(name);
            this.SetModel(model);
            this.SetSystemName(systemName);
            this.SetSystemVersion(systemVersion);
            this.SetIsActive(hasProLicense);
        }

        /// <summary>
        /// Maps 200 to Verified and 201 to Created; every other status is ignored, leaving the
        /// current state unchanged.
        /// </summary>
        private void SetState(System.Net.HttpStatusCode httpStatus)
        {
            if (httpStatus == HttpStatusCode.OK)
            {
                this.SetState(DeviceState.Verified);
            }
            else
            {
                if (httpStatus == HttpStatusCode.Created)
                {
                    this.SetState(DeviceState.Created);
                }
            }
        }

        internal string GetUniqueId() { return this.deviceUniqueID; }

        private void SetDeviceUniqueID(string deviceUniqueID) { this.deviceUniqueID = deviceUniqueID; }

        internal string GetFingerprint() { return this.fingerprint; }

        private void SetFingerprint(string fingerprint) { this.fingerprint = fingerprint; }

        private void SetName(string name) { this.name = name; }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string Name { get { return this.name; } }

        /// <summary>
        /// Gets the name of the system the device is running on.
        /// </summary>
        /// <value>
        /// The name of the system the device is running on.
        /// </value>
        public string SystemName { get { return this.systemName; } }

        private void SetSystemName(string systemName) { this.systemName = systemName; }

        /// <summary>
        /// Gets the version of the system the device is running on.
        /// </summary>
        /// <value>
        /// The version of the system the device is running on.
        /// </value>
        public Version SystemVersion { get { return this.systemVersion; } }

        private void SetSystemVersion(Version systemVersion) { this.systemVersion = systemVersion; }

        /// <summary>
        /// Gets the model of the device.
        /// </summary>
        /// <value>
        /// The model of the device.
        /// </value>
        public string Model { get { return this.systemModel; } }

        private void SetModel(string model) { this.systemModel = model; }

        internal DeviceState GetState() { return this.state; }

        internal void SetState(DeviceState state) { this.state = state; }

        internal string GetStateName() { return this.GetState().ToString(); }

        internal byte[] GetCertificateBytes() { return this.certificate; }

        private void SetCertificateBytes(byte[] certificate) { this.certificate = certificate; }

        internal bool IsActive() { return this.isActive; }

        internal void SetIsActive(bool isActive) { this.isActive = isActive; }

        /// <summary>
        /// Returns a value indicating whether the given identifier is the same as the one
        /// of this object.
        /// </summary>
        /// <param name="uniqueID">The unique identifier to check.</param>
        /// <returns>
        /// <c>true</c> if the given unique identifier is the same as the one of this object, otherwise <c>false</c>.
        /// </returns>
        public bool HasIdenticalUniqueID(string uniqueID) { return HasIdentical(this.GetUniqueId(), uniqueID, StringComparison.Ordinal); }

        internal bool HasName()
        {
            return !string.IsNullOrEmpty(this.Name);
        }

        internal bool HasUniqueId()
        {
            return !string.IsNullOrEmpty(this.GetUniqueId());
        }

        internal bool HasSystemName()
        {
            return !string.IsNullOrEmpty(this.SystemName);
        }

        /// <summary>
        /// Only keys present in the record overwrite fields, so a partial record keeps earlier
        /// values; an absent key never clears a field.
        /// </summary>
        internal override void LoadFrom(IJsonValue entityKeyPath)
        {
            if (entityKeyPath == null)
            {
                throw new ArgumentNullException("entityKeyPath");
            }

            if (entityKeyPath.Contains("device_id"))
            {
                this.SetDeviceUniqueID(entityKeyPath["device_id"].StringValue);
            }

            if (entityKeyPath.Contains("name"))
            {
                this.SetName(entityKeyPath["name"].StringValue);
            }

            if (entityKeyPath.Contains("model"))
            {
                this.SetModel(entityKeyPath["model"].StringValue);
            }

            if (entityKeyPath.Contains("system_name"))
            {
                this.SetSystemName(entityKeyPath["system_name"].StringValue);
            }

            if (entityKeyPath.Contains("system_version"))
            {
                // A malformed version string is handled by DateFormatter.ParseVersion, whatever
                // that method does with it.
                this.SetSystemVersion(DateFormatter.ParseVersion(entityKeyPath["system_version"].StringValue));
            }

            if (entityKeyPath.Contains("state"))
            {
                this.SetState(GetDeviceState(entityKeyPath["state"].StringValue));
            }

            if (entityKeyPath.Contains("verified"))
            {
                // The "verified" key feeds the fingerprint field, and SaveInternal writes the
                // fingerprint back under the same key, so the two must stay paired.
                this.SetFingerprint(entityKeyPath["verified"].StringValue);
            }

            if (entityKeyPath.Contains("certificate"))
            {
                // A certificate value that is not valid Base64 makes Convert.FromBase64String
                // throw FormatException and aborts the rest of the load.
                this.SetCertificateBytes(Convert.FromBase64String(entityKeyPath["certificate"].StringValue));
            }

            if (entityKeyPath.Contains("has_pro_license"))
            {
                this.SetIsActive(entityKeyPath["has_pro_license"].BooleanValue);
            }
        }

        internal override void SaveTo(IJsonWriter entityStore)
        {
            this.SaveInternal(entityStore, false);
        }

        /// <summary>
        /// When includeBackendAttributes is false only the descriptive fields are written; SaveAll passes true
        /// to add state, fingerprint, certificate and license flag.
        /// </summary>
        internal void SaveInternal(IJsonWriter entityStore, bool includeBackendAttributes)
        {
            using (entityStore.BeginObject())
            {
                if (this.HasId())
                {
                    entityStore.WriteProperty("id", this.ID);
                }
                // Written even when null, unlike id and name, which are left out when empty.
                entityStore.WriteProperty("device_id", this.GetUniqueId());

                if (this.HasName())
                {
                    entityStore.WriteProperty("name", this.Name);
                }

                // Model and system name are written unconditionally, null included.
                entityStore.WriteProperty("model", this.Model);
                entityStore.WriteProperty("system_name", this.SystemName);

                if (this.SystemVersion != null)
                {
                    entityStore.WriteProperty("system_version", this.SystemVersion.ToString());
                }

                if (includeBackendAttributes)
                {
                    entityStore.WriteProperty("state", this.GetStateName());
                    entityStore.WriteProperty("verified", this.GetFingerprint());
                    if (this.GetCertificateBytes() != null)
                    {
                        entityStore.WriteProperty("certificate", Convert.ToBase64String(this.GetCertificateBytes()));
                    }
                    // The activation flag is written under "has_pro_license", mirroring the key
                    // LoadFrom reads it from.
                    entityStore.WriteProperty("has_pro_license", this.IsActive());
                }
            }
        }

        internal override void SaveAll(IJsonWriter entityStore)
        {
            this.SaveInternal(entityStore, true);
        }

        /// <summary>
        /// Two table strings are matched case-insensitively first; anything else goes through
        /// Enum.Parse, and a null, empty or unknown name falls back to Unknown.
        /// </summary>
        private static DeviceState GetDeviceState(string state)
        {
            DeviceState result;

            if (string.Compare(state, StringTable.Get(-1558467808), StringComparison.OrdinalIgnoreCase) == 0)
            {
                result = DeviceState.Verified;
            }
            else
            {
                if (string.Compare(state, StringTable.Get(-1558467792), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result = DeviceState.Freed;
                }
                else
                {
                    try
                    {
                        // Enum.Parse also accepts numeric strings, so a number that matches no
                        // named member still parses to that value.
                        result = (DeviceState)Enum.Parse(typeof(DeviceState), state, true);
                    }
                    catch
                    {
                        result = DeviceState.Unknown;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Both parameters are ignored. Produces text such as "uid (for id, name, model)"; empty
        /// properties are skipped.
        /// </summary>
        internal string Format(string format, IFormatProvider provider)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            int parameters = 0;

            if (this.HasUniqueId())
            {
                stringBuilder.Append(this.GetUniqueId());
            }
            else
            {
                stringBuilder.Append("unknown");
            }

            DescriptiveStringAppend(ID, stringBuilder, ref parameters);
            DescriptiveStringAppend(Name, stringBuilder, ref parameters);
            DescriptiveStringAppend(this.Model, stringBuilder, ref parameters);
            DescriptiveStringAppend(SystemName, stringBuilder, ref parameters);
            DescriptiveStringAppend(this.SystemVersion != null ? this.SystemVersion.ToString() : null, stringBuilder, ref parameters);
            DescriptiveStringAppend(this.GetState().ToString(), stringBuilder, ref parameters);

            // A closing parenthesis is appended when at least one property was written, to close
            // the one that opened the first.
            this.ToDescriptiveStringAppendParameters(stringBuilder, parameters);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The first non-empty property is prefixed with " (for ", each later one with ", ";
        /// parameters counts the properties written so far.
        /// </summary>
        private static void DescriptiveStringAppend(string property, System.Text.StringBuilder stringBuilder, ref int parameters)
        {
            if (string.IsNullOrEmpty(property))
            {
                return;
            }

            // Append first entry
            if (parameters == 0)
            {
                stringBuilder.Append(" (for ");
            }
            else
            {
                stringBuilder.Append(", ");
            }

            // Append more entries
            parameters++;

            // Finally, append the property...
            stringBuilder.Append(property);
        }

        private void ToDescriptiveStringAppendParameters(System.Text.StringBuilder stringBuilder, int parameters)
        {
            if (parameters > 0)
            {
                stringBuilder.Append(")");
            }
        }

        /// <summary>
        /// Checks the values of this object for equality with another <see cref="Device"/> object.
        /// </summary>
        /// <param name="other">
        /// The other <see cref="Device"/> object to compare this object with.
        /// </param>
        /// <returns>
        /// <c>true</c> if this object is equal to that object, otherwise <c>false</c>.
        /// </returns>
        public bool Equals(Device other)
        {
            if (other == null)
            {
                return false;
            }
            if (object.ReferenceEquals(this, other))
            {
                // sometimes a quick check is worth it...
                return true;
            }

            // compare across all values
            return HasIdenticalUniqueID(other.GetUniqueId()) &&
                   HasIdentical(this.SystemName, other.SystemName, StringComparison.OrdinalIgnoreCase) &&
                   this.SystemVersion == other.SystemVersion;
        }

        /// <summary>
        /// Checks the values of this object for equality with another <see cref="Device"/> object.
        /// </summary>
        /// <param name="obj">
        /// The other <see cref="Device"/> object to compare this object with.
        /// </param>
        /// <returns>
        /// <c>true</c> if this object is equal to that object, otherwise <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            Device other = obj as Device;

            return Equals(other);
        }

        /// <summary>
        /// Returns the hash code for the unique identifier of the device.
        /// </summary>
        /// <returns>
        /// The hash code of the current object based on its unique identifier.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses only the unique id, which keeps it consistent with Equals, where a
            // null unique id never equals anything.
            return this.GetUniqueId() != null ? this.GetUniqueId().GetHashCode() : base.GetHashCode();
        }

        /// <summary>Returns a string that accurately represents this object.</summary>
        /// <returns>A string that represents this object.</returns>
        public override string ToString()
        {
            return this.Format(null, null);
        }

        internal static Device CreateLocal()
        {
            return CreateDevice(true);
        }

        internal static Device CreateDevice(bool hasProLicense)
        {
            // The constructor's id argument is the entity id, not the unique device id; the unique
            // id is set on the next line.
            Device device = new Device(null, hasProLicense);

            // DeviceExtendedProperties.GetValue returns object; this cast expects a byte array,
            // and Convert.ToBase64String throws on null.
            device.SetDeviceUniqueID(ConcreteUniqueDeviceID());
            // The hardware key, made of device name and hardware version, serves as the device's
            // display name here.
            device.SetName(GetHardwareKey());
            device.SetModel(ConcreteDeviceName());
            device.SetSystemName(ConcreteSystemName());
            device.SetSystemVersion(ConcreteSystemVersion());
            // The fingerprint is always null here, since ConcreteFingerprint returns null.
            device.SetFingerprint(ConcreteFingerprint());
            device.SetState(DeviceState.Unknown);

            return device;
        }

        internal static Device CreateWithTimestamp()
        {
            // The current tick count is appended to a table prefix, so ids made in separate ticks
            // differ.
            return CreateWithId(StringTable.Get(-1558467809) + DateTime.Now.Ticks.ToString());
        }

        internal static Device CreateWithId(string deviceUniqueID)
        {
            Device device = new Device(null, false);

            device.SetDeviceUniqueID(deviceUniqueID);
            device.SetName(GetHardwareKey());
            device.SetModel(ConcreteDeviceName());
            device.SetSystemName(ConcreteSystemName());
            device.SetSystemVersion(ConcreteSystemVersion());
            device.SetState(DeviceState.Unknown);

            return device;
        }

        internal static Device CreateFromSystemName(string deviceUniqueID, string systemName)
        {
            Device device = new Device(null, false);

            device.SetDeviceUniqueID(deviceUniqueID);
            device.SetModel("Windows Phone");
            device.SetState(DeviceState.Unknown);
            device.SetSystemName(systemName);
            // The system version is fixed at 7.0 here instead of being read from the running OS.
            device.SetSystemVersion(new Version(7, 0));

            return device;
        }

        /// <summary>
        /// Creates a unique identifier from the given byte array
        /// </summary>
        /// <param name="bytes">The byte array to create the unique identifier from.</param>
        /// <returns>The hexadecimal representation of the bytes.</returns>
        private static string ByteArrayToUniqueIDString(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            for (int i = 0; i < bytes.Length; i++)
            {
                // Format "X" omits leading zeros, so byte 0x0A becomes "A" rather than "0A", and
                // different byte arrays can give the same string.
                stringBuilder.Append(bytes[i].ToString("X", System.Globalization.CultureInfo.InvariantCulture));
            }

            return stringBuilder.ToString();
        }

        private static string ConcreteUniqueDeviceID()
        {
            return Convert.ToBase64String((byte[])DeviceExtendedProperties.GetValue("DeviceUniqueId"));
        }

        internal static string GetHardwareKey()
        {
            // A null property is concatenated as empty text, leaving just the separating space.
            return DeviceExtendedProperties.GetValue("DeviceName") + " " + DeviceExtendedProperties.GetValue("DeviceHardwareVersion");
        }

        private static string ConcreteDeviceName()
        {
            // Throws NullReferenceException if the platform returns no device name.
            return DeviceExtendedProperties.GetValue("DeviceName").ToString();
        }

        internal static string GetNullIdentifier()
        {
            return null;
        }

        private static string ConcreteSystemName()
        {
            return StringTable.Get(-1558467699);
        }

        private static Version ConcreteSystemVersion()
        {
            return Environment.OSVersion.Version;
        }

        private static string ConcreteFingerprint()
        {
            return null;
        }
    }
}
