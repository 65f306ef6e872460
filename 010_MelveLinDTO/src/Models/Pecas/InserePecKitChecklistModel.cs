/*
 * Request to add the selected checklist entries to a company's kit.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class InserePecKitChecklistModel
    {
        public int Kit { get; set; }
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}
