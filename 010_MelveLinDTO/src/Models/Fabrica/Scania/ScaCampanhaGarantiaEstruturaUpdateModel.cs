/*
 * Pairs new values with the key that locates the record, as ScaCampanhaGarantiaUpdateModel's
 * constructor expects.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCampanhaGarantiaEstruturaUpdateModel
    {
        public ScaCampanhaGarantiaModel NovosDadosRegistro { get; set; }

        public ScaCampanhaGarantiaBaseModel IdentificadorRegistro { get; set; }
    }
}
