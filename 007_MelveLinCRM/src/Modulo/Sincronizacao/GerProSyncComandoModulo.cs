/*
 * Reads, inserts, updates and deletes rows of GER_PRO_SYNC_COMANDO, and runs a filtered
 * maintenance query that joins them to user names. The raw methods take an optional transaction
 * and report row counts as message strings. CriaRegistroComando and AlteraRegistroComando wrap
 * them with defaults and a status check, and run without a transaction. The maintenance query
 * labels status 1, 2 and 3 as not run, run with success and run with error. Rows with a status
 * above 1 cannot be changed through AlteraRegistroComando.
 */
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.CRM.Sincronizacao;
using System.Text;

namespace MelveLin.CRM.Modulo.Sincronizacao
{
    public class GerProSyncComandoModulo : BaseModulo
    {
        /// <summary>
        /// Passes null to the base constructor, and the base decides what to do with it.
        /// </summary>
        public GerProSyncComandoModulo() : this(null)
        {}

        public GerProSyncComandoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {}

        /// <summary>
        /// Returns every row with no filter or order. The optional transaction lets the read join a
        /// caller's transaction.
        /// </summary>
        public List<GerProSyncComandoModel> ObterListaGerProSyncComando(IDbTransaction transaction = null)
        {
            string strCommandText = @"SELECT 
						NUMERO Numero,
						USUARIO Usuario,
						DTA_INCLUSAO DtaInclusao,
						COMANDO Comando,
						MENSAGEM_EXECUCAO MensagemExecucao,
						STATUS Status,
						MOMENTO_EXECUCAO MomentoExecucao
					FROM GER_PRO_SYNC_COMANDO";

            return DbContext.ObterLista<GerProSyncComandoModel>(strCommandText, new { }, transaction);
        }

