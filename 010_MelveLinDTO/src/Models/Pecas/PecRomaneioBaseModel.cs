/*
 * Adds a Required Contato and an optional Impressora to the values inherited from
 * IdentificadorBaseAtendimentoModel.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecRomaneioBaseModel : IdentificadorBaseAtendimentoModel
    {
        [Required]
        public long Contato { get; set; }
        public int? Impressora { get; set; }
    }
}
