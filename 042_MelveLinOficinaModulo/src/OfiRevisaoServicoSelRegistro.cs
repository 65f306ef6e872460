/*
 * Carries the empresa that SelRegistroRevisao uses to filter service types, alongside the
 * selection state inherited from BuscaSelRegistro.
 */
using System.Data.Common;

using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public class OfiRevisaoServicoSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }

        public OfiRevisaoServicoSelRegistro(int empresa)
        {
            this.Empresa = empresa;
        }
    }
}
