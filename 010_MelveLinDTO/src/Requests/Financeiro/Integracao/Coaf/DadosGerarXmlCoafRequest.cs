/*
 * Holds the parameters for generating a COAF XML batch. The DataAnnotations messages replace {0}
 * with the property name.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Financeiro.Integracao.Coaf
{
    public class DadosGerarXmlCoafRequest
    {
        /// <summary>
        /// Required cannot fail on these value types. The Range minimum of 1 is what rejects an
        /// absent field, which arrives as 0.
        /// </summary>
        [Required(ErrorMessage = "o campo {0} é obrigatório ser enviado")]
        [Range(1, 999999, ErrorMessage = "O campo {0} aceita valores de 1 a 999999")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "o campo {0} é obrigatório ser enviado")]
        [Range(1, 99, ErrorMessage = "O campo {0} aceita valores de 1 a 99")]
        public int Revenda { get; set; }

        /// <summary>
        /// The long literal selects the double overload of Range. Lote values from 1 up to
        /// 999999999999 pass.
        /// </summary>
        [Required(ErrorMessage = "o campo {0} é obrigatório ser enviado")]
        [Range(1, 999999999999, ErrorMessage = "O campo {0} aceita valores de 1 a 999999999999")]
        public long Lote { get; set; }

        [Required(ErrorMessage = "o campo {0} é obrigatório ser enviado")]
        [Range(1, 300, ErrorMessage = "O campo {0} aceita valores '1 - Normal', '2 - Retificação' e '3 - Cancelamento'")]
        public int TipoLote { get; set; }

        /// <summary>
        /// Stays null when the caller does not send it.
        /// </summary>
        public bool? RetornarXml { get; set; }
    }
}
