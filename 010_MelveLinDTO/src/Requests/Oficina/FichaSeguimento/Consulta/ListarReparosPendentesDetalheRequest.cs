/*
 * Same Empresa, Revenda and Chassi rules as ListarReparosPendentesRequest, plus a required Chave.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta
{
    public class ListarReparosPendentesDetalheRequest
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 99")]
        public int Revenda { get; set; }

        [Required]
        public string Chassi { get; set; }

        /// <summary>
        /// Chave must be digits, a dot, then digits: "12.3" passes, while "12", "12." and ".3"
        /// fail.
        /// </summary>
        [Required]
        [RegularExpression(@"^\d+\.\d+$", ErrorMessage = "Chave de identificação da solicitação inválida.")]
        public string Chave { get; set; }

    }
}
