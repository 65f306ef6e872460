/*
 * Full vehicle evaluation record that extends VeiAvaliacaoModelSimplificado with many mostly
 * nullable fields. DataAnnotations attributes cap string lengths and mark the value and date as
 * required, but they act only when a validator runs.
 */
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class VeiAvaliacaoModelCompleta : VeiAvaliacaoModelSimplificado
    {
        /// <summary>
        /// Non-nullable decimal, so an unset value is 0 and still satisfies Required.
        /// </summary>
        [Required]
        public decimal ValAvaliacao { get; set; }

        /// <summary>
        /// Nullable DateTime, so Required fails when no date is supplied.
        /// </summary>
        [Required]
        public DateTime? DtaAvaliacao { get; set; }

        public int? Avaliador { get; set; }

        [MaxLength(60)]
        public string? VeiculoPretendido { get; set; }

        [MaxLength(60)]
        public string? Veiculo { get; set; }

        public int? Portas { get; set; }

        /// <summary>
        /// MaxLength counts characters: an 11-character value passes, a 12-character one fails, and
        /// null passes.
        /// </summary>
        [MaxLength(11)]
        public string? Renavam { get; set; }

        [MaxLength(4)]
        public string? Marca { get; set; }

        public decimal? ValMercado { get; set; }

        [MaxLength(200)]
        public string? Alarme { get; set; }

        [MaxLength(200)]
        public string? Som { get; set; }

        public DateTime? DtaVencimentoIpva { get; set; }

        public decimal? ValIpva { get; set; }

        public decimal? ValMultas { get; set; }

        public int? AnoIpva { get; set; }

        public double? Nota { get; set; }

        /// <summary>
        /// Free-text string with no length limit, unlike the capped strings around it.
        /// </summary>
        public string? Opcionais { get; set; }

        public char? Situacao { get; set; }

        public DateTime? DtaAquisicao { get; set; }

        [MaxLength(20)]
        public string? Versao { get; set; }

        public int? TipoInteresse { get; set; }

        [MaxLength(10)]
        public string? Cilindrada { get; set; }

        [MaxLength(7)]
        public string? PotenciaMotor { get; set; }

        /// <summary>
        /// Nullable int ids, so 0 and null are distinct values.
        /// </summary>
        public int? ModeloWebmotors { get; set; }

        public int? VersaoWebmotors { get; set; }

        public int? UsuarioAprovador { get; set; }

        public int? Proprietario { get; set; }

        [MaxLength(10)]
        public string? IdVmotors { get; set; }

        public int? VersaoIcarros { get; set; }

        /// <summary>
        /// The six Icarros price fields are independent nullable doubles, and nothing in this class
        /// checks how they relate.
        /// </summary>
        public double? PrecoMinIcarrosBrasil { get; set; }

        public double? PrecoMaxIcarrosBrasil { get; set; }

        public double? PrecoMedIcarrosBrasil { get; set; }

        public double? PrecoMinIcarrosUf { get; set; }

        public double? PrecoMaxIcarrosUf { get; set; }

        public double? PrecoMedIcarrosUf { get; set; }

        public int? CodigoFiltroTipo { get; set; }

        public double? ValorVenda { get; set; }

        /// <summary>
        /// Capped at 32 characters; a longer string fails MaxLength validation.
        /// </summary>
        [MaxLength(32)]
        public string? Assinatura { get; set; }

        public int? Departamento { get; set; }

        public int? RevendaDepartamento { get; set; }

        public int? CategoriaVeiculo { get; set; }

        [MaxLength(10)]
        public string? CodFipe { get; set; }

        /// <summary>
        /// Single-character flags stored as nullable char, null when not set.
        /// </summary>
        public char? ChaveReserva { get; set; }

        public DateTime? DtaFimGarantia { get; set; }

        public char? PossuiTodosManuais { get; set; }

        public char? FezTodasRevisoes { get; set; }

        public char? VeiculoAlienado { get; set; }

        public char? AvaliacaoAceita { get; set; }

        public char? VeiculoRepasse { get; set; }

        public int? MotivoNaoAceite { get; set; }

        public int? RevendaMotivoNaoAceite { get; set; }

        [MaxLength(30)]
        public string? AvaliacaoSelrozo { get; set; }

        public int? OrigemVeiculo { get; set; }

        public int? PropositoAvaliacao { get; set; }

        [MaxLength(10)]
        public string? CodFipeSelrozo { get; set; }
    }
}
