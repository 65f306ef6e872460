/*
 * Holds two validated models. The first is a record whose three properties map to named database
 * columns through Column. The second is a request with a required Empresa and an optional
 * Selecionados string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFornecedorModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [StringLength(3, MinimumLength = 1),]
        [Column("FORNECEDOR")]
        public string Fornecedor { get; set; }

        [Required]
        [StringLength(40, MinimumLength = 1)]
        [Column("DES_FORNECEDOR")]
        public string DesFornecedor { get; set; }
    }

    public class SelRegistroPecaFornecedorRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        public string? Selecionados { get; set; }
    }
}
