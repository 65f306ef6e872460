/*
 * Saves and lists item classification schedules by delegating to GerAgendamentoBaseModulo, which
 * each method creates fresh with a null database context. Both methods pass the same menu number,
 * -82510.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Pecas.Modulos;
using System.Collections.Generic;

namespace MelveLin.Application.Pecas.Modulo
{
    /// <summary>
    /// Roda a classificação dos itens.
    /// </summary>
    public partial class ClassificacaoItensApplicationModulo
    {
        public string GravaConfiguracaoAgendamento<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento, bool? forcarAlteracaoDoMetodo) where T : class
        {
            MelveLin.Geral.Modulos.GerAgendamentoBaseModulo gerAgendamentoBaseModulo = new GerAgendamentoBaseModulo((IMelveLinDbContext)null);
            MelveLinGerAgendamentoMenuModel menuAtualizaCadastros = new MelveLinGerAgendamentoMenuModel();
            // ObterAgendamentos queries this same menu number, so the two values must change
            // together.
            menuAtualizaCadastros.Menu = -82510;
            menuAtualizaCadastros.Botao = "ExecutarAgendamento";
            // Holds this class's full name as a literal string, so renaming or moving the class
            // leaves it stale.
            menuAtualizaCadastros.Formulario = "MelveLin.Application.Pecas.Modulo.ClassificacaoItensApplicationModulo";
            menuAtualizaCadastros.Panel = "ClassificaItensRequest";
            // Passes forcarAlteracaoDoMetodo through unchanged and returns the module's string
            // result as is.
            return gerAgendamentoBaseModulo.GravaAgendamentoMelveLin(parametrosAgendamento, menuAtualizaCadastros, forcarAlteracaoDoMetodo);
        }

        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentos<T>() where T : class
        {
            MelveLin.Geral.Modulos.GerAgendamentoBaseModulo gerAgendamentoBaseModulo = new GerAgendamentoBaseModulo((IMelveLinDbContext)null);

            // The second argument is passed as an explicit null.
            return gerAgendamentoBaseModulo.ObterAgendamentosMelveLin<T>(-82510, (string)null);
        }
    }
}
