/*
 * Holds a single service order number as an int.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class OrdemServicoAux
    {
        public int NroOs { get; set; }
    }
}
