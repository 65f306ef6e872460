/*
 * Input model combining required identifiers with optional selections, dates and free text; the
 * two single-character fields are limited by regular expressions checked during model validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class RegistrarContatoOficinaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public int Cliente { get; set; }
        public int? FormaContatoSelecionada { get; set; }
        public int? MotivoVendaPerdida { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so only L or R pass; a null value
        /// passes too, because the attribute skips null.
        /// </summary>
        [RegularExpression("[LR]", ErrorMessage = "L -> Cliente Pediu para Ligar " +
                                    " R -> Cliente Vai Retornar")]
        public char? TipoContato { get; set; }
        /// <summary>
        /// The pattern is case-sensitive, so only an uppercase P or null is accepted here.
        /// </summary>
        [RegularExpression("[P]", ErrorMessage = "P -> Registrar Venda Perdida")]
        public char? TipoVendaPerdida { get; set; }
        /// <summary>
        /// Both dates are nullable, so leaving them out is valid and nothing here requires
        /// DataHoraLigar when TipoContato is L.
        /// </summary>
        public DateTime? DataHoraLigar { get; set; }
        public string? UltimoChassiExibido { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public string? DescricaoProvidencia { get; set; }
    }
}
