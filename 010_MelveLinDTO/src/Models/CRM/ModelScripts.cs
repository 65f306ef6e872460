namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// A call script of CAC_CAA_SCRIPT that a questionnaire can open or close with.
    /// </summary>
    public class ModelScripts
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
