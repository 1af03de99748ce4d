/*
 * Event arguments carrying one selected item of any type, set once in the constructor and read
 * through Object.
 */
using System;

namespace GARVOLIX.ViewModels.Utilities
{
    public class SelectedItemEventArgs<T> : EventArgs
    {
        private readonly T _obj;
        public T Object { get { return _obj; } }

        public SelectedItemEventArgs(T obj)
        {
            _obj = obj;
        }
    }
}
