/*
 * Holds a single-character code, which reads '\0' when unset.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class TipoGenericoModelChar
    {
        public char Codigo { get; set; }
    }
}
