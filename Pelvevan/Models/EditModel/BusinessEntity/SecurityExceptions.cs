// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Exceptions")]
    [XmlType(TypeName = "BusinessEntitySecurityExceptions")]
    public partial class SecurityExceptions : BaseEditModel
    {
        private ObservableCollection<SecurityException> _exception;
        [XmlElement(ElementName = "Exception")]
        public ObservableCollection<SecurityException> Exception { get => _exception ??= TrackCollection(new ObservableCollection<SecurityException>()); set => SetObservableCollection(ref _exception, value, ObservableCollectionChanged); }
    }
}
