using System;
using System.Collections.Generic;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan
{
    /// <summary>
    /// A business entity as the running platform holds it: its configuration (the copy actions a
    /// card button can start) and the record it shows (Data). The editor's card previews receive
    /// it as the cascaded "MainSbe".
    /// </summary>
    public class PelvevanBusinessEntity
    {
        public PelvevanBusinessEntityConfiguration Configuration { get; set; } = new();

        public PelvevanBusinessEntityData Data { get; set; } = new();
    }

    /// <summary>The configuration of a running business entity.</summary>
    public class PelvevanBusinessEntityConfiguration
    {
        public List<CopyActionEditModel> CopyActions { get; set; } = new();
    }

    /// <summary>The record a running business entity shows.</summary>
    public class PelvevanBusinessEntityData
    {
        /// <summary>The key property of the record.</summary>
        public PelvevanPropertyValue KeyProperty { get; set; } = new();
    }

    /// <summary>One property value of a record.</summary>
    public class PelvevanPropertyValue
    {
        public object Value { get; set; }

        /// <summary>The value as text (Guids and dates in invariant form; null as empty text).</summary>
        public string ValueToString => Value switch
        {
            null => string.Empty,
            IFormattable formattable => formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
            _ => Value.ToString(),
        };
    }
}
