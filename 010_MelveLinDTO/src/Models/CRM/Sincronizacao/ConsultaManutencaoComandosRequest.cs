namespace MelveLin.DTO.Models.CRM.Sincronizacao
{
    /// <summary>
    /// Command maintenance query: optional date range, Usuario text and three flags choosing not
    /// run, run with success and run with error.
    /// </summary>
    public class ConsultaManutencaoComandosRequest
    {
        public DateTime? DataIni { get; set; }
        public DateTime? DataFim { get; set; }
        public string Usuario { get; set; }
        public bool NaoExecutado { get; set; }
        public bool ExecutadoSucesso { get; set; }
        public bool ExecutadoErro { get; set; }
    }
}
