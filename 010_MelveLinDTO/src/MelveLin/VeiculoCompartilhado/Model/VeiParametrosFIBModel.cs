/*
 * Holds one row of FIB settings, with each property bound to its column through Column. When the
 * object is validated, the DataAnnotations limits of 50, 5 and 200 characters apply to the key,
 * store and URL strings respectively.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.VeiculoCompartilhado.Model
{
    public class VeiParametrosFIBModel
    {
        [Required]
        [MaxLength(50)]
        [Column("CHAVE_FIB")]
        public string ChaveFIB { get; set; }

        [Required]
        [MaxLength(5)]
        [Column("LOJA_FIB")]
        public string LojaFIB { get; set; }

        [Required]
        [MaxLength(200)]
        [Column("URL_FIB")]
        public string UrlFIB { get; set; }

        [Required]
        [Column("CONTA")]
        public int Conta { get; set; }

        /// <summary>
        /// The TipoRetorno fields are single characters, and the Conta fields below are ints;
        /// Required cannot reject a char or an int, which always has a value, so 0 or '\0' still
        /// pass validation.
        /// </summary>
        [Required]
        [Column("TIPO_RETORNO_CORTESIA")]
        public char TipoRetornoCortesia { get; set; }

        [Required]
        [Column("TIPO_RETORNO_ACESSORIOS")]
        public char TipoRetornoAcessorios { get; set; }

        [Required]
        [Column("CONTA_RETORNO_OUTROS")]
        public int ContaRetornoOutros { get; set; }

        [Required]
        [Column("CONTA_RETORNO_PLUS_META")]
        public int ContaRetornoPlusMeta { get; set; }

        [Required]
        [Column("CONTA_RETORNO_SEGURO")]
        public int ContaRetornoSeguro { get; set; }

        [Required]
        [Column("CONTA_RETORNO_REBATE")]
        public int ContaRetornoRebate { get; set; }

        [Required]
        [Column("CONTA_RETORNO_CORTESIA")]
        public int ContaRetornoCortesia { get; set; }
    }
}
