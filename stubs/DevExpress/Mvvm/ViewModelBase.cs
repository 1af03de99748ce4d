// Stand-in for DevExpress.Xpf.Mvvm.ViewModelBase, the base of the GARVOLIX view models
// (parts 005, 008, 030, 036). Written from those callers: it raises PropertyChanged for a
// property given by name, by the calling member, or by a property expression.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using DevExpress.Xpf.Mvvm.Native;

namespace DevExpress.Xpf.Mvvm
{
    /// <summary>
    /// A view model that notifies bindings of its property changes.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property; with no name, for the member that calls.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged for the property the expression reads, e.g. () => Name.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> expression)
        {
            RaisePropertyChanged(ExpressionHelper.GetPropertyName(expression));
        }

        /// <summary>
        /// Raises PropertyChanged for each named property, in order.
        /// </summary>
        protected void RaisePropertiesChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
                return;
            foreach (string propertyName in propertyNames)
                RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Raises PropertyChanged for the three properties the expressions read, in order.
        /// </summary>
        protected void RaisePropertiesChanged<T1, T2, T3>(Expression<Func<T1>> expression1,
                                                          Expression<Func<T2>> expression2,
                                                          Expression<Func<T3>> expression3)
        {
            RaisePropertyChanged(expression1);
            RaisePropertyChanged(expression2);
            RaisePropertyChanged(expression3);
        }
    }
}