        public GerProSyncComandoModel ObterRegistroGerProSyncComando(GerProSyncComandoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string strCommandText = @"SELECT 
						NUMERO Numero,
						USUARIO Usuario,
						DTA_INCLUSAO DtaInclusao,
						COMANDO Comando,
						MENSAGEM_EXECUCAO MensagemExecucao,
						STATUS Status,
						MOMENTO_EXECUCAO MomentoExecucao
					FROM GER_PRO_SYNC_COMANDO 
					WHERE 
						NUMERO = :Numero";

            return DbContext.Obter<GerProSyncComandoModel>(strCommandText, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The key NUMERO is taken from registro as given. When no row is affected the method
        /// returns a message and does not throw.
        /// </summary>
        public string CriaRegistroGerProSyncComando(int empresa, GerProSyncComandoModel registro, IDbTransaction transaction = null)
        {
            string strCommandText = @"INSERT INTO GER_PRO_SYNC_COMANDO (
					NUMERO,
					USUARIO,
					DTA_INCLUSAO,
					COMANDO,
					MENSAGEM_EXECUCAO,
					STATUS,
					MOMENTO_EXECUCAO)
					VALUES (
					:Numero,
					:Usuario,
					:DtaInclusao,
					:Comando,
					:MensagemExecucao,
					:Status,
					:MomentoExecucao)";

            if (DbContext.Execute(strCommandText, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }
        
        /// <summary>
        /// Forces status 1 and today's date without a time. MomentoExecucao is set to 'F' only when
        /// it is empty, so a value from the caller is kept.
        /// </summary>
        public string CriaRegistroComando(int empresa, GerProSyncComandoModel registro)
        {
            registro.Status = 1;
            registro.DtaInclusao = DateTime.Now.Date;
            if (!registro.MomentoExecucao.HasValue)
                registro.MomentoExecucao = 'F';

            return CriaRegistroGerProSyncComando(empresa, registro);
        }

        /// <summary>
        /// SET may rewrite NUMERO itself, because the WHERE matches :OriginalNumero from the
        /// combined update model and not :Numero. Any database error is rethrown as a
        /// BeltaroException with the original exception text appended.
        /// </summary>
        public string AlteraRegistroGerProSyncComando(GerProSyncComandoModel registro, GerProSyncComandoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string strCommandText = @"UPDATE GER_PRO_SYNC_COMANDO SET 
						NUMERO = :Numero,
						USUARIO = :Usuario,
						DTA_INCLUSAO = :DtaInclusao,
						COMANDO = :Comando,
						MENSAGEM_EXECUCAO = :MensagemExecucao,
						STATUS = :Status,
						MOMENTO_EXECUCAO = :MomentoExecucao
					WHERE
						NUMERO = :OriginalNumero";
            try
            {
                if (DbContext.Execute(strCommandText, new GerProSyncComandoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'GER_PRO_SYNC_COMANDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
            }
        }

        public string AlteraRegistroComando(GerProSyncComandoModel registro, GerProSyncComandoBaseModel identificadorRegistro)
        {
            // Reads the stored row first, so the check uses the saved status and not the one in
            // registro.
            if (ObterRegistroGerProSyncComando(identificadorRegistro).Status > 1)
                throw new MelveLin.ExceptionManager.BeltaroException("Não é permitido alterar um comando já executado.");

            return AlteraRegistroGerProSyncComando(registro, identificadorRegistro);
        }

        /// <summary>
        /// Deletes by key through a model that has only Numero set, and the message reports how
        /// many rows were affected.
        /// </summary>
        public string ExcluiRegistroGerProSyncComando(long Numero, IDbTransaction transaction = null)
        {
            string strCommandText = @"DELETE FROM GER_PRO_SYNC_COMANDO WHERE NUMERO = :Numero";
            try
            {
                int rows = DbContext.Execute(strCommandText, new GerProSyncComandoModel { Numero = Numero}, transaction);

                if (rows > 0)
                {
                    return $"{rows} registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'GER_PRO_SYNC_COMANDO'." + ex.ToString());
            }
        }

        /// <summary>
        /// Checks the dates, appends one filter for each criterion given, orders by number, date
        /// and user, and throws when nothing matches.
        /// </summary>
        public List<ConsultaManutencaoComandosResponse> ConsultaManutencaoComandos(ConsultaManutencaoComandosRequest request)
        {
            ValidaDatasSelecionadas(request);

            StringBuilder strCommandText = new StringBuilder();
            strCommandText.Append(@" Select 
                          PSC.NUMERO Numero,
                          PSC.DTA_INCLUSAO DtaInclusao,
                          PSC.USUARIO Usuario,
                          GUS.NOME Nome,
                          PSC.COMANDO Comando,
                          PSC.STATUS Status,
                          PSC.MENSAGEM_EXECUCAO MensagemExecucao, 
                          PSC.MOMENTO_EXECUCAO MomentoExecucao,
                          case when PSC.STATUS = 1 then 'Não Executado'
                               when PSC.STATUS = 2 then 'Executado com Sucesso'
                               when PSC.STATUS = 3 then 'Executado com Erro'
                               end DesStatus
                     from GER_PRO_SYNC_COMANDO PSC, GER_USUARIO GUS
                    where GUS.USUARIO  = PSC.USUARIO ");

            // Both dates are needed, and they are compared as dates without a time. Rows saved by
            // CriaRegistroComando carry date-only values, so the end day is included.
            if (request.DataIni != null && request.DataFim != null)
                strCommandText.Append(@" and PSC.DTA_INCLUSAO between :dataIni
                              and :dataFim ");
            if (!string.IsNullOrEmpty(request.Usuario))
                strCommandText.Append(@" and PSC.USUARIO IN :usuariosSelecionados ");

            // When no status checkbox is ticked the list is empty and no status filter is added,
            // so every status is returned.
            var statusSelect = RetornaStatusSelecionadoParaSelect(request);
            if (statusSelect != null && statusSelect.Any())
                strCommandText.Append(@" and PSC.STATUS in :statusList ");

            strCommandText.Append(@" order by PSC.NUMERO, PSC.DTA_INCLUSAO, PSC.USUARIO ");

            var retorno = DbContext.ObterLista<ConsultaManutencaoComandosResponse>(strCommandText.ToString(), new
            {
                dataIni = request.DataIni?.Date,
                dataFim = request.DataFim?.Date,
                usuariosSelecionados = request.Usuario?.Split(","),
                statusList = statusSelect,
            });

            if (!retorno.Any())
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
            }

            return retorno;
        }

        /// <summary>
        /// Maps each ticked checkbox to its status code as text. For example, NaoExecutado and
        /// ExecutadoErro together give ["1", "3"].
        /// </summary>
        private List<string> RetornaStatusSelecionadoParaSelect(ConsultaManutencaoComandosRequest request)
        {
            List<string> statusSelecionadosStr = new List<string>();
            if (request.NaoExecutado)
                statusSelecionadosStr.Add("1");
            if (request.ExecutadoSucesso)
                statusSelecionadosStr.Add("2");
            if (request.ExecutadoErro)
                statusSelecionadosStr.Add("3");

            return statusSelecionadosStr;
        }

        /// <summary>
        /// Rejects a start without an end, and an end earlier than the start. Comparisons with a
        /// null date are false, so an end on its own passes and the date filter is then skipped.
        /// </summary>
        private static void ValidaDatasSelecionadas(ConsultaManutencaoComandosRequest request)
        {
            if (request.DataIni != null && request.DataFim == null)
            { throw new MelveLin.ExceptionManager.BeltaroException("Por favor selecione uma data final."); }
            if (request.DataIni?.Date > request.DataFim?.Date)
            { throw new MelveLin.ExceptionManager.BeltaroException("Data final inferior a data inicial informada."); }
        }
    }
}
