using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WelbeVel.Menus
{
  /// <summary>
  /// A message box menu. Its buttons run the callbacks that MenuManager.MessageBox added and close it;
  /// closing clears them, so the next box does not run the old ones.
  /// </summary>
  public class MessageMenu : MonoBehaviour, IMenuInActive
  {
    public MessageType messageType;
    public Text text;
    public string titel;
    public UnityEvent onConformClick = new UnityEvent();
    public UnityEvent onCancelClick = new UnityEvent();

    /// <summary>
    /// The message is the text that the box shows.
    /// </summary>
    public string message
    {
      get { return text.text; }
      set { text.text = value; }
    }

    #region Buttons
    public void ConformClick()
    {
      onConformClick.Invoke();
      MenuManager.instance.CloseMenu(gameObject.name);
    }

    public void CancelClick()
    {
      onCancelClick.Invoke();
      MenuManager.instance.CloseMenu(gameObject.name);
    }
    #endregion

    public void MenuInActive()
    {
      onConformClick.RemoveAllListeners();
      onCancelClick.RemoveAllListeners();
    }
  }
}
