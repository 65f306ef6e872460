/*
 * Defines the data for supplier disposal receipts: a receipt with branch address and text, a
 * filter by supplier name and date range, and a request by supplier code and piece group. It also
 * has a request listing receipt numbers and a base carrying a receipt id. Validation only limits
 * digits and lengths. Required on ints, doubles and DateTimes never fails because those values are
 * never null, so missing numbers and dates arrive as 0 or DateTime.MinValue.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecReciboGestDescarteFornecedorModel
    {
        /// <summary>
        /// The range 0 to 999999 matches the six-digit message; 1000000 and any negative value
        /// fail.
        /// </summary>
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [MaxLength(40)]
        public string? NomeFantasiaRevenda { get; set; }
        /// <summary>
        /// Required also rejects an empty or whitespace-only address, and MaxLength caps it at 50
        /// characters.
        /// </summary>
        [Required, MaxLength(50)]
        public string EnderecoRevenda { get; set; }
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int NroEnderecoRevenda { get; set; }
        [Required, MaxLength(30)]
        public string CidadeRevenda { get; set; }
        public int? DddRevenda { get; set; }
        public long? TelefoneRevenda { get; set; }
        [MaxLength(40)]
        public string? TituloRecibo { get; set; }
        [MaxLength(400)]
        public string? TextoRecibo { get; set; }
        public string? NomeFornecedor { get; set; }
        [Required]
        public double QuantidadeRecibo { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
    }

    public class PecReciboGestDescarteFornecedorFiltroModel
    {
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Filtered by supplier name up to 70 characters, while the receipt model above leaves its
        /// NomeFornecedor unbounded.
        /// </summary>
        [Required, MaxLength(70)]
        public string NomeFornecedor { get; set; }
        [Required]
        public double QuantidadeRecibo { get; set; }
        [MaxLength(40)]
        public string? GrupoPeca { get; set; }
        [Required]
        public DateTime DataInicial { get; set; }
        [Required]
        public DateTime DataFinal { get; set; }
    }

    public class PecReciboGestDescarteFornecedorRequestModel
    {
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Fornecedor { get; set; }
        [Required]
        public double QuantidadeRecibo { get; set; }
        public int GrupoPecas { get; set; }
        public string? MarcaPecas { get; set; }
        [Required]
        public DateTime DataInicial { get; set; }
        [Required]
        public DateTime DataFinal { get; set; }
        /// <summary>
        /// Column maps this property to a store column named USUARIO for mappers that read the
        /// attribute.
        /// </summary>
        [Required, Column("USUARIO")]
        public int Usuario { get; set; }
    }

    public class PecReciboExcelGestDescarteFornecedorRequestModel
    {
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Required only rejects a null array; an empty array passes.
        /// </summary>
        [Required]
        public long[] ListaNroRecibo { get; set; }
    }

    public class PecReciboGestDescarteBaseModel
    {
        /// <summary>
        /// 9999999999 does not fit an int, so the double overload of Range is used; ten-digit ids
        /// up to that value pass, and 10000000000 fails.
        /// </summary>
        [Required, Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos"), Column("ID")]
        public long Id { get; set; }
    }
}
