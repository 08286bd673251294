namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// A COVID screening question of a schedule: the same shape as a survey question; the dirty ones are sent to the server as XML
    /// </summary>
    public class COVIDQuestionItem : SurveyQuestionItem
    {
    }
}
