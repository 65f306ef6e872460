/*
 * Packs Empresa, Revenda, Usuario and NroOs with the selected requested service, typed as
 * ObterOrdemServicoManutencaoServicosModel.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class InicializaMntServicoOSRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int NroOs { get; set; }
        public ObterOrdemServicoManutencaoServicosModel ServicoRequisitadoSelecionado { get; set; }
    }
}
