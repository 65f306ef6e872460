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
            // The key columns live on ScaOfiServicoOsModel; a bare base model carries none, so the
            // row's own key is used then.
            var original = registroOriginal as ScaOfiServicoOsModel ?? registroBase;
            OriginalSeqAtendimento = original.SeqAtendimento;
            OriginalSeqSolicitacao = original.SeqSolicitacao;
            OriginalSeqServico = original.SeqServico;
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
