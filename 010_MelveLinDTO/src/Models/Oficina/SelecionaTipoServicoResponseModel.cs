/*
 * Response for a selected service type. Only DesTipoServico is a reference type, and it is null
 * until assigned.
 */
namespace MelveLin.DTO.Models.Oficina;

public class SelecionaTipoServicoResponseModel
{
    public int? CategoriaServico { get; set; }
    public decimal ValHoraServico { get; set; }
    public string DesTipoServico { get; set; }
    public char? TipoServicoOs { get; set; }
    public char? PermitirCCC { get; set; }
}
