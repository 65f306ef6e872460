/*
 * Extends the inherited key with the record's values; both dates are non-nullable, so an unset one
 * reads DateTime.MinValue.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HadSgCapaModel : HadSgCapaBaseModel
    {
        public DateTime DtaConclusao { get; set; }
        public DateTime DtaInicio { get; set; }
        public int NumeroSolicitacao { get; set; }
        public string Processada { get; set; }
        public string UltimoLancamento { get; set; }
    }
}
