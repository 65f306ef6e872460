/*
 * Receives the ISSQN percentage from the PCT_ISSQN column as a decimal.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Geral
{
    public class ObterIssqnResponseModel
    {
        [Column("PCT_ISSQN")]
        public decimal PctIssqn { get; set; }
    }
}
