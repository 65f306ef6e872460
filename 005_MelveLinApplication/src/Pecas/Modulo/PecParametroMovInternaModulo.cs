/*
 * Maintains PEC_PARAMETRO_MOV_INTERNA, whose rows are read and updated by EMPRESA and REVENDA
 * alone, and combines it with the pending counts from PecMovInternaModulo for two checks.
 * BloqueiaSistemaCasoHouverMovimentacaoInternaPendente throws when a pair has pending movements
 * dated before a cutoff, which stops whatever called it. MandarMsgAlertaMiPendenteNoMes walks the
 * active settings rows and posts a message through GerMensagemModulo to each listed user when
 * pending rows exist on an alert day. It then stamps ULTIMA_DATA_ALERTA so the row is skipped for
 * the rest of that day. ManterRegistroPecParametroMovInterna first reads the row and then chooses
 * between insert and update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Application.Pecas.Modulo
{
    /// <summary>
    /// Classe PecParametroMovInterna
    /// </summary>
    public class PecParametroMovInternaModulo : BaseModulo
    {
        /// <summary>
        /// Both constructors run the field initializers below, so each instance owns its own helper
        /// modules.
        /// </summary>
        public PecParametroMovInternaModulo() : this(null) { }
        /// <summary>
        /// These helpers are built with no context argument, so they never receive the dbContext
        /// given to this instance, and the calls made to them below pass no transaction.
        /// </summary>
        private readonly GerMensagemModulo gerMensagemModulo = new GerMensagemModulo();
        private readonly PecMovInternaModulo pecMovInternaModulo = new PecMovInternaModulo();
        /// <summary>
        /// Construtor de PecParametroMovInternaModulo
        /// </summary>
        public PecParametroMovInternaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
               
        /// <summary>
        /// Obtem a lista de PecParametroMovInterna de acordo com as condições
        /// </summary>
        public List<PecParametroMovInternaModel> ObterListaPecParametroMovInterna(bool somenteativas = false, IDbTransaction transaction = null)
        {
            // The filter is spliced in by interpolation from a bool, as a fixed literal: true adds
            // WHERE USA_MOV_INTERNA = 'S', and false returns every row.
            var sql = @$"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						USA_MOV_INTERNA UsaMovInterna,
						TIPO_TRANSACAO TipoTransacao,
						DEPARTAMENTO Departamento,
						VIA_TRANSPORTE ViaTransporte,
						INTEGRA_SPED_PIS_COFINS IntegraSpedPisCofins,
						TIPO_CONTATO TipoContato,
						SUB_TIPO_CONTATO SubTipoContato,
						FORMA_CONTATO FormaContato,
						USUARIOS_ALERTA UsuariosAlerta,
						ULTIMA_DATA_ALERTA UltimaDataAlerta
					FROM PEC_PARAMETRO_MOV_INTERNA
					{(somenteativas ? "WHERE USA_MOV_INTERNA = 'S' " : "")}";

            // No parameter object is needed, so transaction is passed as a named argument.
            return DbContext.ObterLista<PecParametroMovInternaModel>(sql, transaction: transaction);
        }

        /// <summary>
        /// Obtem um único registro de PecParametroMovInterna de acordo com as condições.
        /// </summary>
        /// <param name="identificadorRegistro">Dados do registro.</param>
        /// <returns>Dados prenchidos de PecParametroMovInterna</returns>
        public PecParametroMovInternaModel ObterRegistroPecParametroMovInterna(PecParametroMovInternaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Looks up by EMPRESA and REVENDA only; identificadorRegistro is passed directly as
            // the parameter object and must expose those two properties.
            var sql = @$"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						USA_MOV_INTERNA UsaMovInterna,
						TIPO_TRANSACAO TipoTransacao,
						DEPARTAMENTO Departamento,
						VIA_TRANSPORTE ViaTransporte,
						INTEGRA_SPED_PIS_COFINS IntegraSpedPisCofins,
						TIPO_CONTATO TipoContato,
						SUB_TIPO_CONTATO SubTipoContato,
						FORMA_CONTATO FormaContato,
						USUARIOS_ALERTA UsuariosAlerta,
						ULTIMA_DATA_ALERTA UltimaDataAlerta
					FROM PEC_PARAMETRO_MOV_INTERNA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda";
            return DbContext.Obter<PecParametroMovInternaModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Cria um registro de PecParametroMovInterna.
        /// </summary>
        public string CriaRegistroPecParametroMovInterna(PecParametroMovInternaModel registro, IDbTransaction transaction = null)
        {
            // All twelve columns come from registro, including the key pair and
            // ULTIMA_DATA_ALERTA.
            var sql = @$"INSERT INTO PEC_PARAMETRO_MOV_INTERNA (
					EMPRESA,
					REVENDA,
					USA_MOV_INTERNA,
					TIPO_TRANSACAO,
					DEPARTAMENTO,
					VIA_TRANSPORTE,
					INTEGRA_SPED_PIS_COFINS,
					TIPO_CONTATO,
					SUB_TIPO_CONTATO,
					FORMA_CONTATO,
					USUARIOS_ALERTA,
					ULTIMA_DATA_ALERTA)
					VALUES (
					:Empresa,
					:Revenda,
					:UsaMovInterna,
					:TipoTransacao,
					:Departamento,
					:ViaTransporte,
					:IntegraSpedPisCofins,
					:TipoContato,
					:SubTipoContato,
					:FormaContato,
					:UsuariosAlerta,
					:UltimaDataAlerta)";


            // The insert has no try/catch, so its errors surface as DbContext raises them rather
            // than as a 412 BeltaroException.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }


        /// <summary>
        /// Cria ou atualiza um registro de PecParametroMovInterna.
        /// </summary>
        public string ManterRegistroPecParametroMovInterna(PecParametroMovInternaModel registro, PecParametroMovInternaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Uses read-then-write. When no row is found, ?. yields null, and null > 0 is false
            // under C#'s lifted comparison, so the insert runs. A found row whose Empresa is 0
            // also takes the insert branch.
            if ( ObterRegistroPecParametroMovInterna(identificadorRegistro, transaction)?.Empresa > 0)
                return AlteraRegistroPecParametroMovInterna( registro, identificadorRegistro, transaction);  
            else
                return CriaRegistroPecParametroMovInterna( registro, transaction );
        }
        /// <summary>
        /// Atualiza um registro de PecParametroMovInterna.
        /// </summary>
        public string AlteraRegistroPecParametroMovInterna(PecParametroMovInternaModel registro, PecParametroMovInternaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // SET also rewrites the key pair, while the WHERE clause finds the old row through
            // :OriginalEmpresa and :OriginalRevenda carried by the update model.
            var sql = @$"UPDATE PEC_PARAMETRO_MOV_INTERNA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						USA_MOV_INTERNA = :UsaMovInterna,
						TIPO_TRANSACAO = :TipoTransacao,
						DEPARTAMENTO = :Departamento,
						VIA_TRANSPORTE = :ViaTransporte,
						INTEGRA_SPED_PIS_COFINS = :IntegraSpedPisCofins,
						TIPO_CONTATO = :TipoContato,
						SUB_TIPO_CONTATO = :SubTipoContato,
						FORMA_CONTATO = :FormaContato,
						USUARIOS_ALERTA = :UsuariosAlerta,
						ULTIMA_DATA_ALERTA = :UltimaDataAlerta
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda";

            try
            {
                if (DbContext.Execute(sql, new PecParametroMovInternaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any failure is wrapped as a 412 BeltaroException carrying the inner exception's
                // text.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_PARAMETRO_MOV_INTERNA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, StatusCodes.Status412PreconditionFailed);
            }
        }

        /// <summary>
        /// Atualiza a data do último alerta de PecParametroMovInterna.
        /// </summary>
        public string AlteraRegistroPecParametroMovInternaUltimaDataAlerta(PecParametroMovInternaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Touches only ULTIMA_DATA_ALERTA and leaves the rest of the settings row unchanged.
            var sql = @$"UPDATE PEC_PARAMETRO_MOV_INTERNA SET ULTIMA_DATA_ALERTA = :UltimaDataAlerta WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            try
            {
                // The stored value is today's date on the local clock with the time cut to
                // midnight; MandarMsgAlertaMiPendenteNoMes compares against it to skip rows
                // already handled today.
                if (DbContext.Execute(sql, new { identificadorRegistro.Empresa, identificadorRegistro.Revenda , UltimaDataAlerta = DateTime.Now.Date}, transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar data do último alerta na tabela 'PEC_PARAMETRO_MOV_INTERNA'." + ex.ToString(), "", null, StatusCodes.Status412PreconditionFailed);
            }
        }

        /// <summary>
        /// Exclui registro de PecParametroMovInterna
        /// </summary>
        public string ExcluiRegistroPecParametroMovInterna(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            var sql = @$"DELETE FROM PEC_PARAMETRO_MOV_INTERNA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda";

            try
            {
                // A settings model holding only the key pair is the parameter object for the
                // delete.
                int resultado = DbContext.Execute(sql, new PecParametroMovInternaModel() { Empresa = Empresa , Revenda = Revenda  }, transaction);
                if (resultado > 0)
                    return resultado + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                        throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_PARAMETRO_MOV_INTERNA'." + ex.ToString(), null, StatusCodes.Status412PreconditionFailed);
            }
        }

        /// <summary>
        /// Signals the block by throwing rather than returning a status. The message shows the
        /// filial as empresa.revenda plus the pending count; for example, empresa 1, revenda 2 with
        /// 3 rows gives "Filial 1.2, possui 3 ...".
        /// </summary>
        public void BloqueiaSistemaCasoHouverMovimentacaoInternaPendente(int empresa, int revenda)
        {
            // The cutoff is PrimeiroDia of the current moment with its time cleared; only pending
            // rows with DTA_NF_MI strictly before it are counted.
            var ExisteRegistro = pecMovInternaModulo.ExisteRegistro(empresa, revenda, DateTimeExtensions.PrimeiroDia(DateTime.Now).Date);
            if (ExisteRegistro > 0)
                throw new BeltaroException($"Filial {empresa}.{revenda}, possui {ExisteRegistro} movimentações internas pendentes no mês anterior, para liberar acesso ao sistema deverá acessar a aplicação desktop com data retroativa e dar entrada nas NF pendentes.", new StackTrace(true));
        }

        /// <summary>
        /// Returns a summary such as "4 - Alertas enviados.", where the number counts posted
        /// messages, one per listed user per alerted filial.
        /// </summary>
        public string MandarMsgAlertaMiPendenteNoMes()
        {
            int totalMsgEnviadas = 0;
            // Only rows with USA_MOV_INTERNA = 'S' are considered.
            var listaPecParametroMovInterna = this.ObterListaPecParametroMovInterna(true);
            foreach (var item in listaPecParametroMovInterna)
            {
                // A row is handled only when it names alert users and was not stamped today; a
                // null UltimaDataAlerta counts as never alerted.
                if (!string.IsNullOrEmpty(item.UsuariosAlerta) && (item.UltimaDataAlerta == null || item.UltimaDataAlerta.Value.Date != DateTime.Now.Date))
                {
                    // Counts the days from today to PrimeiroDia of the date one month ahead, both
                    // taken as dates. If that target is 15 days away, alerts go out; at 10 days,
                    // none do; at 5 days or fewer, they go out on every run day.
                    var diaVencMovInt = DateTime.Now.AddMonths(1).PrimeiroDia().Date.Subtract(DateTime.Now.Date).Days;
                    if (diaVencMovInt == 15 || diaVencMovInt <= 5)
                    {
                        // Uses the overload without a date cutoff, so a pending row of the pair
                        // from any month triggers the alert. With none, continue skips the stamp
                        // below, and the row is checked again on the next run.
                        var ExisteRegistro = pecMovInternaModulo.ExisteRegistro(item.Empresa, item.Revenda);
                        if (ExisteRegistro <= 0)
                            continue;

                        // UsuariosAlerta is split on commas, and each piece, converted with ToInt,
                        // becomes one recipient; "5,7" yields two messages.
                        var usuarios = item.UsuariosAlerta.Split(',');
                        foreach (var usuario in usuarios)
                        {
                            // Each message carries the current time, origin user 0 and Situacao
                            // 'N', and its text quotes diaVencMovInt as the days left.
                            gerMensagemModulo.PostGerMensagem(new DTO.Models.Geral.GerMensagemModel()
                            {
                                DtaMensagem = DateTime.Now,
                                UsuarioOrigem = 0,
                                UsuarioDestino = usuario.ToInt(),
                                Assunto = "Movimentação Interna",
                                Mensagem = $@"Existem itens pendentes de MI, caso não de entrada nas NF referentes às MI o sistama será bloqueado em {diaVencMovInt} dias.",
                                Situacao = 'N'
                            });
                            // Counts messages, not filiais.
                            totalMsgEnviadas++;
                        }
                    }
                    // Stamps today's date after messages are sent and also on days outside the
                    // alert window; only the continue above avoids it. Later runs on the same day
                    // then skip the row at the date check.
                    this.AlteraRegistroPecParametroMovInternaUltimaDataAlerta(item);
                }

            }
            return $"{totalMsgEnviadas} - Alertas enviados.";
        }
    }
}
