/*
 * Base class holding only the long id of a warranty claim.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacaoBaseModel
    {
        public long IdGarantiaReclama { get; set; }
    }
}
