/*
 * The five key fields of a CacFiltroSel row; PastaSelecao and Selecao are long, the others int.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacFiltroSelBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long PastaSelecao { get; set; }
        public long Selecao { get; set; }
        public int CampoFiltro { get; set; }
    }
}
