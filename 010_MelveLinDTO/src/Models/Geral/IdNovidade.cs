/*
 * Wraps one nullable int id, which stays null until it is set.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class IdNovidade
    {
        public int? id { get; set; }
    }
}
