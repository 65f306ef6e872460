/*
 * Key type holding only the long IdGarantia of a garantia record.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaBaseModel
    {
        public long IdGarantia { get; set; }
    }
}
