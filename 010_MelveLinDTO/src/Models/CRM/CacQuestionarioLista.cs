namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// A questionnaire of the company as listed for the parameter screens: the same columns as
    /// CacQuestionarioModel (CAC_QUESTIONARIO).
    /// </summary>
    public class CacQuestionarioLista : CacQuestionarioModel
    {
    }
}
