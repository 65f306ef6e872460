/*
 * Holds one mechanical checklist item inside a step, keyed by Empresa, Passo and Item, with its
 * action, answer, note and value.
 */
namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    public class CacChecklistMecItemModel
    {
        public int Empresa { get; set; }
        public int Passo { get; set; }
        public int Item { get; set; }
        public string Descricao { get; set; }
        public string Acao { get; set; }
        /// <summary>
        /// OK is a single char rather than a bool, so an unset value is '\0'.
        /// </summary>
        public char OK { get; set; }
        public string Observacao { get; set; }
        public string Valor { get; set; }
    }
}
