/*
 * Event arguments that carry one clObject-derived object, set in the constructor and exposed
 * read-only through Object.
 */
using System;
using GARVOLIX.Client;

namespace GARVOLIX.ViewModels.PopupWindow
{
    public class AfterSaveEventArgs<T> : EventArgs where T : clObject
    {
        private readonly T _obj;

        public T Object
        {
            get { return _obj; }
        }

        public AfterSaveEventArgs(T obj)
        {
            _obj = obj;
        }
    }
}
