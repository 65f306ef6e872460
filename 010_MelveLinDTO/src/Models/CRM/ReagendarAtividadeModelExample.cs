/*
 * Supplies a sample reschedule request body for Swagger through the Swashbuckle filters'
 * IExamplesProvider interface.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.CRM
{
    /**
     * <summary>
     * Classe ReagendarAtividadeModelExample
     * </summary>
     */
    public class ReagendarAtividadeModelExample : IExamplesProvider<ReagendarAtividadeModel>
    {

        public ReagendarAtividadeModel GetExamples()
        {
            // The new date is computed on each call as five days after the current local time, so
            // the example date lies in the future.
            return new ReagendarAtividadeModel()
            {
                IdAtividade = 1378,
                Empresa = 1,
                Revenda = 1,
                NovaDtaAgendamento = DateTime.Now.AddDays(5),
                Descricao = "Teste Reagendar Compromisso Futuro",
                DescricaoNovoAgendamento = "Teste Novo Agendamento"
            };
        }
    }
}
