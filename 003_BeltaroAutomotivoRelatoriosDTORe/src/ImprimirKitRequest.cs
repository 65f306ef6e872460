using Beltaro.Automotivo.Relatorios.DTO.Model;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

/// <summary>
/// Holds one DetalhePecKitModel with lists of PecPecasKitPecItemEstoqueRequest and
/// PecServicosKitRequest entries, adding CalculaPreco and TotalPecasServicos to the fields
/// inherited from InfoRevendaModel. It has no validation attributes, so Kit, Pecas and Servicos may
/// arrive null.
/// </summary>
public class ImprimirKitRequest : InfoRevendaModel
{
    public char CalculaPreco { get; set; }
    public decimal? TotalPecasServicos { get; set; }
    public DetalhePecKitModel Kit { get; set; }
    public IList<PecPecasKitPecItemEstoqueRequest> Pecas { get; set; }
    public IList<PecServicosKitRequest> Servicos { get; set; }
}
