/*
 * Carries one work order's follow-up record: three integer keys bounded by Range attributes, then
 * optional free-text notes, responsible-person codes with their dates, time strings and
 * single-character flags. Every field past the keys is nullable, so an unset field stays null. The
 * data annotations do all the checking, and only when a validator or model binding runs them;
 * setting properties alone checks nothing.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.AcompanhamentoOsZentemexModel;
public class OfiAcompanhamentoOsZentemexModel
{
    /// <summary>
    /// RequiredAttribute only rejects null, so on an int it passes for any value, including 0; the
    /// Range does the real check. For example, 1000000 fails with the six-digit message.
    /// </summary>
    [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }
    /// <summary>
    /// Same pattern with 0 to 99: 100 fails with the two-digit message, and -1 fails too.
    /// </summary>
    [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }
    [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int NroOs { get; set; }
    [MaxLength(2000)]
    public string? ConfSintoma { get; set; }
    public int? ConfSintomaRespTec { get; set; }
    /// <summary>
    /// MaxLength counts characters, so "08:30" fits exactly. Nothing checks the string's shape,
    /// only its length.
    /// </summary>
    [MaxLength(5)]
    public string? ConfSintomaIniHora { get; set; }
    public DateTime? ConfSintomaIniData { get; set; }
    [MaxLength(5)]
    public string? ConfSintomaFimHora { get; set; }
    public DateTime? ConfSintomaFimData { get; set; }
    /// <summary>
    /// Each char? flag holds one character or null. No attribute limits which characters are
    /// accepted.
    /// </summary>
    public char? AuxTecPlataforma { get; set; }
    [MaxLength(200)]
    public string? AuxTecPlataformaItem { get; set; }
    public char? VisitaTecPlataforma { get; set; }
    [MaxLength(200)]
    public string? VisitaTecPlataformaItem { get; set; }
    public char? EmitePesqTecnica { get; set; }
    [MaxLength(200)]
    public string? EmitePesqTecnicaItem { get; set; }
    public char? Garantia { get; set; }
    [MaxLength(200)]
    public string? GarantiaItem { get; set; }
    public int? ResulDiagnosticoResp { get; set; }
    public DateTime? ResulDiagnosticoRespData { get; set; }
    public int? ObsServRealizadoResp { get; set; }
    public DateTime? ObsServRealizadoRespData { get; set; }
    public int? RespControleQualidade { get; set; }
    public DateTime? RespControleQualidadeData { get; set; }
    public char? RevisaDocumentacao { get; set; }
    public char? ConfirmaCondVeiculo { get; set; }
    public char? LivretePortaLuvas { get; set; }
    public char? SeparaPecasSubs { get; set; }
    public char? ExplicaServico { get; set; }
    public char? ExplicaCusto { get; set; }
    public char? AcompanhaCliente { get; set; }
    public char? MostraPecas { get; set; }
    public char? RetiraCapa { get; set; }
    [MaxLength(2000)]
    public string? ResultadoEntrega { get; set; }
    public int? RespResultado { get; set; }
    public DateTime? DataResultado { get; set; }
    public int? SolicitacaoResp { get; set; }
    public DateTime? SolicitacaoRespData { get; set; }
    /// <summary>
    /// Diagnostico1 to Diagnostico5 and ObsDescServ1 to ObsDescServ5 are fixed, separate slots
    /// rather than a collection, and each is capped at 2000 characters on its own.
    /// </summary>
    [MaxLength(2000)]
    public string? Diagnostico1 { get; set; }
    [MaxLength(2000)]
    public string? Diagnostico2 { get; set; }
    [MaxLength(2000)]
    public string? Diagnostico3 { get; set; }
    [MaxLength(2000)]
    public string? Diagnostico4 { get; set; }
    [MaxLength(2000)]
    public string? Diagnostico5 { get; set; }
    [MaxLength(2000)]
    public string? ObsDescServ1 { get; set; }
    [MaxLength(2000)]
    public string? ObsDescServ2 { get; set; }
    [MaxLength(2000)]
    public string? ObsDescServ3 { get; set; }
    [MaxLength(2000)]
    public string? ObsDescServ4 { get; set; }
    [MaxLength(2000)]
    public string? ObsDescServ5 { get; set; }
    public char? TelefonaVeiculoPronto { get; set; }
    public DateTime? PrimeiroContato { get; set; }
    public DateTime? SegundoContato { get; set; }
}
