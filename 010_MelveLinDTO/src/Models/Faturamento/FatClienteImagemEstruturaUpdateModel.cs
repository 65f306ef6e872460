/*
 * Pairs new image data with the key it replaces, matching FatClienteImagemUpdateModel's
 * constructor.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteImagemEstruturaUpdateModel
    {
        public FatClienteImagemModel NovosDadosRegistro { get; set; }
        public FatClienteImagemBaseModel IdentificadorRegistro { get; set; }
    }
}
