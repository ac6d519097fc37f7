namespace Pelvevan.Models.EditModel
{
    public partial class SolutionSettings
    {
        /// <summary>For the XML serializer.</summary>
        public SolutionSettings()
        {
        }

        /// <summary>The settings of a new solution: its id, name, default language and owning partner.</summary>
        public SolutionSettings(object solutionId, string solutionName, string defaultLanguageCode, object partnerId)
        {
            SolutionID = solutionId?.ToString();
            SolutionName = solutionName;
            DefaultLanguageCode = defaultLanguageCode;
            PartnerId = partnerId?.ToString();
        }
    }
}
