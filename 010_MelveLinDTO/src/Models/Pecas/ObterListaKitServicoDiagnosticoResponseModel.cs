/*
 * One row of a kit's diagnostic service list, with each property tied by Column to the result
 * column of that name.
 */
#nullable disable
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class ObterListaKitServicoDiagnosticoResponseModel
{
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Column("KIT")]
    public int Kit { get; set; }

    [Column("SERVICO")]
    public int Servico { get; set; }

    /// <summary>
    /// AnoModelo, PerDesconto and ValUnitario are nullable, so a NULL column leaves them null
    /// rather than zero. With nullable checks disabled, every string may also be null.
    /// </summary>
    [Column("ANO_MODELO")]
    public int? AnoModelo { get; set; }

    [Column("MAODEOBRA")]
    public string MaoDeObra { get; set; }

    [Column("MODELO_SERVICO")]
    public string ModeloServico { get; set; }

    [Column("DETALHAMENTO_ENGENHARIA")]
    public string DetalhamentoEngenharia { get; set; }

    /// <summary>
    /// Decimal here, while AtualizaServicoKitRequest sends UnidadeTempo as a double.
    /// </summary>
    [Column("UNIDADE_TEMPO")]
    public decimal UnidadeTempo { get; set; }

    [Column("DES_RESUMIDA")]
    public string DesResumida { get; set; }

    [Column("AUTORIZACAO")]
    public string Autorizacao { get; set; }

    [Column("DES_MODELO_SERVICO")]
    public string DesModeloServico { get; set; }

    [Column("PER_DESCONTO")]
    public decimal? PerDesconto { get; set; }

    [Column("VAL_UNITARIO")]
    public decimal? ValUnitario { get; set; }
}
