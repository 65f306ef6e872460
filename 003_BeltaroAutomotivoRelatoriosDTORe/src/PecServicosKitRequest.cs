/*
 * Entry whose Column attributes give each property a fixed upper-case column name, so a mapper
 * that honours those attributes can match its fields. There are no validation attributes, so the
 * nullable members may be absent and the strings have no length limit.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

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

    /// <summary>
    /// ValUnitario and PerDesconto are nullable here, unlike the matching members in
    /// PecPecasKitPecItemEstoqueRequest.
    /// </summary>
    [Column("VAL_UNITARIO")]
    public decimal? ValUnitario { get; set; }

    [Column("MAODEOBRA")]
    public string? Maodeobra { get; set; }

    [Column("MODELOSERVICO")]
    public string? ModeloServico { get; set; }

    [Column("PER_DESCONTO")]
    public decimal? PerDesconto { get; set; }

    [Column("DESRESUMIDA")]
    public string? DesResumida { get; set; }
}
