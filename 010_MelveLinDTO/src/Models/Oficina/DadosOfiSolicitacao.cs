/*
 * Describes one solicitation as a flat record. Seven integer fields carry [Required] plus a
 * digit-limit Range. Text fields carry MaxLength caps that apply only when the value is not null.
 * Everything else is nullable and unconstrained. Numbered groups such as AssistTecnica1 to 5 and
 * ItemEstoqueCausador1 to 5 are separate properties, not a list, so a sixth entry has no slot. The
 * attributes act only when DataAnnotations validation is run on the instance.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Solicitation record. Defaults of 0 on NroSolicitacao, Situacao, BrirazoPeca and
    /// ProximoServico pass their Range checks, so [Required] cannot detect that they were left
    /// unset.
    /// </summary>
    public class DadosOfiSolicitacao
    {
        /// <summary>
        /// Empresa, Revenda and Contato have the same limits in GerLogLancamentoAux and
        /// RetornaDadosMotorista, so keep the ranges in step when changing one.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = ("Campo pode ter no máximo de 6 digitos"))]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = ("Campo pode ter no máximo de 2 digitos"))]
        public int Revenda { get; set; }
        /// <summary>
        /// Contato is a long because ten digits, up to 9999999999, exceed int.MaxValue. The bound
        /// therefore resolves to the double overload of Range.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = ("Campo pode ter no máximo de 10 digitos"))]
        public long Contato { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int NroSolicitacao { get; set; } = 0;
        /// <summary>
        /// NroOrcamento has no Range, so any long validates, including negative values.
        /// </summary>
        public long? NroOrcamento { get; set; }
        [MaxLength(400)]
        public string? DesSolicitacao { get; set; }
        /// <summary>
        /// Only a single digit is accepted, 0 through 9; for example, 10 fails with the one-digit
        /// message.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = ("Campo pode ter no máximo de 1 digitos"))]
        public int Situacao { get; set; } = 0;
        /// <summary>
        /// A nullable char keeps an unset flag distinct from every character value.
        /// </summary>
        public char? TipoServicoOs { get; set; } = null;
        [MaxLength(6)]
        public string? TipoServico { get; set; }
        public int? Problema { get; set; }
        public DateTime? DtaProvavel { get; set; }
        /// <summary>
        /// BrirazoPeca and ProximoServico allow at most 5 digits each (max 99999).
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int BrirazoPeca { get; set; } = 0;
        [Required]
        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int ProximoServico { get; set; } = 0;
        public char? InformadaAtendimento { get; set; } = null;
        /// <summary>
        /// Each 400-character cap counts the characters of the string, and null passes.
        /// </summary>
        [MaxLength(400)]
        public string? DesDiagnostico { get; set; }
        public int? PoliticaPrecoPeca { get; set; }
        [MaxLength(4)]
        public string? ReclamacaoGwm { get; set; }
        [MaxLength(3)]
        public string? CodCccReclamacao { get; set; }
        public int? CategoriaServico { get; set; }
        public int? SecaoOficina { get; set; }
        public char? ItemChecklist { get; set; } = null;
        public int? MotivoCancelamento { get; set; }
        public int? ContadorCupomFiscal { get; set; }
        public int? NumeroCoo { get; set; }
        [MaxLength(400)]
        public string? QuandoOcorrem { get; set; }
        [MaxLength(400)]
        public string? OndeOcorrem { get; set; }
        [MaxLength(400)]
        public string? FreqOcorrem { get; set; }
        [MaxLength(400)]
        public string? HistVeiculo { get; set; }
        [MaxLength(400)]
        public string? TipoBarulho { get; set; }
        [MaxLength(400)]
        public string? TipoPiso { get; set; }
        public char? TipoSolicitacaoMontadora { get; set; }
        /// <summary>
        /// The five AssistTecnica slots and the five ItemEstoqueCausador slots are independent
        /// nullable ints. Nothing enforces order or uniqueness, so gaps and repeats both validate.
        /// </summary>
        public int? AssistTecnica1 { get; set; }
        public int? AssistTecnica2 { get; set; }
        public int? AssistTecnica3 { get; set; }
        public int? AssistTecnica4 { get; set; }
        public int? AssistTecnica5 { get; set; }
        public int? ItemEstoqueCausador1 { get; set; }
        public int? ItemEstoqueCausador2 { get; set; }
        public int? ItemEstoqueCausador3 { get; set; }
        public int? ItemEstoqueCausador4 { get; set; }
        public int? ItemEstoqueCausador5 { get; set; }
        public int? CodFalha { get; set; }
        public char? CausadorProblema { get; set; } = null;
        public char? TipoServicoOsAnterior { get; set; } = null;
        public char? AtualizadoElsaIls { get; set; } = null;
        public int? NumeroCooDav { get; set; }
        public char? ImprimuOs { get; set; }
        public DateTime? DtaInclusao { get; set; }
        [MaxLength(400)]
        public string? DesCancelamento { get; set; }
        public int? IdVwbCorServico { get; set; }
        [MaxLength(30)]
        public string? CodBarras { get; set; }
        [MaxLength(12)]
        public string? RennotiaServiceMeasure { get; set; }
        /// <summary>
        /// Has no length limit, unlike RennotiaServiceMeasure, which is limited to 12 characters.
        /// </summary>
        public string? RennotiaServiceMeasureDes { get; set; }
        [MaxLength(10)]
        public string? RenaultEdr { get; set; }
        public int? TipoRevisaoServico { get; set; }
        public char? GarRecallLanreria { get; set; } = null;
        public char? ConfirmadoCliente { get; set; } = null;
        public char? Pesquisar { get; set; }
        public char? RevisaoExpressa { get; set; }
        public char? ReclameClienteRenault { get; set; } = null;
        public DateTime? DtaExclusao { get; set; }
        public char? StatusReparoPend { get; set; }
        /// <summary>
        /// Allows ten times the 400 characters of DesSolicitacao.
        /// </summary>
        [MaxLength(4000)]
        public string? DesSolicitacaoDetalhada { get; set; }
        public int? Mecanico { get; set; }
        /// <summary>
        /// SituacaoNf is one character and SituacaoNfDesc has no limit; nothing here keeps the two
        /// consistent.
        /// </summary>
        public char? SituacaoNf { get; set; }
        public string? SituacaoNfDesc { get; set; }
    }
}
