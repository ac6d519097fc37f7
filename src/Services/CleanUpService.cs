/*
 * Finds which edit models still use a configuration item, and removes items from a solution's XML
 * configuration document and from the editor's in-memory lists. Each Remove method deletes the
 * matching element through an XPath query built from the item's name. It then takes the model out
 * of the list its edit service returns and, in all but RemoveBasementCall, passes the solution to
 * editorAppState.AddPendingSolution. Basement call lookups reuse search results cached until the
 * app state raises BasementCallChanged. Entity and controller removals also prune and save
 * solution configurations through a scoped ISolutionService.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Core;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services.EditorServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Pelvevan.Blazor.Editor.Services
{
    /// <summary>
    /// Apart from the basement call cache, every field is an injected service set once in the
    /// constructor.
    /// </summary>
    public class CleanUpService : ICleanUpService
    {
        private readonly IEditorAppState editorAppState;
        private readonly IBusinessEntityEditService businessEntityEditService;
        private readonly IBaseEntityEditService baseEntityEditService;
        private readonly IBusinessEntityListEditService bListEditService;
        private readonly IPelvevanBusinessEntityEditService pelvevanBusinessEntityES;
        private readonly IPelvevanControllerEditService pelvevanControllerEditService;
        private readonly ILookupEditService lookupEditService;
        private readonly IBasementCallEditService basementCallEditService;
        private readonly IServiceProvider serviceProvider;
        private readonly ISearchEditService searchService;
        /// <summary>
        /// Null means not yet built. It is not keyed by solution: the list built for the first
        /// solution passed after a reset is reused for every later call, whatever solution is
        /// given, until BasementCallChanged sets it back to null.
        /// </summary>
        private List<IBaseEditModel>? cachedBasementCallReferenceList;

        /// <summary>
        /// Passed unchanged into every PelvevanActionResult this class returns.
        /// </summary>
        public Errors Errors { get; }

        public CleanUpService(
            IEditorAppState editorAppState,
            IBusinessEntityEditService businessEntityEditService,
            IBaseEntityEditService baseEntityEditService,
            IBusinessEntityListEditService bListEditService,
            IPelvevanBusinessEntityEditService pelvevanBusinessEntityES,
            IPelvevanControllerEditService pelvevanControllerEditService,
            ILookupEditService lookupEditService,
            ISearchEditService searchService,
            IBasementCallEditService basementCallEditService,
            IServiceProvider serviceProvider)
        {
            this.editorAppState = editorAppState;
            this.businessEntityEditService = businessEntityEditService;
            this.baseEntityEditService = baseEntityEditService;
            this.bListEditService = bListEditService;
            this.pelvevanBusinessEntityES = pelvevanBusinessEntityES;
            this.pelvevanControllerEditService = pelvevanControllerEditService;
            this.lookupEditService = lookupEditService;
            this.searchService = searchService;
            this.basementCallEditService = basementCallEditService;
            this.serviceProvider = serviceProvider;

            // The handler only drops the cache, so the next GetBasementCallReferences call runs
            // the search again; the subscription also keeps this instance reachable from
            // editorAppState.
            editorAppState.BasementCallChanged += () => { cachedBasementCallReferenceList = null; };
        }

        /// <summary>
        /// Searches only when the cache is null. If the search returns null, the cache becomes an
        /// empty list, which counts as built, so no second search happens until the next reset.
        /// </summary>
        private void UpdateBasementCallReference(PelvevanSolution solution)
        {
            if (cachedBasementCallReferenceList == null)
            {
                cachedBasementCallReferenceList = new List<IBaseEditModel>();
                // The search text is the literal "BasementCall"; the resulting models are only
                // candidates, each checked afterwards for the specific call's value.
                var results = searchService.SearchCustom(solution, "BasementCall", false, false, false, true, true, false, false);
                if (results != null)
                {
                    cachedBasementCallReferenceList.AddRange(results);
                }
            }
        }

        /// <summary>
        /// Filters the cached candidates down to those that SearchInDept reports as containing
        /// basementCall.BasementCallValue. Example: with three cached models of which only the
        /// second contains the value, the result holds just that model. Each hit is cast to
        /// BaseEditModel, so a candidate of another type throws InvalidCastException.
        /// </summary>
        public List<BaseEditModel> GetBasementCallReferences(PelvevanSolution solution, Pelvevan.Models.EditModel.BasementCalls.BasementCallEditModel basementCall)
        {
            var usedBasementCallList = new List<BaseEditModel>();

            UpdateBasementCallReference(solution);

            if (cachedBasementCallReferenceList != null)
            {
                foreach (var basement in cachedBasementCallReferenceList)
                {
                    var modelhasUsage = searchService.SearchInDept(basement, basementCall.BasementCallValue, true, false);

                    if (modelhasUsage)
                    {
                        usedBasementCallList.Add((BaseEditModel)basement);
                    }
                }
            }

            return usedBasementCallList;
        }

        /// <summary>
        /// Finds pelvevan business entities whose LinkedLists contain a list named after the
        /// controller's pelvevan business entity. Entities with null LinkedLists are skipped.
        /// </summary>
        public List<BaseEditModel> GetLinkedListsReferences(PelvevanSolution solution, BusinessControllerEditModel controller)
        {
            var linkedListReferences = new List<BaseEditModel>();

            var sbeList = pelvevanBusinessEntityES.GetList(solution);

            // The controller's entity name is read inside the lambda, so the whole chain must be
            // non-null once any entity has non-null LinkedLists. Names are compared exactly and
            // case-sensitively. For controller entity Orders, an entity whose LinkedLists hold
            // both Orders and Items is returned once, because Any stops at the first match.
            var filteredSBE = sbeList
            .Where(sbe => sbe.LinkedLists != null && sbe.LinkedLists.BusinessEntityList.Any(l =>
            controller.PelvevanBusinessEntities.PelvevanBusinessEntity.Name == l.Name))
            .ToList();

            linkedListReferences.AddRange(filteredSBE);
            return linkedListReferences;
        }

        /// <summary>
        /// The result is the pelvevan business entities that have the controller's entity name,
        /// followed by the entities that link to it. An entity in both groups appears twice.
        /// </summary>
        public List<BaseEditModel> GetControllersReferences(PelvevanSolution solution, BusinessControllerEditModel controller)
        {
            var references = new List<BaseEditModel>();
            var sbeList = pelvevanBusinessEntityES.GetList(solution);

            // Where returns a lazy sequence, compared by exact, case-sensitive name, which
            // AddRange enumerates below.
            var filteredSBE = sbeList
                .Where(sbe => sbe.Name == controller.PelvevanBusinessEntities.PelvevanBusinessEntity.Name);

            if (filteredSBE != null)
            {
                references.AddRange(filteredSBE);

                //check any linked lists into this controller
                var linkedListReferences = GetLinkedListsReferences(solution, controller);
                // Example: for controller entity Orders, an entity named Orders whose LinkedLists
                // also contain a list named Orders lands in the result at both positions.
                if (linkedListReferences != null)
                {
                    references.AddRange(linkedListReferences);
                }
            }

            return references;
        }

        /// <summary>
        /// Returns the business entity lists built on this entity, matched by exact
        /// BusinessEntityName; these are the same lists RemoveBusinessEntity deletes along with the
        /// entity.
        /// </summary>
        public List<BaseEditModel> GetBusinessEntityReferences(PelvevanSolution solution, Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel businessEntityEditModel)
        {
            var references = new List<BaseEditModel>();
            var blistEditModelList = bListEditService.GetList(solution);

            var filteredBLists = blistEditModelList.Where(x => x.BusinessEntityName == businessEntityEditModel.Name);

            if (filteredBLists != null)
            {
                references.AddRange(filteredBLists);
            }
            return references;
        }

        public List<BaseEditModel> GetLookupReferences(PelvevanSolution solution, Pelvevan.Models.EditModel.Lookup.LookUpEditModel lookup)
        {
            var references = new List<BaseEditModel>();
            // Search hits are treated only as candidates; the loop below confirms each one.
            var results = searchService.SearchCustom(solution, lookup.Name, false, false, true, false, false, false, false);

            if (results != null)
            {
                foreach(var result in results)
                {
                    // Every result is cast to BaseEntityEditModel, so the search must return only
                    // base entities; any other model type throws InvalidCastException here.
                    var baseEntityEditModel = (BaseEntityEditModel) result;
                    // A candidate counts only if one of its properties names the lookup exactly in
                    // Input.LookupName or Label.LookupName; properties with neither Input nor
                    // Label are ignored. Example: for lookup Country, a property whose Label has
                    // LookupName Country qualifies even when its Input is null.
                    if (baseEntityEditModel.Properties.Property.Any(prop =>
                    (prop.Input != null && prop.Input.LookupName == lookup.Name) ||
                    (prop.Label != null && prop.Label.LookupName == lookup.Name)))
                    {
                        references.Add((BaseEditModel) result);
                    }
                }
            }

            return references;
        }



        /// <summary>
        /// Removes the first BaseEntity element with this name and the first BusinessObject element
        /// named by its BusinessObjectName, then every editor entry with the entity's name. Names
        /// are spliced into the XPath inside single quotes, so they must not contain an apostrophe,
        /// or the query is malformed and SelectSingleNode throws.
        /// </summary>
        public PelvevanActionResult RemoveBaseEntity(PelvevanSolution solution, BaseEntityEditModel baseEntity)
        {
            //Base entities
            var xmlNode = solution.ConfigurationManager.ConfigurationFile.SelectSingleNode($"//BaseEntities/BaseEntity[@name='{baseEntity.Name}']");

            if (xmlNode != null)
            {
                xmlNode.ParentNode?.RemoveChild(xmlNode);
            }

            var businessObjectNode = solution.ConfigurationManager.ConfigurationFile.SelectSingleNode($"//BusinessObjects/BusinessObject[@name='{baseEntity.BusinessObjectName}']");

            if (businessObjectNode != null)
            {
                businessObjectNode.ParentNode?.RemoveChild(businessObjectNode);
            }

            var baseEntityEditList = baseEntityEditService.GetBaseEntityList(solution);

            // By name: after a save the restarted application lists new instances of the same entities.
            baseEntityEditList.RemoveAll(x => x.Name == baseEntity.Name);
            editorAppState.AddPendingSolution(solution);

            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.Ok, Errors);
        }

        /// <summary>
        /// Unlike the other removals, this one does not call AddPendingSolution, and it leaves
        /// cachedBasementCallReferenceList untouched; that cache changes only when the app state
        /// raises BasementCallChanged.
        /// </summary>
        public PelvevanActionResult RemoveBasementCall(PelvevanSolution solution, Pelvevan.Models.EditModel.BasementCalls.BasementCallEditModel basementCall)
        {
            var xmlNode = solution.ConfigurationManager.ConfigurationFile.SelectSingleNode($"//BasementCalls/BasementCall[@name='{basementCall.Name}']");

            if (xmlNode != null)
            {
                xmlNode.ParentNode?.RemoveChild(xmlNode);
            }

            var basementCallEditList = basementCallEditService.GetList(solution, false);
            // The editor entry is found by name, not by reference, so a different instance with
            // the same name is removed as well; only the first match goes.
            var resultToDelete = basementCallEditList.FirstOrDefault(x => x.Name == basementCall.Name);

            if (resultToDelete != null) 
            {
                basementCallEditList.Remove(resultToDelete);
            }           

            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.Ok, Errors);
        }


        /// <summary>
        /// Order: the entity's XML element, then each business entity list built on it through
        /// RemoveBusinessEntityList (which removes that list's XML and editor entry), then the
        /// editor entry, then the entity's grid layouts in the saved solution configurations.
        /// </summary>
        public PelvevanActionResult RemoveBusinessEntity(PelvevanSolution solution, Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel businessEntityEditModel)
        {
            //Remove frm configuration
            var xmlNode = solution.ConfigurationManager.ConfigurationFile.SelectSingleNode($"//BusinessEntities/BusinessEntity[@name='{businessEntityEditModel.Name}']");
            if (xmlNode != null && xmlNode is XmlElement xmlElement)
            {
                if (xmlElement.ParentNode != null)
                    xmlElement.ParentNode.RemoveChild(xmlElement);
            }

            //Remove all BE lists
            var blistEditModelList = bListEditService.GetList(solution);

            if (blistEditModelList != null)
            {
                // ToList takes a snapshot before the loop, since each RemoveBusinessEntityList
                // call removes from the list bListEditService.GetList returns; if that is the same
                // list, a lazy Where over it would throw once the list changed.
                var filteredBLists = blistEditModelList
                .Where(x => x.BusinessEntityName == businessEntityEditModel.Name)
                .ToList();

                if (filteredBLists != null)
                {
                    foreach (var beList in filteredBLists)
                    {
                        RemoveBusinessEntityList(solution, beList);
                    }
                }
            }

            //Remove from editor list
            var businessEntityList = businessEntityEditService.GetList(solution);
            businessEntityList.Remove(businessEntityEditModel);

            var baseEntityEditList = baseEntityEditService.GetBaseEntityList(solution);

            var solutionService = serviceProvider.CreateScope().ServiceProvider.GetService<Pelvevan.Services.ISolutionService>();
            var solutionConfigurations = solutionService.GetSolutionConfigurations(solution);
            // Layouts are matched by entity name and copied with ToList, so removing them from
            // BusinessEntityGridLayouts inside the loop does not change the sequence being
            // enumerated.
            var gridLayoutModelsToRemove = solutionConfigurations.BusinessEntityGridLayouts.Where(x => x.BusinessEntity == businessEntityEditModel.Name).ToList();
            foreach (var layoutModel in gridLayoutModelsToRemove)
            {
                solutionConfigurations.BusinessEntityGridLayouts.Remove(layoutModel);
            }
            // The configurations are saved here directly, while the XML edits above stay in the
            // in-memory configuration document.
            solutionService.SaveSolutionConfigurations(solution, null);

            editorAppState.AddPendingSolution(solution);

            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.Ok, Errors);
        }

        /// <summary>
        /// The XML node is matched by both the list's own name and its businessEntityName, so when
        /// several lists share a business entity, each call removes only this list's node.
        /// </summary>
        public PelvevanActionResult RemoveBusinessEntityList(PelvevanSolution solution, Pelvevan.Models.EditModel.BusinessEnitytList.BusinessEntityListEditModel blistEditModel)
        {
            //Remove from solution configuration
            var beListXmlNode = solution.ConfigurationManager.ConfigurationFile.SelectSingleNode($"//BusinessEntityLists/BusinessEntityList[@name='{blistEditModel.Name}' and @businessEntityName='{blistEditModel.BusinessEntityName}']");
            // The type pattern is false for null, so when no element matches, the XML step is
            // simply skipped.
            if (beListXmlNode is XmlElement xmlElement)
            {
                if (xmlElement.ParentNode != null)
                    xmlElement.ParentNode.RemoveChild(xmlElement);
            }

            //Remove from guiEditor list
            var blistEditList = bListEditService.GetList(solution);
            blistEditList.Remove(blistEditModel);

            editorAppState.AddPendingSolution(solution);

            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.Ok, Errors);
        }



        /// <summary>
        /// Uses SelectNodes, so every element with this name is removed, not just the first, before
        /// the given instance leaves the editor list.
        /// </summary>
        public PelvevanActionResult RemovePelvevanBusinessEntity(PelvevanSolution solution, Pelvevan.Models.EditModel.PelvevanBusinessEntity.PelvevanBusinessEntityEditModel sbe)
        {
            //Remove from solution configuration
            var sbeNodeList = solution.ConfigurationManager.ConfigurationFile.SelectNodes($"//PelvevanBusinessEntities/PelvevanBusinessEntity[@name='{sbe.Name}']");
            if (sbeNodeList != null)
            {
                foreach (XmlNode sbeNode in sbeNodeList)
                {
                    //remove SBE
                    sbeNode.ParentNode!.RemoveChild(sbeNode);
                }
            }

            //Remove from guiEditor list
            var sbeEditList = pelvevanBusinessEntityES.GetList(solution);
            sbeEditList.Remove(sbe);

            editorAppState.AddPendingSolution(solution);

            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.Ok, Errors);
        }


        /// <summary>
        /// Removes the first matching BusinessEntityList in document order under any
        /// PelvevanBusinessEntity named sbe.Name, then the same reference from the editor model.
        /// </summary>
        public PelvevanActionResult RemoveLinkedList(PelvevanSolution solution, Pelvevan.Models.EditModel.PelvevanBusinessEntity.PelvevanBusinessEntityEditModel sbe, string listName)
        {
            //Remove from solution configuration
            var linkedNodeList = solution.ConfigurationManager.ConfigurationFile.SelectSingleNode($"//PelvevanBusinessEntities/PelvevanBusinessEntity[@name='{sbe.Name}']/LinkedLists/BusinessEntityList[@name='{listName}']");
            if (linkedNodeList is XmlElement xmlElement)
            {
                if (xmlElement.ParentNode != null)
                    xmlElement.ParentNode.RemoveChild(xmlElement);
            }

            //Remove from guiEditor list
            var sbeEditList = pelvevanBusinessEntityES.GetList(solution);

            var sbeListEditModel = sbeEditList.FirstOrDefault(x => x == sbe);

            if (sbeListEditModel != null)
            {
                // Reached only when sbe is found in the editor list; its LinkedLists must then be
                // non-null, and only the first list reference with that name is removed.
                var linkedListRefToDelete = sbeListEditModel.LinkedLists.BusinessEntityList.FirstOrDefault(x => x.Name == listName);

                if (linkedListRefToDelete != null)
                {
                    sbeListEditModel.LinkedLists.BusinessEntityList.Remove(linkedListRefToDelete);
                }
            }


            editorAppState.AddPendingSolution(solution);

            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.Ok, Errors);
        }

        /// <summary>
        /// Pelvevan business entities named after the controller's entity are removed first, then the
        /// controller node, then its BusinessEntityCards from the solution configurations, and
        /// finally the editor entry.
        /// </summary>
        public PelvevanActionResult RemoveController(PelvevanSolution solution, BusinessControllerEditModel controller)
        {
            //Remove linked lists into Controller first
            var sbe_list = pelvevanBusinessEntityES.GetList(solution);

            // ToList keeps the loop from enumerating the editor list while
            // RemovePelvevanBusinessEntity removes items from it.
            var pelvevanBusinessEntityList = sbe_list.Where(x => x.Name == controller.PelvevanBusinessEntities.PelvevanBusinessEntity.Name).ToList();

            if (pelvevanBusinessEntityList != null)
            {
                foreach (var sbe in pelvevanBusinessEntityList)
                {
                    // Since every entity here shares one name, the first call already removes all
                    // their XML nodes. Example: with two entities named Orders, the first call
                    // removes both nodes and one editor entry, and the second finds no nodes and
                    // removes the other editor entry.
                    RemovePelvevanBusinessEntity(solution, sbe);
                }
            }

            //Remove from solution configuration
            var controllerNode = solution.ConfigurationManager.ConfigurationFile.SelectSingleNode($"//BusinessControllers/BusinessController[@name='{controller.Name}']");
            if (controllerNode != null)
            {
                controllerNode.ParentNode?.RemoveChild(controllerNode);
            }

            var solutionService = serviceProvider.CreateScope().ServiceProvider.GetService<Pelvevan.Services.ISolutionService>();
            var solutionConfigurations = solutionService.GetSolutionConfigurations(solution);
            // Cards are matched on ControllerName and copied with ToList, so they can be removed
            // from BusinessEntityCards inside the loop.
            var controllerLastVisitsToRemove = solutionConfigurations.BusinessEntityCards.Where(x => x.ControllerName == controller.Name).ToList();
            foreach (var card in controllerLastVisitsToRemove)
            {
                solutionConfigurations.BusinessEntityCards.Remove(card);
            }
            solutionService.SaveSolutionConfigurations(solution, null);

            var controllerEditList = pelvevanControllerEditService.GetControllersList(solution);

            controllerEditList.Remove(controller);
            editorAppState.AddPendingSolution(solution);

            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.Ok, Errors);
        }

        /// <summary>
        /// Example: with elements A source X, A source Y and A without source, a copyAction A with
        /// Source X removes the first and third; with an empty Source, all three go. ToList
        /// snapshots the matches before any removal, and the edit service is resolved from the root
        /// provider on each call.
        /// </summary>
        public PelvevanActionResult RemoveCopyAction(PelvevanSolution solution, Pelvevan.Models.EditModel.CopyAction.CopyActionEditModel copyAction)
        {
            // The copy action's element is found by name (and source entity when the element has one).
            foreach (XmlElement element in solution.ConfigurationManager.ConfigurationFile.SelectNodes($"//CopyActions/CopyAction[@name='{copyAction.Name}']")!.OfType<XmlElement>().ToList())
                if (string.IsNullOrEmpty(copyAction.Source) || !element.HasAttribute("source") || element.GetAttribute("source") == copyAction.Source)
                    element.ParentNode?.RemoveChild(element);

            //Remove from guiEditor list
            serviceProvider.GetRequiredService<ICopyActionEditService>().GetCopyActions(solution).Remove(copyAction);

            editorAppState.AddPendingSolution(solution);
            // Reports Success, where every other Remove method here reports Ok.
            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.Success, Errors);
        }

        /// <summary>
        /// Removes the first LookUp element with this name and the given instance from the editor
        /// list. It does not consult GetLookupReferences, so properties whose Input or Label still
        /// name the lookup are left unchanged.
        /// </summary>
        public PelvevanActionResult RemoveLookup(PelvevanSolution solution, Pelvevan.Models.EditModel.Lookup.LookUpEditModel lookup)
        {
            //Remove from solution configuration
            var lookupNodeList = solution.ConfigurationManager.ConfigurationFile.SelectSingleNode($"//LookUps/LookUp[@name='{lookup.Name}']");
            if (lookupNodeList is XmlElement xmlElement)
            {
                if (xmlElement.ParentNode != null)
                    xmlElement.ParentNode.RemoveChild(xmlElement);
            }

            //Remove from guiEditor list
            var lookupEditList = lookupEditService.GetLookups(solution);
            lookupEditList.Remove(lookup);

            editorAppState.AddPendingSolution(solution);
            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.Ok, Errors);
        }

        /// <summary>
        /// Walks the public properties of obj recursively and sets each scalar property whose value
        /// equals oldValue to newValue. oldValue must be non-null once any scalar property is
        /// reached, since its ToString is called. newValue must be assignable to each matched
        /// property's type, or SetValue throws ArgumentException. Collection elements themselves
        /// are never replaced; only the properties of the items are visited.
        /// </summary>
        public void ReplaceValueInDept(object obj, object oldValue, object newValue)
        {
            if (obj == null) return;

            Type type = obj.GetType();
            PropertyInfo[] properties = type.GetProperties();

            foreach (PropertyInfo property in properties)
            {
                if (property.CustomAttributes.Any(x => x.AttributeType == typeof(XmlIgnoreAttribute))) continue;
                // Properties marked XmlIgnore are neither searched nor changed, and indexers are
                // skipped because GetValue with a null index array throws for them.
                if (property.GetIndexParameters().Length > 0) continue;

                object? propertyValue = property.GetValue(obj, null);
                // Null values are skipped, so a null property is never replaced. Strings are kept
                // out of the collection branch below because string implements IEnumerable and
                // would otherwise be walked character by character.
                if (propertyValue == null) continue;

                // 1. Primero, verificar si la propiedad es IEnumerable (p. ej., List<string>)
                if (propertyValue is IEnumerable enumerable && !property.PropertyType.IsPrimitive && property.PropertyType != typeof(string))
                {
                    foreach (var item in enumerable)
                    {
                        ReplaceValueInDept(item, oldValue, newValue); // Llama recursivamente para items de la colección
                    }
                }
                else
                {
                    //    // 2. Verificar si la propiedad es un objeto de clase anidada (p. ej., LabelModel)
                    Type propertyType = property.PropertyType;

                    // Classes other than string are descended into; everything else, such as
                    // strings, numbers, enums and structs, is compared. The test passes on the
                    // same reference or on equal ToString text, so an int 5 matches oldValue "5"
                    // and an enum value Active matches "Active".
                    if (propertyType.IsClass && property.PropertyType != typeof(string))
                    {
                        ReplaceValueInDept(propertyValue, oldValue, newValue); // Llama recursivamente para objetos anidados
                    }
                    else
                    {
                        // 3. Verificar si el valor actual de la propiedad coincide con el valor a reemplazar
                        if (propertyValue == oldValue || propertyValue.ToString() == oldValue.ToString())
                        {
                            // 4. Modificar la propiedad de la clase para que sea el nuevo valor
                            property.SetValue(obj, newValue); // Actualiza el valor de la propiedad en el objeto actual
                        }
                    }
                }


            }


        }


    }
}
