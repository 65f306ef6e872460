/*
 * Captures one logged call: Operacao, company keys, a Processo from EnumListaProcessos, Ambiente,
 * StatusCode, endpoint, and the body, content and headers as raw strings.
 */
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class FinDepsMonitorLogsModel
    {
        public int Operacao { get; set; }
        public string Descricao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public EnumListaProcessos Processo { get; set; }
        public string Ambiente { get; set; }
        public int StatusCode { get; set; }
        public string EndPointApi { get; set; }
        public string JsonBody { get; set; }
        public string Content { get; set; }
        public string Headers { get; set; }
    }
}
