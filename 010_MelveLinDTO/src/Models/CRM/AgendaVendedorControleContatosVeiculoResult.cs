/*
 * Defines two result shapes for the vehicle contact-control query. The first is a per-user summary
 * with open, closed and negotiation counts plus two dates. The second is an analytic row per
 * contact with customer, address, phone and negotiation details. Annotations cap code ranges and
 * string lengths, and most counts and dates are nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class AgendaVendedorControleContatosVeiculoResult
    {
        /// <summary>
        /// Range 0..99999 allows five digits, and because Required cannot fail on an int, the range
        /// is the only effective check.
        /// </summary>
        [Required]
        [Range(0,99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int UsuarioEncaminhado { get; set; }

        [MaxLength(40)]
        public string Nome { get; set; }

        /// <summary>
        /// QtdPeriodoAnterior is the only long count; the other quantities are int? and may be null
        /// rather than zero.
        /// </summary>
        public long? QtdPeriodoAnterior { get; set; }

        public int? QtdAbertoAgenda { get; set; }
        public int? QtdAbertoManual { get; set; }
        public int? QtdTotalAberto { get; set; }
        public int? QtdFechadoPeriodo { get; set; }
        public int? QtdVendaPerdida { get; set; }
        public int? QtdVendaRealizada { get; set; }
        public int? QtdNegociacao { get; set; }

        /// <summary>
        /// ContatoMaiorTempo and NegociacaoMaiorTempo hold DateTime values, not counts or
        /// durations.
        /// </summary>
        public DateTime? ContatoMaiorTempo { get; set; }

        public DateTime? NegociacaoMaiorTempo { get; set; }
    }

    /// <summary>
    /// Unlike the summary above, each analytic row carries its own Empresa, Revenda and Usuario
    /// codes.
    /// </summary>
    public class AgendaVendedorControleContatosVeiculoAnaliticoResult
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }

        [MaxLength(40)]
        public string NomeUsuario { get; set; }

        /// <summary>
        /// The bounds are doubles because 9999999999 is beyond int range; 10000000000 fails the
        /// ten-digit check.
        /// </summary>
        [Required]
        [Range(0.0d, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        public long? ContatoSincronizacao { get; set; }

        [Required]
        public DateTime DtaContato { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }

        /// <summary>
        /// FormaCadastro is an optional single character, while Situacao below is a char that can
        /// never be null.
        /// </summary>
        public char? FormaCadastro { get; set; }

        [Required]
        public char Situacao { get; set; }

        public string Resultado { get; set; }

        public DateTime? DtaFechamento { get; set; }

        public int? NroProvidencias { get; set; }

        public DateTime? UltimaVisita { get; set; }

        [MaxLength(40)]
        public string Regiao { get; set; }

        [MaxLength(50)]
        public string MunicipioEntrega { get; set; }

        [MaxLength(70)]
        public string LogradouroEntrega { get; set; }

        [MaxLength(2)]
        public string UfEntrega { get; set; }

        public int? DddTelefone { get; set; }

        public long? Telefone { get; set; }

        public int? DddCelular { get; set; }

        public long? Celular { get; set; }
        
        [MaxLength(50)]
        public string RamoAtividade { get; set; }
        
        /// <summary>
        /// TelefoneContato and CelularContato are 12-character strings, separate from the numeric
        /// DddTelefone/Telefone and DddCelular/Celular pairs.
        /// </summary>
        [MaxLength(12)]
        public string TelefoneContato { get; set; }
        [MaxLength(12)]
        public string CelularContato { get; set; }
        [MaxLength(40)]
        public string NomeContato { get; set; }
        
        [MaxLength(30)]
        public string Motivo { get; set; }

        public decimal? VlrNegociado { get; set; }

        public DateTime? DtaPrevisao { get; set; }

        public string PossibilidadeFechar { get; set; }

        public int? QtdPretendida { get; set; }

        [MaxLength(100)]
        public string DesModelo { get; set; }

    }
}
