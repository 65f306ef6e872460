/*
 * Key type holding only the integer IdNaturezaGarantia.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaNaturezaGarantiaBaseModel
    {
        public int IdNaturezaGarantia { get; set; }
    }
}
