using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// New values of a SCA_OFI_ATENDIMENTO row plus the key of the stored row
    /// (:OriginalSeqAtendimento), bound together in one update.
    /// </summary>
    public class ScaOfiAtendimentoUpdateModel : ScaOfiAtendimentoModel
    {
        public long OriginalSeqAtendimento { get; set; }

        public ScaOfiAtendimentoUpdateModel(ScaOfiAtendimentoModel registroBase, ScaOfiAtendimentoBaseModel registroOriginal)
        {
            OriginalSeqAtendimento = registroOriginal.SeqAtendimento;
            SeqAtendimento = registroBase.SeqAtendimento;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Contato = registroBase.Contato;
            NroOs = registroBase.NroOs;
            WorkorderId = registroBase.WorkorderId;
            TagId = registroBase.TagId;
        }
    }
}
