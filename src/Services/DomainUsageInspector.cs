/*
 * Checks, before a domain is deleted, whether the solution's XML configuration still references
 * it. It returns a message naming the first referencing owner, or null when nothing refers to it.
 * Every element with attributes is scanned in document order, and the first match stops the scan.
 */
using System.Xml;
using Pelvevan.Application;

namespace Pelvevan.Blazor.Editor.Services
{
    public static class DomainUsageInspector
    {
        /// <summary>
        /// A blank identifier or a missing configuration document returns a message instead of
        /// null. The solution is matched by exact, case-sensitive name.
        /// </summary>
        public static string? FindUsage(string solutionName, string domainType, string identifier)
        {
            if (string.IsNullOrWhiteSpace(identifier)) return "Give the domain an identifier before deleting it.";

            var solution = PelvevanApplication.Instance?.Solutions.Find(item => string.Equals(item.Configuration.Name, solutionName, StringComparison.Ordinal));
            var document = solution?.ConfigurationManager?.ConfigurationFile;
            if (document?.DocumentElement is null) return "Solution references could not be checked.";
            return FindUsage(document, domainType, identifier);
        }

        public static string? FindUsage(XmlDocument document, string domainType, string identifier)
        {
            if (document?.DocumentElement is null) return "Solution references could not be checked.";

            // The XPath selects every element that carries at least one attribute.
            var nodes = document.SelectNodes("//*[@*]");
            if (nodes is null) return null;

            foreach (XmlNode node in nodes)
            {
                if (ReferencesDomain(node, domainType, identifier))
                    return "This domain is used by " + DescribeOwner(node) + ".";
            }

            return null;
        }

        /// <summary>
        /// Three reference forms are checked: an oleDBIdentifier attribute for OleDB, a
        /// basementDomainIdentifier paired with a matching basementDomain, or a domain element
        /// directly under Domain. ExactOnline definitions are stored as OData elements. Identifier
        /// checks ignore case, while element-name checks do not.
        /// </summary>
        private static bool ReferencesDomain(XmlNode node, string domainType, string identifier)
        {
            var attributes = node.Attributes;
            if (attributes is null) return false;

            if (string.Equals(domainType, "OleDB", StringComparison.OrdinalIgnoreCase) &&
                EqualsIdentifier(attributes["oleDBIdentifier"]?.Value, identifier))
                return true;

            if (EqualsIdentifier(attributes["basementDomainIdentifier"]?.Value, identifier) &&
                string.Equals(attributes["basementDomain"]?.Value, domainType, StringComparison.OrdinalIgnoreCase))
                return true;

            if (node.ParentNode?.Name == "Domain" &&
                (node.Name == domainType || (domainType == "ExactOnline" && node.Name == "OData")))
                return EqualsIdentifier(attributes["identifier"]?.Value, identifier);

            return false;
        }

        private static bool EqualsIdentifier(string? value, string identifier)
            => string.Equals(value, identifier, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Walks up to the nearest BaseEntity, LookUp, BusinessEntity or BusinessEntityList
        /// ancestor and gives "BaseEntity 'Orders'" when it is named. Without such an ancestor, it
        /// falls back to the parent's name.
        /// </summary>
        private static string DescribeOwner(XmlNode node)
        {
            for (var current = node; current is not null; current = current.ParentNode)
            {
                if (current.Name is not ("BaseEntity" or "LookUp" or "BusinessEntity" or "BusinessEntityList")) continue;
                var name = current.Attributes?["name"]?.Value;
                return string.IsNullOrWhiteSpace(name) ? current.Name : current.Name + " '" + name + "'";
            }

            return node.ParentNode?.Name ?? node.Name;
        }
    }
}
