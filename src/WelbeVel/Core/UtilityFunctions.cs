using System.Globalization;

namespace WelbeVel
{
  public static class UtilityFunctions
  {
    /// <summary>
    /// Money as text with thousands separators: 1500 gives "$1,500".
    /// </summary>
    public static string ConvertToMoney(int money)
    {
      return "$" + money.ToString("N0", CultureInfo.InvariantCulture);
    }
  }
}
