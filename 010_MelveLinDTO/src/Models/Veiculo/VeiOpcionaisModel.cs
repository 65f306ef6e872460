/*
 * Pairs an optional item's public code with its description, mapped to OPCIONAL_PUB and
 * DES_OPCIONAL.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiOpcionaisModel
    {
        [Column("OPCIONAL_PUB")]
        public string OpcionalPub { get; set; }

        [Column("DES_OPCIONAL")]
        public string DesOpcional { get; set; }
    }
}
