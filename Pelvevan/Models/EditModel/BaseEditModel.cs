using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// What every edit model of the configuration offers: a change tracker that can be attached
    /// to the model (and, recursively, to the models it holds) and detached again.
    /// </summary>
    public interface IBaseEditModel
    {
        IChangeTracker ChangeTracker { get; }

        /// <summary>
        /// Attaches the tracker to this model; with recursive, also to every edit model reachable
        /// through its serialized properties and collections.
        /// </summary>
        void AttachTracker(IChangeTracker tracker, bool recursive);

        /// <summary>Detaches the tracker from this model and the models below it.</summary>
        void DetachTracker();
    }

    /// <summary>
    /// Base class of the configuration's edit models. Setters call PropertyChange/SetValue/
    /// SetObservableCollection so that an attached tracker records every change. The tracker is
    /// not part of the XML or JSON shape.
    /// </summary>
    public class BaseEditModel : IBaseEditModel
    {
        private IChangeTracker changeTracker;

        public BaseEditModel()
        {
        }

        public BaseEditModel(IChangeTracker changeTracker)
        {
            this.changeTracker = changeTracker;
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreSearch]
        public IChangeTracker ChangeTracker => changeTracker;

        public void AttachTracker(IChangeTracker tracker, bool recursive)
        {
            AttachTracker(tracker, recursive, new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        public void DetachTracker()
        {
            DetachTracker(new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        private void AttachTracker(IChangeTracker tracker, bool recursive, HashSet<object> visited)
        {
            if (!visited.Add(this)) return;
            changeTracker = tracker;
            if (!recursive) return;
            foreach (var child in Children())
            {
                if (child is BaseEditModel model) model.AttachTracker(tracker, true, visited);
                else child.AttachTracker(tracker, true);
            }
        }

        private void DetachTracker(HashSet<object> visited)
        {
            if (!visited.Add(this)) return;
            changeTracker = null;
            foreach (var child in Children())
            {
                if (child is BaseEditModel model) model.DetachTracker(visited);
                else if (child.ChangeTracker != null) child.DetachTracker();
            }
        }

        /// <summary>
        /// The edit models held by the serialized public properties (single values and items of
        /// collections). XmlIgnore'd properties are not part of the model and are skipped.
        /// </summary>
        private IEnumerable<IBaseEditModel> Children()
        {
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0) continue;
                if (property.IsDefined(typeof(XmlIgnoreAttribute), true)) continue;
                if (property.PropertyType == typeof(string) || property.PropertyType.IsValueType) continue;
                object value;
                try { value = property.GetValue(this); }
                catch { continue; }
                if (value is IBaseEditModel model) yield return model;
                else if (value is IEnumerable items and not string)
                {
                    foreach (var item in items)
                        if (item is IBaseEditModel itemModel) yield return itemModel;
                }
            }
        }

        /// <summary>Records a change of a simple property.</summary>
        protected void PropertyChange([CallerMemberName] string propertyName = null)
        {
            changeTracker?.MarkChanged();
        }

        /// <summary>Records a change of a simple property (same as PropertyChange).</summary>
        protected void PropertyChanged([CallerMemberName] string propertyName = null)
        {
            changeTracker?.MarkChanged();
        }

        /// <summary>
        /// Sets a field that holds a value or a child model; a child model gets this model's
        /// tracker. The change is recorded when the value differs from the field.
        /// </summary>
        protected void SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            var changed = !EqualityComparer<T>.Default.Equals(field, value);
            field = value;
            if (changeTracker != null && value is IBaseEditModel model && model.ChangeTracker != changeTracker)
                model.AttachTracker(changeTracker, true);
            if (changed) changeTracker?.MarkChanged();
        }

        /// <summary>
        /// Replaces an observable collection: the handler moves from the old collection to the
        /// new one, its items get this model's tracker, and the change is recorded.
        /// </summary>
        protected void SetObservableCollection<T>(ref ObservableCollection<T> field, ObservableCollection<T> value,
            NotifyCollectionChangedEventHandler handler, [CallerMemberName] string propertyName = null)
        {
            if (ReferenceEquals(field, value)) return;
            if (field != null && handler != null) field.CollectionChanged -= handler;
            field = value;
            if (field != null)
            {
                if (handler != null) field.CollectionChanged += handler;
                if (changeTracker != null)
                    foreach (var item in field)
                        if (item is IBaseEditModel model) model.AttachTracker(changeTracker, true);
            }
            changeTracker?.MarkChanged();
        }

        /// <summary>
        /// Subscribes ObservableCollectionChanged to a collection the model creates itself (an
        /// empty list on first read), so additions to it are recorded like any other change.
        /// </summary>
        protected ObservableCollection<T> TrackCollection<T>(ObservableCollection<T> collection)
        {
            collection.CollectionChanged += ObservableCollectionChanged;
            return collection;
        }

        /// <summary>
        /// Handler for the collections of the model: added items get the tracker, and every
        /// add/remove/move/reset is recorded as a change.
        /// </summary>
        protected void ObservableCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (changeTracker != null && e.NewItems != null)
                foreach (var item in e.NewItems)
                    if (item is IBaseEditModel model) model.AttachTracker(changeTracker, true);
            changeTracker?.MarkChanged();
        }
    }

    /// <summary>
    /// Marks a property that the editor's configuration search does not look into.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IgnoreSearchAttribute : Attribute
    {
    }
}
