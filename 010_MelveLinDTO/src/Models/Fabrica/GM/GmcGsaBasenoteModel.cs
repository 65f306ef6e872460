/*
 * Adds the Nota, Publicacao and TipoNota texts to the basenote key.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaBasenoteModel : GmcGsaBasenoteBaseModel
    {
        public string Nota { get; set; }
        public string Publicacao { get; set; }
        public string TipoNota { get; set; }
    }
}
