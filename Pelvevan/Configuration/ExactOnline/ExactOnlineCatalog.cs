/*
 * Offers a fixed list of Exact Online endpoints, each with its accepted HTTP methods and typed
 * properties, and looks one up by path or name. The bundled list is produced by Bundled from the
 * helpers E and P, then copied into a read-only list the first time Current is read; later reads
 * return that same instance. Find searches Endpoints by relative path first and falls back to the
 * endpoint name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvevan.Configuration.ExactOnline
{
    /// <summary>
    /// The catalog of Exact Online endpoints the editor offers as base entities. The bundled
    /// catalog (<see cref="Current"/>) holds the common CRM, logistics, sales, purchase,
    /// financial, project and HR endpoints.
    /// </summary>
    public class ExactOnlineCatalog
    {
        /// <summary>
        /// Backing field of Current; it stays null until Current is first read.
        /// </summary>
        private static ExactOnlineCatalog current;

        public ExactOnlineCatalog(IEnumerable<ExactOnlineEndpoint> endpoints)
        {
            // A null sequence gives an empty catalog. ToList copies the input, so later changes to
            // the source collection do not reach Endpoints, and AsReadOnly stops callers from
            // changing the list.
            Endpoints = (endpoints ?? Enumerable.Empty<ExactOnlineEndpoint>()).ToList().AsReadOnly();
        }

        /// <summary>The catalog in use.</summary>
        public static ExactOnlineCatalog Current => current ??= new ExactOnlineCatalog(Bundled());

        public IReadOnlyList<ExactOnlineEndpoint> Endpoints { get; }

        /// <summary>
        /// The endpoint with this relative path (e.g. "crm/Accounts") or name, compared without
        /// case; null when there is none.
        /// </summary>
        public ExactOnlineEndpoint Find(string relativePathOrName)
        {
            // Null, empty or whitespace input returns null without scanning the list.
            if (string.IsNullOrWhiteSpace(relativePathOrName)) return null;
            // Trims spaces first and slashes second, so " /crm/Accounts/ " becomes
            // "/crm/Accounts/" and then "crm/Accounts".
            var key = relativePathOrName.Trim().Trim('/');
            // A path match wins over a name match; "accounts" matches no path, so the second
            // search finds crm/Accounts through its Name "Accounts". When several endpoints match,
            // the first in list order is returned.
            return Endpoints.FirstOrDefault(x => string.Equals(x.RelativePath, key, StringComparison.OrdinalIgnoreCase))
                ?? Endpoints.FirstOrDefault(x => string.Equals(x.Name, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Shared by several endpoints; E copies the array with ToList, so each endpoint gets its
        /// own Methods list.
        /// </summary>
        private static readonly string[] ReadWrite = { "GET", "POST", "PUT", "DELETE" };
        private static readonly string[] ReadCreate = { "GET", "POST" };

        /// <summary>
        /// Key and required default to false, so most calls give only the name and the Edm type.
        /// </summary>
        private static ExactOnlineEndpointProperty P(string name, string type, bool key = false, bool required = false)
            => new ExactOnlineEndpointProperty { Name = name, Type = type, Key = key, Required = required };

        /// <summary>
        /// Name is the text after the last slash, so "salesorder/SalesOrders" gives "SalesOrders";
        /// for a path without a slash LastIndexOf returns -1 and the whole path becomes the name.
        /// </summary>
        private static ExactOnlineEndpoint E(string path, string description, string[] methods, params ExactOnlineEndpointProperty[] properties)
            => new ExactOnlineEndpoint
            {
                Name = path.Substring(path.LastIndexOf('/') + 1),
                RelativePath = path,
                Description = description,
                Methods = methods.ToList(),
                Properties = properties.ToList(),
            };

        /// <summary>
        /// Iterator that yields ten endpoints; the catalog constructor enumerates it once, through
        /// ToList.
        /// </summary>
        private static IEnumerable<ExactOnlineEndpoint> Bundled()
        {
            // Edm type names shared by all property lists below; the local Guid hides System.Guid
            // inside this method.
            const string Guid = "Edm.Guid", Text = "Edm.String", Int = "Edm.Int32", Date = "Edm.DateTime",
                Number = "Edm.Double", Flag = "Edm.Boolean", Byte = "Edm.Byte";
            // Accounts requires only Name on create and is keyed by ID.
            yield return E("crm/Accounts", "Customers, suppliers and other relations.", ReadWrite,
                P("ID", Guid, key: true), P("Code", Text), P("Name", Text, required: true), P("Email", Text),
                P("Phone", Text), P("Website", Text), P("AddressLine1", Text), P("Postcode", Text), P("City", Text),
                P("Country", Text), P("VATNumber", Text), P("Status", Text), P("IsSupplier", Flag),
                P("Blocked", Flag), P("Created", Date), P("Modified", Date));
            yield return E("crm/Contacts", "Contact persons of accounts.", ReadWrite,
                P("ID", Guid, key: true), P("Account", Guid, required: true), P("FirstName", Text), P("LastName", Text, required: true),
                P("Email", Text), P("Phone", Text), P("Mobile", Text), P("JobTitleDescription", Text),
                P("Created", Date), P("Modified", Date));
            yield return E("logistics/Items", "Articles and services that are bought or sold.", ReadWrite,
                P("ID", Guid, key: true), P("Code", Text, required: true), P("Description", Text, required: true),
                P("Unit", Text), P("CostPriceStandard", Number), P("IsSalesItem", Flag), P("IsPurchaseItem", Flag),
                P("IsStockItem", Flag), P("Created", Date), P("Modified", Date));
            // Sales orders use OrderID as key rather than ID, and OrderedBy is required.
            yield return E("salesorder/SalesOrders", "Sales orders.", ReadWrite,
                P("OrderID", Guid, key: true), P("OrderNumber", Int), P("OrderedBy", Guid, required: true),
                P("OrderDate", Date), P("DeliveryDate", Date), P("Description", Text), P("Currency", Text),
                P("AmountDC", Number), P("Status", Int), P("Created", Date), P("Modified", Date));
            // Invoices need InvoiceTo, OrderedBy and Journal on create.
            yield return E("salesinvoice/SalesInvoices", "Sales invoices.", ReadWrite,
                P("InvoiceID", Guid, key: true), P("InvoiceNumber", Int), P("InvoiceTo", Guid, required: true),
                P("OrderedBy", Guid, required: true), P("InvoiceDate", Date), P("DueDate", Date), P("Description", Text),
                P("Currency", Text), P("AmountDC", Number), P("Status", Int), P("Journal", Text, required: true),
                P("Created", Date), P("Modified", Date));
            yield return E("purchaseorder/PurchaseOrders", "Purchase orders.", ReadWrite,
                P("PurchaseOrderID", Guid, key: true), P("OrderNumber", Int), P("Supplier", Guid, required: true),
                P("OrderDate", Date), P("ReceiptDate", Date), P("Description", Text), P("Currency", Text),
                P("AmountDC", Number), P("OrderStatus", Int), P("Created", Date), P("Modified", Date));
            yield return E("financial/GLAccounts", "General ledger accounts.", ReadWrite,
                P("ID", Guid, key: true), P("Code", Text, required: true), P("Description", Text, required: true),
                P("Type", Int), P("BalanceSide", Text), P("BalanceType", Text), P("Created", Date), P("Modified", Date));
            yield return E("project/Projects", "Projects.", ReadWrite,
                P("ID", Guid, key: true), P("Code", Text, required: true), P("Description", Text, required: true),
                P("Account", Guid), P("Type", Int, required: true), P("StartDate", Date), P("EndDate", Date),
                P("BudgetedAmount", Number), P("Created", Date), P("Modified", Date));
            // Time transactions accept GET and POST only, so they can be read and created but not
            // updated or deleted.
            yield return E("project/TimeTransactions", "Hours written on projects.", ReadCreate,
                P("ID", Guid, key: true), P("Employee", Guid, required: true), P("Project", Guid), P("Item", Guid, required: true),
                P("Date", Date, required: true), P("Quantity", Number, required: true), P("Notes", Text),
                P("HourStatus", Byte), P("Created", Date), P("Modified", Date));
            // Employees accept GET only, which makes this endpoint read-only.
            yield return E("hrm/Employees", "Employees (read only).", new[] { "GET" },
                P("ID", Guid, key: true), P("Code", Text), P("FirstName", Text), P("LastName", Text), P("Email", Text),
                P("StartDate", Date), P("EndDate", Date), P("Created", Date), P("Modified", Date));
        }
    }
}
