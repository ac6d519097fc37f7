/*
 * Holds one ExactOnline division, whose Display shows "Description (Code)", or just the code when
 * the description is blank.
 */
using System.Text.Json;
using Pelvevan.Application;
using Pelvevan.Configuration;

namespace Pelvevan.Blazor.Editor.Services
{
    public sealed class ExactOnlineDivision
    {
        public string Code { get; init; }
        public string Description { get; init; }
        public string Display => string.IsNullOrWhiteSpace(Description) ? Code : $"{Description} ({Code})";
    }
}
