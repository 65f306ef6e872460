/*
 * Adds Usuario to the Data and Mecanico filter; OpcaoLCdtMecanicoModel extends it.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class OpcaoICdtMecanicoModel: FiltroManutencaoCdtMecanicoModel
    {
        [Required]
        public int Usuario { get; set; }
    }
}
