/*
 * Describes one record with an Empresa, a numbered Despesa, its description of up to 40
 * characters, a Sinal, an S/N InativoConsultas flag and an Update number.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiDespesasReceitasRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Despesa { get; set; }
        [Required]
        [StringLength(40)]
        public string DesDespesa { get; set; }
        /// <summary>
        /// Required rejects null, empty or whitespace-only text, but any other text passes.
        /// </summary>
        [Required]
        public string Sinal { get; set; }
        /// <summary>
        /// Optional: null passes, otherwise exactly "S" or "N".
        /// </summary>
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
        public string InativoConsultas { get; set; }
        [Required]
        public int Update { get; set; }


    }
}
