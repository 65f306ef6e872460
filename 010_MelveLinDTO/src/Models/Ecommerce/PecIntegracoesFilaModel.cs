/*
 * Maps a full row keyed by ID_FILA in which every non-key column is nullable and carries no
 * validation attributes, so any of them may be left unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesFilaModel : PecIntegracoesFilaBaseModel
{
    [Column("ID_INTEGRACAO")]
    public int? IdIntegracao { get; set; }
    [Column("QTD_REGISTRO_ENVIO")]
    public int? QtdRegistroEnvio { get; set; }
    [Column("INTERVALO_INBOUND")]
    public int? IntervaloInbound { get; set; }
    [Column("INTERVALO_OUTBOUND")]
    public int? IntervaloOutbound { get; set; }
    [Column("ULTIMA_EXECUCAO")]
    public DateTime? UltimaExecucao { get; set; }
    /// <summary>
    /// Active, Inbound, Outbound and Feedback are single nullable characters; nothing here
    /// restricts which characters they accept.
    /// </summary>
    [Column("ACTIVE")]
    public char? Active { get; set; }
    [Column("INBOUND")]
    public char? Inbound { get; set; }
    [Column("OUTBOUND")]
    public char? Outbound { get; set; }
    [Column("FEEDBACK")]
    public char? Feedback { get; set; }
    /// <summary>
    /// Typed as a nullable int here, unlike the string CanonicalModel of
    /// PecIntegracoesCanonicalModel.
    /// </summary>
    [Column("CANONICAL_MODEL")]
    public int? CanonicalModel { get; set; }
    [Column("DTA_CARGA_FULL_INICIAL")]
    public DateTime? DtaCargaFullInicial { get; set; }
    [Column("DTA_CARGA_FULL_FINAL")]
    public DateTime? DtaCargaFullFinal { get; set; }
    [Column("QTD_REGISTRO_PAGINACAO")]
    public int? QtdRegistroPaginacao { get; set; }
}
