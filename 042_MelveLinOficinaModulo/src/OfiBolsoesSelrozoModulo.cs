/*
 * Reassigns OFI_BOLSOES_SELROZO rows from one mechanic to another within one empresa and revenda.
 * Only rows whose DTA_AGENDAMENTO is at or after the current time move; earlier rows keep the
 * original mechanic.
 */
using System.Data;
using System;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Oficina.Modulo
{
    public class OfiBolsoesSelrozoModulo : BaseModulo
    {
        public OfiBolsoesSelrozoModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        public void MigrarAgendamentosParaOutroMecanico(int empresa, int revenda, int mecanicoOrigem, int mecanicoDestino, IDbTransaction transaction = null)
        {
            var cmd = @"UPDATE OFI_BOLSOES_SELROZO 
                             SET MECANICO = :mecanicoDestino
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND MECANICO = :mecanicoOrigem
                             AND DTA_AGENDAMENTO >= :dtaAgendamento";

            // DateTime.Now is read at call time, so an entry at 10:00 moves when the call is made
            // at 09:59 but stays put when it is made at 10:01.
            DbContext.Execute(cmd, new { empresa, revenda, mecanicoOrigem, mecanicoDestino, dtaAgendamento = DateTime.Now }, transaction);
        }
    }
}
