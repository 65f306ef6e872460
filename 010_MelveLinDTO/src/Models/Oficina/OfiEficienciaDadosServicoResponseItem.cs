/*
 * Describes one service line of a workshop efficiency result, mixing optional report fields with
 * validated ones. Range bounds the digit count of the numeric keys, and MaxLength caps string
 * length, with null strings passing MaxLength.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiEficienciaDadosServicoResponseItem
    {
        public char? Tipo { get; set; }

        public DateTime? DataEmissao { get; set; }
        
        public int? NroOs { get; set; }

        /// <summary>
        /// A 10-digit bound needs long, since 9999999999 exceeds int's maximum of 2147483647. The
        /// range also rejects negatives.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroSolicitacao { get;set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }

        [MaxLength(7)]
        public string? ModeloServico { get; set; }

        [MaxLength(15)]
        public string? MaoObra { get; set; }

        [MaxLength(40)]
        public string? Descricao { get; set; }

        [MaxLength(6)]
        public string? TipoServico { get; set; }

        /// <summary>
        /// Hour values mix double and decimal, so combining HoraPadrao or Quantidade with HoraReal
        /// or Total needs an explicit cast.
        /// </summary>
        public double? HoraPadrao { get; set; }

        [Required]
        public double Quantidade { get; set; }

        public decimal? HoraReal { get; set; }

        public decimal? HoraTrabalhadaMec { get; set; }

        /// <summary>
        /// Eficiencia is kept as text of up to 42 characters, not as a number.
        /// </summary>
        [Required]
        [MaxLength(42)]
        public string Eficiencia { get; set; }

        /// <summary>
        /// Required on a char is met by any value, including the default '\0', since a char is
        /// never null.
        /// </summary>
        [Required]
        public char Situacao { get; set; }

        public int? CodigoMecanico { get; set; }

        [MaxLength(40)]
        public string? NomeMecanico { get; set; }

        public decimal? Total { get; set; }

        [MaxLength(500)]
        public string? Motivo { get; set; }

        [MaxLength(500)]
        public string? Acao { get; set; }
    }
}
