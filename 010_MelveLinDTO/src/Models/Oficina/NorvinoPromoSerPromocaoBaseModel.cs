/*
 * A base type holding only the long Id of a promotion record.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class NorvinoPromoSerPromocaoBaseModel
    {
        public long Id { get; set; }
    }
}
