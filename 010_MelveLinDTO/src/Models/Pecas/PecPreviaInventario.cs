/*
 * Shapes an inventory preview result: PecPreviaInventarioModel bundles per-item rows, totals by
 * group and by tax code, and one summary of surplus and shortfall adjustments. Rows and breakdowns
 * use nullable doubles, so absent figures stay null rather than zero. The summary uses plain
 * doubles that default to 0. Data annotations on the item row limit code and location widths, and
 * they only take effect when a validator runs over the object.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPreviaInventarioGeralTotalModel
    {
        /// <summary>
        /// Unlike the row fields, these are non-nullable, so an unset total reads as 0 instead of
        /// null.
        /// </summary>
        public double QtdeAjusteMaior { get; set; }
        public double CustoMedioMaior { get; set; }
        public double QtdeAjusteMenor { get; set; }
        public double CustoMedioMenor { get; set; }

    }


    public class PecPreviaInventarioGeralModel
    {
        /// <summary>
        /// Required cannot reject a double, which is never null, so a missing quantity arrives as
        /// 0.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }
        public double? QtdeAjuste { get; set; }
        [Required, MaxLength(90)]
        public string DesItemEstoque { get; set; }
        public double? QtdeAjusteMaior { get; set; }
        public double? CustoMedioMaior { get; set; }
        public double? QtdeAjusteMenor { get; set; }
        public double? CustoMedioMenor { get; set; }
        public double? CustoMedio { get; set; }

        /// <summary>
        /// Range bounds are inclusive: 9999999 passes and 10000000, with eight digits, fails;
        /// negatives also fail although the message only mentions digits.
        /// </summary>
        [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        [Required, MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Required, MaxLength(2)]
        public string LocacaoZona { get; set; }

        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int LocacaoRua { get; set; }

        [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int LocacaoEstante { get; set; }

        [Required, MaxLength(3)]
        public string LocacaoPrateleira { get; set; }

        [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int LocacaoNumero { get; set; }

        /// <summary>
        /// Limited separately from the zone, street, shelf and number parts above; nothing in this
        /// class builds it from them.
        /// </summary>
        [MaxLength(5004)]
        public string Locacao { get; set; }

        [MaxLength(4)]
        public string Grupo { get; set; }

        [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Categoria { get; set; }

        [MaxLength(24)]
        public string ItemEdicao { get; set; }
    }

    public class PecPreviaInventarioGrupoModel
    {
        [MaxLength(47)]
        public string Grupo { get; set; }
        public double? Quantidade { get; set; }
        public double? Fisico { get; set; }
        public double? Saldo { get; set; }
        public double? SaldoRS { get; set; }
    }

    public class PecPreviaInventarioCTModel
    {
        [MaxLength(36)]
        public string CodigoTributacaoE { get; set; }
        public double? Quantidade { get; set; }
        public double? Fisico { get; set; }
        public double? Saldo { get; set; }
        public double? SaldoRS { get; set; }
    }

    public class PecPreviaInventarioSomaModel
    {
        public PecPreviaInventarioGeralTotalModel Geral { get; set; }
    }

    public class PecPreviaInventarioModel
    {
        public List<PecPreviaInventarioGeralModel> Geral { get; set; }
        public List<PecPreviaInventarioGrupoModel> Grupo { get; set; }
        public List<PecPreviaInventarioCTModel> CT { get; set; }
        public PecPreviaInventarioSomaModel Soma { get; set; }
    }
}
