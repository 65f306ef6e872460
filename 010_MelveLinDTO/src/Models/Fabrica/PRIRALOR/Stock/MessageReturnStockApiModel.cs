/*
 * Declares an empty class, so an instance holds no values.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Stock
{
    public class MessageReturnStockApiModel
    {
    }
}
