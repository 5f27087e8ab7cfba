/*
 * Tests the DCFDHelper value types: DCFDDevice equality and hashing, what DCFDEventArgs keeps, and
 * the AthErr error ids. Device<T> fills category, name and URI with fixed values, so only uuid, IP
 * address and runtime type vary between the equality cases.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Pritebex.DirectConnect.Error;
using Xunit;

namespace DCFDHelper.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// Adds nothing; it gives a device equal in every field but its runtime type.
        /// </summary>
        private class SubDevice : DCFDDevice
        {
        }

        /// <summary>
        /// The new() constraint lets one helper build either DCFDDevice or SubDevice.
        /// </summary>
        private static T Device<T>(string uuid, string ip) where T : DCFDDevice, new()
        {
            T device = new T();
            device.catergory = "printer";
            device.name = "dev";
            device.uuid = uuid;
            device.ipAddress = ip;
            device.deviceUri = "http://dev/";
            return device;
        }

        [Fact]
        public void DevicesEqualOnIdentityFieldsOnly()
        {
            DCFDDevice a = Device<DCFDDevice>("u1", "10.0.0.1");
            DCFDDevice b = Device<DCFDDevice>("u1", "10.0.0.1");
            b.mac = PhysicalAddress.Parse("00-11-22-33-44-55");
            b.manufacturer = "maker";
            b.deviceModel = "model";
            b.friendlyName = "friendly";

            // b differs in MAC, manufacturer, model and friendly name, yet Equals and GetHashCode
            // agree, so those fields take no part in identity; the HashSet lookup needs both.
            Assert.True(a.Equals(b));
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.Contains(b, new HashSet<DCFDDevice> { a });

            // Uuid, IP address and exact type each break equality on their own, and null gives
            // false rather than throwing.
            Assert.False(a.Equals(Device<DCFDDevice>("u2", "10.0.0.1")));
            Assert.False(a.Equals(Device<DCFDDevice>("u1", "10.0.0.2")));
            Assert.False(a.Equals(Device<SubDevice>("u1", "10.0.0.1")));
            Assert.False(a.Equals(null));
        }

        [Fact]
        public void EventArgsCarryTypeAndDevice()
        {
            DCFDDevice device = Device<DCFDDevice>("u1", "10.0.0.1");
            DCFDEventArgs received = null;
            DCFDEventHandler handler = (sender, e) => received = e;
            // The handler is invoked directly, so this checks only that the args keep the type and
            // device they were given and that description is the device's ToString.
            handler(this, new DCFDEventArgs(DCFDEventType.Added, device));

            Assert.Equal(DCFDEventType.Added, received.type);
            Assert.Same(device, received.event_obj);
            Assert.Equal(device.ToString(), received.description);
        }

        [Fact]
        public void ErrorIdsAreDistinctAndClearOfCategoryBits()
        {
            // Casting to int[] relies on AthErr having int as its underlying type; the HashSet
            // count then matches the array length only if no two members share a value.
            int[] ids = (int[])Enum.GetValues(typeof(AthErr));
            Assert.Equal(ids.Length, new HashSet<int>(ids).Count);
            // Every id must be smaller than LogCategory.AutoRecover.
            Assert.All(ids, id => Assert.True(id < (int)LogCategory.AutoRecover));
            Assert.Equal("SrvServiceStop", AthErr.SrvServiceStop.ToString());
        }
    }
}
