/*
 * Pairs the new basenote values with the key of the row to update.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaBasenoteEstruturaUpdateModel
    {
        public GmcGsaBasenoteModel NovosDadosRegistro { get; set; }
        public GmcGsaBasenoteBaseModel IdentificadorRegistro { get; set; }
    }
}
