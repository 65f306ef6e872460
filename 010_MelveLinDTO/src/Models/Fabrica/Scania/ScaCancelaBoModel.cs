/*
 * Describes a record whose key is Empresa, Revenda and Pedido, with the remaining fields in the
 * subclass. Range caps each integer field by digit count, and Column maps each property to its
 * database column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelaBoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Accepts 0 through 999999; 1000000 fails with the 6-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("PEDIDO")]
        public int Pedido { get; set; }
    }

    public class ScaCancelaBoModel : ScaCancelaBoBaseModel
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE_PUB")]
        public int ItemEstoquePub { get; set; }

        /// <summary>
        /// DataBo and DtaCancelBo have no range check, so any DateTime is accepted.
        /// </summary>
        [Required]
        [Column("DATA_BO")]
        public DateTime DataBo { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("QTD_BO")]
        public int QtdBo { get; set; }

        [Required]
        [Column("DTA_CANCEL_BO")]
        public DateTime DtaCancelBo { get; set; }

        /// <summary>
        /// Capped at four digits, so 9999 passes and 10000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO_PEDIDO")]
        public int AnoPedido { get; set; }

        /// <summary>
        /// Has no pattern check, so any character is accepted.
        /// </summary>
        [Required]
        [Column("TIPO_CANCELAMENTO")]
        public char TipoCancelamento { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("QTD_CANCELAMENTO")]
        public int QtdCancelamento { get; set; }
    }
}
