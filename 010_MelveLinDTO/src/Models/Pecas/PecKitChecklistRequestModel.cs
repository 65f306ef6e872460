/*
 * Locates a kit checklist entry; CimaBaixo is a single char and Ordem is optional.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecKitChecklistRequestModel
    {
        public char CimaBaixo { get; set; }
        public int Empresa { get; set; }
        public int Kit { get; set; }
        public int Checklist { get; set; }
        public int? Ordem { get; set; }
    }
}
