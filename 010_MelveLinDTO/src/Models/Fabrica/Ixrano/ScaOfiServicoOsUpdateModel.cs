using MelveLin.DTO.Results.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// New values of a SCA_OFI_SERVICO_OS row plus the key of the stored row
    /// (:OriginalSeqAtendimento, :OriginalSeqSolicitacao, :OriginalSeqServico), bound together in
    /// one update.
    /// </summary>
    public class ScaOfiServicoOsUpdateModel : ScaOfiServicoOsModel
    {
        public long OriginalSeqAtendimento { get; set; }
        public int OriginalSeqSolicitacao { get; set; }
        public int OriginalSeqServico { get; set; }

        public ScaOfiServicoOsUpdateModel(ScaOfiServicoOsModel registroBase, ScaOfiServicoOsBaseModel registroOriginal)
        {
            OriginalSeqAtendimento = registroOriginal.SeqAtendimento;
            OriginalSeqSolicitacao = registroOriginal.SeqSolicitacao;
            OriginalSeqServico = registroOriginal.SeqServico;
            SeqAtendimento = registroBase.SeqAtendimento;
            SeqSolicitacao = registroBase.SeqSolicitacao;
            SeqServico = registroBase.SeqServico;
            NroLancamento = registroBase.NroLancamento;
            LabourId = registroBase.LabourId;
            Maingroup = registroBase.Maingroup;
            Subgroup = registroBase.Subgroup;
        }
    }
}
