namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;

  using GARVOLIX.Utils.Helpers;

  using ViewModels.Surveillance.MenuCommands;

  /// <summary>
  /// This class creates a context menu
  /// </summary>
  public static class MenuHelper
  {
    /// <summary>
    /// Create a context menu for the WindowsForm.
    /// </summary>
    /// <param name="contextMenu">The context menu that have to be created.</param>
    /// <param name="commands">Menu's commands list</param>
    /// <param name="isSetAutoWidth">true: Minimal form width = (same with content) 
    ///                              false: Minimal form width is defined, have hidden text in 2* buttons + Formated last 8 buttons. Used for topsearchbar form</param>
    public static void Create(ContextMenuStrip contextMenu, List<ICommand> commands, bool isSetAutoWidth = false)
    {
      // Null or empty command list leaves the menu untouched, so no renderer is bound and no
      // Opened handler is attached.
      if (commands == null || commands.Count == 0)
        return;

      // A strip made here is local only; the caller's reference stays null and never sees it.
      if (contextMenu == null)
        contextMenu = new ContextMenuStrip();

      //Render menu and child menu 
      //Bind renderer
      contextMenu.Renderer = new CustomMenuRenderer(); // Bind custom style to ContextMenu

      foreach (var command in commands)
      {
        var item = CreateMenuItem(command, isSetAutoWidth);
        contextMenu.Items.Add(item);

        if (command.ChildCommands != null)
        {
          // Only ToolStripMenuItem can hold a drop-down, so children of a command whose item is a
          // label, separator or host are skipped.
          var parent = item as ToolStripMenuItem;

          if (parent == null)
            continue;

          // Only one level of children is built; grandchild commands are ignored.
          foreach (ICommand childCommand in command.ChildCommands)
          {
            var child = CreateMenuItem(childCommand, isSetAutoWidth);
            parent.DropDownItems.Add(child);
          }
        }
      }

      // Each call adds another Opened handler, so calling Create twice on one strip refreshes
      // items twice per opening.
      contextMenu.Opened += contextMenu_Opened;
      // Must run after items are added, since it only hooks drop-downs that exist at this point.
      SubscribeContextMenuItems(contextMenu);
    }

    /// <summary>
    /// Dispose the context menu
    /// </summary>
    /// <param name="contextMenu"> The context menu used.</param>
    public static void Dispose(ContextMenuStrip contextMenu)
    {
      if (contextMenu == null)
        return;

      // Handlers are removed before the items are disposed, because unsubscribing reads each
      // item's Tag.
      contextMenu.Opened -= contextMenu_Opened;
      UnSubscribeContextMenuItems(contextMenu);

      //inspect menu item first
      foreach (var item in contextMenu.Items.OfType<ToolStripItem>().ToList())
      {
        Dispose(item);
      }

      // Close before Dispose so an open menu is taken off screen first.
      contextMenu.Close();
      contextMenu.Dispose();
    }

    public static void ShowMenu(ToolStripDropDown menu, Control control, Point location)
    {
      var openedLocation = control.PointToScreen(location);
      var screenBounds = Screen.FromPoint(openedLocation).WorkingArea;
      // Flips the menu left of the click point when it would overrun the working area's right
      // edge, e.g. right 1920, width 200, click at X 1800 opens at 1600.
      if (openedLocation.X > screenBounds.Right - menu.Width)
        location.X -= menu.Width;
      if (openedLocation.Y > screenBounds.Bottom - menu.Height)
        location.Y -= menu.Height;

      foreach (var item in menu.Items.OfType<ToolStripMenuItem>().Where(item => item.DropDownItems.Count > 0))
      {
        // Submenus open to the left when a submenu of the item's width would no longer fit to the
        // right of the menu.
        item.DropDownDirection = (openedLocation.X > screenBounds.Right - menu.Width - item.Width) ?
                ToolStripDropDownDirection.Left :
                ToolStripDropDownDirection.Default;
      }

      menu.Show(control, location);
    }

    /// <summary>
    /// Update the context menu when it opens.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private static void contextMenu_Opened(object sender, System.EventArgs e)
    {
      var contextMenu = sender as ContextMenuStrip;

      if (contextMenu != null)
      {
        RefreshCanExecute(contextMenu.Items);
      }
    }

    private static void ContextMenu_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Right || e.KeyCode == Keys.Left)
      {
        // Marking arrows as input keys keeps the menu open and lets them move between items.
        e.IsInputKey = true;
      }
    }

    /// <summary>
    /// Create a menu item for the provided command.
    /// </summary>
    /// <param name="command">Command used</param>
    /// <param name="isSetAutoWidth">true: Minimal form width = (same with content) 
    ///                              false: Minimal form width is defined, have hidden text in 2* buttons + Formated last 8 buttons. Used for topsearchbar form</param>
    /// <returns>Context menu item</returns>
    private static ToolStripItem CreateMenuItem(ICommand command, bool isSetAutoWidth = false)
    {
      string caption = null, hint = null;
      Image glyph = null;
      AcquireMetadata(command, ref caption, ref hint, ref glyph);

      BaseItem item = null;
      CommandState cmdState = command.State;
      // Order matters: a separator carrying a label state becomes a label, and a
      // NameAndDescription state must be tested before Name in case it derives from it.
      if (cmdState is LabelCommandState)
      {
        item = new LabelItem(command, caption, hint, glyph);
      }
      else if (command is CommandSeparator)
      {
        item = new SeparatorItem(command, caption, hint, glyph);
      }
      else if (cmdState is NameAndDescriptionCommandState)
      {
        item = new NameAndDescriptionItem(command, caption, hint, glyph);
      }
      else if (cmdState is NameCommandState)
      {
        // The rename item takes its text from the state's Name, not from the metadata caption.
        item = new ChangeNameItem(command, ((NameCommandState)cmdState).Name, hint, glyph, isSetAutoWidth);
      }
      else if (cmdState is SpinEditCommandState)
      {
        item = new SpinEditItem(command, caption, hint, glyph);
      }
      else
      {
        item = new DefaultItem(command, caption, hint, glyph, isSetAutoWidth);
      }

      return item.Item;
    }

    /// <summary>
    /// Acquire shared metadata for the command.
    /// </summary>
    /// <param name="command">Command used</param>
    /// <param name="caption">Return caption</param>
    /// <param name="hint">Return hint</param>
    /// <param name="glyph">Return image</param>
    private static void AcquireMetadata(ICommand command, ref string caption, ref string hint, ref Image glyph)
    {
      ExceptionHelper.ThrowIfArgumentIsNull(command, string.Empty);

      var provider = command.Data as ICommandMetadata;
      // Metadata carried on the command wins over the shared holder's entry for its id.
      var metadata = provider ?? CommandMetadataHolder.Instance.GetMetadata(command.Id);

      var labelState = command.State as LabelCommandState;

      if (labelState != null)
      {
        caption = labelState.Name;
        hint = labelState.Hint;
      }
      else
      {
        // The shared separator needs no metadata, so caption, hint and glyph stay null.
        if (command == CommandSeparator.Value)
        {
          return;
        }

        // Any other command without metadata throws here rather than building an empty item.
        ExceptionHelper.ThrowIfArgumentIsNull(metadata, string.Empty);

        caption = metadata.GetCaption(command.State);
        hint = metadata.GetHint(command.State);
        glyph = metadata.GetGlyph(command.State);
      }
    }

    /// <summary>
    /// Refresh CanExecute status for each context menu item.
    /// </summary>
    /// <param name="items">Providing items</param>
    private static void RefreshCanExecute(ToolStripItemCollection items)
    {
      if (items == null)
        return;

      foreach (var item in items.OfType<ToolStripItem>())
      {
        // Every item must carry a BaseItem in Tag; an item added by other code throws here.
        var stripItem = (BaseItem)item.Tag;
        var command = stripItem.Command;
        if (command != null)
        {
          // Enabled is set before Update, so the update sees the command in its current state.
          item.Enabled = command.CanExecute();
          command.Update();

          var menuItem = item as ToolStripMenuItem;
          if (menuItem != null)
          {
            // Children are only refreshed when the parent has a command.
            RefreshCanExecute(menuItem.DropDownItems);
          }
        }
      }
    }

    /// <summary>
    /// Dispose single context menu item if possible.
    /// </summary>
    /// <param name="item">Context menu item</param>
    private static void Dispose(ToolStripItem item)
    {
      if (item == null)
        return;

      var baseItem = item.Tag as BaseItem;
      if (baseItem == null)
      {
        return;
      }

      // Children are disposed before the parent so their BaseItems are released while the
      // drop-down still holds them.
      var menuItem = baseItem.Item as ToolStripMenuItem;
      if (menuItem != null)
      {
        //Dispose child first.
        var childItems = menuItem.DropDownItems.Cast<ToolStripItem>().ToList();
        foreach (var childItem in childItems)
        {
          Dispose(childItem);
        }
      }

      baseItem.Dispose();
    }


    /// <summary>
    /// Subscribe arrow key event for context menu: To avoid close context menu when user type "up|down|left|right" keys 
    /// </summary>
    /// <param name="contextMenu">The context menu used.</param>
    private static void SubscribeContextMenuItems(ContextMenuStrip contextMenu)
    {
      contextMenu.PreviewKeyDown += ContextMenu_PreviewKeyDown;
      foreach (ToolStripItem item in contextMenu.Items)
      {
        BaseItem baseItem = item.Tag as BaseItem;
        // Assumes every top-level item carries a BaseItem; a null Tag throws.
        var menuItem = baseItem.Item as ToolStripMenuItem;

        if (menuItem != null)
          menuItem.DropDown.PreviewKeyDown += ContextMenu_PreviewKeyDown;
      }
    }

    /// <summary>
    /// UnSubscribe arrow key event for context menu
    /// </summary>
    /// <param name="contextMenu">The context menu used.</param>
    private static void UnSubscribeContextMenuItems(ContextMenuStrip contextMenu)
    {
      contextMenu.PreviewKeyDown -= ContextMenu_PreviewKeyDown;
      foreach (ToolStripItem item in contextMenu.Items)
      {
        BaseItem baseItem = item.Tag as BaseItem;
        var menuItem = baseItem.Item as ToolStripMenuItem;

        if (menuItem != null)
          menuItem.DropDown.PreviewKeyDown -= ContextMenu_PreviewKeyDown;
      }
    }
  }
}
