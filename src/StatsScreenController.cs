/*
 * Runs the stats screen, which holds four menus: stats, stash, logs and feats. Awake subscribes to
 * each menu's enable and disable events. Start shows only the stats menu and plays "Enter".
 * enterComplete then restores the selection and the menu input layout. Update pages through the
 * menus in list order and backs out of the screen, but only while no log modal is open. Backing
 * out plays "Exit", and exitComplete then loads the title screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatsScreenController : MenuScreenController
{
  public LocalizedTextController titleController;
  public Animator animator;

  [Header("Menus")]
  public MenuController statsMenu;
  public MenuController stashMenu;
  public MenuController logsMenu;
  public MenuController featsMenu;

  private List<MenuController> menus;

  [NonSerialized]
  public bool logModalUp = false;


  public override void Awake()
  {
    base.Awake();
    // The order of this list sets the paging order, and pageLeftHandler and pageRightHandler step
    // through it by -1 and +1.
    menus = new List<MenuController>();
    menus.Add(statsMenu);
    menus.Add(stashMenu);
    menus.Add(logsMenu);
    menus.Add(featsMenu);

    foreach (MenuController menu in menus)
    {
      menu.onMenuDisabled += menuDisabledHandler;
      menu.onMenuEnabled += menuEnabledHandler;
    }
  }

  void Start()
  {
    statsMenu.gameObject.SetActive(true);
    stashMenu.gameObject.SetActive(false);
    logsMenu.gameObject.SetActive(false);
    featsMenu.gameObject.SetActive(false);

    ControllerManager.setInputLayout(false, 0);

    animator.Play("Enter");
    // Sets the current menu without calling changeMenu, so no tab swap and no footer animation
    // plays on entry.
    currentMenu = statsMenu;
  }

  void enterComplete()
  {
    eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
    ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.MENU, 0);
  }

  void Update()
  {
    if(!logModalUp)
    {
      // The else-if chain handles at most one action per frame, and back takes priority over
      // paging.
      if (ControllerManager.getButtonDown(WidgetSatchelAction.BACK))
      {
        backHandler();
      }
      else if (ControllerManager.getButtonDown(WidgetSatchelAction.PAGE_LEFT))
      {
        pageLeftHandler();
      }
      else if (ControllerManager.getButtonDown(WidgetSatchelAction.PAGE_RIGHT))
      {
        pageRightHandler();
      }
    }
  }

  /// <summary>
  /// Runs after base.changeMenu and reads the base class's currentMenu and nextMenu fields to swap
  /// the tab highlights before "Swap Footer" plays.
  /// </summary>
  public override void changeMenu(MenuController _nextMenu, bool instantChange = false)
  {
    base.changeMenu(_nextMenu, instantChange);

    currentMenu.tab.disableTab();
    nextMenu.tab.enableTab();

    animator.Play("Swap Footer");
  }

  public void swapFooterObjects()
  {
    // The footer title takes its string from the incoming menu and redraws it immediately.
    titleComponent.localizedStringObject = nextMenu.title;
    titleComponent.languageChangeHandler();
  }

  public override void backHandler()
  {
    base.backHandler();

    // Clears the selection, so no menu item reacts to input while the exit animation plays.
    eventSystem.SetSelectedGameObject(null);

    animator.Play("Exit");
  }

  void exitComplete()
  {
    transitionScreen.transitionToScene(WidgetSatchelScene.titleScreen, false, true);
  }

  void pageLeftHandler()
  {
    changeMenu(WidgetSatchelUtilities.iterateList<MenuController>(menus, currentMenu, -1), false);
  }

  void pageRightHandler()
  {
    changeMenu(WidgetSatchelUtilities.iterateList<MenuController>(menus, currentMenu, 1), false);
  }


}
