/*
 * Base class holding only the long id of a warranty claim detail.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacao2BaseModel
    {
        public long IdGarantiaReclama2 { get; set; }
    }
}
