/*
 * Key of a client image row: Cliente up to eight digits and Sequencia from 0 to 99, both bounds
 * inclusive; -1 or 100 fail validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteImagemBaseModel
    {
        [Required, Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos"), Column("CLIENTE")]
        public int Cliente { get; set; }

        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos"), Column("SEQUENCIA")]
        public int Sequencia { get; set; }
    }
}
