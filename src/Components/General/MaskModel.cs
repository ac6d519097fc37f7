namespace Pelvevan.Blazor.Editor.Components.General
{
    /// <summary>
    /// A sample input mask for the format editor: what it is for, the mask, and how a value
    /// looks with it (0 = digit, 9 = optional digit, L = letter, A = letter or digit).
    /// </summary>
    public class MaskModel
    {
        public string Text { get; set; }

        public string Mask { get; set; }

        public string Result { get; set; }

        public static List<MaskModel> SampleMasks => new()
        {
            new() { Text = "Phone number", Mask = "(999) 000-0000", Result = "(555) 123-4567" },
            new() { Text = "International phone", Mask = "+00 000 000 0000", Result = "+31 020 123 4567" },
            new() { Text = "Date", Mask = "00/00/0000", Result = "31/12/2024" },
            new() { Text = "Time", Mask = "00:00", Result = "23:59" },
            new() { Text = "Postal code (NL)", Mask = "0000 LL", Result = "1234 AB" },
            new() { Text = "ZIP code (US)", Mask = "00000-9999", Result = "12345-6789" },
            new() { Text = "IBAN", Mask = "LL00 LLLL 0000 0000 00", Result = "NL91 ABNA 0417 1643 00" },
            new() { Text = "Credit card", Mask = "0000 0000 0000 0000", Result = "4111 1111 1111 1111" },
            new() { Text = "IP address", Mask = "099.099.099.099", Result = "192.168.1.10" },
            new() { Text = "Product code", Mask = "LLL-0000", Result = "ABC-1234" },
        };
    }
}
