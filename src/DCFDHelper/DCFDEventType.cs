/*
 * Names the kinds of device change an event can report.
 */
namespace DCFDHelper
{
   public enum DCFDEventType
   {
      Added,
      Removed,
      Changed
   }
}
