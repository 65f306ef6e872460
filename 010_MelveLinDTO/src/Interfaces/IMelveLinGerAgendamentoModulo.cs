/*
 * Saves, lists and runs schedules whose parameters are a reference type T.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Interfaces
{
    public interface IMelveLinGerAgendamentoModulo
    {
        /// <summary>
        /// forcarAlteracaoDoMetodo is a bool? with no default, so callers must always pass it, even
        /// as null.
        /// </summary>
        string GravaConfiguracaoAgendamento<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento, bool? forcarAlteracaoDoMetodo) where T : class;
        string ExecutarAgendamento(int menu, int contador);
        List<MelveLinGerAgendamentosModel<T>> ObterAgendamentos<T>() where T : class;
    }
}
