/*
 * Builds update parameters from two inputs: the edited queue row, which supplies every new value,
 * and the key the row was loaded under.
 */
namespace MelveLin.DTO.Models.Ecommerce
{
    /// <summary>
    /// New values of a PEC_INTEGRACOES_FILA row plus the key it had (OriginalIdFila), so the same
    /// update may renumber the queue.
    /// </summary>
    public class PecIntegracoesFilaUpdateModel : PecIntegracoesFilaModel
    {
        /// <summary>
        /// Holds the key from before the edit; when queue 3 is renumbered to 5, this is 3 and
        /// IdFila is 5.
        /// </summary>
        public int OriginalIdFila { get; set; }

        /// <summary>
        /// Both arguments are dereferenced, so a null one throws NullReferenceException. Every
        /// property of PecIntegracoesFilaModel must be listed below; one that is left out keeps its
        /// type default in the update object instead of the edited value.
        /// </summary>
        public PecIntegracoesFilaUpdateModel(PecIntegracoesFilaModel registroBase, PecIntegracoesFilaBaseModel registroOriginal)
        {
            OriginalIdFila = registroOriginal.IdFila;
            IdFila = registroBase.IdFila;
            IdIntegracao = registroBase.IdIntegracao;
            QtdRegistroEnvio = registroBase.QtdRegistroEnvio;
            IntervaloInbound = registroBase.IntervaloInbound;
            IntervaloOutbound = registroBase.IntervaloOutbound;
            UltimaExecucao = registroBase.UltimaExecucao;
            Active = registroBase.Active;
            Inbound = registroBase.Inbound;
            Outbound = registroBase.Outbound;
            Feedback = registroBase.Feedback;
            CanonicalModel = registroBase.CanonicalModel;
            DtaCargaFullInicial = registroBase.DtaCargaFullInicial;
            DtaCargaFullFinal = registroBase.DtaCargaFullFinal;
            QtdRegistroPaginacao = registroBase.QtdRegistroPaginacao;
        }
    }
}
