/*
 * A base type holding only the int Id of a life-cycle rule.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloVidaBaseModel
    {
        public int Id { get; set; }
    }
}
