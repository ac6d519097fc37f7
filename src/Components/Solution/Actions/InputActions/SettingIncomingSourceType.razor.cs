using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Pelvevan.Blazor.Modals;
using Pelvevan.BusinessEntities;
using Pelvevan.BusinessEntities.BesinessLastUpdateRecord;
using Pelvevan.BusinessEntities.BusinessSiteMemberships;
using Pelvevan.BusinessEntities.SiteLicensing;
using Pelvevan.BusinessEntities.System_DataDictionary;
using Pelvevan.BusinessEntities.System_Image;
using Pelvevan.BusinessEntities.System_Localization;
using Pelvevan.BusinessEntities.System_WebSite;
using Pelvevan.BusinessEntities.System_WhatsNew;
using Pelvevan.BusinessEntities.WhoIsOnline;
using Pelvevan.BusinessServices.BusinessServices;
using Pelvevan.BusinessServices.System_BusinessSiteMemberships;
using Pelvevan.Constants;
using Pelvevan.Core;
using Pelvevan.Core.EntLib.WebServiceClient;
using Pelvevan.Core.EntLib2;
using Pelvevan.Core.System_ErrorHandling;
using Pelvevan.DatabaseAccessManager;
using Pelvevan.DatabaseAccessManager.User;
using Pelvevan.Extensions.DateTimeToString;
using Pelvevan.Extensions.EnumToString;
using Pelvevan.Extensions.GuidExtensions;
using Pelvevan.Extensions.StringLengths;
using Pelvevan.Extensions;
using Pelvevan.Management;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Extensions;
using Pelvevan.Security.SiteLicensing;
using Pelvevan.Security.System_BusinessSiteMemberships;
using Pelvevan.Security.System_WebSite;
using Pelvevan.Security.UserLogon;
using Pelvevan.UISupport;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices.JavaScript;
using System.Runtime;
using System.Security.Claims;
using System.Xml.Serialization;
using static System.Net.Mime.MediaTypeNames;
using AttributeTargets = System.AttributeTargets;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.InputActions;

public partial class SettingIncomingSourceTypeComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Parameters are assigned by the parent component; OnParametersSet reads InputAction and
    /// SourceBaseSettings without a null check, so both must be supplied before the first render.
    /// </summary>
    [Parameter]
    public InputActionParameter InputActionParameter { get; set; }

    [Parameter]
    public SourceBaseSettings SourceBaseSettings { get; set; }
    [Parameter]
    public InputAction InputAction { get; set; }

    /// <summary>
    /// Rebuilt on every parameter set, so a change to the action's variables shows up after the
    /// parent re-renders.
    /// </summary>
    List<ActionVariableMeta> actionVariableMetas;
    ActionVariableMeta? incomingMeta;
    /// <summary>
    /// The metas list is loaded before the target lookup runs, because FindIncomingTargetMeta reads
    /// actionVariableMetas.
    /// </summary>
    protected override void OnParametersSet()
    {
        actionVariableMetas = InputAction.GetAllActionVariableMetas();
        FindIncomingTargetMeta();
    }
    /// <summary>
    /// Matches on ID against SourceBaseSettings.TargetVariable; when nothing matches, incomingMeta
    /// stays null, so readers must allow for that.
    /// </summary>
    private void FindIncomingTargetMeta() {
        incomingMeta = actionVariableMetas
            .FirstOrDefault(av => av.ID == SourceBaseSettings.TargetVariable);
    }
}
