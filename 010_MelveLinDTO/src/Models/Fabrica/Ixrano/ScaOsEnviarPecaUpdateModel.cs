using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// New values of a SCA_OS_ENVIAR_PECA row plus the key of the stored row (:OriginalSequencia),
    /// bound together in one update.
    /// </summary>
    public class ScaOsEnviarPecaUpdateModel : ScaOsEnviarPecaModel
    {
        public long OriginalSequencia { get; set; }

        public ScaOsEnviarPecaUpdateModel(ScaOsEnviarPecaModel registroBase, ScaOsEnviarPecaBaseModel registroOriginal)
        {
            // The base model carries no key; the key is the Sequencia of the model passed in.
            OriginalSequencia = (registroOriginal as ScaOsEnviarPecaModel ?? registroBase).Sequencia;
            Sequencia = registroBase.Sequencia;
            NroSolicitacao = registroBase.NroSolicitacao;
            NroLancamento = registroBase.NroLancamento;
            Acao = registroBase.Acao;
            DesItemEstoque = registroBase.DesItemEstoque;
            ItemEstoquePub = registroBase.ItemEstoquePub;
            Quantidade = registroBase.Quantidade;
        }
    }
}
