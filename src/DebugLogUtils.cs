/*
 * Turns a list into log text with one " - item" line for each item, using ToString.
 */
using System.Collections.Generic;

public static class DebugLogUtils
{
  public static string ListToItemizedString<T>(List<T> list)
  {
    string itemized = "";
    foreach (T item in list)
    {
      itemized += $"\n - {item}";
    }
    return itemized;
  }
}
