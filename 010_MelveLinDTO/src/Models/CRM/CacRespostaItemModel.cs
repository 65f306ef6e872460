/*
 * Holds one answer item as strings, optionally nesting another of the same type via Justificativa;
 * a null there ends the chain.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacRespostaItemModel
    {
        public CacRespostaItemModel Justificativa { get; set; }
        public string Descricao { get; set; }
        public string Questao { get; set; }
        public string Escolha { get; set; }
    }
}
