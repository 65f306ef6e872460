/*
 * Groups the lists behind a seller's overview detail: new and reactivated clients as sale rows,
 * plus clients by profile.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class DetalhamentoVisaoGeralVendedorModel
    {
        public List<ConquistaVendedorDetalhesModel> ClientesNovos { get; set; }
        public List<ConquistaVendedorDetalhesModel> ClientesReativados { get; set; }
        public List<ListaClientesPorPerfilModel> ClientesPorPerfil { get; set; }
    }
}
