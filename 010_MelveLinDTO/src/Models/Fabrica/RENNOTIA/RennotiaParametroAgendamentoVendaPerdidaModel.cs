/*
 * Parameters for scheduled lost-sale sends. They give company and dealer, with an optional quote
 * number and date range.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroAgendamentoVendaPerdidaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Proposta is int? here, while the other scheduling models use long.
        /// </summary>
        public int? Proposta { get; set; }
        public DateTime? DataI { get; set; }
        public DateTime? DataF { get; set; }
    }
}
