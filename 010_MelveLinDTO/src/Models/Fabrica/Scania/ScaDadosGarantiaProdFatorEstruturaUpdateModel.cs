/*
 * Pairs the key of the row to change with its full new values.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaProdFatorEstruturaUpdateModel
    {
        public ScaDadosGarantiaProdFatorBaseModel IdentificadorRegistro { get; set; }
        public ScaDadosGarantiaProdFatorModel NovosDadosRegistro { get; set; }
    }
}
