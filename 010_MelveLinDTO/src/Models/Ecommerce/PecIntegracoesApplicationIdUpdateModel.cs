/*
 * Flattens an update pair into one object, copying IdApplicId, IdFila, ApplicationId and SourceId
 * from the new values.
 */
namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesApplicationIdUpdateModel : PecIntegracoesApplicationIdModel
{
    public int OriginalIdApplicId { get; set; }

    public PecIntegracoesApplicationIdUpdateModel(PecIntegracoesApplicationIdModel registroBase,
        PecIntegracoesApplicationIdBaseModel registroOriginal)
    {
        // The old key is read from registroOriginal and kept apart because IdApplicId is then
        // overwritten with the new value.
        OriginalIdApplicId = registroOriginal.IdApplicId;
        IdApplicId = registroBase.IdApplicId;
        IdFila = registroBase.IdFila;
        ApplicationId = registroBase.ApplicationId;
        SourceId = registroBase.SourceId;
    }
}
