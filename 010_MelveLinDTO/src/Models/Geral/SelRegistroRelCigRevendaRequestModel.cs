/*
 * Takes an Empresa code, mapped to the EMPRESA column, and an optional Selecionados string.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class SelRegistroRelCigRevendaRequestModel
    {
        [Column("EMPRESA")]
        [Required]
        public int Empresa { get; set; }
        public string? Selecionados { get; set; }
    }
}
