/*
 * Describes one special part line for an atendimento: stock item, description, quantity and a
 * storage location split into zona, rua, estante, prateleira and número, with data-annotation
 * limits for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaPecasEspeciaisAtendimentoModel
    {
        [MaxLength(24)]
        public string ItemEdicao { get; set; }

        /// <summary>
        /// Range 0 to 9999999 admits at most seven digits, and negative codes fail validation.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        /// <summary>
        /// A non-nullable double always has a value, so Required does not reject 0.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }

        [Required]
        [MaxLength(2)]
        public string LocacaoZona { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int LocacaoRua { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int LocacaoEstante { get; set; }

        [Required]
        [MaxLength(3)]
        public string LocacaoPrateleira { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int LocacaoNumero { get; set; }

        /// <summary>
        /// The fields ending in A form a second, optional location with the same text widths; its
        /// numeric parts are nullable and have no Range check.
        /// </summary>
        [MaxLength(2)]
        public string LocacaoZonaA { get; set; }
        public int? LocacaoRuaA { get; set; }
        public int? LocacaoEstanteA { get; set; }

        [MaxLength(3)]
        public string LocacaoPrateleiraA { get; set; }
        public int? LocacaoNumeroA { get; set; }
    }
}
