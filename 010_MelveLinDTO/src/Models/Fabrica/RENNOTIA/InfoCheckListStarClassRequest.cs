/*
 * Request model for the check-list report. Its data annotations limit the company code to six
 * digits and the dealer code to two. It requires a company/dealer selection string, both
 * closing-range dates and a report type, while the labour and consultant selection strings are
 * optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class InfoCheckListStarClassRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        public string SelRegistroEmpresaRevenda { get; set; }

        [Required]
        public DateTime DataInicialEncerramento { get; set; }

        [Required]
        public DateTime DataFinalEncerramento { get; set; }

        public string? SelRegistroMaoDeObra { get; set; }

        public string? SelRegistroConsultor { get; set; }

        [Required]
        public EnumTipoRelatorio TipoRelatorio { get; set; }
    }
}
