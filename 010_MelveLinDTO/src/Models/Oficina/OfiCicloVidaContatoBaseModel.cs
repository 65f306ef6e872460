/*
 * A base type holding only the long Id of a life-cycle contact.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloVidaContatoBaseModel
    {
        public long Id { get; set; }
    }
}
