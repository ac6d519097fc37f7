// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// Root element of a solution file ({Name}_Solution.xml).
    /// </summary>
    [XmlRoot(ElementName = "PelvevanSolution")]
    public partial class PelvevanSolutionEditModel : BaseEditModel
    {
        /// <summary>
        /// Each section of the solution file is a child element written in declaration order, from
        /// SolutionSettings to BasementCalls, and each setter goes through SetValue. None of the
        /// nine fields is initialised, so a freshly constructed solution has every section null.
        /// </summary>
        private SolutionSettings _solutionSettings;
        [XmlElement(ElementName = "SolutionSettings")]
        public SolutionSettings SolutionSettings { get => _solutionSettings; set => SetValue(ref _solutionSettings, value); }

        private BaseEntitiesSection _baseEntities;
        [XmlElement(ElementName = "BaseEntities")]
        public BaseEntitiesSection BaseEntities { get => _baseEntities; set => SetValue(ref _baseEntities, value); }

        private BusinessEntitiesSection _businessEntities;
        [XmlElement(ElementName = "BusinessEntities")]
        public BusinessEntitiesSection BusinessEntities { get => _businessEntities; set => SetValue(ref _businessEntities, value); }

        private BusinessEntityListsSection _businessEntityLists;
        [XmlElement(ElementName = "BusinessEntityLists")]
        public BusinessEntityListsSection BusinessEntityLists { get => _businessEntityLists; set => SetValue(ref _businessEntityLists, value); }

        /// <summary>
        /// A section missing from the file stays null after load and is omitted on save. Code
        /// walking PelvevanBusinessEntities must therefore check the section itself before reading
        /// its PelvevanBusinessEntity collection: that collection is created on first read inside
        /// the section, but the section is not.
        /// </summary>
        private PelvevanBusinessEntitiesSection _pelvevanBusinessEntities;
        [XmlElement(ElementName = "PelvevanBusinessEntities")]
        public PelvevanBusinessEntitiesSection PelvevanBusinessEntities { get => _pelvevanBusinessEntities; set => SetValue(ref _pelvevanBusinessEntities, value); }

        private BusinessControllersSection _businessControllers;
        [XmlElement(ElementName = "BusinessControllers")]
        public BusinessControllersSection BusinessControllers { get => _businessControllers; set => SetValue(ref _businessControllers, value); }

        private LookUpsSection _lookUps;
        [XmlElement(ElementName = "LookUps")]
        public LookUpsSection LookUps { get => _lookUps; set => SetValue(ref _lookUps, value); }

        private CopyActionsSection _copyActions;
        [XmlElement(ElementName = "CopyActions")]
        public CopyActionsSection CopyActions { get => _copyActions; set => SetValue(ref _copyActions, value); }

        /// <summary>
        /// This is the last element of the root, so a section declared after it is written after
        /// BasementCalls in every saved solution file; like the others, it is null until assigned
        /// or loaded.
        /// </summary>
        private BasementCallsSection _basementCalls;
        [XmlElement(ElementName = "BasementCalls")]
        public BasementCallsSection BasementCalls { get => _basementCalls; set => SetValue(ref _basementCalls, value); }
    }
}
