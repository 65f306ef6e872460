/*
 * Key of a client e-mail row: Cliente plus Sequencia. Range keeps Sequencia from 0 to 99, so a
 * value of 100 fails with the two-digit message.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteEmailBaseModel
    {
        [Required, Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos"), Column("CLIENTE")]
        public int Cliente { get; set; }

        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos"), Column("SEQUENCIA")]
        public int Sequencia { get; set; }
    }
}
