/*
 * Pairs the new GmcGsaModelo values with the key of the row to update.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaModeloEstruturaUpdateModel
    {
        public GmcGsaModeloModel NovosDadosRegistro { get; set; }
        public GmcGsaModeloBaseModel IdentificadorRegistro { get; set; }
    }
}
