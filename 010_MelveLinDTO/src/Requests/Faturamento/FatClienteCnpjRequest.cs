/*
 * Search filter by Cliente, Nome or Cnpj, each optional. RangeAttribute lets null pass, so only
 * values that are supplied are bounded.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Faturamento
{
    public class FatClienteCnpjRequest
    {
        [Range(0, 99999999, ErrorMessage = "Código do cliente pode ter um máximo de 8 digitos")]
        public int? Cliente { get; set; }

        [MaxLength(70)]
        public string Nome { get; set; }

        /// <summary>
        /// This bound does not fit in an int, so the double overload of RangeAttribute is used; 14
        /// digits are still exact in a double.
        /// </summary>
        [Range(0, 99999999999999, ErrorMessage = "Cnpj pode ter um máximo de 14 digitos")]
        public long? Cnpj { get; set; }
    }
}
