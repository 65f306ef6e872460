/*
 * Bundles a RennotiaOfiPecaDefeituosaModel and a RennotiaOfiPecaDefeituosaBaseModel into one
 * update object.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaOfiPecaDefeituosaEstruturaUpdateModel
    {
        public RennotiaOfiPecaDefeituosaModel NovosDadosRegistro { get; set; }
        public RennotiaOfiPecaDefeituosaBaseModel IdentificadorRegistro { get; set; }
    }
}
