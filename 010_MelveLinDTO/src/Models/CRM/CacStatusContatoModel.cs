/*
 * Holds one row with every field but Empresa as a string, including the Ativo flag and
 * StatusContato.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacStatusContatoModel
    {
        public string Ativo { get; set; }
        public string DesStatusContato { get; set; }
        public int Empresa { get; set; }
        public string StatusContato { get; set; }
        public string TipoVisualizacao { get; set; }
    }
}
