/*
 * Holds quick-add input for a selection on top of the attendance identifier base: item code,
 * search mode, quantity, optional price policy and contact. Required rejects a null or empty
 * Codigo, and on the numeric fields it always passes.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiInclusaoRapidaNaSelecaoModel : IdentificadorBaseAtendimentoModel
    {
        [Required]
        public string Codigo { get; set; }
        [Required]
        public int ProcurarPor { get; set; }
        [Required]
        public double Quantidade { get; set; }
        public int? PoliticaPreco { get; set; }
        [Required]
        public long Contato { get; set; }
    }
}
