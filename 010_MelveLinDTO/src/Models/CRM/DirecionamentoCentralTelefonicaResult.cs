namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Routing answer: the Tela and NomeFuncao, with ParametroTela typed as object so any value
    /// fits.
    /// </summary>
    public class DirecionamentoCentralTelefonicaResult
    {
        public string Tela { get; set; }
        public string NomeFuncao { get; set; }
        public object ParametroTela { get; set; }
    }
}
