/*
 * Carries one string selection, which SelRegistroSelecionaRevenda inherits.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Geral
{
    public class SelRegistroFiliaisRequest
    {
        public string FilialSelecionada { get; set; }
    }
}
