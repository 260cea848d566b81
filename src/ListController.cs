using System.Collections.Generic;

public static class ListController
{
  // The number of item pairs whose order in current differs from their order in desired.
  public static int CalculateFlips(List<string> current, List<string> desired)
  {
    int flips = 0;
    for (int i = 0; i < current.Count; i++)
    {
      for (int j = i + 1; j < current.Count; j++)
      {
        if (desired.IndexOf(current[i]) > desired.IndexOf(current[j])) { flips++; }
      }
    }
    return flips;
  }
}
