/*
 * Reads and writes rows of the CAC_CONTATO table, each keyed by EMPRESA, REVENDA and CONTATO,
 * through the inherited DbContext, with Dapper binding values to ':name' placeholders by member
 * name. Most methods build one SQL statement and run it once. Some add optional clauses or columns
 * before running, based on the arguments. Where a method takes a transaction, it is passed
 * straight to the DbContext call, so the caller decides commit and rollback.
 * AtualizaNovoUsadoContato is the exception: it opens and ends its own transaction. New contact
 * numbers come from FuncoesGerais.BuscaProximoNumeroTran, which runs before the INSERT that uses
 * them.
 */
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using MelveLin.DTO.Models.CRM;
using System.Collections.Generic;
using MelveLin.Utils.Enums;
using System.Data;
using Dapper;
using MelveLin.Geral;
using System.Data.Common;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.CRM
{
    namespace Modulo
    {
        public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
        {
            /// <summary>
            /// Sets SITUACAO and DTA_FECHAMENTO together. A null dtaProcessamento still goes into
            /// the SET clause, so it writes null into DTA_FECHAMENTO rather than leaving the column
            /// as it was. The int returned is whatever ExecuteCommand reports.
            /// </summary>
            public int UpdateCacContatoSituacao(int empresa, int revenda, long contato, string situacao, DateTime? dtaProcessamento, IDbTransaction transaction = null)
            {
                string sql = @$"Update CAC_CONTATO
                           set SITUACAO = :situacao,
                               DTA_FECHAMENTO = :dtaProcessamento
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND CONTATO = :contato";

                return DbContext.ExecuteCommand(sql, new
                {
                    empresa,
                    revenda,
                    contato,
                    dtaProcessamento,
                    situacao
                }, transaction);
            }
            /// <summary>
            /// Saves the contact's revision type (TIPO_REVISAO_SERVICO); called without one, it
            /// clears the column, as when the revision no longer matches the order's labour.
            /// </summary>
            public void AtualizarTipoRevisaoServico(int empresa, int revenda, long contato, int? tipoRevisaoServico = null, IDbTransaction transaction = null)
            {
                // Unlike the other updates, the result of ExecuteCommand is discarded, so a key
                // that matches no row goes unnoticed here.
                string sql = @"Update CAC_CONTATO
                           set TIPO_REVISAO_SERVICO = :tipoRevisaoServico
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND CONTATO = :contato";

                DbContext.ExecuteCommand(sql, new
                {
                    empresa,
                    revenda,
                    contato,
                    tipoRevisaoServico
                }, transaction);
            }
            /// <summary>
            /// Despite the name, the filter is on CONTATO_ORIGEM_SMS, not CONTATO. It lists the
            /// contacts whose SMS origin is the given contact, and the list is empty when none
            /// point to it.
            /// </summary>
            public List<ListaConsultaContatoModel> ObterCacContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
            {
                string sql = @$"select CONTATO
                           from CAC_CONTATO 
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO_ORIGEM_SMS = :contato";

                return DbContext.ObterLista<ListaConsultaContatoModel>(sql, new
                {
                    empresa,
                    revenda,
                    contato
                }, transaction);
            }
            public CacContatoOrigemModel ObterContatoOrigem(int empresa, int revenda, long contato, IDbTransaction transaction = null)
            {
                // Each column alias matches a property of CacContatoOrigemModel, which is how
                // Dapper fills the model. Renaming an alias without renaming the property leaves
                // that property unset.
                string sql = @$"select EMPRESA_ORIGEM_TRANS EmpresaOrigemTrans, 
                                  REVENDA_ORIGEM_TRANS RevendaOrigemTrans, 
                                  CONTATO_ORIGEM_TRANS ContatoOrigemTrans, 
                                  FORMA_CONTATO FormaContato,
                                  ORIGEM Origem
                           from CAC_CONTATO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato";

                return DbContext.Obter<CacContatoOrigemModel>(sql, new
                {
                    empresa,
                    revenda,
                    contato
                }, transaction);
            }
            /// <summary>
            /// Takes no transaction, so it reads outside any transaction the caller may have open.
            /// </summary>
            public int ObterUsuarioAbriu(int empresa, int revenda, long contato)
            {
                string sql = @$"SELECT USUARIO_ABRIU
                           FROM CAC_CONTATO
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND CONTATO = :contato";

                return DbContext.ObterScalar<int>(sql, new
                {
                    empresa,
                    revenda,
                    contato
                });
            }
            public int ObterContatoReparoPend(int empresa, int revenda, long contato, IDbTransaction transaction = null)
            {
                string sql = @$"select CONTATO_REPARO_PEND
                           from  CAC_CONTATO
                           where CONTATO = :contato 
                             and EMPRESA = :empresa
                             and REVENDA = :revenda";

                // The scalar is read as int? so a null CONTATO_REPARO_PEND reaches
                // GetValueOrDefault. Both a null column and a missing row come back as 0.
                return DbContext.ObterScalar<int?>(sql, new
                {
                    empresa,
                    revenda,
                    contato
                }, transaction).GetValueOrDefault(0);
            }
            public string AlterarOrigemTragefo(int empresa, int revenda, long contato, int? origemTrafego)
            {
                // Rejects both null and 0 before touching the database. For example, origemTrafego
                // = null becomes 0 here and throws, and no UPDATE runs.
                if (origemTrafego.GetValueOrDefault(0) == 0)
                {
                    throw new BeltaroException("A origem de tráfego é um campo obrigatório.");
                }

                string sql = @$"UPDATE CAC_CONTATO 
                        SET ORIGEM_TRAFEGO  = :origemTrafego 
                        WHERE EMPRESA = :empresa and REVENDA = :revenda AND CONTATO = :contato";

                var linhasAfetadas = DbContext.Execute(sql, new
                {
                    origemTrafego,
                    empresa,
                    revenda,
                    contato
                });

                // A row count of 0 means no row matched the three keys. That case is turned into
                // an exception rather than a message, so callers only ever receive the success
                // string.
                if (linhasAfetadas > 0)
                {
                    return "Alterado com sucesso!";
                }

                throw new BeltaroException("Não atualizou o atendimento, registro não encontrado");
            }

            /// <summary>
            /// Has no required-value check like the traffic-origin update above: a null
            /// subTipoTrafego is written, clearing SUBTIPO_TRAFEGO.
            /// </summary>
            public string AlterarSubTipoTrafego(int empresa, int revenda, long contato, int? subTipoTrafego)
            {
                string sql = @$"UPDATE CAC_CONTATO 
                        SET SUBTIPO_TRAFEGO  = :subTipoTrafego 
                        WHERE EMPRESA = :empresa and REVENDA = :revenda AND CONTATO = :contato";

                var linhasAfetadas = DbContext.Execute(sql, new
                {
                    subTipoTrafego,
                    empresa,
                    revenda,
                    contato
                });

                if (linhasAfetadas > 0)
                {
                    return "Alterado com sucesso!";
                }

                throw new BeltaroException("Não atualizou o atendimento, registro não encontrado");
            }
            /// <summary>
            /// Takes a DbTransaction rather than the IDbTransaction used elsewhere in this class,
            /// so callers must hold the concrete type.
            /// </summary>
            public string GetSituacao(int empresa, int revenda, long contato, DbTransaction transaction = null)
            {
                string sql = @$"SELECT SITUACAO
                          FROM CAC_CONTATO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CONTATO = :contato";

                return DbContext.ExecuteScalar<string>(sql, new
                {
                    empresa,
                    revenda,
                    contato
                }, transaction);
            }
            public int BuscaQtdContatosAtendimentoCliente(int usuario, DateTime? dataContato, int empresa, int revenda, string origem)
            {
                // dataContato must have a value: .Value throws InvalidOperationException on null
                // before any SQL is built. Both bounds come from the same date, through
                // PrimeiraHora and UltimaHora.
                DateTime dataInicial = dataContato.Value.PrimeiraHora();
                DateTime dataFinal = dataContato.Value.UltimaHora();

                // An empty or null origem adds nothing, leaving the IN list at its three fixed
                // codes. With origem "X", the list becomes ('V','R','K',:origem), and X is bound
                // as a fourth accepted value.
                string origemFiltro = string.IsNullOrEmpty(origem) ? "" : ",:origem";

                // Rows are counted by DTA_NOVO_CONTATO when set, else by DTA_CONTATO, and rows
                // with SITUACAO 'F' are excluded.
                string sql = @$"  
                    select count(*) from CAC_CONTATO 
                    where EMPRESA = :empresa 
                    and REVENDA = :revenda 
                    and USUARIO_ENCAMINHADO = :usuario 
                    and coalesce (DTA_NOVO_CONTATO,DTA_CONTATO)  
                    between :dataInicial and :dataFinal 
                    and SITUACAO <> 'F' 
                    and ORIGEM in ('V','R','K'" + origemFiltro + ")";

                return DbContext.ObterScalar<int>(sql, new
                {
                    usuario,
                    empresa,
                    revenda,
                    dataInicial = dataInicial,
                    dataFinal = dataFinal,
                    origem
                });

            }
            public CacStatusContatoUsuarioModel ObterStatusContato(int empresa, int revenda, int cliente, string identificacaoDepartamento, bool pesquisaEmTodasRevendas, IDbTransaction transaction = null)
            {
                // Mixes an explicit LEFT JOIN to CAC_STATUS_CONTATO with comma joins to
                // GER_USUARIO and GER_DEPARTAMENTO. A missing status still returns the row with
                // DesStatusContato null, but a missing user or department drops the row.
                string sql = @$" SELECT CCO.REVENDA Revenda, 
       		                     CCO.CONTATO Contato, 
          		                 CCO.DTA_CONTATO DataContato, 
          		                 GUS.LOGIN Login, 
          		                 CSC.DES_STATUS_CONTATO DesStatusContato
                           FROM  CAC_CONTATO CCO 
                                 left outer join CAC_STATUS_CONTATO CSC on CSC.EMPRESA = CCO.EMPRESA 
                                 and CSC.STATUS_CONTATO = CCO.STATUS_CONTATO, 
                                 GER_USUARIO GUS, GER_DEPARTAMENTO GDE 
                           WHERE CCO.EMPRESA = :empresa 
                                 AND CCO.CLIENTE = :cliente 
                                 AND CCO.SITUACAO = 'A' 
                                 AND coalesce(CCO.POSVENDA,'N') = 'N' 
                                 AND GUS.USUARIO  = CCO.USUARIO_ENCAMINHADO 
                                 AND GDE.EMPRESA = CCO.EMPRESA 
                                 AND GDE.REVENDA = CCO.REVENDA 
                                 AND GDE.DEPARTAMENTO  = CCO.DEPARTAMENTO 
                                 AND GDE.IDENTIFICACAO = :identificacaoDepartamento ";

                // The base SQL ends in a space, so the revenda filter can be appended directly.
                // When pesquisaEmTodasRevendas is true, revenda is still passed as a parameter but
                // no clause refers to it.
                sql += pesquisaEmTodasRevendas ? string.Empty : "AND CCO.REVENDA = :revenda";

                return DbContext.Obter<CacStatusContatoUsuarioModel>(sql, new
                {
                    empresa,
                    cliente,
                    identificacaoDepartamento,
                    revenda
                },
                    transaction: transaction
                );
            }
            public void AtualizarContatoCampanha(int empresa, int revenda, DadosCampanhaAtualizacaoModel dadosCampanhaAtualizacao)
            {
                try
                {
                    // All values are written into the SQL text rather than bound. The close date
                    // is the current UTC time, formatted by CNPUtils.DataPSql for the database
                    // that Conexao.BancoDados() reports. RETORNO_CAMPANHA gets the Sim description
                    // only on an exact match of Recebeu with it; any other value becomes the Nao
                    // description.
                    string sql = $@"UPDATE CAC_CONTATO SET SITUACAO = 'F', DTA_FECHAMENTO = {CNPUtils.DataPSql(DateTime.UtcNow, Conexao.BancoDados())}, 
                                       RETORNO_CAMPANHA = '{(dadosCampanhaAtualizacao.Recebeu.Equals(EnumSimNao.Sim.ObterDescricao()) ? EnumSimNao.Sim.ObterDescricao() : EnumSimNao.Nao.ObterDescricao())}' 
                                    WHERE EMPRESA = {empresa}
                                      AND REVENDA = {revenda}
                                      AND CONTATO = {dadosCampanhaAtualizacao.Contato}";

                    DbContext.Execute(sql);
                }
                catch (Exception ex)
                {
                    // Building the SQL is inside the try, so a null Recebeu also lands here. Only
                    // the inner message is carried into the new Exception; the inner exception
                    // itself is not attached.
                    throw new Exception("Falha ao atualizar departamento CAC_CONTATO. " + ex.Message);
                }
            }
            public long InserirContatoInventario(CacContatoInventarioModel cacContatoInventario, IDbTransaction transaction = null)
            {
                // The number is fetched with the caller's transaction and stored on the model
                // before the INSERT. That lets Dapper bind :Contato from it, and the same value is
                // returned on success.
                cacContatoInventario.Contato = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(cacContatoInventario.Empresa, cacContatoInventario.Revenda, "CAC_CONTATO", "CONTATO", 1, "", 0, transaction);

                string sql = @$"
                    INSERT INTO CAC_CONTATO (
                    EMPRESA,
                    REVENDA,
                    CONTATO,
                    DTA_CONTATO,
                    SITUACAO,
                    DES_CONTATO,
                    ATIVO_PASSIVO,
                    DEPARTAMENTO,
                    TIPO_CONTATO,
                    SUB_TIPO_CONTATO,
                    USUARIO_ABRIU,
                    USUARIO_ENCAMINHADO_ORIGINAL,
                    USUARIO_ENCAMINHADO,
                    CLIENTE,
                    FORMA_CONTATO,
                    ORIGEM )";
                // Every placeholder matches a property name on CacContatoInventarioModel and
                // follows the column list in the same order; the two lists must change together.
                sql += @"values (
                    :Empresa,
                    :Revenda, 
                    :Contato,
                    :DataContato,
                    :Situacao,
                    :DesContato,
                    :AtivoPassivo,
                    :Departamento,
                    :TipoContato,
                    :SubTipoContato,
                    :UsuarioAbriu,
                    :UsuarioEncaminhadoOriginal,
                    :UsuarioEncaminhado,
                    :Cliente,
                    :FormaContato,
                    :Origem )";

                try
                {
                    DbContext.Execute(sql, cacContatoInventario, transaction);
                    return cacContatoInventario.Contato;
                }
                catch (Exception ex)
                {
                    // Concatenating ex calls its ToString(), so the message carries the full
                    // exception text, not just ex.Message.
                    throw new BeltaroException("Falha ao Criar Novo Contato em CAC_CONTATO. " + ex);
                }

            }

            public int InserirContatoCampanha(CacContatoCampanhaModel cacContatoCampanha)
            {
                // Called without a transaction, so both the number lookup and the INSERT run
                // outside any caller transaction.
                cacContatoCampanha.Contato = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(cacContatoCampanha.Empresa, cacContatoCampanha.Revenda, "CAC_CONTATO", "CONTATO", 1, "", 0);

                string sql = @$"
                    INSERT INTO CAC_CONTATO (
                    EMPRESA,
                    REVENDA,
                    CONTATO,
                    DTA_CONTATO,
                    SITUACAO,
                    DES_CONTATO,
                    ATIVO_PASSIVO,
                    DEPARTAMENTO,
                    TIPO_CONTATO,
                    SUB_TIPO_CONTATO,
                    USUARIO_ABRIU,
                    USUARIO_ENCAMINHADO_ORIGINAL,
                    USUARIO_ENCAMINHADO,
                    CLIENTE,
                    FORMA_CONTATO,
                    FORMA_CADASTRO,
                    ANO_AGENDAMENTO,
                    MES_AGENDAMENTO,
                    ORIGEM_TRAFEGO,
                    ORIGEM ";
                // Each optional column here is added only when its value passes a test, and the
                // value list below must pass the same tests in the same order. Positive
                // TipoRevisaoServico and Campanha are included; the three reparo-pend fields are
                // included from 0 upward, since only -1 or lower leaves them out.
                if (cacContatoCampanha.TipoRevisaoServico > 0)
                {
                    sql += $",TIPO_REVISAO_SERVICO";
                }
                if (!string.IsNullOrEmpty(cacContatoCampanha.Chassi))
                {
                    sql += $",CHASSI";
                }
                if (cacContatoCampanha.Campanha > 0)
                {
                    sql += $",CAMPANHA";
                }
                if (cacContatoCampanha.ContatoReparoPend > -1)
                {
                    sql += $",CONTATO_REPARO_PEND";
                }
                if (cacContatoCampanha.EmpresaReparoPend > -1)
                {
                    sql += $",EMPRESA_REPARO_PEND";
                }
                if (cacContatoCampanha.RevendaReparoPend > -1)
                {
                    sql += $",REVENDA_REPARO_PEND";
                }
                // The column list ends in 'ORIGEM ' or an optional column name; this paren closes
                // it. The VALUES clause follows with no separator, which SQL accepts.
                sql += ")";
                sql += @$"values (
                    :Empresa,
                    :Revenda, 
                    :Contato,
                    :DataContato,
                    :Situacao,
                    :DesContato,
                    :AtivoPassivo,
                    :Departamento,
                    :TipoContato,
                    :SubTipoContato,
                    :UsuarioAbriu,
                    :UsuarioEncaminhadoOriginal,
                    :UsuarioEncaminhado,
                    :Cliente,
                    :FormaContato,
                    :FormaCadastro,
                    :AnoAgendamento,
                    :MesAgendamento,
                    :OrigemTrafego,
                    :Origem";
                // Mirrors the column tests above. For example, with only Chassi set, the columns
                // end 'ORIGEM ,CHASSI' and the values end ':Origem,:Chassi'. A mismatch between
                // the two chains would put values into the wrong columns or fail the INSERT.
                if (cacContatoCampanha.TipoRevisaoServico > 0)
                {
                    sql += $",:TipoRevisaoServico";
                }
                if (!string.IsNullOrEmpty(cacContatoCampanha.Chassi))
                {
                    sql += $",:Chassi";
                }
                if (cacContatoCampanha.Campanha > 0)
                {
                    sql += $",:Campanha";
                }
                if (cacContatoCampanha.ContatoReparoPend > -1)
                {
                    sql += $",:ContatoReparoPend";
                }
                if (cacContatoCampanha.EmpresaReparoPend > -1)
                {
                    sql += $",:EmpresaReparoPend";
                }
                if (cacContatoCampanha.RevendaReparoPend > -1)
                {
                    sql += $",:RevendaReparoPend";
                }
                sql += ")";

                this.DbContext.Execute(sql, cacContatoCampanha);
                // Returns the number assigned before the INSERT; Execute's result is not checked.
                return cacContatoCampanha.Contato;
            }

            public List<ContatoClienteOrcamentoAbertoModel> ObterContatosClienteComOrcamentoAberto(int idCliente, int empresa = 0, int revenda = 0, IDbTransaction transaction = null)
            {
                // DISTINCT keeps one row per contact even when it has several solicitations or
                // several orcamentos that meet the conditions. An orcamento counts only when
                // SITUACAO is 0 and APROVADO_CLIENTE is null or anything other than 'A'.
                string sql = @$"
                        SELECT DISTINCT
                            CC.CONTATO Contato,
                            CC.EMPRESA Empresa,
                            CC.REVENDA Revenda
                        FROM CAC_CONTATO CC 
                        INNER JOIN OFI_SOLICITACAO OS 
                            ON CC.EMPRESA = OS.EMPRESA 
                            AND CC.REVENDA = OS.REVENDA 
                            AND CC.CONTATO = OS.CONTATO
                        INNER JOIN OFI_ORCAMENTO OO 
                            ON OS.EMPRESA = OO.EMPRESA 
                            AND OS.REVENDA = OO.REVENDA 
                            AND OS.NRO_ORCAMENTO = OO.NRO_ORCAMENTO
                        WHERE OO.SITUACAO = 0
                        AND (OO.APROVADO_CLIENTE IS NULL OR OO.APROVADO_CLIENTE != 'A')
                        AND CC.CLIENTE = :IdCliente 
                    ";

                // Zero or negative empresa and revenda mean no filter on that key. For example,
                // empresa = 0 and revenda = 5 searches every empresa but only revenda 5.
                if (empresa > 0)
                {
                    sql += " AND CC.EMPRESA = :Empresa";
                }

                if (revenda > 0)
                {
                    sql += " AND CC.REVENDA = :Revenda";
                }

                return this.DbContext.ObterLista<ContatoClienteOrcamentoAbertoModel>(sql, new { 
                    Empresa = empresa,
                    Revenda = revenda,
                    IdCliente = idCliente
                }, transaction);
            }

            public CacContatoInfoAtendimento ObterInformacoesAtendimento(InformacaoAtendimentoParametros parametros, IDbTransaction transaction = null)
            {
                // Empresa, Revenda, Contato and ItemEstoque are all bound by name from parametros.
                // The peca pendente and fonte joins are outer joins, so Observacao and Fonte come
                // back null when missing. The client, user, stock item and revenda joins are inner
                // joins, so a gap in any of them returns no row. DesSituacao is null for any
                // SITUACAO other than A, F or S.
                string sql = @$"SELECT CCO.EMPRESA Empresa, 
                        CCO.REVENDA Revenda, 
                        CCO.CONTATO Contato, 
                        CCO.DTA_CONTATO DtaContato, 
                        CCO.SITUACAO Situacao, 
                        CASE 
                            WHEN CCO.SITUACAO = 'A' THEN 'ABERTO'
                            WHEN CCO.SITUACAO = 'F' THEN 'FECHADO'
                            WHEN CCO.SITUACAO = 'S' THEN 'SUSPENSO'
                        END AS DesSituacao, 
                        CCO.ORIGEM Origem, 
                        CCO.DEPARTAMENTO Departamento,
                        OPP.OBSERVACAO Observacao,
                        FF.DES_FONTE Fonte,
                        FCL.NOME NomeCliente,
                        USU.NOME NomeUsuario,
                        PIE.MARCA Marca,
                        GRV.NOME_FANTASIA DesRevenda
                    FROM CAC_CONTATO CCO
                    LEFT OUTER JOIN OFI_PECA_PENDENTE OPP
                    			ON (OPP.EMPRESA = CCO.EMPRESA 
                    				AND OPP.ITEM_ESTOQUE = :ItemEstoque
                				    AND OPP.CONTATO = CCO.CONTATO)
					LEFT OUTER JOIN FAT_FONTE FF 
								ON (FF.FONTE = OPP.FONTE)
                    INNER JOIN
	                    FAT_CLIENTE FCL ON (FCL.CLIENTE = CCO.CLIENTE)
                    INNER JOIN
	                    GER_USUARIO USU ON (USU.USUARIO = CCO.USUARIO_ENCAMINHADO)
                    INNER JOIN 
                        PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = CCO.EMPRESA AND PIE.ITEM_ESTOQUE = :ItemEstoque)
                    INNER JOIN 
                        GER_REVENDA GRV ON (GRV.EMPRESA = CCO.EMPRESA AND GRV.REVENDA = CCO.REVENDA)
                    WHERE CCO.EMPRESA = :Empresa
                        AND CCO.REVENDA = :Revenda
                        AND CCO.CONTATO = :Contato";

                return DbContext.Obter<CacContatoInfoAtendimento>(sql, parametros, transaction);
            }

            public void AtualizaNovoUsadoContato(int empresa, int revenda, long contato, char? novoUsado)
            {
                // Opens its own transaction, so callers cannot make this update part of a wider
                // unit of work. Commit and rollback go through DbContext rather than through the
                // transaction object.
                DbTransaction transaction = this.DbContext.BeginTrasaction();
                try
                {
                    string sql = @"UPDATE CAC_CONTATO SET NOVO_USADO = :novoUsado
                                                     WHERE EMPRESA = :empresa
                                                       AND REVENDA = :revenda
                                                       AND CONTATO = :contato";

                    this.DbContext.Execute(sql, new { novoUsado, empresa, revenda, contato}, transaction);
                    this.DbContext.CommitTransaction();
                }
                catch (Exception ex)
                {
                    this.DbContext.RollbackTransaction();
                    // Rolls back before rethrowing, and only the message of the original exception
                    // is kept.
                    throw new BeltaroException(ex.Message);
                }
            }
            public string RetornaNovoUsadoContato(int empresa, int revenda, long contato)
            {
                // Reads back the column that AtualizaNovoUsadoContato writes as a char? and
                // returns it as a string.
                return this.DbContext.Obter<string>(@"SELECT NOVO_USADO FROM CAC_CONTATO
                                                    WHERE EMPRESA = :empresa
                                                    AND REVENDA = :revenda
                                                    AND CONTATO = :contato",
                   new { empresa, revenda, contato}
                );
            }
            public void AtualizarContatoAgendamento(SalvarAgendamentoConsultorContato model, IDbTransaction transaction = null)
            {
                // Overwrites every listed column from the model, so a property left null or at its
                // default writes that value. Fields the caller did not mean to change must still
                // be filled in.
                string sql = @$"update CAC_CONTATO
                               set DTA_CONTATO =                  :DataContato,
                                   SITUACAO =                     :Situacao,
                                   DES_CONTATO =                  :DescricaoContato,
                                   ATIVO_PASSIVO =                :AtivoPassivo,
                                   DEPARTAMENTO =                 :Departamento,
                                   TIPO_CONTATO =                 :TipoContato,
                                   SUB_TIPO_CONTATO =             :SubTipoContato,
                                   USUARIO_ABRIU =                :UsuarioAbriu,
                                   USUARIO_ENCAMINHADO_ORIGINAL = :UsuarioEncaminhadoOriginal,
                                   USUARIO_ENCAMINHADO =          :UsuarioEncaminhado,
                                   CLIENTE =                      :Cliente,
                                   FORMA_CONTATO =                :FormaContato,
                                   ORIGEM =                       :Origem,
                                   ORIGEM_TRAFEGO =               :OrigemTrafego,
                                   PESSOA_CONTATO =               :PessoaContato,
                                   MELHOR_HORARIO =               :MelhorHorario,
                                   MELHOR_TELEFONE =              :MelhorTelefone,
                                   DDD_1 =                        :DddTelefone1,
                                   TELEFONE_1 =                   :Telefone1,
                                   DDD_2 =                        :DddTelefone2,
                                   TELEFONE_2 =                   :Telefone2,
                                   DDD_3 =                        :DddTelefone3,
                                   TELEFONE_3 =                   :Telefone3,
                                   MELHOR_PERIODO =               :MelhorPeriodo,
                                   CHASSI =                       :Chassi,
                                   ANO_AGENDAMENTO =              :AnoAgendamento,
                                   MES_AGENDAMENTO =              :MesAgendamento,
                                   LEMBRAR =                      :Lembrar,
                                   TIPO_REVISAO_SERVICO =         :TipoRevisaoServico
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                DbContext.Execute(sql, model, transaction);
            }

            public void AtualizarContatoSalvaOs(AtualizarContatoSalvaOsModel model, IDbTransaction transaction = null)
            {
                // These phone and contact-person columns are always overwritten, even when the
                // model leaves them null.
                string sql = @$"update CAC_CONTATO
                               set PESSOA_CONTATO =               :PessoaContato,
                                   MELHOR_HORARIO =               :MelhorHorario,
                                   DDD_1 =                        :DddTelefone1,
                                   TELEFONE_1 =                   :Telefone1,
                                   DDD_2 =                        :DddTelefone2,
                                   TELEFONE_2 =                   :Telefone2,
                                   DDD_3 =                        :DddTelefone3,
                                   TELEFONE_3 =                   :Telefone3 ";

                // MELHOR_PERIODO is written only when non-empty, and MELHOR_TELEFONE only when not
                // null; otherwise the stored values stay as they are. Each fragment starts with a
                // space and a comma, so it joins the SET list in either order.
                if (!string.IsNullOrEmpty(model.MelhorPeriodo))
                {
                    sql += " ,MELHOR_PERIODO = :MelhorPeriodo ";
                }

                if (model.MelhorTelefone != null)
                {
                    sql += " ,MELHOR_TELEFONE = :MelhorTelefone ";
                }

                sql += " where EMPRESA = :Empresa" +
                       " and REVENDA = :Revenda" +
                       " and CONTATO = :Contato ";

                DbContext.Execute(sql, model, transaction);
            }

            public bool ExisteContatoAdiantamentoConnectCriadoHoje(int empresa, int revenda, int cliente, int departamento, decimal valor)
            {
                // The database name passed to DataPSql is chosen from IsOracle, so the date
                // literal is formatted for the engine actually in use.
                var banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
                var dataPSql = CNPUtils.DataPSql(DateTime.Now, banco);

                // The ITEM conditions sit in WHERE, so only contacts with a matching item row
                // qualify despite the LEFT JOINs. DTA_INCLUSAO is compared for equality with the
                // literal built from the current local time.
                string sql = @$"SELECT COALESCE(CC.CONTATO, 0)
                          FROM CAC_CONTATO CC
                     LEFT JOIN FAT_PAGTO_QRLINX_CAPA CAPA ON (CAPA.EMPRESA = CC.EMPRESA AND CAPA.REVENDA = CC.REVENDA AND CAPA.CONTATO = CC.CONTATO AND CAPA.TIPO_ATENDIMENTO = 'A')
                     LEFT JOIN FAT_PAGTO_QRLINX_ITEM ITEM ON (ITEM.EMPRESA = CAPA.EMPRESA AND ITEM.REVENDA = CAPA.REVENDA AND ITEM.CONTATO = CAPA.CONTATO AND ITEM.TIPO = 'C' AND ITEM.SUBTIPO = 'C')
                         WHERE CC.EMPRESA = :empresa
                           AND CC.REVENDA = :revenda
                           AND CC.CLIENTE = :cliente
                           AND CC.DEPARTAMENTO = :departamento
                           AND ITEM.VALOR = :valor
                           AND ITEM.DTA_INCLUSAO = {dataPSql}";

                var contatoId = this.DbContext.ExecuteScalar<long>(sql, new { empresa, revenda, cliente, departamento, valor });
                // A positive contact number means a match was found; 0 from the COALESCE means it
                // was not.
                return contatoId > 0;
            }

            public List<TipoGenericoModel> TipoCliente(int empresa, int revenda)
            {
                List<TipoGenericoModel> lista = new List<TipoGenericoModel>();
                // Codes 0 to 3 are always offered. empresa and revenda matter only for the
                // parameter check below.
                lista.Add(new TipoGenericoModel { Codigo = "0", Descricao = "Especial" });
                lista.Add(new TipoGenericoModel { Codigo = "1", Descricao = "Normal" });
                lista.Add(new TipoGenericoModel { Codigo = "2", Descricao = "Prospecção" });
                lista.Add(new TipoGenericoModel { Codigo = "3", Descricao = "Lista Negra" });

                CacParametroModulo cacParametroModulo = new CacParametroModulo();

                // A new CacParametroModulo is made on each call. Codes 4 to 6 are appended only
                // when ClassificaClienteEspecial returns exactly "S", so the list has either four
                // or seven entries.
                if (cacParametroModulo.ClassificaClienteEspecial(empresa, revenda) == "S")
                {
                    lista.Add(new TipoGenericoModel { Codigo = "4", Descricao = "Ouro" });
                    lista.Add(new TipoGenericoModel { Codigo = "5", Descricao = "Prata" });
                    lista.Add(new TipoGenericoModel { Codigo = "6", Descricao = "Bronze" });
                }

                return lista;
            }

            public int ObterTipoRevisaoServico(int empresa, int revenda, long contato, IDbTransaction transaction = null)
            {
                string sql = @$"Select TIPO_REVISAO_SERVICO
                           from CAC_CONTATO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato";

                // Read as plain int, unlike ObterContatoReparoPend, which reads int? and maps null
                // to 0.
                return DbContext.ObterScalar<int>(sql, new
                {
                    empresa,
                    revenda,
                    contato
                }, transaction);
            }

            public char?    ClienteRespondeuContato(int empresa, int revenda, long contato)
            {
                // Reads CLIENTE_RESPONDEU as a nullable char and takes no transaction.
                return DbContext.ExecuteScalar<char?>(@"SELECT CLIENTE_RESPONDEU FROM CAC_CONTATO
                                                    WHERE EMPRESA = :empresa
                                                    AND REVENDA = :revenda
                                                    AND CONTATO = :contato",
                   new { empresa, revenda, contato }
                );
            }
            public OutraNFContatoCancelIndevidaModel ObterOutraNFContatoCancelIndevida(CacContatoBaseModel identificadorRegistro, IDbTransaction transaction = null)
            {
                // identificadorRegistro is bound by its Empresa, Revenda and Contato properties,
                // and the aliases fill the two properties of the returned model.
                string sql = @$"SELECT 
						REFERE_OUTRA_NF RefereOutraNf,
						CONTATO_CANCEL_INDEVIDA ContatoCancelIndevida
					FROM CAC_CONTATO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato";

                return DbContext.Obter<OutraNFContatoCancelIndevidaModel>(sql, identificadorRegistro, transaction);
            }
        }
    }
}
