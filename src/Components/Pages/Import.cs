/*
 * Renders an import page where the user enters an API URL and solution credentials, checks them
 * through the injected transport handler, then names and saves a project. Submitting the validated
 * form runs VerifyAccess, which replaces the view model with the one returned by Authenticate.
 * That model's IsValidEndpoint then picks what appears below the form: nothing, an "invalid" note,
 * or the project name box and Import button. ImportProject validates the name, saves, and shows
 * any error under the box. Both handlers wrap their work in a pair of ToggleLoading calls, which
 * switch the shared loading overlay on and then off.
 */
namespace Pelvevan.Blazor.Editor.Components.Pages
{
	using System;
	using System.Threading.Tasks;
	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Components.Forms;
	using Microsoft.AspNetCore.Components.Web;
	using Pelvevan;
	using Pelvevan.Blazor;
	using Pelvevan.Blazor.Components.General;
	using Pelvevan.Blazor.Editor;
	using Pelvevan.Blazor.Editor.Components.Shared;
	using Pelvevan.Models.ViewModels;
	using Pelvevan.Services;
	using Syncfusion.Blazor.Inputs;

	[Layout(typeof(EditorMainLayout))]
	[Route("/Import")]
	public class Import : PelvevanSolutionComponentBase
	{
		/// <summary>
		/// Supplied by dependency injection; it does the authentication, name validation and saving
		/// for both handlers.
		/// </summary>
		[Inject]
		private IProjectTransportHandler pth { get; set; }

		/// <summary>
		/// The form edits this object in place, and VerifyAccess then swaps in the object returned
		/// by Authenticate, so the render always reads the latest result.
		/// </summary>
		public ApiAuthenticationViewModel apiLoginViewModel { get; set; } = new ApiAuthenticationViewModel();
		private string loadingMsg = default(string);

		private string projectValidationError = default(string);

		private bool isLoading { get; set; } = false;


