namespace Pelvevan.Models.EditModel
{
    public partial class Input
    {
        /// <summary>
        /// The input controls a base entity property of the given data type can use, as control
        /// type (the value stored in ControlType) and display text. Every call returns a new
        /// dictionary, so the caller may add or remove entries.
        /// </summary>
        public static Dictionary<string, string> GetInputControlTypeList(string dataType)
        {
            var list = new Dictionary<string, string>();
            switch (dataType?.Trim().ToLowerInvariant())
            {
                case "oledbimage":
                case "byte[]":
                case "binary":
                case "varbinary":
                case "image":
                    list.Add("Thumbnail", "Thumbnail");
                    list.Add("PelvevanFileUploader", "File uploader");
                    break;
                case "bool":
                case "boolean":
                    list.Add("TextBox", "Text box");
                    break;
                case "string":
                    list.Add("TextBox", "Text box");
                    list.Add("PelvevanHtmlBox", "Html box");
                    list.Add("PelvevanFileUploader", "File uploader");
                    AddLookupInputs(list);
                    break;
                case "int":
                case "long":
                case "short":
                case "guid":
                    list.Add("TextBox", "Text box");
                    AddLookupInputs(list);
                    break;
                default:
                    list.Add("TextBox", "Text box");
                    break;
            }
            return list;
        }

        /// <summary>The inputs that pick a value from a lookup or a business controller.</summary>
        private static void AddLookupInputs(Dictionary<string, string> list)
        {
            list.Add("CSPelvevanControllerInput", "BusinessController Browser");
            list.Add("CSPelvevanBrowserInput", "LookUp: Browser");
            list.Add("CSPelvevanDropDownList", "LookUp: DropDown List");
            list.Add("CSPelvevanCombobox", "LookUp: AutoComplete (max. 500 rows)");
            list.Add("CSPelvevanPanelInput", "LookUp: PanelInput");
        }
    }

    public partial class Label
    {
        /// <summary>
        /// The control types a base entity property's label can use: a plain label, or a label
        /// that shows the description of a lookup value (LookupName).
        /// </summary>
        public static List<string> ListOfControlTypes { get; } = new List<string> { "Label", "LookUpLabel" };
    }
}
