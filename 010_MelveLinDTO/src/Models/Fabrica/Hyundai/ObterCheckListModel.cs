/*
 * Carries a single emailCliente string and nothing else.
 */
namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class ObterCheckListModel
    {
        public string emailCliente { get; set; }
    }
}
