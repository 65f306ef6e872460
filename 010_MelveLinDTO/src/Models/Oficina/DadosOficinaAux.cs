/*
 * Bundles three required strings (Cor, DesCor, DesModelo) and two required numbers with optional
 * shorter codes. The two numbers default to 0, which lies inside their Range, so an omitted value
 * validates as 0.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosOficinaAux
    {
        public int? Departamento { get; set; } = null;
        [Required]
        [Range(0, 99999999, ErrorMessage = ("Campo pode ter no máximo de 8 digitos"))]
        public int ClienteEmissaoNf { get; set; } = 0;
        /// <summary>
        /// Chassi allows 17 characters and Placa 7. MaxLength only caps the length, so a shorter
        /// value passes.
        /// </summary>
        [MaxLength(17)]
        public string? Chassi { get; set; }
        [MaxLength(7)]
        public string? Placa { get; set; }
        [MaxLength(20)]
        public string? Modelo { get; set; }
        [MaxLength(2)]
        public string? UfEntrega { get; set; }
        [Required]
        [MaxLength(10)]
        public string Cor { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesCor { get; set; }
        [Required]
        [MaxLength(100)]
        public string DesModelo { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = ("Campo pode ter no máximo de 7 digitos"))]
        public int NroOs { get; set; } = 0;
        /// <summary>
        /// Both GTIN fields are capped at 15 characters and have no format check.
        /// </summary>
        [MaxLength(15)]
        public string? CodEanGTIN { get; set; }
        [MaxLength(15)]
        public string? CodEanTribGTIN { get; set; }
    }
}
