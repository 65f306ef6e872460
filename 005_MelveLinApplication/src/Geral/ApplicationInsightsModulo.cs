/*
 * For one day, each revenda from ObterRevendasProducao(true) has its per-menu access counts
 * fetched, and each menu becomes one "AcessoMenu" event sent through SisLogSingleton.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.SisLog.Modulo;
using System;

namespace MelveLin.Application.Geral
{
    public class ApplicationInsightsModulo
    {
        private DateTime dataProcessar;

        private readonly GerLogAcessoMenuModulo gerLogAcessoMenuModulo = new();
        private readonly GerRevendaModulo gerRevendaModulo = new();

        private const string Evento = "AcessoMenu";

        public void ProcessaInformacoesAcessosMenusDia(DateTime data)
        {
            // This must be set before the loop, because the per-revenda step reads this field
            // rather than taking the date as a parameter.
            dataProcessar = data;
            gerRevendaModulo.ObterRevendasProducao(true).ForEach(revenda => ProcessarMenusAcessadosRevenda(revenda));
        }

        private void ProcessarMenusAcessadosRevenda(CodEmpresaRevendaModel revenda)
        {
            gerLogAcessoMenuModulo.ObterQtdAcessosPorMenuNoDia(revenda.Empresa, revenda.Revenda, dataProcessar).ForEach(menu => EnviarMenuAcessado(revenda.Empresa, revenda.Revenda, menu));
        }

        private void EnviarMenuAcessado(int empresa, int revenda, DTO.Results.Geral.MenusEQtdAcessosResult menu)
        {
            // All values are converted to strings, so a menu with 12 accesses sends "QtdAcessos"
            // as "12".
            SisLogSingleton.GravaEvento(empresa, revenda, Evento, new() { { "Menu", menu.Menu.ToString() }, { "QtdAcessos", menu.QtdAcessos.ToString() }, { "Web", menu.Web.ToString() } });
        }
    }
}
