/*
 * A base type holding only the long Id of a promo-service record.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class NorvinoPromoServicoBaseModel
    {
        public long Id { get; set; }
    }
}
