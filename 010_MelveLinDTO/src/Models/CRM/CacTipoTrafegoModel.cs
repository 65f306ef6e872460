/*
 * Holds one row with Empresa as an int and all other fields, Ativo and Tipo included, as strings.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacTipoTrafegoModel
    {
        public string Ativo { get; set; }
        public string DesTipoTrafego { get; set; }
        public int Empresa { get; set; }
        public string Tipo { get; set; }
        public string TipoTrafego { get; set; }
    }
}
