/*
 * Splits a record into a base class of four identifying fields and a derived class of optional
 * fields from CondicaoPagto to ImprimeNf. The identifying fields are Empresa and Revenda, which
 * have Range bounds, plus TipoTransacao and TipoTransacaoNf, which allow up to three characters
 * each. Every property maps to a named column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndRefNfTransfBaseModel
    {
        /// <summary>
        /// The Range bounds are inclusive, so Revenda 99 passes and 100 fails with the two-digit
        /// message. The same holds for Empresa at 999999.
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
        /// Both TipoTransacao and TipoTransacaoNf are required and capped at three characters, and
        /// Required rejects blank text.
        /// </summary>
        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_NF")]
        public string TipoTransacaoNf { get; set; }
    }

    public class OfiIndRefNfTransfModel: OfiIndRefNfTransfBaseModel
    {
        [Column("CONDICAO_PAGTO")]
        public int? CondicaoPagto { get; set; }

        [Column("VIA_TRANSPORTE")]
        public int? ViaTransporte { get; set; }

        [MaxLength(3)]
        [Column("MODELO_NF")]
        public string? ModeloNf { get; set; }

        /// <summary>
        /// Serie allows up to five characters, while ModeloNf allows three, and null passes both.
        /// </summary>
        [MaxLength(5)]
        [Column("SERIE")]
        public string? Serie { get; set; }

        [Column("CFO_VEI")]
        public int? CfoVei { get; set; }

        /// <summary>
        /// ImprimeNf is a nullable char with no check on its value.
        /// </summary>
        [Column("IMPRIME_NF")]
        public char? ImprimeNf { get; set; }
    }
}
