using UnityEngine;

namespace WelbeVel.Menus
{
  public enum MessageType
  {
    Default
  }

  /// <summary>
  /// Called on a menu's components when MenuManager opens it.
  /// </summary>
  public interface IMenuActive
  {
    void MenuActive();
  }

  /// <summary>
  /// Called on a menu's components when MenuManager closes it.
  /// </summary>
  public interface IMenuInActive
  {
    void MenuInActive();
  }

  /// <summary>
  /// Marks an int as an index into MenuManager.menus.
  /// </summary>
  public class MenuNameAttribute : PropertyAttribute
  {
  }
}
