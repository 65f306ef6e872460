/*
 * Carries the same kit-service fields as PecServicoKitModel plus Maodeobra, ModeloServico and
 * DesResumida text, each mapped to an upper-case column.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Pecas;

public class PecServicosKitRequest
{
    [Column("EMPRESA")]
    public int Empresa { get; set; }
    [Column("KIT")]
    public int Kit { get; set; }
    [Column("SERVICO")]
    public int Servico { get; set; }
    [Column("UNIDADE_TEMPO")]
    public decimal UnidadeTempo { get; set; }
    [Column("VAL_UNITARIO")]
    public decimal? ValUnitario { get; set; }
    /// <summary>
    /// Names such as MAODEOBRA have no underscore, unlike UNIDADE_TEMPO, so the mapping depends on
    /// these exact strings.
    /// </summary>
    [Column("MAODEOBRA")]
    public string? Maodeobra { get; set; }
    [Column("MODELOSERVICO")]
    public string? ModeloServico { get; set; }
    [Column("PER_DESCONTO")]
    public decimal? PerDesconto { get; set; }
    [Column("DESRESUMIDA")]
    public string? DesResumida { get; set; }
}
