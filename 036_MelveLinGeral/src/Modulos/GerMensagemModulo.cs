/*
 * Inserts and reads GER_MENSAGEM rows through one of two paths: an injected DbContext with an
 * optional transaction, or the shared Conexao connection when the parameterless constructor is
 * used. UsaBaseModulo records which path applies. PostGerMensagem timestamps each message so that
 * it falls after the latest message between the same two users, and the ObterRegistroGerMensagem
 * overload that takes an identifier looks rows up by that timestamp together with both user ids.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models.Geral;
using System.Data;

namespace MelveLin.Geral.Modulos
{
    public partial class GerMensagemModulo : BaseModulo
    {
        /// <summary>
        /// True only when built with a DbContext. It picks the query path in PostGerMensagem and
        /// AchaDataMensagemMaisRecente.
        /// </summary>
        private bool UsaBaseModulo { get; set; }
        /// <summary>
        /// Used only on the DbContext path, and may be null.
        /// </summary>
        private IDbTransaction DbContextTransacao { get; set; }
        public GerMensagemModulo()
        {
            this.UsaBaseModulo = false;
        }
        public GerMensagemModulo(IMelveLinDbContext _dbContext, IDbTransaction dbContextTransacao = null) : base(_dbContext)
        {
            this.UsaBaseModulo = true;
            this.DbContextTransacao = dbContextTransacao;
        }
        /// <summary>
        /// Overwrites Obj.DtaMensagem with the computed timestamp and returns it. Any failure is
        /// rethrown as a plain Exception carrying the original message text, so the original
        /// exception type is not preserved.
        /// </summary>
        public DateTime PostGerMensagem(GerMensagemModel Obj)
        {
            try
            {
                Obj.DtaMensagem = this.ObterDtaMensagem(Obj.UsuarioOrigem, Obj.UsuarioDestino);

                string sql = @"Insert into GER_MENSAGEM (DTA_MENSAGEM,  USUARIO_ORIGEM,  USUARIO_DESTINO,  ASSUNTO,   MENSAGEM,  SITUACAO,  SITUACAO_ORIGEM, PUSH_NOTIFICATION)
                                                 values (:DtaMensagem, :UsuarioOrigem,  :UsuarioDestino,  :Assunto,  :Mensagem, :Situacao, :SituacaoOrigem, :PushNotification)";

                if (this.UsaBaseModulo)
                {
                    this.DbContext.Execute(sql, Obj, this.DbContextTransacao);
                }
                else
                {
                    Conexao.GetInstance().ManipulasiData<GerMensagemModel>(sql, Obj);
                }

                return Obj.DtaMensagem;
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao gravar mensagem (GER_MENSAGEM). " + e.Message);
            }        
        }

        /// <summary>
        /// Drops milliseconds, then moves to one second after the latest existing message when that
        /// message is at or after the truncated current time. A latest of 14:30:10 against a
        /// current time of 14:30:10.400 gives 14:30:11.
        /// </summary>
        private DateTime ObterDtaMensagem(int UsuarioOrigem, int UsuarioDestino)
        {
            DateTime data = DateTime.Now;
            data = data.AddMilliseconds(-data.Millisecond);
            DateTime mensagem = this.AchaDataMensagemMaisRecente(UsuarioOrigem, UsuarioDestino);
            if (mensagem >= data)
                data = mensagem.AddSeconds(1);
            return data;
        }

        private DateTime AchaDataMensagemMaisRecente(int usuarioOrigem, int usuarioDestino)
        {
            string sqlMax = $@"SELECT MAX(DTA_MENSAGEM) FROM GER_MENSAGEM
                        WHERE USUARIO_ORIGEM = {usuarioOrigem} 
                        AND USUARIO_DESTINO = {usuarioDestino} ";

            // On the DbContext path, a null MAX (no earlier messages) becomes default(DateTime).
            // That value is earlier than any current time, so the current time is kept.
            if (this.UsaBaseModulo)
                return this.DbContext.ObterScalar<DateTime?>(sqlMax, null, this.DbContextTransacao) ?? default(DateTime);

            return Conexao.GetInstance().GetScalar<DateTime>(sqlMax);
        }

        /// <summary>
        /// Reuses the same model for every recipient, so afterwards Obj.UsuarioDestino holds the
        /// last recipient. Sleeping one second after each insert, including the last, separates the
        /// current times of consecutive calls.
        /// </summary>
        public void PostGerMensagem(GerMensagemModel Obj, List<int> usuariosDestino)
        {
            foreach (int destino in usuariosDestino)
            {
                Obj.UsuarioDestino = destino;
                this.PostGerMensagem(Obj);
                Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Sends one message, then blocks the calling thread for the given number of milliseconds.
        /// </summary>
        public void PostGerMensagemSleep(GerMensagemModel Obj, int time)
        {
            this.PostGerMensagem(Obj);
            Thread.Sleep(time);
        }

        public GerMensagemCompletoModel ObterRegistroGerMensagem(GerMensagemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						DTA_MENSAGEM DtaMensagem,
						USUARIO_ORIGEM UsuarioOrigem,
						USUARIO_DESTINO UsuarioDestino,
						ASSUNTO Assunto,
						MENSAGEM Mensagem,
						SITUACAO Situacao,
						SITUACAO_ORIGEM SituacaoOrigem,
						PUSH_NOTIFICATION PushNotification
					FROM GER_MENSAGEM 
					WHERE 
						DTA_MENSAGEM = :DtaMensagem
					AND USUARIO_ORIGEM = :UsuarioOrigem
					AND USUARIO_DESTINO = :UsuarioDestino";

            return DbContext.Obter<GerMensagemCompletoModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Returns a row whose DTA_MENSAGEM is null, which is a different lookup from the overload
        /// keyed by timestamp and users.
        /// </summary>
        public GerMensagemCompletoModel ObterRegistroGerMensagem(IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						DTA_MENSAGEM DtaMensagem,
						USUARIO_ORIGEM UsuarioOrigem,
						USUARIO_DESTINO UsuarioDestino,
						ASSUNTO Assunto,
						MENSAGEM Mensagem,
						SITUACAO Situacao,
						SITUACAO_ORIGEM SituacaoOrigem,
						PUSH_NOTIFICATION PushNotification
					FROM GER_MENSAGEM 
					WHERE 
						DTA_MENSAGEM is null";

            return DbContext.Obter<GerMensagemCompletoModel>(sql, null, transaction);
        }

        /// <summary>
        /// Inserts the caller's DtaMensagem as given, with none of the timestamp adjustment
        /// PostGerMensagem applies.
        /// </summary>
        public string CriaRegistroGerMensagem(GerMensagemCompletoModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO GER_MENSAGEM (
					DTA_MENSAGEM,
					USUARIO_ORIGEM,
					USUARIO_DESTINO,
					ASSUNTO,
					MENSAGEM,
					SITUACAO,
					SITUACAO_ORIGEM,
					PUSH_NOTIFICATION)
					VALUES (
					:DtaMensagem,
					:UsuarioOrigem,
					:UsuarioDestino,
					:Assunto,
					:Mensagem,
					:Situacao,
					:SituacaoOrigem,
					:PushNotification)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }
    }
}
