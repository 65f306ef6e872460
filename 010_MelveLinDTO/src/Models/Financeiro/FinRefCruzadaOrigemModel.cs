/*
 * A subset of the cross-reference record, with the same required key and code fields and the same
 * length limits, plus only the optional cash, bank and origin codes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinRefCruzadaOrigemModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int RefCruzada { get; set; }
        [Required]
        [StringLength(2, MinimumLength = 0)]
        public string Tipo { get; set; }
        [Required]
        [StringLength(1, MinimumLength = 0)]
        public string TipoCobranca { get; set; }
        public int? Caixa{get;set;}
        public int? Banco{get;set;}
        public int? Origem{get;set;}
    }
}
