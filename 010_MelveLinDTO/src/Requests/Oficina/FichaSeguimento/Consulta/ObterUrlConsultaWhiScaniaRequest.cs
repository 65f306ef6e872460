/*
 * Same Empresa, Revenda and Chassi rules as ListarReparosPendentesRequest; an omitted Empresa or
 * Revenda binds as 0 and fails its Range check.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta
{
    public class ObterUrlConsultaWhiScaniaRequest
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
