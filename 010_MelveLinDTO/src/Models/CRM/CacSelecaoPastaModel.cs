/*
 * Holds a flat row with every key as a string, so PastaSelecao and Selecao here are text, not the
 * longs of CacSelecaoBaseModel; only DtaSelecao is typed.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSelecaoPastaModel
    {
        public string DesPasta { get; set; }
        public string DesSelecao { get; set; }
        public DateTime DtaSelecao { get; set; }
        public string LoginUsuario { get; set; }
        public string PastaSelecao { get; set; }
        public string PastaSelecaoPai { get; set; }
        public string Selecao { get; set; }
        public string TipoSelecao { get; set; }
        public string TipoSelecaoDescricao { get; set; }
    }
}
