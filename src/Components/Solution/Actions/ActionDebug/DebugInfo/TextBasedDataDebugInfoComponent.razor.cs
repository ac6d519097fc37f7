/*
 * Previews an action variable's value as a short clickable line and shows the full value in a
 * modal dialog. The value is highlighted as code when its text parses as JSON or XML.
 * OnParametersSet runs before rendering with new parameters and caches the text together with a
 * highlighting language chosen from the variable's declared type. BuildRenderTree uses those
 * cached values for the CodeBlock. The showDialog flag, set by the click and cleared by the dialog
 * callbacks, controls whether the dialog is visible.
 */
using Brism;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json.Linq;
using Pelvevan.BusinessControllers;
using Pelvevan.Models.Actions;
using Syncfusion.Blazor.Popups;
using System;
using System.Linq;
using System.Web;
using System.Xml;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo
{
    public class TextBasedDataDebugInfoComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public ActionVariable ActionVariable { get; set; }

        /// <summary>
        /// Dialog visibility: set when the preview is clicked, cleared when the dialog closes or
        /// its visibility changes.
        /// </summary>
        private bool showDialog;
        /// <summary>
        /// The variable's text, cached in OnParametersSet for the CodeBlock.
        /// </summary>
        private string codeValue;
        /// <summary>
        /// Highlighting language derived from ActionVariable.Type, not from the content itself.
        /// </summary>
        private CodeLanguage codeLang;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "hand");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showDialog = true));
            // Values longer than 50 characters are cut in code. A 60-character value shows its
            // first 50 followed by "...", while one of exactly 50 characters is shown whole.
            if (ActionVariable.Variable.ToString().Length > 50)
            {
                builder.AddContent(3, ShowEllipsisText(ActionVariable.Variable.ToString()));
            }
            else
            {
                builder.AddContent(4, ActionVariable.Variable);
            }
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(6);
            builder.AddComponentParameter(7, "IsModal", true);
            builder.AddComponentParameter(8, "Height", "80vh");
            builder.AddComponentParameter(9, "Width", "80vw");
            builder.AddComponentParameter(10, "ShowCloseIcon", true);
            builder.AddComponentParameter(11, "Visible", showDialog);
            builder.AddComponentParameter(12, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => showDialog = value));
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(14);
                dialogBuilder.AddAttribute(15, "Content", (RenderFragment)(contentBuilder =>
                {
                    // The check runs each time the dialog content renders. When the text parses,
                    // the CodeBlock uses codeLang from the declared type, so an HTMLString
                    // variable holding well-formed XML is highlighted as HTML. Blank or unparsable
                    // text falls back to a plain div.
                    if (IsValidStringSource(ActionVariable.Variable.ToString()))
                    {
                        contentBuilder.OpenComponent<CodeBlock>(16);
                        contentBuilder.AddComponentParameter(17, "Language", codeLang);
                        contentBuilder.AddComponentParameter(18, "Code", codeValue);
                        contentBuilder.AddComponentParameter(19, "EnableLineNumbers", true);
                        contentBuilder.CloseComponent();
                    }
                    else
                    {
                        contentBuilder.OpenElement(20, "div");
                        contentBuilder.AddContent(21, ActionVariable.Variable);
                        contentBuilder.CloseElement();
                    }
                }));
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogEvents>(23);
                dialogBuilder.AddComponentParameter(24, "Closed", EventCallback.Factory.Create<CloseEventArgs>(this, () => showDialog = false));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            codeValue = ActionVariable.Variable.ToString();
            // Json and Object map to JSON, XML and Dynamic map to XML, HTMLString maps to HTML,
            // and any other type falls back to JSON.
            switch (ActionVariable.Type)
            {
                case ActionVariableTypes.Json:
                case ActionVariableTypes.Object:
                    codeLang = CodeLanguage.Json;
                    break;
                case ActionVariableTypes.XML:
                case ActionVariableTypes.Dynamic:
                    codeLang = CodeLanguage.XML;
                    break;
                case ActionVariableTypes.HTMLString:
                    codeLang = CodeLanguage.HTML;
                    break;
                default:
                    codeLang = CodeLanguage.Json;
                    break;
            }
        }

        /// <summary>
        /// Returns true for non-blank text that passes the JSON check, or failing that the XML
        /// check. The checks stop at the first success.
        /// </summary>
        private bool IsValidStringSource(string source)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                return false;
            }
            if (IsValidJson(source))
            {
                return true;
            }
            if (IsValidXml(source))
            {
                return true;
            }
            else if (IsValidHtml(source))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any parse exception yields false. The second parse requires an object at the root, so
        /// text such as [1,2] or a bare number is not treated as JSON, even though the first parse
        /// accepts it.
        /// </summary>
        private bool IsValidJson(string source)
        {
            try
            {
                var isValid = JValue.Parse(source);
                JObject.Parse(source);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private bool IsValidXml(string source)
        {
            try
            {
                var inval = new XmlDocument();
                // With no resolver, external references such as DTDs are not fetched while
                // loading. A parse failure is caught and reported as false.
                inval.XmlResolver = null;
                inval.LoadXml(source);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        private bool IsValidHtml(string source)
        {
            return false;
        }

        /// <summary>
        /// Take works on characters, so the result is the first 50 characters plus three dots, 53
        /// in total.
        /// </summary>
        private string ShowEllipsisText(string source)
        {
            return new string(source.Take(50).ToArray()) + "...";
        }
    }
}