		/// <summary>
		/// Each sequence number is a fixed constant tied to its position, which lets the renderer
		/// diff one render against the next; the same position must keep the same number in every
		/// render.
		/// </summary>
		protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
			__builder.OpenElement(0, "div");
			__builder.AddAttribute(1, "class", "container");
			__builder.OpenComponent<PelvevanLoading>(2);
			__builder.AddComponentParameter(3, "Loading", (Object)isLoading);
			__builder.AddComponentParameter(4, "Message", (Object)loadingMsg);
			__builder.CloseComponent();
			__builder.AddMarkupContent(5, "\n\n    ");
			__builder.OpenElement(6, "div");
			__builder.AddAttribute(7, "class", "creds");
			__builder.OpenComponent<EditForm>(8);
			__builder.AddComponentParameter(9, "Model", (Object)apiLoginViewModel);
			// Fires only after the DataAnnotationsValidator below finds the model valid; if
			// validation fails, the ValidationSummary lists the errors and VerifyAccess is not
			// called.
			__builder.AddComponentParameter(10, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, (global::System.Func<Microsoft.AspNetCore.Components.Forms.EditContext, System.Threading.Tasks.Task>)(VerifyAccess)));
			__builder.AddAttribute(11, "ChildContent", (RenderFragment<EditContext>)((context) => (__builder2) => {
			__builder2.OpenComponent<ValidationSummary>(12);
			__builder2.CloseComponent();
			__builder2.AddMarkupContent(13, "\n            ");
			__builder2.OpenComponent<DataAnnotationsValidator>(14);
			__builder2.CloseComponent();
			__builder2.AddMarkupContent(15, "\n\n            ");
			__builder2.OpenElement(16, "table");
			__builder2.AddAttribute(17, "class", "table table-sm");
			__builder2.OpenElement(18, "tbody");
			__builder2.OpenElement(19, "tr");
			__builder2.OpenElement(20, "td");
			__builder2.AddAttribute(21, "colspan", "2");
			__builder2.OpenComponent<SfTextBox>(22);
			__builder2.AddComponentParameter(23, "Placeholder", (Object)"Url");
			__builder2.AddComponentParameter(24, "FloatLabelType", (Object)FloatLabelType.Auto);
			__builder2.AddComponentParameter(25, "Value", apiLoginViewModel.Endpoint);
			// Two-way binding: ValueChanged writes the typed text back into the model, and
			// ValueExpression names the bound field so validation messages can find it.
			__builder2.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => apiLoginViewModel.Endpoint = __value, apiLoginViewModel.Endpoint)));
			__builder2.AddComponentParameter(27, "ValueExpression", (global::System.Linq.Expressions.Expression<Func<string>>)(() => apiLoginViewModel.Endpoint));
			__builder2.CloseComponent();
			__builder2.CloseElement();
			__builder2.CloseElement();
			__builder2.AddMarkupContent(28, "\n                    ");
			__builder2.OpenElement(29, "tr");
			__builder2.OpenElement(30, "td");
			__builder2.OpenComponent<SfTextBox>(31);
			__builder2.AddComponentParameter(32, "Placeholder", (Object)"Solution Username");
			__builder2.AddComponentParameter(33, "FloatLabelType", (Object)FloatLabelType.Auto);
			__builder2.AddComponentParameter(34, "Value", apiLoginViewModel.LoginViewModel.UserName);
			__builder2.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => apiLoginViewModel.LoginViewModel.UserName = __value, apiLoginViewModel.LoginViewModel.UserName)));
			__builder2.AddComponentParameter(36, "ValueExpression", (global::System.Linq.Expressions.Expression<Func<string>>)(() => apiLoginViewModel.LoginViewModel.UserName));
			__builder2.CloseComponent();
			__builder2.CloseElement();
			__builder2.AddMarkupContent(37, "\n                        ");
			__builder2.OpenElement(38, "td");
			__builder2.OpenComponent<SfTextBox>(39);
			__builder2.AddComponentParameter(40, "Type", (Object)InputType.Password);
			__builder2.AddComponentParameter(41, "Placeholder", (Object)"Solution Password");
			__builder2.AddComponentParameter(42, "FloatLabelType", (Object)FloatLabelType.Auto);
			__builder2.AddComponentParameter(43, "Value", apiLoginViewModel.LoginViewModel.Password);
			__builder2.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => apiLoginViewModel.LoginViewModel.Password = __value, apiLoginViewModel.LoginViewModel.Password)));
			__builder2.AddComponentParameter(45, "ValueExpression", (global::System.Linq.Expressions.Expression<Func<string>>)(() => apiLoginViewModel.LoginViewModel.Password));
			__builder2.CloseComponent();
			__builder2.CloseElement();
			__builder2.CloseElement();
			__builder2.CloseElement();
			__builder2.CloseElement();
			__builder2.AddMarkupContent(46, "\n\n            ");
			__builder2.AddMarkupContent(47, "<button class=\"btn btn-primary\" type=\"submit\">Verify</button>");
			}));
			__builder.CloseComponent();
			__builder.CloseElement();

			// The result has three states: null shows nothing below the form, false shows
			// "invalid", and true shows the project name box and the Import button.
			bool? b = apiLoginViewModel.IsValidEndpoint;

			if (b != null)
			{
				__builder.OpenElement(48, "div");

				
				b = apiLoginViewModel.IsValidEndpoint;
				bool d = false;
				if (b == d & b != null)
				{
				__builder.AddMarkupContent(49, "<span>invalid</span>");
				}
				else
				{
				__builder.OpenElement(50, "div");
				__builder.AddAttribute(51, "class", "form-group");
				__builder.AddMarkupContent(52, "<label for=\"exampleInputEmail1\">Project name</label>\n                    ");
				__builder.OpenComponent<SfTextBox>(53);
				__builder.AddComponentParameter(54, "Value", projectName);
				__builder.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => projectName = __value, projectName)));
				__builder.AddComponentParameter(56, "ValueExpression", (global::System.Linq.Expressions.Expression<Func<string>>)(() => projectName));
				__builder.CloseComponent();

				// A null or empty message renders nothing, so the red text shows only when
				// validation or saving has returned a message.
				if (projectValidationError != null && projectValidationError.Length > 0)
				{
				__builder.OpenElement(57, "small");
				__builder.AddAttribute(58, "class", "text-danger");
				__builder.AddContent(59, projectValidationError);
				__builder.CloseElement();
				}

				__builder.CloseElement();
				__builder.AddMarkupContent(60, "\n                ");
				__builder.OpenElement(61, "div");
				__builder.OpenElement(62, "button");
				__builder.AddAttribute(63, "class", "btn btn-primary");
				// The mouse event arguments are dropped; a click simply calls ImportProject.
				__builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new global::System.Func<System.Threading.Tasks.Task>(ImportProject)));
				__builder.AddContent(65, "Import Project");
				__builder.CloseElement();
				__builder.CloseElement();
				}
				__builder.CloseElement();
			}
			__builder.CloseElement();
		}
		#pragma warning restore 1998

		/// <summary>
		/// VerifyAccess fills this in from the endpoint's host, and the user can edit it before
		/// importing.
		/// </summary>
		private string projectName { get; set; }

		private async Task VerifyAccess(EditContext ec)
		{
		// Shows the overlay before the network call; the finally block hides it again even if
		// Authenticate or the Uri constructor throws.
		await ToggleLoading("Verifying access...");
		try
		{
		apiLoginViewModel = await pth.Authenticate(this.apiLoginViewModel);

		if (apiLoginViewModel.IsValidEndpoint == true)
		{
		// Throws if Endpoint is not an absolute URI; the exception still leaves this method, but
		// only after the finally block runs.
		Uri uri = new Uri(this.apiLoginViewModel.Endpoint);

		projectName = (uri).Authority;
		}
		}
		finally
		{
		await ToggleLoading();
		}
		}

		private async Task ImportProject()
		{
		await ToggleLoading("Importing project...");
		// Only a null result lets the save run. Any other result stops the save and stays in
		// projectValidationError, which the render shows when it is not empty.
		projectValidationError = pth.ValidateProjectName(projectName);

		if (projectValidationError == null)
		{
		try
		{
		await pth.SaveProject(projectName, apiLoginViewModel);
		}
		catch (Exception ex)
		{
		// A failed save shows its exception message in the same place as a validation error.
		projectValidationError = ex.Message;
		}
		}

		await ToggleLoading();
		}

		#pragma warning restore 1998

		private async Task ToggleLoading(string loadingMsg = "")
		{
		this.loadingMsg = loadingMsg;
		// This flips the flag rather than setting it, so calls must come in pairs. The first call
		// passes a message and shows the overlay; the second passes no message, which hides the
		// overlay and clears the message to "".
		this.isLoading = !this.isLoading;

		// Queues a re-render on the component's dispatcher, so the overlay appears or disappears
		// while the calling handler is still running.
		await InvokeAsync(() =>
		{
		StateHasChanged();
		});
		}
		#pragma warning restore 1998
	}
}
