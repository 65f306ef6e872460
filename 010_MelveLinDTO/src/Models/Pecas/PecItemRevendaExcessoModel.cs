/*
 * Attaches a single Excesso quantity to the base item key.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaExcessoModel : PecItemRevendaBaseModel
    {
        public double Excesso { get; set; }
    }
}
