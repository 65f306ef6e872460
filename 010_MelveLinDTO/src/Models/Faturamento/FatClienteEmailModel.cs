/*
 * Full client e-mail row: a required Tipo char, the address capped at 150 characters, and four
 * nullable RECEBE_* char flags with no rule on their content.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteEmailModel : FatClienteEmailBaseModel
    {
        [Required, Column("TIPO")]
        public char Tipo { get; set; }

        [MaxLength(150), Column("E_MAIL")]
        public string EMail { get; set; }

        [Column("RECEBE_NFE_XML")]
        public char? RecebeNfeXml { get; set; }

        [Column("RECEBE_NFSE_RPS")]
        public char? RecebeNfseRps { get; set; }

        [Column("RECEBE_EMAIL_TITULOS_RECEBER")]
        public char? RecebeEmailTitulosReceber { get; set; }

        [Column("RECEBE_EMAIL_TITULOS_PAGAR")]
        public char? RecebeEmailTitulosPagar { get; set; }
    }
}
