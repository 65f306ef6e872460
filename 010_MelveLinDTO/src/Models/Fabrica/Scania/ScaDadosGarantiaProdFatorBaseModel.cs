/*
 * Key-only record holding IdGarantiaProdFator, which ScaDadosGarantiaProdFatorModel inherits.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaProdFatorBaseModel
    {
        public long IdGarantiaProdFator { get; set; }
    }
}
