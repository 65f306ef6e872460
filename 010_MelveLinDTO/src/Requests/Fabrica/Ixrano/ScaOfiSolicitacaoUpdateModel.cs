using MelveLin.DTO.Enum;
using MelveLin.DTO.Results.Fabrica.Scania;

namespace MelveLin.DTO.Requests.Fabrica.Ixrano
{
    /// <summary>
    /// New values of a SCA_OFI_SOLICITACAO row plus the key of the stored row
    /// (:OriginalSeqAtendimento, :OriginalSeqSolicitacao), bound together in one update.
    /// </summary>
    public class ScaOfiSolicitacaoUpdateModel : ScaOfiSolicitacaoModel
    {
        public int OriginalSeqAtendimento { get; set; }
        public int OriginalSeqSolicitacao { get; set; }

        public ScaOfiSolicitacaoUpdateModel(ScaOfiSolicitacaoModel registroBase, ScaOfiSolicitacaoBaseModel registroOriginal)
        {
            // The key may come as the full model, whose key properties hide the base ones.
            var original = registroOriginal as ScaOfiSolicitacaoModel;
            OriginalSeqAtendimento = original?.SeqAtendimento ?? registroOriginal.SeqAtendimento;
            OriginalSeqSolicitacao = original?.SeqSolicitacao ?? registroOriginal.SeqSolicitacao;
            SeqAtendimento = registroBase.SeqAtendimento;
            SeqSolicitacao = registroBase.SeqSolicitacao;
            NroSolicitacao = registroBase.NroSolicitacao;
            JobId = registroBase.JobId;
            Reference = registroBase.Reference;
            Modulecategory = registroBase.Modulecategory;
            Modulecode = registroBase.Modulecode;
            Moduleversion = registroBase.Moduleversion;
            Programcode = registroBase.Programcode;
            Maingroup = registroBase.Maingroup;
            Subgroup = registroBase.Subgroup;
            Tipo = registroBase.Tipo;
        }
    }
}
