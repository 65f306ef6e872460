/*
 * Lower-case names: an int empresa and two strings, grupo and desGrupo.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacGruposGeracaoGraficoEISModel
    {
        public int empresa { get; set; }
        public string grupo { get; set; }
        public string desGrupo { get; set; }
    }
}
