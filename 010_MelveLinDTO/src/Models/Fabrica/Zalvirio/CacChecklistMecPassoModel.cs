/*
 * Groups one checklist step, with its description and one-char Ativo flag, and the list of
 * CacChecklistMecItemModel items under it.
 */
namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    public class CacChecklistMecPassoModel
    {
        public int Passo { get; set; }
        /// <summary>
        /// Item has no initializer, so it is null until assigned.
        /// </summary>
        public List<CacChecklistMecItemModel> Item { get; set; }
        public string Descricao { get; set; }
        public int Empresa { get; set; }
        public char Ativo { get; set; }
    }
}
