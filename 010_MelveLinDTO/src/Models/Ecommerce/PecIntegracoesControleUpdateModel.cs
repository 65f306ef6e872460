/*
 * Combines new control values with the original key in one object: OriginalIdIntcontrole keeps the
 * key being replaced, while the other eleven properties, IdIntcontrole included, come from the new
 * values.
 */
namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesControleUpdateModel : PecIntegracoesControleModel
{
    public long OriginalIdIntcontrole { get; set; }

    public PecIntegracoesControleUpdateModel(PecIntegracoesControleModel registroBase,
        PecIntegracoesControleBaseModel registroOriginal)
    {
        // Read from registroOriginal, not registroBase, so the old and new key values both remain
        // available after construction.
        OriginalIdIntcontrole = registroOriginal.IdIntcontrole;
        IdIntcontrole = registroBase.IdIntcontrole;
        IdIntegracao = registroBase.IdIntegracao;
        IdEntidade = registroBase.IdEntidade;
        MessageId = registroBase.MessageId;
        JsonEntidade = registroBase.JsonEntidade;
        Status = registroBase.Status;
        Direcao = registroBase.Direcao;
        IdCanonical = registroBase.IdCanonical;
        DtaRegistro = registroBase.DtaRegistro;
        NroTentativas = registroBase.NroTentativas;
        DtaUltimoProcessamento = registroBase.DtaUltimoProcessamento;
    }
}
