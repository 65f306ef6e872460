namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// CAC_PARAMETRO lists used by the indicators, each a comma-separated text pasted into IN (...) lists.
    /// </summary>
    public class ObterParametrosCacParametro
    {
        public string RseQuestionario { get; set; }
        public string RseFormaPre { get; set; }
        public string RseOrigemLead { get; set; }
        public string RseOrigemOficina { get; set; }
        public string RseFormaWeb { get; set; }
        public string RseFormaTel { get; set; }
        public string UsuarioResgate { get; set; }
    }
}
