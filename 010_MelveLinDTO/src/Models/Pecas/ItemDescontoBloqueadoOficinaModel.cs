/*
 * Workshop item with a blocked discount; both percentages are carried as strings, so they must be
 * parsed before any arithmetic.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ItemDescontoBloqueadoOficinaModel
    {
        public int CodigoItem { get; set; }
        public string DescricaoItem { get; set; }
        public string PctDescontoPeca { get; set; }
        public string NomeCondicao { get; set; }
        public string PctDescontoCondicao { get; set; }
    }
}
