using UnityEngine;
using WelbeVel.Menus;

namespace WelbeVel.Rateme
{
  /// <summary>
  /// Shows the rate prompt, a menu of the current scene's MenuManager.
  /// </summary>
  public class RatemeHandler : Singleton<RatemeHandler>
  {
    public string rateMenu = "Rate";

    /// <summary>
    /// Shows the prompt when the scene has a menu manager to show it.
    /// </summary>
    public void SecureShowNow()
    {
      if (MenuManager.instance != null)
      {
        MenuManager.instance.OpenMenu(rateMenu);
      }
    }
  }
}
