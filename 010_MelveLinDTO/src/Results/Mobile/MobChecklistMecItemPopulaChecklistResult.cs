/*
 * Holds one checklist row: its id, description, a one-character action code and the id of the step
 * it belongs to.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class MobChecklistMecItemPopulaChecklistResult
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public char Acao { get; set; }
        public int IdPasso { get; set; }
    }
}
