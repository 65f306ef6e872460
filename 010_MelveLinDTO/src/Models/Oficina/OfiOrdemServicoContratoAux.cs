/*
 * Holds optional links from an order to billing clients, a chassis and a review contract. Only
 * Chassi is checked, to at most 17 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoContratoAux
    {
        public int? ClienteFaturamento { get; set; }
        public int? ClienteEmissaoNF { get; set; }
        [MaxLength(17)]
        public string? Chassi { get; set; }
        public long? ContratoRevisao { get; set; }
    }
}
