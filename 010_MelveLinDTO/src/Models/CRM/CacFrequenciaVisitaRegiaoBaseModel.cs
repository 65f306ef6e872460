/*
 * The key of a CacFrequenciaVisitaRegiao row: an int Regiao, a string TamanhoFrota and a long
 * PropensaoCompra.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacFrequenciaVisitaRegiaoBaseModel
    {
        public int Regiao { get; set; }
        public string TamanhoFrota { get; set; }
        public long PropensaoCompra { get; set; }
    }
}
