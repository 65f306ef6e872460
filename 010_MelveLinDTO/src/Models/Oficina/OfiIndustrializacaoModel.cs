/*
 * Splits a record into a base class of Empresa, Revenda and NroOs and a derived class. The derived
 * class adds a required TipoTransacao, TipoIndustrializacao and Situacao, plus optional dates,
 * product fields, Qtde, ContatoNfFec and VlrPrevistoVenda. No property here carries a Column
 * attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndustrializacaoBaseModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int NroOs { get; set; }
    }

    public class OfiIndustrializacaoModel : OfiIndustrializacaoBaseModel
    {
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        public int TipoIndustrializacao { get; set; }

        /// <summary>
        /// Situacao is a non-nullable char, so Required can't fail and '\0' passes.
        /// </summary>
        [Required]
        public char Situacao { get; set; }

        public DateTime? DtaInicio { get; set; }
        public DateTime? DtaTermino { get; set; }
        public char? TipoProduto { get; set; }
        public int? ItemEstoque { get; set; }

        [MaxLength(20)]
        public string? Veiculo { get; set; }

        /// <summary>
        /// DesProduto is capped at 400 characters and Veiculo at 20, and MaxLength lets null
        /// through for both.
        /// </summary>
        [MaxLength(400)]
        public string? DesProduto { get; set; }
        public int? Qtde { get; set; }
        public long? ContatoNfFec { get; set; }
        public decimal? VlrPrevistoVenda { get; set; }
    }
}
