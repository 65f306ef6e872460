/*
 * Returns a pre-OS report only when the brand looked up for the company and dealership equals
 * "TOYO", delegating that case to RelatorioPreOSSelrozoModulo. Any other brand, including a null
 * one, raises a BeltaroException with code 412.
 */
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Relatorios;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Relatorio
{
    public class RelatorioPreOsModulo : BaseModulo
    {
        public byte[] GeraRelatorio(int pEmpresa, int pRevenda, long pContato)
        {
            string marca = new GerRevendaModulo().ObterMarca(pEmpresa, pRevenda);

            if (marca == "TOYO")
            {
                return new RelatorioPreOSSelrozoModulo(pEmpresa, pRevenda, pContato).GeraRelatorio();
            }

            throw new BeltaroException($"Pré-OS não disponível para marca {marca}.", null, 412);
        }
    }
}
