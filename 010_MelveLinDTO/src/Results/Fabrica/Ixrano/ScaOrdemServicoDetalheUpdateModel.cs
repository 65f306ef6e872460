using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    /// <summary>
    /// New values of a SCA_ORDEM_SERVICO_DETALHE row plus the key of the stored row
    /// (:OriginalIdOsDetalhe), bound together in one update.
    /// </summary>
    public class ScaOrdemServicoDetalheUpdateModel : ScaOrdemServicoDetalheIdModel
    {
        public int OriginalIdOsDetalhe { get; set; }

        public ScaOrdemServicoDetalheUpdateModel(ScaOrdemServicoDetalheIdModel registroBase, ScaOrdemServicoDetalheBaseModel registroOriginal)
        {
            OriginalIdOsDetalhe = registroOriginal.IdOsDetalhe;
            IdOsDetalhe = registroBase.IdOsDetalhe;
            IdTipoOrdemServico = registroBase.IdTipoOrdemServico;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Contato = registroBase.Contato;
            NroOs = registroBase.NroOs;
            IxranoAssistance = registroBase.IxranoAssistance;
            AlocarChecklist = registroBase.AlocarChecklist;
        }
    }
}
