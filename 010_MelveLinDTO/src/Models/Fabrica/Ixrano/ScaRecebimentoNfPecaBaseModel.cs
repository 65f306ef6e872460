/*
 * Maps the key columns Empresa, Revenda, SerieNotaFiscal, NumeroNotaFiscal and ItemEstoque; each
 * is required and capped by digit count or by length.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaRecebimentoNfPecaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(4)]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// A long is used because 15 digits exceed the int range; 999999999999999 passes and
        /// 1000000000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999999999999, ErrorMessage = "Campo pode ter no máximo de 15 digitos")]
        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaFiscal { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }
}
