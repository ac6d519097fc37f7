/*
 * Edits a navigation URL inside a dialog. On initialization it loads the controller list for
 * Solution. On submit it clears the error list and runs Validate, which removes blank path
 * parameters and collects one message per failed rule. If the result is valid, it hides the dialog
 * and raises OnValidSubmit; otherwise it keeps the dialog shown with the errors.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.General.Navigation
{
    using PelvevanBusinessEntity = Pelvevan.Models.EditModel.Controller.PelvevanBusinessEntity;

    public partial class NavigationUrlComponent
    {
        [Parameter]
        public required bool ShowDialog { get; set; }
        [Parameter]
        public required string Title { get; set; }
        [Parameter]
        public required NewNavigationUrl NavigateUrl { get; set; }

        List<PelvevanParameter> ExcludedParameterList = new List<PelvevanParameter>();
        [Inject]
        IBusinessEntityEditService beEs { get; set; } = null!;
        [Inject]
        IPelvevanControllerEditService controlerEs { get; set; } = null!;
        private List<BusinessControllerEditModel> controllers;
        bool showWarning = false;
        private List<string> Errors;

        [CascadingParameter(Name = "BusinessEntity")] public required BusinessEntityEditModel BSE { get; set; }

        /// <summary>
        /// These are the standard HTML link target keywords offered for the URL's target.
        /// </summary>
        string[] TargetsList = ["_blank", "_self", "_parent", "_top"];

        [Parameter]
        public EventCallback OnValidSubmit { get; set; }
        protected override void OnInitialized()
        {
            this.controllers = this.controlerEs.GetControllersList(Solution);

        }

        async Task SubmitApply()
        {
            // A fresh list on each submit stops messages from an earlier attempt from lingering.
            // Validate adds to it without a null check.
            this.Errors = new List<string>();
            if (this.Validate())
            {

                this.ShowDialog = false;
                await this.OnValidSubmit.InvokeAsync();

            }
            else
            {
                this.ShowDialog = true;
            }
        }
        /// <summary>
        /// Looks up the edit model of the named entity within Solution through the business entity
        /// service.
        /// </summary>
        private BusinessEntityEditModel GetSBE(PelvevanBusinessEntity SBEE)
        {
            var bSE = this.beEs.Get(this.Solution, SBEE.Name);
            return bSE;
        }
        private bool Validate()
        {

            // The blank entries are copied to a list first, because removing items from the
            // collection while enumerating it would throw. The pruning happens even when
            // validation later fails.
            var emptyValues = this.NavigateUrl.PathParameters.Parameters.Where(p => string.IsNullOrEmpty(p.Value)).ToList();
            // A null parameter collection is treated as empty, so the duplicate check below never
            // enumerates null.
            var parametersFrombuilder = this.NavigateUrl.BusinessEntityParameters.Parameters?.ToList() ?? new List<PelvevanParameter>();
            var urlParameters = this.NavigateUrl.Parameters.Parameters?.ToList() ?? new List<PelvevanParameter>();

            foreach (var x in emptyValues)
            {
                this.NavigateUrl.PathParameters.Parameters.Remove(x);
            }

            // The controller id and parameter checks apply only when a Source is set.
            if (!string.IsNullOrEmpty(this.NavigateUrl.Source))
            {
                if (string.IsNullOrEmpty(this.NavigateUrl.ControllerParameter.Value))
                {
                    this.Errors.Add("Controller Id field is empty");
                }

                if (this.NavigateUrl.BusinessEntityParameters.Parameters != null)
                {
                    if (this.NavigateUrl.BusinessEntityParameters.Parameters.Any(p => (string.IsNullOrEmpty(p.Name) || string.IsNullOrEmpty(p.Value))))
                    {
                        this.Errors.Add("Controller Parameter name or value is empty");
                    }
                }


            }

            if (this.NavigateUrl.Parameters.Parameters != null && this.NavigateUrl.Parameters.Parameters.Count > 0)
            {
                if (this.NavigateUrl.Parameters.Parameters.Any(p => (String.IsNullOrEmpty(p.Name) || String.IsNullOrEmpty(p.Value))))
                {
                    this.Errors.Add("Custom Parameter name or value is empty");
                }
            }

            // Names are grouped across both lists. For example, controller parameter "id" plus
            // custom parameter "id" forms a group of two and yields one error. Repeats within a
            // single list also count.
            var duplicated =
                parametersFrombuilder.Concat(urlParameters)
                                   .GroupBy(g => g.Name)
                                    .Where(p => p.Count() > 1)
                                    .Select(g => g.Key)
                                    .ToList();

            if (duplicated.Count > 0)
            {
                this.Errors.Add("Parameter has duplicated name");
            }

            // Any message from the checks above makes the URL invalid.
            if (this.Errors.Count() > 0)
            {
                return false;
            }
            else return true;


        }


    }
}
