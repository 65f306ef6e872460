/*
 * Maps the FISJUR and ACEITA_CONTATADO columns of one query row onto properties; the second one is
 * nullable.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class FatClienteResult
    {
        [Column("FISJUR")]
        public string Fisjur { get; set; }

        [Column("ACEITA_CONTATADO")]
        public char? AceitaContatado { get; set; }
    }
}
