// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "BusinessControllers")]
    public partial class BusinessControllersSection : BaseEditModel
    {
        private ObservableCollection<Pelvevan.Models.EditModel.Controller.BusinessControllerEditModel> _businessController;
        [XmlElement(ElementName = "BusinessController")]
        public ObservableCollection<Pelvevan.Models.EditModel.Controller.BusinessControllerEditModel> BusinessController { get => _businessController ??= TrackCollection(new ObservableCollection<Pelvevan.Models.EditModel.Controller.BusinessControllerEditModel>()); set => SetObservableCollection(ref _businessController, value, ObservableCollectionChanged); }
    }
}
