/*
 * Request to open a service order from a solicitation. No validation attributes are present, and
 * the string members start null, so a consumer sees null wherever the caller omits them.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiSolicitacaoAberturaOsRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int NroSolicitacao { get; set; }

    public string TipoServicoSol { get; set; }

    public string TipoOs { get; set; }

    public DateTime? DataHora { get; set; }

    public string DescSolicitacao { get; set; }

    public string RennotiaServiceMeasure { get; set; }

    public int BrirazoServico { get; set; }
}
