/*
 * Merges new canonical values with the original key, so an update can target the old ID_CANONICAL
 * while writing a possibly different one.
 */
namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesCanonicalUpdateModel : PecIntegracoesCanonicalModel
{
    public int OriginalIdCanonical { get; set; }

    public PecIntegracoesCanonicalUpdateModel(PecIntegracoesCanonicalModel registroBase,
        PecIntegracoesCanonicalBaseModel registroOriginal)
    {
        OriginalIdCanonical = registroOriginal.IdCanonical;
        IdCanonical = registroBase.IdCanonical;
        CanonicalModel = registroBase.CanonicalModel;
    }
}
