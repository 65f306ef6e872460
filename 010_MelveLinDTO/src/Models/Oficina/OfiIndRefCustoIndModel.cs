/*
 * Splits a cost record into a base class of four identifying fields (Empresa, Revenda,
 * TipoTransacao, Custo) and a derived class of optional fields. The optional fields are account
 * codes and history numbers in Lcto and Fec sets, plus CalcularNoFechamento and DesCusto. Every
 * property maps to a named column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndRefCustoIndBaseModel
    {
        /// <summary>
        /// The Range is inclusive, so Empresa 999999 passes, while 1000000 or a negative number
        /// fails with the six-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Custo accepts 0 to 9999, so 10000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("CUSTO")]
        public int Custo { get; set; }
    }

    public class OfiIndRefCustoIndModel : OfiIndRefCustoIndBaseModel
    {
        /// <summary>
        /// The derived strings are nullable and MaxLength lets null through, so only an account
        /// code that is present and longer than 15 characters fails.
        /// </summary>
        [MaxLength(15)]
        [Column("CONTA_CRE_LCTO")]
        public string? ContaCreLcto { get; set; }

        [MaxLength(15)]
        [Column("CONTA_DEB_LCTO")]
        public string? ContaDebLcto { get; set; }

        [Column("HISTORICO_PADRAO_LCTO")]
        public int? HistoricoPadraoLcto { get; set; }

        [MaxLength(15)]
        [Column("CONTA_CRE_FEC")]
        public string? ContaCreFec { get; set; }

        [MaxLength(15)]
        [Column("CONTA_DEB_FEC")]
        public string? ContaDebFec { get; set; }

        [Column("HISTORICO_PADRAO_FEC")]
        public int? HistoricoPadraoFec { get; set; }

        /// <summary>
        /// A nullable char with no attribute, so null or any character passes.
        /// </summary>
        [Column("CALCULAR_NO_FECHAMENTO")]
        public char? CalcularNoFechamento { get; set; }

        [MaxLength(40)]
        [Column("DES_CUSTO")]
        public string? DesCusto { get; set; }
    }
}
