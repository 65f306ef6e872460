/*
 * Status of a monitored service: Identificacao, last Resultado, last run time and Erro text.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerMonitoramentoServicoModel
    {
        public string Identificacao { get; set; }
        public string Resultado { get; set; }
        public DateTime DtaUltimaExecucao { get; set; }
        public string Erro { get; set; }
    }
}
