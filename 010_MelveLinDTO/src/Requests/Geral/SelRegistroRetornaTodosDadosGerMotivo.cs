/*
 * Carries only two ints, each defaulting to zero when omitted.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Geral
{
    public class SelRegistroRetornaTodosDadosGerMotivo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
