/*
 * Holds one menu window's number, title, operability flag and type string, all set only through
 * the constructor because every setter is private.
 */
using System;
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.TaskClient.Helpers
{
    [Serializable]
  public  class MenuWindowInfo
    {
      public int Number { get; private set; }
      public string Title { get; private set; }
      public bool CanOperateWindow { get; private set; }
      public string WindowType { get; private set; }

      /// <summary>
      /// Stores arguments without validation, so a null title or windowType, or a zero or negative
      /// number, is kept as given.
      /// </summary>
      public MenuWindowInfo(int number, string title,bool canOperateWindow,string windowType)
      {
          Number = number;
          Title = title;
          CanOperateWindow = canOperateWindow;
          WindowType = windowType;
          
      }

    }
}
