/*
 * Reports sandbox when GerRevendaModulo.GetAmbienteConnect returns anything other than 1, and also
 * falls back to sandbox if that lookup throws.
 */
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;

namespace MelveLin.Financeiro.Modulos
{
    public class PagarMeModulo : BaseModulo
    {
        public bool IsSandBox()
        {
            try
            {
                GerRevendaModulo revendaModulo = new GerRevendaModulo();

                return revendaModulo.GetAmbienteConnect() != 1;
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
