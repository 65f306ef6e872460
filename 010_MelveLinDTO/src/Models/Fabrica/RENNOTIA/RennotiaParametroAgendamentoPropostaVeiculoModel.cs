/*
 * Parameters for scheduled vehicle-quote sends. They give company and dealer, the target URL, a
 * quote number and a required date range.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroAgendamentoPropostaVeiculoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlPropostaVeiculo { get; set; }
        public long Proposta { get; set; }
        /// <summary>
        /// Unset dates read as DateTime.MinValue, not null.
        /// </summary>
        public DateTime DataI { get; set; }
        public DateTime DataF { get; set; }
    }
}
