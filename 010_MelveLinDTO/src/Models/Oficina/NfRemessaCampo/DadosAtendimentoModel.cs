namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo;
/// <summary>
/// Service data read for a contact; only Contato is non-nullable, so the other two may be absent.
/// </summary>
public class DadosAtendimentoModel
{
    public long Contato { get; set; }
    public char? TipoAtendimento { get; set; }
    public int? PoliticaPrecoPeca { get; set; }
}
