/*
 * Holds one checklist item: its id, description, an optional one-character type and the id of its
 * category.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class MobItemChecklistPopulaChecklistResult
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public char? Tipo { get; set; }
        public int IdCategoria { get; set; }
    }
}
