/*
 * Finds the variable meta that an input source setting points at. On each parameter set it
 * collects all variable metas of InputAction, then picks the one whose ID equals
 * SourceBaseSettings.TargetVariable. InputAction and SourceBaseSettings must both be set first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Pelvevan.Core;
using Pelvevan.Extensions;
using Pelvevan.Models.Actions;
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
    [Parameter]
    public InputActionParameter InputActionParameter { get; set; }

    [Parameter]
    public SourceBaseSettings SourceBaseSettings { get; set; }
    [Parameter]
    public InputAction InputAction { get; set; }

    /// <summary>
    /// Refilled before FindIncomingTargetMeta runs, because that search reads it.
    /// </summary>
    List<ActionVariableMeta> actionVariableMetas;
    ActionVariableMeta? incomingMeta;
    protected override void OnParametersSet()
    {
        actionVariableMetas = InputAction.GetAllActionVariableMetas();
        FindIncomingTargetMeta();
    }
    private void FindIncomingTargetMeta() {
        // Takes the first meta with a matching ID and yields null when none matches.
        incomingMeta = actionVariableMetas
            .FirstOrDefault(av => av.ID == SourceBaseSettings.TargetVariable);
    }
}
