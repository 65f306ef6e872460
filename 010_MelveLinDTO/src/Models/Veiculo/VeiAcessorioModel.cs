/*
 * Maps one accessory row to its named columns; Acessorio and DesAcessorio allow 22 and 40
 * characters, and ValAcessorio is required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAcessorioModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [MaxLength(22)]
        [Column("ACESSORIO")]
        public string Acessorio { get; set; }
        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }
        [Required]
        [MaxLength(40)]
        [Column("DES_ACESSORIO")]
        public string DesAcessorio { get; set; }
        [Column("VAL_ACESSORIO")]
        [Required]
        public decimal ValAcessorio { get; set; }
        [Column("INATIVO_CONSULTAS")]
        public char? InativoConsultas { get; set; }
        [Column("VAL_MINIMO")]
        public decimal? ValMinimo { get; set; }
        /// <summary>
        /// Only a single 'P', 'S' or 'O' passes, since the pattern must match the whole text; null
        /// passes too.
        /// </summary>
        [RegularExpression("[PSO]")]
        [Column("APLICACAO")]
        public char? Aplicacao { get; set; }
        /// <summary>
        /// DescItem has no Column attribute, so it keeps its property name under any mapping that
        /// reads Column.
        /// </summary>
        public string DescItem { get; set; }
        [Column("CODIGO_DO_KIT")]
        public int? CodigoDoKit { get; set; }
    }
}
