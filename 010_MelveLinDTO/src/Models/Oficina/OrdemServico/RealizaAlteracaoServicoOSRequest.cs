/*
 * Has the fields of InicializaMntServicoOSRequest plus DadosAlteracaoServico. It carries the
 * edited values next to the selected service for the same Empresa, Revenda, Usuario and NroOs.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RealizaAlteracaoServicoOSRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int NroOs { get; set; }
        public DadosServicoOSParaAlteracaoRequest DadosAlteracaoServico { get; set; }
        public ObterOrdemServicoManutencaoServicosModel ServicoRequisitadoSelecionado { get; set; }
    }
}
