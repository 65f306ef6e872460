namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo;
/// <summary>
/// Service data read for a contact; only Contato is non-nullable, so the other two may be absent.
/// </summary>
public class DadosAtendimentoModel
{
    public long Contato { get; set; }
    public char? TipoAtendimento { get; set; }
    public int? PoliticaPrecoPeca { get; set; }
    // The members below identify a counter service (TipoOperacao 'P') or a work order for the
    // parts discount check by payment condition, group and department (PEC_PAGTO_DESCGRPDPTO);
    // they are bound as the :Empresa, :Revenda, :TipoServicoOS, :TipoServicoOSNroSol and
    // :ListSolicitacoesFechamento placeholders.
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public char TipoOperacao { get; set; }
    public char TipoServicoOS { get; set; }
    public char? TipoServicoOSNroSol { get; set; }
    public string? ListSolicitacoesFechamento { get; set; }
}
