/*
 * Pairs new campaign warranty nature values with the Empresa, Revenda and Natureza key.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaNaturezaCampanhaGarantiaEstruturaUpdateModel
    {
        public ScaNaturezaCampanhaGarantiaModel NovosDadosRegistro { get; set; }
        public ScaNaturezaCampanhaGarantiaBaseModel IdentificadorRegistro { get; set; }
    }
}
