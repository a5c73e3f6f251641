/*
 * Forwards lines and exceptions written through the provider to Log, each under the category fixed
 * when the provider is made.
 */
using System;
using Pridavex.GarneMex.API;

internal sealed partial class LogProvider : ILogProvider
{
   private readonly string category;

   public LogProvider(string category)
   {
      this.category = category;
   }

   public void WriteLine(string message)
   {
      Log.Write(category, message);
   }

   public void WriteLine(Exception exception)
   {
      Log.Write(category, exception);
   }
}
