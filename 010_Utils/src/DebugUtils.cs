/*
 * Binds ExternalLog to the native debugutils library through P/Invoke.
 */
using System.Runtime.InteropServices;

public class DebugUtils
{
  [DllImport ("debugutils")]
  public static extern void ExternalLog(string string_val);
}
