/*
 * Pairs a record's new values with the key that identifies the stored row they replace.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroEstruturaUpdateModel
    {
        public RennotiaParametroModel NovosDadosRegistro { get; set; }
        public RennotiaParametroBaseModel IdentificadorRegistro { get; set; }
    }
}
