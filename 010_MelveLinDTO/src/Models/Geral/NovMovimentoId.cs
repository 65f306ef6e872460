/*
 * Wraps one nullable movement id, which stays null until it is set.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class NovMovimentoId
    {
        public int? id { get; set; }
    }
}
