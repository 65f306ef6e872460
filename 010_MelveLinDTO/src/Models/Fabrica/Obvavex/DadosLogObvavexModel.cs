/*
 * Gathers the data for logging one send: dealer, token, endpoint, the RestSharp response, the JSON
 * sent, and optional order and invoice references.
 */
using MelveLin.DTO.Models.SisLog;
using RestSharp;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class DadosLogObvavexModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Token { get; set; }
        public string EndPoint { get; set; }
        public IRestResponse ResultadoEnvio { get; set; }
        public string DescricaoLog { get; set; }
        public char CargaInicial { get; set; }
        public EnumListaOperacoesIntegracaoDatamartObvavex OperacaoLog { get; set; }
        public DatamartOperacoesEnum Operacao { get; set; }
        public string Json { get; set; }
        /// <summary>
        /// The order number is nullable and the invoice number and series are strings, so any of
        /// these references can be absent.
        /// </summary>
        public int? NumeroOrdemServico { get; set; }
        public string NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
    }
}
