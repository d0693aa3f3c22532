using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// Base of the objects that report property changes (view models, model entities).
    /// </summary>
    public abstract class NotifyPropertyChangedObjectBase : INotifyPropertyChanged, INotifyPropertyChanging
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Raises PropertyChanged for the given property (the calling member when omitted).
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Called after PropertyChanged was raised for a property; derived classes react here.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
        }

        /// <summary>
        /// Raises PropertyChanged for the property the expression reads, e.g. () => Name.
        /// </summary>
        public void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException(nameof(propertyExpression));
            }

            if (!(propertyExpression.Body is MemberExpression member))
            {
                throw new ArgumentException("The expression must read a property.", nameof(propertyExpression));
            }

            RaisePropertyChanged(member.Member.Name);
        }

        /// <summary>
        /// Raises PropertyChanging for the given property (the calling member when omitted).
        /// </summary>
        public void RaisePropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged for each of the given properties.
        /// </summary>
        public void RefreshProperties(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Tells the listeners that every property may have changed (an empty property name).
        /// </summary>
        public void RefreshAllProperties()
        {
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Stores the value and raises PropertyChanging and PropertyChanged when it differs from the
        /// field; returns whether it changed.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            RaisePropertyChanging(propertyName);
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
