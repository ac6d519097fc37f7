/*
 * A Blazor page that collects a new solution's name, realm, logo, first user, package template and
 * database domain in one form, validates the input through the injected new-solution service, runs
 * the creation, and then navigates to the new solution's editor. All input is written into the
 * injected NSIM model, which is also the EditContext model. The steps field chooses what is
 * rendered: 0 shows the form, 1 shows progress lines pushed by the service's OnProgress event, and
 * 2 shows a completion heading. HandleValidation runs on each validation request and fills a
 * ValidationMessageStore with availability and server-connection results. The markup is built by
 * hand, with regions so that each card helper can number its sequences from small values. Dispose
 * detaches both event handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Models.NewSolutionInputModels;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions;
using Pelvevan.Models;
using Pelvevan.Blazor.Editor.Components.Shared;

namespace Pelvevan.Blazor.Editor.Components.Pages.SolutionPages
{
    /// <summary>
    /// The page answers at /Editor/NewSolution and renders inside the named layout component.
    /// </summary>
    [Layout(typeof(EditorMainLayoutOnlyPartnerAuthentication))]
    [Route("/Editor/NewSolution")]

    public class NewSolution : PelvevanSolutionComponentBase, IDisposable
    {

        #region Scaffolding
        [Inject]
        private IWebHostEnvironment webEnviroment { get; set; }
        [Inject]
        private IPackageService packageService { get; set; }

        [Inject]
        private IOledbService oleDBService { get; set; }
        [Inject]
        private IBaseEntityEditService baseEntityES { get; set; }
        [Inject]
        private ISolutionService solutionService { get; set; }
        /// <summary>
        /// This is the instance that every text box writes into and that the EditContext validates.
        /// Validate and CreateNewSolution are called without arguments, so nothing is passed to
        /// them from here.
        /// </summary>
        [Inject]
        private NewSolutionInputModel NSIM { get; set; }
        [Inject]
        private NavigationManager navManager { get; set; }
        [Inject]
        private INewSolutionService newSolutionService { get; set; }


        public NewSolutionInputModel newSolutionInputModel
        {
            get; set;
        } = new NewSolutionInputModel();


        /// <summary>
        /// Holds entries in the form "count - log", appended by HandleProgress and shown one per
        /// div while steps is 1.
        /// </summary>
        private List<string> logBuilder = new List<string>();
        /// <summary>
        /// Selects the view in BuildRenderTree: 0 is the form, 1 is the progress log, 2 is the
        /// completion heading.
        /// </summary>
        private int steps = 0;




        /// <summary>
        /// Assigned in OnInitializedAsync over NSIM; until then it holds null despite the
        /// non-nullable type.
        /// </summary>
        public EditContext EditContext { get; set; } = null!;

        /// <summary>
        /// Filled with fixed values in OnParametersSet; its connection string is what
        /// CleanTestSolution passes to the service.
        /// </summary>
        private OleDB OledbDomain = new OleDB();


        public List<PelvevanPackage>? PelvevanPackages { get; set; }
        Domains Domains = new Domains();
        /// <summary>
        /// Bound to EditContext. HandleValidation clears it and refills it on every validation
        /// request.
        /// </summary>
        private ValidationMessageStore? messageStore;

        string fileName = "";
        /// <summary>
        /// Holds the type reported for the last uploaded file and becomes the suffix of LogoName.
        /// </summary>
        string? extension;


        /// <summary>
        /// Set by the reference capture in RenderSolutionCard once the uploader has rendered.
        /// </summary>
        public SfUploader Uploader { get; set; } = null!;
        /// <summary>
        /// A new Guid for each component instance, used as the id of both the EditForm and its
        /// submit button.
        /// </summary>
        string formId = Guid.NewGuid().ToString();

        /// <summary>
        /// The message store has to be created over the same EditContext that raises
        /// OnValidationRequested, so both are set up before anything can trigger validation.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            EditContext = new(NSIM);
            EditContext.OnValidationRequested += HandleValidation;

            messageStore = new(EditContext);
            // Until this finishes, PelvevanPackages is null and the template dropdown is not
            // rendered at all.
            PelvevanPackages = await packageService.GetDefaultPackages();
            // Re-renders once the packages are loaded, so that RenderUserCard now emits the
            // template dropdown.
            await InvokeAsync(StateHasChanged);


        }

        /// <summary>
        /// This can run several times. Removing the handler before adding it keeps a single
        /// subscription instead of stacking duplicates that would log each progress line more than
        /// once.
        /// </summary>
        protected override void OnParametersSet()
        {
            newSolutionService.OnProgress -= HandleProgress;
            newSolutionService.OnProgress += HandleProgress;

            // Resets the default OLE DB domain each time parameters are set, overwriting any
            // earlier change to OledbDomain.
            OledbDomain.Type = "MSSQLSERVER";
            OledbDomain.Identifier = "default";
            OledbDomain.ConnectionString = "Provider=SQLOLEDB;Data Source=.\\SQLEXPRESS;Integrated Security=SSPI;Initial Catalog=AppStarter;";
        }

        /// <summary>
        /// The service may call this from outside the renderer's context, so the re-render is
        /// queued through InvokeAsync. It is not awaited, so the handler returns at once.
        /// </summary>
        private void HandleProgress(int total, int count, string log)
        {
            logBuilder.Add($"{count} - {log}");
            InvokeAsync(StateHasChanged);
        }


        string? selectedPackageId;
        /// <summary>
        /// Runs from OnValidSubmit, that is, only after HandleValidation and the data-annotation
        /// rules left no messages. It switches to the log view before the service works. On a
        /// failed service validation or a failed creation it returns to steps 0, and the form
        /// reappears with the NSIM values unchanged. On success it leaves the page.
        /// </summary>
        private async Task SaveSolution()
        {
            steps = 1;
            await InvokeAsync(StateHasChanged);
            var validationresult = await newSolutionService.Validate();
            if (validationresult.Result != PelvevanActionResult.PelvevanActionsResults.Success)
            {
                steps = 0;
                await InvokeAsync(StateHasChanged);
                return;
            }

            // The dropdown selection reaches the model only here. If no package is chosen or the
            // id matches none, SelectedPackage becomes null.
            NSIM.SelectedPackage = PelvevanPackages.FirstOrDefault(x => x.Id == selectedPackageId);
            var result = await newSolutionService.CreateNewSolution();
            if (result.Result != PelvevanActionResult.PelvevanActionsResults.Success)
            {
                steps = 0;
                await InvokeAsync(StateHasChanged);
                return;
            }
            // Client-side navigation to editor/{SolutionID} without a full reload. replace is
            // false, so the new page is pushed as a history entry.
            navManager.NavigateTo(uri: $"editor/{NSIM.SolutionID}", forceLoad: false, replace:false);
        }




        /// <summary>
        /// Bound to the button that BuildRenderTree renders below every step; it awaits the
        /// service's user-management dependency lookup.
        /// </summary>
        private async Task TestUserManagement()
        {
            var res = await newSolutionService.GetPelvevanUserManagementDependencies();

        }

        /// <summary>
        /// The template path is relative to the process's working directory. If the file is absent,
        /// the solution configuration is left as it was and nothing is restarted. Otherwise each
        /// listed section of the template replaces the same-named section of the solution's
        /// configuration file, or is appended when that file lacks it, and the result is saved.
        /// </summary>
        private async Task ConfigureSolution(Guid solutionId)
        {
            PelvevanSolution solution = solutionService.GetSolutionById(solutionId.ToString());

            string templatePath = Path.Combine("Templates", "Initial", "Initial_SolutionWIthUserManagement.xml");

            if (File.Exists(templatePath))
            {
                System.Xml.XmlDocument template = new System.Xml.XmlDocument();

                template.Load(templatePath);



                string[] nodeNamesToReplace = new[]
                {
                    "BusinessControllers",
                    "PelvevanBusinessEntities",
                    "BusinessEntityLists",
                    "BusinessEntities",
                    "BusinessObjects",
                    "BaseEntities",
                    "LookUps",
                    "CopyActions"

                };

                foreach (var nodeName in nodeNamesToReplace)
                {
                    // The XPath "//name" returns the first element with that name anywhere in the
                    // template; any later matches are ignored.
                    var targetNode = template.SelectSingleNode($"//{nodeName}");
                    if (targetNode != null)
                    {
                        var baseNode = solution.ConfigurationManager.ConfigurationFile.SelectSingleNode($"//{nodeName}");

                        if (baseNode != null)
                        {
                            // A node that belongs to another XmlDocument cannot be inserted
                            // directly. ImportNode with deep set to true copies the whole subtree
                            // into the configuration document first.
                            var importedNode = solution.ConfigurationManager.ConfigurationFile.ImportNode(targetNode, true);
                            // ReplaceChild keeps the section at its old position under the same
                            // parent.
                            baseNode.ParentNode!.ReplaceChild(importedNode, baseNode);
                        }
                        else
                        {
                            var importedNode = solution.ConfigurationManager.ConfigurationFile.ImportNode(targetNode, true);
                            // A section missing from the configuration is added as the last child
                            // of the root element.
                            solution.ConfigurationManager.ConfigurationFile.DocumentElement!.AppendChild(importedNode);
                        }

                    }

                }

                // The configuration is saved before the restart so that the restarted application
                // reads the new sections.
                solution.ConfigurationManager.SaveConfiguration();

                Pelvevan.Blazor.Startup.RestartPelvevanApplication();
            }

            var baseEntites = baseEntityES.GetBaseEntityList(solution);
        }



        /// <summary>
        /// Only the first file is used, which matches AllowMultiple being false on the uploader.
        /// </summary>
        private async Task LoadFile(UploadChangeEventArgs args)
        {
            var file = args.Files.FirstOrDefault();

            // Runs before the null check, so a change event with no file leaves extension null.
            extension = file?.FileInfo.Type;


            if (file is not null)
            {
                // Create a MemoryStream to store the image data
                using var memoryStream = new MemoryStream();

                // Convert the image file to a byte array
                await file.File.OpenReadStream(512000).CopyToAsync(memoryStream);
                // OpenReadStream is given a limit of 512000 bytes; a larger file fails the read
                // instead of being truncated. The full bytes become LogoData, which the solution
                // card shows as a preview.
                NSIM.LogoData = memoryStream.ToArray();



                // For example, a reported type of png gives LogoName "Logo.png".
                NSIM!.LogoName = ("Logo." + extension);
            }



            // Re-renders so that the preview image built from LogoData appears.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Removes the test users, then drops the database, then removes the solution, each keyed
        /// by NSIM.SolutionName. The first two use the fixed OledbDomain connection string, not the
        /// domain entered in the form.
        /// </summary>
        private async Task CleanTestSolution()
        {

            await newSolutionService.CleanUpTestUsers(NSIM.SolutionName, OledbDomain.ConnectionString);
            await newSolutionService.DropDatabase(NSIM.SolutionName, OledbDomain.ConnectionString);
            await newSolutionService.CleanUpSolution(NSIM.SolutionName);
        }



        #endregion

        #region Layout
        /// <summary>
        /// Each branch uses its own sequence numbers so the renderer's diff can tell the views
        /// apart. The TestUserManagement button block after the branches is rendered in every
        /// state.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (steps == 0)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "w-100");
                builder.OpenComponent<EditForm>(2);
                builder.AddComponentParameter(3, "EditContext", EditContext);
                builder.AddComponentParameter(4, "id", formId);
                // EditForm raises OnValidSubmit only when EditContext validation ends with no
                // messages, which covers both HandleValidation and DataAnnotationsValidator.
                builder.AddComponentParameter(5, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveSolution));
                // The fragment ignores its EditContext argument and always renders RenderForm.
                builder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => RenderForm));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (steps == 1)
            {
                builder.OpenElement(7, "div");
                // Each progress entry gets its own div. Reusing sequences 8 and 9 inside the loop
                // is how repeated content is numbered in a render tree.
                foreach (var log in logBuilder)
                {
                    builder.OpenElement(8, "div");
                    builder.AddContent(9, log);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            else if (steps == 2)
            {
                builder.AddMarkupContent(10, "<h1>solution completed</h1>");
            }

            builder.OpenElement(11, "div");
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "class", "btn btn-danger");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TestUserManagement));
            builder.AddContent(15, "TestUserManagement");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// DataAnnotationsValidator adds the attribute rules on NSIM alongside the custom checks in
        /// HandleValidation. The submit button comes before the cards, and each card gets its own
        /// region at sequences 12, 13 and 14.
        /// </summary>
        private void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "new-solution-page");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "save-button mt-4");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "class", "btn btn-primary");
            builder.AddAttribute(7, "type", "submit");
            builder.AddAttribute(8, "id", formId);
            builder.AddContent(9, "Save Solution");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "new-solution-container");
            RenderSolutionCard(builder, 12);
            RenderUserCard(builder, 13);
            RenderDatabaseCard(builder, 14);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Opens three nested divs and leaves them open, so every caller must pair it with
        /// CloseCard. It uses sequences 0 to 6 inside the caller's region, which is why the card
        /// bodies start at 10.
        /// </summary>
        private static void OpenCard(RenderTreeBuilder builder, string titleMarkup)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-center w-100");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "solution-config-card");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "config-container");
            builder.AddMarkupContent(6, titleMarkup);
        }

        /// <summary>
        /// Closes exactly the three divs that OpenCard opened.
        /// </summary>
        private static void CloseCard(RenderTreeBuilder builder)
        {
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Adds Name and Realm rows, both with validation messages, and a single-file logo uploader
        /// restricted to image extensions whose ValueChange goes to LoadFile. A preview is added
        /// once LogoData is set.
        /// </summary>
        private void RenderSolutionCard(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            OpenCard(builder, "<div class=\"row\"><h3 class=\"mb-3\"><strong>Solution configuration</strong></h3></div>");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "config-body");
            RenderTextBoxRow(builder, 12, "Name", NSIM.SolutionName, value => NSIM.SolutionName = value, () => NSIM.SolutionName, true);
            RenderTextBoxRow(builder, 13, "Realm", NSIM.Realm, value => NSIM.Realm = value, () => NSIM.Realm, true);

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "row mb-2");
            builder.AddMarkupContent(16, "<div class=\"col-2 col-sm-4 col-lg-2\"><label>Logo</label></div>");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "col-8 col-sm-6 col-lg-8 d-flex");
            builder.OpenComponent<SfUploader>(19);
            builder.AddComponentParameter(20, "AllowMultiple", false);
            builder.AddComponentParameter(21, "ShowFileList", false);
            builder.AddComponentParameter(22, "AllowedExtensions", ".png , .jpg, .jpeg, .webp , .gif");
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(eventsBuilder =>
            {
                eventsBuilder.OpenComponent<UploaderEvents>(0);
                eventsBuilder.AddComponentParameter(1, "ValueChange", EventCallback.Factory.Create<UploadChangeEventArgs>(this, LoadFile));
                eventsBuilder.CloseComponent();
            }));
            // The capture callback stores the rendered uploader instance in Uploader.
            builder.AddComponentReferenceCapture(24, value => Uploader = (SfUploader)value);
            builder.CloseComponent();
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class");
            builder.AddAttribute(27, "style", "width:100%;");
            if (NSIM.LogoData != null)
            {
                builder.OpenElement(28, "img");
                builder.AddAttribute(29, "style", "max-height:400px; max-width:500px;");
                // The preview embeds the uploaded bytes as base64 in a data URI, so no server-side
                // file is needed to show it.
                builder.AddAttribute(30, "src", "data:image /png;base64," + Convert.ToBase64String(NSIM.LogoData));
                builder.CloseElement();
            }
            // These four close, in order, the preview div, the column div, the row div and the
            // config-body div; CloseCard then closes the card's own three.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            CloseCard(builder);
            builder.CloseRegion();
        }

        /// <summary>
        /// The user name is shown after a SolutionName prefix instead of through the row helper.
        /// Password and Email rows omit their validation messages. The template dropdown appears
        /// only after PelvevanPackages has loaded.
        /// </summary>
        private void RenderUserCard(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            OpenCard(builder, "<div class=\"row\"><div class=\"mb-3\"><strong>User configuration</strong></div></div>");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row mb-2");
            builder.OpenComponent<ValidationMessage<string>>(12);
            builder.AddComponentParameter(13, "For", (Expression<Func<string>>)(() => NSIM.UserName));
            builder.CloseComponent();
            builder.AddMarkupContent(14, "<div class=\"col-2 col-sm-4 col-lg-2 d-flex align-items-center\"><label>User</label></div>");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "col-8 col-sm-6 col-lg-8 d-flex align-items-center");
            builder.OpenElement(17, "span");
            // For a solution named Acme, the span reads "Acme\" just before the user name box.
            builder.AddContent(18, NSIM.SolutionName);
            builder.AddContent(19, "\\");
            builder.CloseElement();
            RenderTextBox(builder, 20, NSIM.UserName, value => NSIM.UserName = value, () => NSIM.UserName);
            builder.CloseElement();
            builder.CloseElement();

            // RenderTextBox at sequence 20 used 20 to 23, so the following rows start at 24.
            RenderTextBoxRow(builder, 24, "Password", NSIM.Password, value => NSIM.Password = value, () => NSIM.Password, false);
            RenderTextBoxRow(builder, 25, "First name", NSIM.FirstName, value => NSIM.FirstName = value, () => NSIM.FirstName, true);
            RenderTextBoxRow(builder, 26, "Last name", NSIM.LastName, value => NSIM.LastName = value, () => NSIM.LastName, true);
            RenderTextBoxRow(builder, 27, "Email", NSIM.Email, value => NSIM.Email = value, () => NSIM.Email, false);

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "row mb-2");
            if (PelvevanPackages != null)
            {
                builder.AddMarkupContent(30, "<div class=\"col-2 col-sm-4 col-lg-2 d-flex align-items-center\"><label>Template</label></div>");
                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", "col-8 col-sm-6 col-lg-8");
                // The first type argument is the value type (the package Id string) and the second
                // is the item type. Value, ValueChanged and ValueExpression together give a
                // two-way binding to selectedPackageId.
                builder.OpenComponent<SfDropDownList<string, PelvevanPackage>>(33);
                builder.AddComponentParameter(34, "DataSource", (IEnumerable<PelvevanPackage>)PelvevanPackages);
                builder.AddComponentParameter(35, "Value", selectedPackageId);
                builder.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<string>(this, (Action<string>)(value => selectedPackageId = value)));
                builder.AddComponentParameter(37, "ValueExpression", (Expression<Func<string>>)(() => selectedPackageId));
                builder.AddAttribute(38, "ChildContent", (RenderFragment)RenderPackageTemplates);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
            CloseCard(builder);
            builder.CloseRegion();
        }

        /// <summary>
        /// The nested domain component edits NSIM.Domains directly, and the ValidationMessage shows
        /// whatever HandleValidation added for Domains. When OleDB domains exist, the first
        /// connection string is echoed below the editor.
        /// </summary>
        private void RenderDatabaseCard(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            OpenCard(builder, "<div class=\"row\"><div class=\"mb-3\"><strong>Database configuration</strong></div></div>");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            builder.OpenComponent<ValidationMessage<Domains>>(12);
            builder.AddComponentParameter(13, "For", (Expression<Func<Domains>>)(() => NSIM.Domains));
            builder.CloseComponent();
            builder.OpenComponent<PelvevanSolutionDomainComponent>(14);
            builder.AddComponentParameter(15, "Domains", NSIM.Domains);
            builder.CloseComponent();
            builder.CloseElement();
            if (NSIM.Domains.OleDBDomains != null)
            {
                builder.OpenElement(16, "div");
                builder.AddContent(17, NSIM.Domains.OleDBDomains.OleDB.FirstOrDefault()!.ConnectionString);
                builder.CloseElement();
            }
            CloseCard(builder);
            builder.CloseRegion();
        }

        /// <summary>
        /// The field settings tell the dropdown to read Id as the value and Name as the text. Open
        /// items show the package name and description as a card, while the closed box shows only
        /// the name.
        /// </summary>
        private void RenderPackageTemplates(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DropDownListFieldSettings>(0);
            builder.AddComponentParameter(1, "Value", "Id");
            builder.AddComponentParameter(2, "Text", "Name");
            builder.CloseComponent();
            builder.OpenComponent<DropDownListTemplates<PelvevanPackage>>(3);
            builder.AddAttribute(4, "ItemTemplate", (RenderFragment<PelvevanPackage>)(package => itemBuilder =>
            {
                itemBuilder.OpenElement(0, "div");
                itemBuilder.AddAttribute(1, "class", "package");
                itemBuilder.OpenElement(2, "div");
                itemBuilder.AddAttribute(3, "class", "card");
                itemBuilder.OpenElement(4, "div");
                itemBuilder.AddAttribute(5, "class", "card-header");
                itemBuilder.AddContent(6, package.Name);
                itemBuilder.CloseElement();
                itemBuilder.OpenElement(7, "div");
                itemBuilder.AddAttribute(8, "class", "card-body");
                itemBuilder.AddContent(9, package.Description);
                itemBuilder.CloseElement();
                itemBuilder.CloseElement();
                itemBuilder.CloseElement();
            }));
            builder.AddAttribute(5, "ValueTemplate", (RenderFragment<PelvevanPackage>)(package => valueBuilder =>
            {
                valueBuilder.OpenElement(0, "span");
                valueBuilder.OpenElement(1, "span");
                valueBuilder.AddAttribute(2, "class", "name");
                valueBuilder.AddContent(3, package.Name);
                valueBuilder.CloseElement();
                valueBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps the row in its own region, so its fixed inner sequences 0 to 13 never collide with
        /// the caller's. When validate is false, no ValidationMessage is rendered, so messages
        /// stored for that field are not shown in the row. The field expression names the model
        /// property for both the message and the text box.
        /// </summary>
        private void RenderTextBoxRow(RenderTreeBuilder builder, int sequence, string label, string? value, Action<string> setValue, Expression<Func<string>> field, bool validate)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row mb-2");
            if (validate)
            {
                builder.OpenComponent<ValidationMessage<string>>(2);
                builder.AddComponentParameter(3, "For", field);
                builder.CloseComponent();
            }
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-2 col-sm-4 col-lg-2 d-flex align-items-center");
            builder.OpenElement(6, "label");
            builder.AddContent(7, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-8 col-sm-6 col-lg-8");
            RenderTextBox(builder, 10, value, setValue, field);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Uses four sequences, sequence to sequence+3, so the caller must leave that gap before
        /// its next sequence. ValueChanged runs setValue to write into NSIM, and the EventCallback
        /// re-renders this component afterwards.
        /// </summary>
        private void RenderTextBox(RenderTreeBuilder builder, int sequence, string? value, Action<string> setValue, Expression<Func<string>> field)
        {
            builder.OpenComponent<SfTextBox>(sequence);
            builder.AddComponentParameter(sequence + 1, "Value", value);
            builder.AddComponentParameter(sequence + 2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(sequence + 3, "ValueExpression", field);
            builder.CloseComponent();
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Runs on each EditContext validation request, such as a submit. Clearing first removes
        /// messages left from an earlier attempt. The user name is checked together with the realm,
        /// then the realm and the solution name on their own.
        /// </summary>
        void HandleValidation(object? sender, ValidationRequestedEventArgs args)
        {
            if (NSIM is not null)
            {
                messageStore.Clear();
                var checkUsernam = newSolutionService.CheckIfUserNameAvailable(NSIM.UserName, NSIM.Realm);
                var checkRealm = newSolutionService.CheckIfRealmAvailable(NSIM.Realm);
                var checkSolution = newSolutionService.CheckIfSolutionAvailable(NSIM.SolutionName);





                if (checkUsernam.Result == PelvevanActionResult.PelvevanActionsResults.Fail)
                {
                    // A Fail result is expected to carry at least one error; only its first
                    // message is shown, attached to the matching field.
                    messageStore?.Add(() => NSIM.UserName, checkUsernam.Errors.FirstOrDefault()!.Message);
                }

                if (checkRealm.Result == PelvevanActionResult.PelvevanActionsResults.Fail)
                {
                    messageStore?.Add(() => NSIM.Realm, checkRealm.Errors.FirstOrDefault()!.Message);
                }

                if (checkSolution.Result == PelvevanActionResult.PelvevanActionsResults.Fail)
                {
                    messageStore?.Add(() => NSIM.SolutionName, checkSolution.Errors.FirstOrDefault()!.Message);
                }


                // A null or empty first or last name each adds one message to its field.
                if (String.IsNullOrEmpty(NSIM.FirstName))
                {
                    messageStore?.Add(() => NSIM.FirstName, "First name field is empty");
                }

                if (String.IsNullOrEmpty(NSIM.LastName))
                {
                    messageStore?.Add(() => NSIM.LastName, "Last name field is empty");
                }



                // The chain stops at the first problem. For example, Domains present but
                // OleDBDomains null gives only "Domain Should be OleDB" and tests no server.
                if (NSIM.Domains == null)
                    messageStore?.Add(() => NSIM.Domains, "Domain does not exist");
                else if (NSIM.Domains.OleDBDomains == null)
                    messageStore?.Add(() => NSIM.Domains, "Domain Should be OleDB");
                else
                {

                    // The event handler is synchronous, so each server check runs on a pool thread
                    // and the handler waits for its result. Two unreachable servers add two
                    // identical messages to Domains.
                    foreach (var oLeDB in NSIM.Domains.OleDBDomains.OleDB)
                    {
                        var result = Task.Run(() => oleDBService.IsServerAvailable(oLeDB.ConnectionString)).GetAwaiter().GetResult();
                        if (result.Result == PelvevanActionResult.PelvevanActionsResults.Fail)
                        {
                            messageStore?.Add(() => NSIM.Domains, "Cannot connect to server");
                        }
                    }
                }





            }
        }


        #endregion
        /// <summary>
        /// Detaches both handlers so that neither the EditContext nor the service keeps calling
        /// into this component after disposal. EditContext is checked because it is only assigned
        /// during initialization.
        /// </summary>
        public void Dispose()
        {
            if (EditContext is not null)
            {
                EditContext.OnValidationRequested -= HandleValidation;
            }

            newSolutionService.OnProgress -= HandleProgress;
        }



    }
}
