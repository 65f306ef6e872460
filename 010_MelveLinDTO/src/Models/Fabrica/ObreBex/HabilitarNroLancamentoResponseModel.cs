/*
 * Returns the StatusControle flag together with the LabelControle text.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HabilitarNroLancamentoResponseModel
    {
        public bool StatusControle { get; set; }
        public string LabelControle { get; set; }
    }
}
