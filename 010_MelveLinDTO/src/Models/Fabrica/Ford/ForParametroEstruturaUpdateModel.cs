/*
 * Pairs a full ForParametroModel of new values with the ForParametroBaseModel that identifies the
 * existing record they replace.
 */
namespace MelveLin.DTO.Models.Fabrica.Ford
{
    public class ForParametroEstruturaUpdateModel
    {
        public ForParametroModel NovosDadosRegistro { get; set; }
        public ForParametroBaseModel IdentificadorRegistro { get; set; }
    }
}
