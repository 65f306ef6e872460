/*
 * Holds report header data: Empresa and Revenda with inclusive ranges from 0, an optional logo as
 * raw bytes, and an optional RazaoSocial.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RelCabecalhoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        public byte[]? LogoRelatorioVisita { get; set; }

        public string? RazaoSocial { get; set; }
    }
}
