/*
 * Every filter is optional: RangeAttribute and MaxLengthAttribute treat null as valid, so only
 * supplied values are checked, such as a Cliente above 99999999 or a Cnpj longer than 14
 * characters.
 */
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Geral
{
    public class ConsultaClienteJuridicoRequest
    {
        [Range(0, 99999999, ErrorMessage = "O campo pode ter no máximo 8 digitos")]
        public int? Cliente { get; set; }

        [MaxLength(70, ErrorMessage = "O campo pode ter no máximo 70 caracteres")]
        public string Nome { get; set; }

        [MaxLength(14, ErrorMessage = "O campo pode ter no máximo 14 caracteres")]
        public string Cnpj { get; set; }

        public bool ? ExibirRevendaOrigem { get; set; }
    }
}
