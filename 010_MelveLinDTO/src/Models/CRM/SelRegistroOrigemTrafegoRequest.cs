/*
 * Carries Empresa, Revenda and Usuario plus a Selecionados string and a MultiplaEscolha boolean
 * flag.
 */
using MelveLin.DTO.Models;

namespace MelveLin.DTO.Models.CRM
{
    public class SelRegistroOrigemTrafegoRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public string Selecionados { get; set; }

        public bool MultiplaEscolha { get; set; }
    }
}
