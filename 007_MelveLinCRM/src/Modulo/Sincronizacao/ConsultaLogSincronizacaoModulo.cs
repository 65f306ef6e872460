/*
 * Searches the sync history log, joined to process and user names, with optional date, process and
 * user filters. The public method checks the date pair and leaves building the query to the
 * private one. It turns an empty result into an exception, so callers get either rows or an error.
 */
using MelveLin.DTO.Models.CRM.Sincronizacao;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulo.Sincronizacao
{
    public class ConsultaLogSincronizacaoModulo : BaseModulo
    {
        public List<ConsultaLogSincronizacaoResponse> ProcurarConsultaLogSincronizacao(ConsultaLogSincronizacaoRequest request)
        {
            // Comparisons with a null date are false, so only two cases are rejected: a start
            // without an end, or an end before the start. An end without a start passes.
            if (request.DataFim < request.DataInicio || (request.DataInicio != null && request.DataFim == null))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Data final não pode ser menor que a data inicial.");
            }

            var logSincronizacao = MontaConsultaProcurar(request);

            if (!logSincronizacao.Any())
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
            }

            return logSincronizacao;
        }

        private List<ConsultaLogSincronizacaoResponse> MontaConsultaProcurar(ConsultaLogSincronizacaoRequest request)
        {
            string strCommandText = @"SELECT 
						           PSH.PROCESSO Processo,
						           PSH.USUARIO Usuario,
						           PSH.DATAHORA Datahora,
						           PSH.ARQUIVO Arquivo,
						           PSH.MENSAGEM Mensagem,
                                   GPS.DES_PROCESSO DesProcesso, 
                                   GUS.NOME Nome
                                 from GER_PRO_SYNC_HISTORICO PSH, GER_PRO_SYNC GPS,
                                      GER_USUARIO GUS
                                where GPS.PROCESSO = PSH.PROCESSO
                                  and GUS.USUARIO  = PSH.USUARIO";

            // The date filter needs both dates, so an end date on its own is ignored.
            if (request.DataInicio != null && request.DataFim != null)
            {
                strCommandText += " AND PSH.DATAHORA BETWEEN :DataInicio AND :DataFim ";
            }
            if (!string.IsNullOrEmpty(request.Processo))
            {
                strCommandText += " AND PSH.PROCESSO IN :Processo ";
            }
            if (!string.IsNullOrEmpty(request.Usuario))
            {
                strCommandText += " AND PSH.USUARIO IN :Usuario ";
            }

            // Processo and Usuario are comma-separated lists, split into arrays for the IN lists.
            // The end date is moved to 23:59:59 of its own day, so 14:30 on the last day becomes
            // 23:59:59 and the whole day falls inside BETWEEN.
            return DbContext.ObterLista<ConsultaLogSincronizacaoResponse>(strCommandText, new
            {
                Processo = request.Processo?.Split(','),
                Usuario = request.Usuario?.Split(','),
                DataInicio = request.DataInicio == null ? null : (DateTime?)request.DataInicio.Value.Date.AddHours(0).AddMinutes(0).AddSeconds(0),
                DataFim = request.DataFim == null ? null : (DateTime?)request.DataFim.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59),
            });
        }
    }
}
