/*
 * Holds the four-part key Empresa, Revenda, Selecao and PastaSelecao, the last two as long.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSelecaoBaseModel
    {
        public int Empresa { get; set; }
        public long Selecao { get; set; }
        public int Revenda { get; set; }
        public long PastaSelecao { get; set; }
    }
}
