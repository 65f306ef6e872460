/*
 * Holds a client's payment condition code and description for an Empresa, with the PreLiberada
 * flag as a string.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClientePagtoDesCondicaoModel
    {
        public int Cliente { get; set; }
        public string Condicao { get; set; }
        public string DesCondicao { get; set; }
        public int Empresa { get; set; }
        public string PreLiberada { get; set; }
    }
}
