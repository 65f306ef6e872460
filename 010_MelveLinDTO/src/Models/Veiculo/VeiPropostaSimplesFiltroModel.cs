/*
 * Filters a simple proposal search by Empresa, Revenda and client.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaSimplesFiltroModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Cliente { get; set; }

        /// <summary>
        /// RegularExpression must match the whole value, so only 'S' or 'N' passes; 'X' or an unset
        /// '\0' fails.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Os valores de TodasRevendas só podem ser 'S' ou 'N'")]
        public char TodasRevendas { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "Os valores de ContatosAbertos só podem ser 'S' ou 'N'")]
        public char ContatosAbertos { get; set; }
    }
}
