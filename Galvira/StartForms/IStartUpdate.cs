/*
 * Contract for triggering an immediate update from a supplied URL.
 */
using System;

namespace Galvira.StartForms
{
   public interface IStartUpdate
   {
      void UpdateNow(String sUpdateURL);
   }
}
