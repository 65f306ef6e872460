namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one payment form offered, with flags for due-date entry, credit blocking and approval,
/// and string instalments and base date.
/// </summary>
public class FormasDisponiveisResponse
{
    public bool HabilitaVencimento { get; set; }
    public int Condicao { get; set; }
    public bool BloqCredito { get; set; }
    public string Parcelas { get; set; }
    public string Descricao { get; set; }
    public string DataBasePag { get; set; }
    public string Tipo { get; set; }
    public bool SolicitaAprov { get; set; }
}
