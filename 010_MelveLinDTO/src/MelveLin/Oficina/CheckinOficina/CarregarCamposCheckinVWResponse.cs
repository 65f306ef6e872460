/*
 * Bundles the lookup lists a check-in form needs into one response: checklist categories with
 * their items, predetermined requests, service types, exclusion and suggestion reasons, and
 * generic code lists for colors, fuel types, classification types and TiposVia. Every list and the
 * status block are initialized, so a lookup that finds nothing yields an empty list rather than
 * null.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Oficina.CheckinOficina;

public class CarregarCamposCheckinVWResponse
{
    public RespostaDelphiModel Resposta { get; set; } = new();
    public List<ItemChecklistCategoriaVWModel> ItensChecklistCategorias { get; set; } = new();
    public List<SolicitacoesPreDeterminadasModel> SolicitacoesPreDeterminadas { get; set; } = new();
    public List<OfiTipoServicoSimplesModel> TiposServicos { get; set; } = new();
    public List<MotivoExclusaoVW> MotivosExclusaoSolicitacao { get; set; } = new();
    public List<string> MotivosSugestaoVW { get; set; } = new();
    public List<TipoGenericoModel> Cores { get; set; } = new();
    public List<TipoGenericoModel> TiposCombustivel { get; set; } = new();
    public List<TipoGenericoModel> TiposClassificacaoSolicitacao { get; set; } = new();
    public List<TipoGenericoModel> TiposVia { get; set; } = new();
}
