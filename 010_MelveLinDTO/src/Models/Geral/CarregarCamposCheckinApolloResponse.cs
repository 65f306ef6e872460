/*
 * Returns what a check-in form needs: vehicle types and checklist categories each packed into a
 * single string, lists of colors, fuel types, street types and service types, and one permission
 * flag; the lists stay null until assigned.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.Geral
{
    public class CarregarCamposCheckinApolloResponse
    {
        public string TiposVeiculos { get; set; }
        public string ItensChecklistCategorias { get; set; }
        public List<TipoGenericoModel> Cores { get; set; }
        public List<TipoGenericoModel> TiposCombustivel { get; set; }
        public List<TipoGenericoModel> TiposVia { get; set; }
        public List<OfiTipoServicoSimplesModel> TiposServicos { get; set; }
        public bool PermissaoFuncao539 { get; set; }
    }
}
