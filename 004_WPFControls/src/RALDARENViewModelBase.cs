using System.ComponentModel;

namespace WPFControls {
    /// <summary>
    /// Base of the grid's view models: raises PropertyChanged for bindings, and hears the
    /// PropertyChanged of another view model it is joined to (see ListenTo).
    /// </summary>
    public class RALDARENViewModelBase : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged( string propertyName ) {
            PropertyChangedEventHandler h = PropertyChanged;
            if( h != null )
                h( this, new PropertyChangedEventArgs( propertyName ) );
        }

        /// <summary>
        /// Moves the OnOtherViewModelPropertyChanged handler from the old view model to the new
        /// one; either may be null or not notify.
        /// </summary>
        protected void ListenTo( object oldVM, object newVM ) {
            INotifyPropertyChanged n = oldVM as INotifyPropertyChanged;
            if( n != null )
                n.PropertyChanged -= OnOtherViewModelPropertyChanged;
            n = newVM as INotifyPropertyChanged;
            if( n != null )
                n.PropertyChanged += OnOtherViewModelPropertyChanged;
        }

        /// <summary>
        /// When the other view model reports that all its properties changed (no name), this one
        /// reports the same, since its properties are read through the other one. Subclasses
        /// handle single names.
        /// </summary>
        protected virtual void OnOtherViewModelPropertyChanged( object sender, PropertyChangedEventArgs e ) {
            if( string.IsNullOrEmpty( e.PropertyName ) )
                OnPropertyChanged( e.PropertyName );
        }
    }
}
