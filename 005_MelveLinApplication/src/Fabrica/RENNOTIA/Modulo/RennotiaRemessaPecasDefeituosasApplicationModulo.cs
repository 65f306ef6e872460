/*
 * Builds the Oficina parameter, attendance and payment-method modules and hands them, with the
 * model, to RennotiaRemessaPecasDefeituosasModulo. That module produces the string returned for
 * the defective-parts shipment invoice.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;

namespace MelveLin.Application.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaRemessaPecasDefeituosasApplicationModulo : BaseModulo
    {
        public string GeraNotaFiscalRemessaPecaDefeituosa(GeraNotaFiscalRemessaPecaDefeituosaModel model)
        {
            var rennotiaRemessaPecasDefeituosasModulo = new RennotiaRemessaPecasDefeituosasModulo(DbContext);
            var ofiParametroModulo = new OfiParametroModulo(DbContext);
            var ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            var modFormaPagOficina = new OfiFormaPagamentoModulo(DbContext);

            // All four modules are built on this instance's DbContext, so the generation runs
            // against that one context.
            var retorno = rennotiaRemessaPecasDefeituosasModulo.GeraNotaFiscalRemessaPecaDefeituosa(model, ofiParametroModulo, ofiAtendimentoModulo, modFormaPagOficina);

            return retorno;
        }
    }
}
