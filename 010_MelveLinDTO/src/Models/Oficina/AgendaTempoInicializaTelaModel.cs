/*
 * Holds three DateTime values, the short QtdTempos and two boolean switches. None is nullable, so
 * unset dates read as DateTime.MinValue.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AgendaTempoInicializaTelaModel
    {
        public DateTime EdtDataAgenda { get; set; }
        public DateTime EdtDataInicial { get; set; }
        public DateTime EdtDataFinal { get; set; }
        public short QtdTempos { get; set; }
        public bool ExibePainelCliente { get; set; }
        public bool HabilitaBtnIncluir { get; set; }
    }
}
