/*
 * Holds filter values; the dates and OrigemContato are nullable so each can be left unset, while
 * Empresa and Revenda read zero when not given.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class FiltroEncerraContatoModel
    {
        public DateTime? DataAgendamento { get; set; }
        public DateTime? DataInicialContato { get; set; }
        public DateTime? DataFinalContato { get; set; }
        public string TipoRevisao { get; set; }
        public string Usuario { get; set; }
        public char? OrigemContato { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
