/*
 * Parameters for scheduled quote sends. They give company and dealer, a required date range, a
 * quote number and the target URL.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroAgendamentoPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// DataI and DataF are non-nullable, so unset bounds read as DateTime.MinValue.
        /// </summary>
        public DateTime DataI { get; set; }
        public DateTime DataF { get; set; }
        public long Proposta { get; set; }
        public string UrlProposta { get; set; }
    }
}
