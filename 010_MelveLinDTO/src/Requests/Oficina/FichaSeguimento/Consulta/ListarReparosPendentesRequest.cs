/*
 * Range bounds are inclusive, so Empresa accepts 1 through 999999 and Revenda 1 through 99; 0, the
 * default of an omitted int, fails both.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta
{
    public class ListarReparosPendentesRequest
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 99")]
        public int Revenda { get; set; }

        [Required]
        public string Chassi { get; set; }
    }
}
