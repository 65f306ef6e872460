/*
 * Holds one timer interval value as an int.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class RetornaIntervaloTemporizador
    {
        public int IntervaloTemporizador { get; set; }
    }
}
