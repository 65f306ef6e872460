/*
 * Carries only IdGarantia, without the IdGarantiaProdFator row key.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaProdFatorIdGarantiaModel
    {
        public long IdGarantia { get; set; }
    }
}
