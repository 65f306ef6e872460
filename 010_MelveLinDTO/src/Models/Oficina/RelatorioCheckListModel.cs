/*
 * Holds header text for a checklist report. DataRealizacao is a string, so any date in it arrives
 * already formatted.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RelatorioCheckListModel
    {
        public string DataRealizacao { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public string UserName { get; set; }
        public string Tipo { get; set; }
    }
}
