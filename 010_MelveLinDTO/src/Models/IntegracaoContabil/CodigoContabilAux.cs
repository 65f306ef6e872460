namespace MelveLin.DTO.Models.IntegracaoContabil;

/// <summary>
/// An accounting code of the billing (FAT_CODIGO_CONTABIL): its debit and credit accounts and
/// standard history, for the accounting entries of a company and branch.
/// </summary>
public class CodigoContabilAux
{
    public int CodigoContabil { get; set; }
    public string DesCodigoContabil { get; set; }
    public string ContaDebito { get; set; }
    public string ContaCredito { get; set; }
    public int? HistoricoPadrao { get; set; }
    public string TipoReferencia { get; set; }
    public string HistoricoComplementar { get; set; }
}
