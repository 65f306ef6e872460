/*
 * Carries an optional integer id, which stays null when it is not given.
 */
namespace MelveLin.DTO.Models
{
    public class IdSql
    {
        public int? id { get; set; }
    }
}
