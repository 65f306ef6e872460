/*
 * Full inventory record of one stock item for a company and resale. It holds current and previous
 * quantity and cost, status, four counts each with its divergence, adjustment, transaction order,
 * page and line, a boutique set of counts and quantities, third-party costs, description, public
 * code and last-entry cost. Quantities are double and costs are decimal, and C# has no implicit
 * conversion between the two, so a cost total such as Quantidade * CustoMedio needs an explicit
 * cast.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecInventarioModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        [Required]
        public double Quantidade { get; set; }

        [Required]
        public decimal CustoMedio { get; set; }

        [Required]
        public double QtdAnterior { get; set; }

        [Required]
        public decimal CustoMedioAnterior { get; set; }

        [Required]
        public decimal CustoTotalAnterior { get; set; }

        [Required]
        public char Situacao { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int SeqContagem { get; set; }

        /// <summary>
        /// Contagem1 through Contagem4 each pair with the Divergencia of the same number, and as
        /// non-nullable doubles a count that was never entered reads as 0.
        /// </summary>
        [Required]
        public double Contagem1 { get; set; }

        [Required]
        public double Divergencia1 { get; set; }

        [Required]
        public double Contagem2 { get; set; }

        [Required]
        public double Divergencia2 { get; set; }

        [Required]
        public double Contagem3 { get; set; }

        [Required]
        public double Divergencia3 { get; set; }

        [Required]
        public double Contagem4 { get; set; }

        [Required]
        public double Divergencia4 { get; set; }

        [Required]
        public double QtdAjuste { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int OrdemTransacao { get; set; }

        /// <summary>
        /// The nullable members below can be null, so readers must tell a missing boutique or
        /// third-party value apart from a recorded zero.
        /// </summary>
        public int? Pagina { get; set; }
        public int? Linha { get; set; }
        public int? BrirazoContagem { get; set; }
        public double? ContagemBoutique1 { get; set; }
        public double? DivergenciaBoutique1 { get; set; }
        public double? ContagemBoutique2 { get; set; }
        public double? DivergenciaBoutique2 { get; set; }
        public double? ContagemBoutique3 { get; set; }
        public double? DivergenciaBoutique3 { get; set; }
        public double? ContagemBoutique4 { get; set; }
        public double? DivergenciaBoutique4 { get; set; }
        public double? QtdBoutique { get; set; }
        public double? QtdAnteriorBoutique { get; set; }
        public double? QtdAjusteBoutique { get; set; }
        public decimal? CustoMedioTerceiros { get; set; }
        public decimal? CmedAnteriroTerceiros { get; set; }
        public decimal? CustoTotalAnteriorTerceiros { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        /// <summary>
        /// Being decimal, CustoUltimaEntrada can be compared with CustoMedio without a cast, unlike
        /// the double quantities.
        /// </summary>
        [Required]
        public decimal CustoUltimaEntrada { get; set; }
    }
}
