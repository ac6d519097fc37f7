/*
 * Prepares the reception omni box of a cascaded building for editing. On initialization it makes
 * sure an OmniBox exists. Each time parameters are set, it loads business entities and controllers
 * for the current Solution and builds drop-down entries from the controllers that have names.
 * AddNew and Remove rely on the OmniBox that OnInitialized creates.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Buildings;
using Pelvevan.Services.EditorServices;
using System.Collections.Generic;
using Pelvevan.Models.ViewModels;
using System.Linq;
using System.Threading.Tasks;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.BusinessEntity;
using Microsoft.Extensions.Options;
using Pelvevan.Configuration;


namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings
{
    public partial class OmniBoxComponent
    {
        /// <summary>
        /// Supplied by the cascading value named "BuildingEditModel"; OnInitialized reads its
        /// Reception right away, so both must be non-null.
        /// </summary>
        [CascadingParameter(Name = "BuildingEditModel")]
        public BuildingEditModel BuildingEditModel { get; set; }

        [Inject]
        private IBusinessEntityEditService beService { get; set; }

        [Inject]
        private IPelvevanControllerEditService controllerES { get; set; }

        List<BusinessEntityEditModel> beList;
        List<BusinessControllerEditModel> Controllers;

        List<PelvevanComboBoxModel> ControllersComboBox = new List<PelvevanComboBoxModel>();


        protected override void OnInitialized()
        {
             // An empty OmniBox lets AddNew, Remove and the markup read its members without null
             // checks.
             if(BuildingEditModel.Reception.OmniBox == null)
            {
                BuildingEditModel.Reception.OmniBox = new OmniBox();
            }

            base.StateHasChanged();
        }

        protected async override Task OnParametersSetAsync()
        {
            // The lookups run on a thread-pool thread, and the render is requested only after they
            // finish.
            await Task.Run(() =>
            {
                beList = beService.GetList(Solution);
                Controllers = controllerES.GetControllersList(Solution);

                // A fresh list is filled because parameters can be set more than once; without
                // it the drop-down would list every controller again each time.
                var comboBox = new List<PelvevanComboBoxModel>();
                // Controllers named "A", "" and "B" give two entries; null or empty names are
                // skipped.
                foreach (var i in Controllers.Where(x => !string.IsNullOrEmpty(x.Name)).ToList())
                {
                    comboBox.Add(new PelvevanComboBoxModel(i.Name, i.Name, null, null));
                }
                ControllersComboBox = comboBox;

            });



           // After the awaited work, InvokeAsync runs StateHasChanged on the renderer's context.
           await this.InvokeAsync(StateHasChanged);
        }

        private void AddNew()
        {
            // Search is created on the first add.
            if(BuildingEditModel.Reception.OmniBox.Search == null)
            {
                BuildingEditModel.Reception.OmniBox.Search = new List<BSearch>();
            }
            BuildingEditModel.Reception.OmniBox.Search.Add(new BSearch());
        }

        private void Remove(BSearch bSearch)
        {
            // List.Remove takes out the first matching entry and does nothing if there is none.
            BuildingEditModel.Reception.OmniBox.Search.Remove(bSearch);
        }
    }
}
