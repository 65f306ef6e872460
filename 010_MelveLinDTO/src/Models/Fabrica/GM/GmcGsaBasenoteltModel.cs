/*
 * Adds Descricao, Tipo and a non-nullable DtaModificacao to the basenotelt key.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaBasenoteltModel : GmcGsaBasenoteltBaseModel
    {
        public string Descricao { get; set; }
        public DateTime DtaModificacao { get; set; }
        public string Tipo { get; set; }
    }
}
