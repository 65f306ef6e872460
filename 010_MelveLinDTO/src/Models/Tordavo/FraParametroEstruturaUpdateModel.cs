/*
 * Pairs the new FraParametroModel values with the FraParametroBaseModel key of the record being
 * replaced.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraParametroEstruturaUpdateModel
    {
        public FraParametroModel NovosDadosRegistro { get; set; }
        public FraParametroBaseModel IdentificadorRegistro { get; set; }
    }
}
