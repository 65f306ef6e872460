/*
 * Links a Cliente id to its Regiao code string and its DesRegiao text.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ObterClienteRegiaoDescricaoModel
    {
        public int Cliente { get; set; }
        public string DesRegiao { get; set; }
        public string Regiao { get; set; }
    }
}
