using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    /// <summary>
    /// New values of a SCA_OFI_PECA_OS row plus the key of the stored row (:OriginalSeqAtendimento,
    /// :OriginalSeqSolicitacao, :OriginalSeqPeca), bound together in one update.
    /// </summary>
    public class ScaOfiPecaOsUpdateModel : ScaOfiPecaOsModel
    {
        public int OriginalSeqAtendimento { get; set; }
        public int OriginalSeqSolicitacao { get; set; }
        public int OriginalSeqPeca { get; set; }

        public ScaOfiPecaOsUpdateModel(ScaOfiPecaOsModel registroBase, ScaOfiPecaOsBaseModel registroOriginal)
        {
            // The key may come as the full model, whose key properties hide the base ones.
            var original = registroOriginal as ScaOfiPecaOsModel;
            OriginalSeqAtendimento = original?.SeqAtendimento ?? registroOriginal.SeqAtendimento;
            OriginalSeqSolicitacao = original?.SeqSolicitacao ?? registroOriginal.SeqSolicitacao;
            OriginalSeqPeca = original?.SeqPeca ?? registroOriginal.SeqPeca;
            SeqAtendimento = registroBase.SeqAtendimento;
            SeqSolicitacao = registroBase.SeqSolicitacao;
            SeqPeca = registroBase.SeqPeca;
            NroLancamento = registroBase.NroLancamento;
            PartId = registroBase.PartId;
            DesItemEstoque = registroBase.DesItemEstoque;
            ItemEstoquePub = registroBase.ItemEstoquePub;
            Quantidade = registroBase.Quantidade;
            LabourId = registroBase.LabourId;
            LabourDescription = registroBase.LabourDescription;
            PartFluido = registroBase.PartFluido;
            PartDescription = registroBase.PartDescription;
        }
    }
}
