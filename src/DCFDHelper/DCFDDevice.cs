/*
 * Describes one device with string fields that start empty, and gives it equality over five of
 * those fields so instances compare by value.
 */
using System;
using System.Net.NetworkInformation;

namespace DCFDHelper
{
   public class DCFDDevice
   {
      public string name = "";
      public string uuid = "";
      public string friendlyName = "";
      public string ipAddress = "";
      public string deviceUri = "";
      public string catergory = "";
      public String manufacturer = "";
      public String deviceModel = "";
      public PhysicalAddress mac = PhysicalAddress.None;

      public override bool Equals(object x)
      {
         if (x == null)
         {
            return false;
         }

         if (this.GetType() != x.GetType())
         {
            return false;
         }

         DCFDDevice item = x as DCFDDevice;

         // friendlyName, manufacturer, deviceModel and mac are not compared, so devices that
         // differ only in those fields are equal.
         return (this.catergory == item.catergory 
                && this.name == item.name 
                && this.uuid == item.uuid
                && this.ipAddress == item.ipAddress
                && this.deviceUri == item.deviceUri);
      }


      /// <summary>
      /// Uses only uuid and ipAddress, which Equals also compares, so equal devices always get
      /// equal hash codes.
      /// </summary>
      public override int GetHashCode()
      {
         return uuid.GetHashCode() ^ ipAddress.GetHashCode();
      }

   }
}
