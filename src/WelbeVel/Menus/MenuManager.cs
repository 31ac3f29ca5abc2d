/*
 * Shows and hides the menus configured in menus, addressed by index or name, and keeps a history
 * list whose index 0 is the menu on top. Opening a menu activates it, applies its ObjectEffect
 * list, calls IMenuActive on its components by reflection, sets Time.timeScale to the menu's
 * timeScale and moves it to the front of the history. Closing removes it and re-activates the next
 * menu, or restores resetTimeScale, the time scale captured while no menu was open. Awake indexes
 * MessageMenu components by MessageType for MessageBox, and OnApplicationPause can open a pause
 * menu when the app resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Reflection;
using WelbeVel.Menus;
using DG.Tweening;
using Random = UnityEngine.Random;

namespace WelbeVel.Menus
{
  public class MenuManager : MonoBehaviour
  {
    [System.Serializable]
    public class ObjectEffect
    {
      public GameObject gameObject;
      public bool enable;
    }

    [System.Serializable]
    public class Menu
    {
      public string name;
      public GameObject menu;
      public float timeScale;

      public bool initializeMenu;

      public ObjectEffect[] menuActive;
      public ObjectEffect[] menuInActive;
    }

    [System.NonSerialized]
    private static MenuManager _instance;
    public static MenuManager instance
    {
      get
      {
        if (_instance == null)
        {
          // Found lazily in the scene when no Awake has set it yet.
          _instance = FindObjectOfType<MenuManager>();
        }

        return _instance;
      }
    }

    public Menu currentMenu
    {
      get
      {
        if (menusHistory.Count == 0)
        {
          return null;
        }

        // This is the front of the history, which differs from the last opened menu if that menu
        // was opened without saveInHistory.
        return menusHistory[0];
      }
    }

    public Menu[] menus;
    public bool closeParentMenu;
    private float resetTimeScale;
    private bool started;

    /// <summary>
    /// -1 opens nothing at Start.
    /// </summary>
    public int startupMenu = -1;
    public bool saveMenuToHistory = true;

    public System.Action<Menu> menuChanged;

    private List<Menu> menusHistory = new List<Menu>();
    /// <summary>
    /// Filled in Awake; the first menu with a given MessageType wins and later ones are ignored.
    /// </summary>
    private Dictionary<MessageType, MessageWindowsInfo> messagesWindows = new Dictionary<MessageType, MessageWindowsInfo>();

    protected void Awake()
    {
      if (_instance == null)
      {
        _instance = this;
      }

      for (int i = 0; i < menus.Length; i++)
      {
        var menu = menus[i];
        var messageBox = menu.menu != null ? menu.menu.GetComponent<MessageMenu>() : null;
        if (messageBox != null)
        {
          if (!messagesWindows.ContainsKey(messageBox.messageType))
          {
            MessageWindowsInfo info = new MessageWindowsInfo();
            info.index = i;
            info.messageMenu = messageBox;
            messagesWindows.Add(messageBox.messageType, info);
          }
        }

        if (menu.menu != null)
        {
          // Briefly activating menus flagged initializeMenu lets Unity run their Awake before
          // every menu is hidden.
          menu.menu.SetActive(menu.initializeMenu);
          menu.menu.SetActive(false);
        }
      }
    }

    protected void Start()
    {
      resetTimeScale = Time.timeScale;

      if (startupMenu >= 0)
      {
        OpenMenu(startupMenu, closeParentMenu, saveMenuToHistory);
      }
      started = true;
    }

    public void CloseAllMenus()
    {
      // Restores the time scale from before any menu opened, then hides each active menu and
      // empties the history.
      Time.timeScale = resetTimeScale;

      if (menus == null)
      {
        return;
      }
      foreach (Menu menu in menus)
      {
        if (menu.menu != null && menu.menu.activeSelf)
        {
          SetMenuState(menu, false);
        }
      }

      menusHistory.Clear();
      MenuChanged(null);
    }

    public Menu OpenMenu(string name, bool closeParent = false, bool saveInHistory = true)
    {
      // No match gives -1, which makes OpenMenu(int) return null.
      int index = System.Array.FindIndex(menus, delegate (Menu m)
    {
      return m.name == name;
    });

      return OpenMenu(index, closeParent, saveInHistory);
    }

    public Menu OpenMenu(int index, bool closeParent = false, bool saveInHistory = true)
    {
      if (index < 0 || index >= menus.Length)
      {
        return null;
      }

      // Reopening the top menu does nothing and keeps the current time scale.
      if (currentMenu == menus[index])
      {
        return currentMenu;
      }

      if (menusHistory.Count == 0)
      {
        // Captured only when no menus are open, so closing back to no menus restores the gameplay
        // speed.
        resetTimeScale = Time.timeScale;
      }
      // Check if we have a menu's opend
      if (closeParent && menusHistory.Count != 0)
      {
        // The parent is hidden but stays in the history, so closing the new menu shows it again.
        SetMenuState(menusHistory[0], false);
      }

      Menu menu = menus[index];
      SetMenuState(menu, true);

      MenuChanged(menu);
      Time.timeScale = menu.timeScale;

      if (saveInHistory)
        AddMenusToHistory(menu);

      return menu;
    }

    public void CloseMenu(string name)
    {
      int index = -1;
      for (int i = 0; i < menus.Length; i++)
      {
        // Matches the GameObject name or Menu.name; an unknown name closes nothing.
        if (menus[i].name == name || menus[i].menu != null && menus[i].menu.name == name)
        {
          index = i;
          break;
        }
      }
      CloseMenu(index);
    }

    public void CloseMenu(int index)
    {
      if (index < 0 || index >= menus.Length)
      {
        return;
      }

      Menu menu = menus[index];

      menu.menu.SetActive(false);
      SetMenuState(menu, false);

      RemoveMenuFromHistory(menu);

      // Whether or not the closed menu was on top, the new front is re-activated and its timeScale
      // applied.
      if (menusHistory.Count != 0)
      {
        Time.timeScale = menusHistory[0].timeScale;
        SetMenuState(menusHistory[0], true);
        MenuChanged(menusHistory[0]);
      }
      else
      {
        Time.timeScale = resetTimeScale;
        MenuChanged(null);
      }
    }

    public void CloseCurrentMenu()
    {
      if (menusHistory.Count != 0)
      {
        SetMenuState(menusHistory[0], false);
        RemoveMenuFromHistory(menusHistory[0]);
        if (menusHistory.Count != 0)
        {
          Time.timeScale = menusHistory[0].timeScale;
          SetMenuState(menusHistory[0], true);
          MenuChanged(menusHistory[0]);
        }
      }

      if (menusHistory.Count == 0)
      {
        Time.timeScale = resetTimeScale;
        MenuChanged(null);
      }
    }

    public int pauseMenu = -1;

    public void OnApplicationPause(bool pauseStatus)
    {
      // Ignored during the first 2 seconds counted by Update, when no pause menu is set, or while
      // any menu is open.
      if (!started || count < 2f)
        return;

      if (pauseMenu == -1)
        return;

      if (currentMenu != null)
        return;

      if (!pauseStatus)
        OpenMenu(pauseMenu, false, true);

      // The pause menu opens on resume (pauseStatus false), and 0.01 seconds later the time scale
      // is forced to 0, overriding the menu's own timeScale.
      if (!pauseStatus)
      {
        DOVirtual.DelayedCall(0.01f, () =>
       {
         Time.timeScale = 0f;
       });
      }
    }


    /// <summary>
    /// Seconds since start, summed from scaled deltaTime, so it does not advance while
    /// Time.timeScale is 0.
    /// </summary>
    float count;
    private void Update()
    {
      count += Time.deltaTime;
    }

    public enum OnClickType
    {
      None,
      Diasable,
      Close,
    }

    public MessageMenu MessageBox(string message, MessageType messageType = MessageType.Default, System.Action onConformClick = null, System.Action onCancelClick = null)
    {
      return MessageBox(message, string.Empty, messageType, onConformClick, onCancelClick);
    }

    public MessageMenu MessageBox(string message, string titel = "", MessageType messageType = MessageType.Default, System.Action onConformClick = null, System.Action onCancelClick = null)
    {
      // Returns null when no menu holds a MessageMenu of that type.
      if (!messagesWindows.ContainsKey(messageType))
      {
        return null;
      }

      MessageWindowsInfo info = messagesWindows[messageType];
      OpenMenu(info.index, false, true);
      info.messageMenu.message = message;
      info.messageMenu.titel = titel;

      if (onConformClick != null)
      {
        // The callbacks are added as listeners on the message menu's events.
        info.messageMenu.onConformClick.AddListener(delegate { onConformClick(); });
      }

      if (onCancelClick != null)
      {
        info.messageMenu.onCancelClick.AddListener(delegate { onCancelClick(); });
      }

      return info.messageMenu;
    }

    private class MessageWindowsInfo
    {
      public int index;
      public MessageMenu messageMenu;
    }

    #region Helper
    // Do menu History Handeling: saves the position of the menu to the front of the menu list and removes the menu if it already exsits
    private void AddMenusToHistory(Menu menu)
    {
      // Is menu in menu history?
      int foundExistingMenu = menusHistory.IndexOf(menu);
      // Example: with history [A, B, C], opening C finds it at index 2, removes it and inserts it
      // at the front, giving [C, A, B]; opening A while it is already at 0 leaves the list as it
      // is.
      if (foundExistingMenu != 0 && foundExistingMenu != -1)
      {
        menusHistory.RemoveAt(foundExistingMenu);
      }

      if (foundExistingMenu != 0) // not the same on top of the stack
      {
        // add new menu to front
        menusHistory.Insert(0, menu);
      }
    }

    private void RemoveMenuFromHistory(Menu menu)
    {
      if (menusHistory.Count == 0)
      {
        return;
      }

      // A menu is in the history at most once, so this removes it wherever it stands
      menusHistory.Remove(menu);
    }

    protected void SetMenuState(Menu menu, bool value)
    {
      if (menu != null)
      {
        menu.menu.SetActive(value);
        if (value)
        {
          PlayObjectEffect(menu.menuActive);
          FunctionCall<IMenuActive>(menu.menu, "MenuActive");
        }
        else
        {
          PlayObjectEffect(menu.menuInActive);
          FunctionCall<IMenuInActive>(menu.menu, "MenuInActive");
        }

        AnalyticsManager.instance.CreateEvent("menus", menu.name);
      }

      // Listeners are called here and again by MenuChanged, so one OpenMenu call reaches them
      // twice with the same menu; a null menu still notifies them.
      if (menuChanged != null)
      {
        menuChanged(menu);
      }
    }

    protected void PlayObjectEffect(ObjectEffect[] objectEffects)
    {
      if (objectEffects == null)
      {
        return;
      }

      foreach (var item in objectEffects)
      {
        if (item.gameObject == null)
        {
          continue;
        }

        // Each object is set to its enable flag, and null entries are skipped.
        item.gameObject.SetActive(item.enable);
      }
    }

    protected void MenuChanged(Menu menu)
    {
      // Send menu changed update
      if (menuChanged != null)
      {
        menuChanged(menu);
      }

      if (menu != null)
      {
        AnalyticsManager.instance.CreateScreen(menu.name);
      }
    }

    protected void FunctionCall<T>(GameObject menu, string methodName, object[] paratmeters = null) where T : class
    {
      T[] callbacks = menu.GetComponents<T>();

      if (callbacks == null)
      {
        return;
      }

      System.Type callbackType = typeof(T);
      // The method is looked up by name on the interface T and invoked on each component that
      // implements it, with paratmeters null for no arguments.
      MethodInfo info = callbackType.GetMethod(methodName);

      foreach (T callback in callbacks)
      {
        if (callbacks != null)
        {
          info.Invoke(callback, paratmeters);
        }
      }
    }

    #endregion

    protected virtual void OnDestroy()
    {
      // Ensures a destroyed manager never leaves the game at a menu's time scale, such as 0.
      Time.timeScale = 1f;
    }
  }
}
