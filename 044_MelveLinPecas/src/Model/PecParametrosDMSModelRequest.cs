/*
 * Data carrier that groups an Empresa and Revenda pair with a PecParametrosDMSModel and an integer
 * layout number.
 */
using System.Text.Json.Serialization;

namespace MelveLin.Pecas.Model
{
    public class PecParametrosDMSModelRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public PecParametrosDMSModel ParametrosPecasDms { get; set; }
        public int ModeloLayoutOrcamento { get; set; }
    }
}
