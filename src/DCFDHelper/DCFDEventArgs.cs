/*
 * Carries an event type and a payload object; description returns the payload's ToString text and
 * event_obj returns the payload itself.
 */
using System;

namespace DCFDHelper
{
   public class DCFDEventArgs : EventArgs
   {
      private Object _description;
      private DCFDEventType _type;
      public DCFDEventArgs(DCFDEventType t, Object desc)
      {
         _type = t;
         _description = desc;
      }

      public string description
      {
         // Throws if the payload given to the constructor was null.
         get { return _description.ToString(); }
      }

      public DCFDEventType type
      {
         get { return _type; }
      }

      public Object event_obj
      {
         get { return _description; }
      }

   }
}
