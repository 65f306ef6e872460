/*
 * Saves, pages through and runs Autoshop schedules whose parameters are a reference type T.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Interfaces
{
    public interface IAutoshopGerAgendamentoModulo
    {
        string GravaConfiguracaoAgendamento<T>(AutshopGerAgendamentosModel<T> parametrosAgendamento) where T : class;
        /// <summary>
        /// The request type does not involve T, so T cannot be inferred and the caller must write
        /// it explicitly.
        /// </summary>
        SQLPaginacaoResultado<AutshopGerAgendamentosModel<T>> ObterAgendamentosPaginado<T>(SQLPaginacaoRequest<FiltroAgendamentosAutoshopModel, ObterAgendamentosAutoshopModel> request) where T : class;
        string ExecutarAgendamento(int menu, int contador);
    }
}
