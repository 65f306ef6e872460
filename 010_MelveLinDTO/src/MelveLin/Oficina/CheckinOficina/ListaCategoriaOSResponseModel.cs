/*
 * Allowed order categories returned to the client: a general list plus four more under the Ext,
 * Int, Rev and Gar suffixes, all of the same element type and all starting empty, alongside
 * whatever PadroesCategoriaModel contributes.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Oficina.CheckinOficina;

public class ListaCategoriaOSResponseModel : PadroesCategoriaModel
{
	public RespostaDelphiModel Resposta { get; set; } = new();
	public List<OfiCategoriaOSTipoServicoModel> ListaCategoriasOS { get; set; } = new();
	public List<OfiCategoriaOSTipoServicoModel> ListaCategoriasOSExt { get; set; } = new();
	public List<OfiCategoriaOSTipoServicoModel> ListaCategoriasOSInt { get; set; } = new();
	public List<OfiCategoriaOSTipoServicoModel> ListaCategoriasOSRev { get; set; } = new();
    public List<OfiCategoriaOSTipoServicoModel> ListaCategoriasOSGar { get; set; } = new();
}
