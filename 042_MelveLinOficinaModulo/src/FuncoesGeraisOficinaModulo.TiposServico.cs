/*
 * Keeps workshop service-order data in step with its related records. ReprocessaTipoServico
 * recomputes the five per-type service flags of one order (letters E, G, R, I, C) from the
 * OFI_SOLICITACAO rows that share its EMPRESA, REVENDA and CONTATO, using one of two strategies
 * chosen from the revenda's Marca and a check in funcoesGerais. BuscaDescontoGrupoPeca returns a
 * part's sale discount. CriaFichaProprietarioParaAtendimento reads an attendance and, when it
 * names an identified client and a chassis without an owner record, builds a model and passes it
 * to CriaRegistroOfiFichaProprietario, which inserts it and writes a change log.
 * ConsisteAprovacaoCondPagto and ObterFormasPagamentoDisponiveis sort and list payment conditions;
 * most queries run through DbContext with colon-prefixed parameters bound from anonymous objects
 * or models.
 */
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo: BaseModulo
    {
        /// <summary>
        /// Recomputes the SERVICO_* flag columns of one order. Every statement receives the same
        /// dbTransaction, so a caller can make the whole recomputation part of its own transaction.
        /// Any failure is rethrown wrapped in the module's exception type.
        /// </summary>
        public void ReprocessaTipoServico(int empresa, int revenda, int nroOS, IDbTransaction dbTransaction = null)
        {
            try
            {
                string sqlCommand = "";
                // One anonymous parameter object serves every statement in the first branch,
                // because they all bind only :empresa, :revenda and :nroOS.
                object param = new { empresa, revenda, nroOS };
                // tipoOs is spliced into the FAT_FRENTE_CAIXA subqueries as the left side of the
                // comparison with the type letter. It is never bound as a parameter, so it may
                // only hold the fixed SQL fragments assigned here.
                string tipoOs = " TIPO_OS ";
                var solicitacaoEncerrada = false;
                var informacoesRevenda = new GerRevendaModulo(empresa, revenda);
                // Only a revenda whose Marca is "SCA" changes the comparison and can reach the
                // else branch. For any other Marca, solicitacaoEncerrada stays false and the
                // flag-by-flag updates run.
                if (informacoesRevenda.Marca == "SCA")
                {
                    // For this Marca, TIPO_OS is cast to a one-character varchar so that it is
                    // compared with the letter literal as a string.
                    tipoOs = " cast(TIPO_OS as varchar(1)) ";
                    solicitacaoEncerrada = funcoesGerais.EncerrarOsPorSolicitacaoScania(empresa, revenda);
                }

                // Two strategies. This branch makes conditional 0/1 transitions for each type. The
                // else branch writes a status code computed from the SITUACAO_NF of the order's
                // requests.
                if (!solicitacaoEncerrada)
                {
                    // Each type follows the same pair of statements. First the flag drops to 0
                    // when it is above 0 and no OFI_SOLICITACAO of that type exists for the
                    // order's contact. Then it rises to 1 when it is 0 or 8, a request of that
                    // type has SITUACAO 6, and no FAT_FRENTE_CAIXA row of that type exists for the
                    // contact. The two cannot both match one row, because the first needs no
                    // request and the second needs one. The subqueries match on CONTATO, not
                    // NRO_OS.
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_EXTERNO = 0 where EMPRESA = :empresa 
                                                                                      and   REVENDA = :revenda 
                                                                                      and   NRO_OS  = :nroOS 
                                                                                      and   SERVICO_EXTERNO > 0 
                                                                                      and   not exists (select EMPRESA 
                                                                                                                  from OFI_SOLICITACAO 
                                                                                                                  where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                                  and   REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                                  and   CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                                  and   TIPO_SERVICO_OS = 'E')";
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                    // Atualizar situacao de servico externo para concordado
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_EXTERNO = 1 
                                                            where EMPRESA = :empresa 
                                                              and REVENDA = :revenda 
                                                              and NRO_OS = :nroOS 
                                                              and SERVICO_EXTERNO in (0, 8)
                                                              and exists (select EMPRESA 
                                                                            from OFI_SOLICITACAO 
                                                                            where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                            and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                            and CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                            and TIPO_SERVICO_OS = 'E'
                                                                            and SITUACAO = 6)
                                                              and not exists (select EMPRESA 
                                                                                from FAT_FRENTE_CAIXA 
                                                                                where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                and CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                and " + tipoOs + @" = 'E')";
                    // Example for type 'E': flag 8, a request 'E' with SITUACAO 6, no front-desk
                    // row with letter 'E' gives flag 1. The same flag 8 with such a front-desk row
                    // stays at 8.
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                    // Atualizar servico garantia para nao concordado
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_GARANTIA = 0 where EMPRESA = :empresa 
                                                                                       and   REVENDA = :revenda 
                                                                                       and   NRO_OS  = :nroOS 
                                                                                       and   SERVICO_GARANTIA > 0 
                                                                                       and   not exists (select EMPRESA 
                                                                                                                   from OFI_SOLICITACAO 
                                                                                                                   where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                                   and   REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                                   and   CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                                   and   TIPO_SERVICO_OS = 'G')";
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                    // Atualizar servico garantia para concordado
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_GARANTIA = 1 where EMPRESA = :empresa 
                                                                                      and REVENDA = :revenda 
                                                                                      and NRO_OS = :nroOS 
                                                                                      and SERVICO_GARANTIA in (0, 8)
                                                                                      and exists (select EMPRESA 
                                                                                                    from OFI_SOLICITACAO 
                                                                                                    where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                    and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                    and CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                    and TIPO_SERVICO_OS = 'G'
                                                                                                    and SITUACAO = 6)
                                                                                      and not exists (select EMPRESA 
                                                                                                        from FAT_FRENTE_CAIXA 
                                                                                                        where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                        and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                        and CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                        and " + tipoOs + @" = 'G')";
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                    // Atualizar servico revisao para nao concordado
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_REVISAO = 0 where EMPRESA = :empresa 
                                                                                      and   REVENDA = :revenda 
                                                                                      and   NRO_OS  = :nroOS 
                                                                                      and   SERVICO_REVISAO > 0 
                                                                                      and   not exists (select EMPRESA 
                                                                                                                  from OFI_SOLICITACAO 
                                                                                                                  where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                                  and   REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                                  and   CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                                  and   TIPO_SERVICO_OS = 'R')";
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                    // Atualizar servico revisao para concordado
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_REVISAO = 1 where EMPRESA = :empresa 
                                                                                     and REVENDA = :revenda 
                                                                                     and NRO_OS =  :nroOS 
                                                                                     and SERVICO_REVISAO in (0, 8)
                                                                                     and exists (select EMPRESA 
                                                                                                   from OFI_SOLICITACAO 
                                                                                                   where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                   and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                   and CONTATO = OFI_ORDEM_SERVICO.CONTATO
                                                                                                   and TIPO_SERVICO_OS = 'R'
                                                                                                   and SITUACAO = 6)
                                                                                     and not exists (select EMPRESA 
                                                                                                       from FAT_FRENTE_CAIXA 
                                                                                                       where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                       and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                       and CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                       and " + tipoOs + @" = 'R')";
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                    // Atualizar servico interno para nao concordado
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_INTERNO = 0 where EMPRESA = :empresa 
                                                                                      and REVENDA = :revenda 
                                                                                      and NRO_OS =  :nroOS 
                                                                                      and   SERVICO_INTERNO > 0 
                                                                                      and   not exists (select EMPRESA 
                                                                                                                  from OFI_SOLICITACAO 
                                                                                                                  where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                                  and   REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                                  and   CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                                  and   TIPO_SERVICO_OS = 'I')";
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                    // Atualizar servico interno para concordado
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_INTERNO = 1 where EMPRESA = :empresa 
                                                                                     and REVENDA = :revenda 
                                                                                     and NRO_OS=  :nroOS 
                                                                                     and SERVICO_INTERNO in (0, 8)
                                                                                     and exists (select EMPRESA 
                                                                                                   from OFI_SOLICITACAO 
                                                                                                   where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                   and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                   and CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                   and TIPO_SERVICO_OS = 'I'
                                                                                                   and SITUACAO = 6)
                                                                                     and not exists (select EMPRESA 
                                                                                                       from FAT_FRENTE_CAIXA 
                                                                                                       where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                       and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                       and CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                       and " + tipoOs + @" = 'I')";
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                    // Atualizar servico PMS Scania para nao concordado
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_PMS_SCANIA = 0 where EMPRESA = :empresa 
                                                                                       and   REVENDA = :revenda 
                                                                                       and   NRO_OS  = :nroOS 
                                                                                       and   SERVICO_PMS_SCANIA > 0 
                                                                                       and   not exists (select EMPRESA 
                                                                                                                   from OFI_SOLICITACAO 
                                                                                                                   where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                                   and   REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                                   and   CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                                   and   TIPO_SERVICO_OS = 'C')";
                    // The 'C' column gets one more reset after its normal pair, because a flag of
                    // 7 falls outside both the "in (0, 8)" promotion and, while a request exists,
                    // the "> 0" reset.
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                    // Atualizar servico PMS Scania para concordado
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_PMS_SCANIA = 1 where EMPRESA = :empresa 
                                                                                      and REVENDA = :revenda 
                                                                                      and NRO_OS = :nroOS 
                                                                                      and SERVICO_PMS_SCANIA in (0, 8)
                                                                                      and exists (select EMPRESA 
                                                                                                    from OFI_SOLICITACAO 
                                                                                                    where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                    and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                    and CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                    and TIPO_SERVICO_OS = 'C'
                                                                                                    and SITUACAO = 6)
                                                                                     and not exists (select EMPRESA 
                                                                                                       from FAT_FRENTE_CAIXA 
                                                                                                       where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                       and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                       and CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                       and " + tipoOs + @" = 'C')";
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                    // Clears a 'C' flag of 7 unless some 'C' request of the contact has SITUACAO 6
                    // and PEND_FRENTE_CAIXA 'S'. A null PEND_FRENTE_CAIXA counts as 'N', so such a
                    // request does not keep the 7.
                    sqlCommand = @"update OFI_ORDEM_SERVICO set SERVICO_PMS_SCANIA = 0 where EMPRESA = :empresa 
                                                                                      and REVENDA = :revenda 
                                                                                      and NRO_OS = :nroOS 
                                                                                      and SERVICO_PMS_SCANIA = 7
                                                                                     and not exists (select EMPRESA 
                                                                                                       from OFI_SOLICITACAO 
                                                                                                       where EMPRESA = OFI_ORDEM_SERVICO.EMPRESA 
                                                                                                       and REVENDA = OFI_ORDEM_SERVICO.REVENDA 
                                                                                                       and CONTATO = OFI_ORDEM_SERVICO.CONTATO 
                                                                                                       and TIPO_SERVICO_OS = 'C'
                                                                                                       and SITUACAO = 6
                                                                                                       and COALESCE(PEND_FRENTE_CAIXA,'N') = 'S')";
                    DbContext.Execute(sqlCommand, param, dbTransaction);
                }
                else
                {
                    // The loop below visits the five types, each with its letter and column name.
                    // The column name is later concatenated into the UPDATE text, so it comes only
                    // from this switch.
                    var tipoServicoOs = "";
                    var tipoServicoOsTexto = "";
                    // Iterations 0 to 4 map to E, I, G, R and C. Each iteration reads one status
                    // and writes it into the matching column.
                    for (var i = 0; i <= 4; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    tipoServicoOs = "E";
                                    tipoServicoOsTexto = "SERVICO_EXTERNO";
                                    break;
                                }
                            case 1:
                                {
                                    tipoServicoOs = "I";
                                    tipoServicoOsTexto = "SERVICO_INTERNO";
                                    break;
                                }
                            case 2:
                                {
                                    tipoServicoOs = "G";
                                    tipoServicoOsTexto = "SERVICO_GARANTIA";
                                    break;
                                }
                            case 3:
                                {
                                    tipoServicoOs = "R";
                                    tipoServicoOsTexto = "SERVICO_REVISAO";
                                    break;
                                }
                            case 4:
                                {
                                    tipoServicoOs = "C";
                                    tipoServicoOsTexto = "SERVICO_PMS_SCANIA";
                                    break;
                                }
                        }
                        // Counts the order's non-cancelled requests (SITUACAO <> 8) of this type
                        // by SITUACAO_NF, with null read as 'A'. The first non-zero count in the
                        // fixed order A, P, F, E decides the code: 1, 7, 8, 9; no request gives 0.
                        // Example: one request 'P' and one 'E' gives 0 open and 1 pending, so the
                        // result is 7.
                        sqlCommand = @"select case when TabAux.qtdeAberto > 0 then 1 
                                                    when TabAux.qtdePendFrenteCaixa > 0 then 7
                                                    when TabAux.qtdeFrenteCaixa >  0 then 8
                                                    when TabAux.qtdeEncerrada > 0 then 9
                                                    else 0
                                               end as situacao
                                          from (select count(case when COALESCE(OS.SITUACAO_NF,'A') = 'A' then 1 else null end) as qtdeAberto,
                                                       count(case when COALESCE(OS.SITUACAO_NF,'A') = 'P' then 1 else null end) as qtdePendFrenteCaixa,
                                                       count(case when COALESCE(OS.SITUACAO_NF,'A') = 'F' then 1 else null end) as qtdeFrenteCaixa,
                                                       count(case when COALESCE(OS.SITUACAO_NF,'A') = 'E' then 1 else null end) as qtdeEncerrada
                                                  from OFI_ORDEM_SERVICO OOS
                                                 inner join OFI_SOLICITACAO OS on (OOS.EMPRESA = OS.EMPRESA
                                                                               and OOS.REVENDA = OS.REVENDA
                                                                               and OOS.CONTATO = OS.CONTATO)
                                                 where OOS.EMPRESA = :empresa
                                                   and OOS.REVENDA = :revenda
                                                   and OOS.NRO_OS = :nroOS
                                                   and OS.SITUACAO <> 8
                                                   and OS.TIPO_SERVICO_OS = :tipoServicoOs) as TabAux";
                        // The aggregate subquery yields one row even without matching requests.
                        // The "?? 0" still maps a null scalar to 0, so the UPDATE always gets a
                        // number.
                        var situacaoOs = DbContext.ObterScalar<int?>(sqlCommand,
                                                                        new { empresa,
                                                                              revenda,
                                                                              nroOS,
                                                                              tipoServicoOs },
                                                                        dbTransaction) ?? 0;
                        // Unlike the first branch, this write has no condition on the current
                        // value: each of the five columns is overwritten with the computed code on
                        // every call.
                        sqlCommand = @"update OFI_ORDEM_SERVICO
                                           set " + tipoServicoOsTexto + @" = :situacaoSolicitacao
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda
                                           and NRO_OS = :nroOS";
                        DbContext.Execute(sqlCommand, new { empresa,
                                                            revenda,
                                                            nroOS,
                                                            situacaoSolicitacao = situacaoOs }, dbTransaction);
                    }
                }


            }
            catch (Exception e)
            {
                // Keeps the inner exception and puts its message after a fixed prefix.
                throw new BeltaroException(e, "Erro ao ajustar tipo de serviço: " + e.Message, "");
            }
        }
        /// <summary>
        /// Returns a discount percentage for one stock item. When PEC_PARAMETRO.CONSISTE_DESC_LOTE
        /// of the empresa/revenda is "S" and the item belongs to an economic lot, the result is
        /// 100. In every other case it is the PCT_DESCONTO_VENDA of the item's discount group.
        /// </summary>
        public decimal BuscaDescontoGrupoPeca(int Empresa, int Revenda, int ItemEstoque, DbTransaction Transaction = null)
        {
            decimal desconto = 0;

            var sqlCommand = @" select CONSISTE_DESC_LOTE from PEC_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda ";
            // A missing parameter row or any value other than "S" leads to the plain
            // discount-group lookup in the else branch.
            var consisteDescLote = DbContext.ObterScalar<string>(sqlCommand, new { Empresa, Revenda }, Transaction);

            if (!string.IsNullOrEmpty(consisteDescLote) && consisteDescLote == "S")
            {
                // Counts whether the item's LOTE_ECONOMICO matches a PEC_LOTE_ECONOMICO code of
                // the same empresa. This lookup is keyed by empresa and item only, not by revenda.
                sqlCommand = @"SELECT count(0) as Qtd
                          FROM PEC_ITEM_ESTOQUE IE,
                               PEC_LOTE_ECONOMICO EC
                         WHERE IE.EMPRESA = :Empresa
                           AND IE.ITEM_ESTOQUE = :ItemEstoque
                           AND EC.EMPRESA = IE.EMPRESA
                           AND IE.LOTE_ECONOMICO = EC.COD_LOTE ";
                var loteEconomico = DbContext.ObterScalar<int>(sqlCommand, new { Empresa, ItemEstoque }, Transaction);

                // Example: parameter "S" and an item whose LOTE_ECONOMICO matches a lot code gives
                // a count of 1, so the result is 100 and the discount-group percentage is never
                // read.
                if (loteEconomico > 0) {
                    desconto =  100;
                } else {
                    // The same discount-group query as the else branch. It is used here when the
                    // lot check finds no lot for the item.
                    sqlCommand = @"SELECT GD.PCT_DESCONTO_VENDA
                            FROM PEC_ITEM_ESTOQUE IE, PEC_GRUPO_DESCONTO GD
                           WHERE IE.EMPRESA        = :Empresa
                             AND IE.ITEM_ESTOQUE   = :ItemEstoque
                             AND GD.EMPRESA        = IE.EMPRESA
                             AND GD.GRUPO_DESCONTO = IE.GRUPO_DESCONTO ";
                    desconto = DbContext.ObterScalar<decimal>(sqlCommand, new { Empresa, ItemEstoque }, Transaction);
                }
            }
            else
            {
                sqlCommand = @"SELECT GD.PCT_DESCONTO_VENDA
                          FROM PEC_ITEM_ESTOQUE IE, PEC_GRUPO_DESCONTO GD
                         WHERE IE.EMPRESA        = :Empresa
                           AND IE.ITEM_ESTOQUE   = :ItemEstoque
                           AND GD.EMPRESA        = IE.EMPRESA
                           AND GD.GRUPO_DESCONTO = IE.GRUPO_DESCONTO ";
                desconto = DbContext.ObterScalar<decimal>(sqlCommand, new { Empresa, ItemEstoque }, Transaction);
            }

            return desconto;
        }
        /// <summary>
        /// Creates an owner record for the chassis of an attendance. It runs without a transaction,
        /// so its reads and the insert in CriaRegistroOfiFichaProprietario do not share one.
        /// </summary>
        public  void CriaFichaProprietarioParaAtendimento(
            int                 empresa
          , int                 revenda
          , long                contato
        ) 
        {
            // The "unidentified client" code from CAC_PARAMETRO. An attendance billed to this
            // client gets no owner record.
            int? clienteNaoIdentificado = ObterClienteNaoIdentificado(empresa, revenda);
            var dadosAtendimento = ObterDadosAtendimentoParaFichaProprietario(empresa, revenda, contato);

            // All conditions are required. NaoExisteFichaProprietario comes last, so its database
            // count runs only after the in-memory checks pass. If clienteNaoIdentificado is null,
            // any non-null Cliente passes the inequality.
            if (
                    dadosAtendimento != null                && 
                    !String.IsNullOrEmpty(dadosAtendimento.Chassi) &&
                    dadosAtendimento.Cliente != clienteNaoIdentificado &&
                    dadosAtendimento.Cliente != null       &&
                    NaoExisteFichaProprietario(dadosAtendimento.Chassi)
               )
            {
                // Cliente is cast to int only after the null check above. NomeUsuario is cut to 40
                // characters. DtaAquisicao is not set, so the insert binds whatever the model
                // holds by default.
                var registro = new OfiFichaProprietarioResumidaModel
                {
                    Chassi           = dadosAtendimento.Chassi,
                    Cliente          = (int)dadosAtendimento.Cliente,
                    DtaUltAlteracao  = DateTime.Now,
                    NomeUsuario      = dadosAtendimento.NomeCliente.Truncate(40),
                    ProprietarioAtual = 'S',
                    UsuarioVeiculo    = 'P'
                };

                // Vendedor is assigned only when the attendance's seller has a name. Otherwise the
                // model's default is inserted.
                if (!string.IsNullOrEmpty(dadosAtendimento.NomeVendedor))
                {
                    registro.Vendedor = dadosAtendimento.NomeVendedor;
                }
                CriaRegistroOfiFichaProprietario(registro);
            }
        }
        /// <summary>
        /// True when no owner record exists for the chassis. The count matches on CHASSI alone,
        /// with no empresa or revenda filter, so a record created under any revenda blocks a new
        /// one.
        /// </summary>
        public bool NaoExisteFichaProprietario(string chassi)
        {
            var selectString = "SELECT COUNT(*) FROM OFI_FICHA_PROPRIETARIO WHERE CHASSI = :chassi";

            return DbContext.ObterScalar<int>(selectString, new { chassi}) ==  0 ;
        }
        /// <summary>
        /// Reads the billing client, the client's name, the chassis and the seller's name for one
        /// attendance.
        /// </summary>
        private OfiDadosAtendimentoParaFichaProprietarioModel ObterDadosAtendimentoParaFichaProprietario(
              int    empresa
            , int    revenda
            , long   contato
          )
        {
            // Both joins are LEFT OUTER, so a missing seller or client gives null names and the
            // attendance row is still returned. FAT_CLIENTE is joined on CLIENTE alone.
            string sqlCommand = @"SELECT 
                            OA.CLIENTE_FATURAMENTO Cliente,
                            FC.NOME NomeCliente,
                            OA.CHASSI Chassi,
                            FV.NOME NomeVendedor
                        FROM OFI_ATENDIMENTO OA
                            LEFT OUTER JOIN FAT_VENDEDOR FV ON (FV.EMPRESA = OA.EMPRESA AND FV.REVENDA = OA.REVENDA AND FV.VENDEDOR = OA.VENDEDOR)
                            LEFT OUTER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = OA.CLIENTE_FATURAMENTO)
                        WHERE 
                            OA.EMPRESA = :empresa
                            AND OA.REVENDA = :revenda
                            AND OA.CONTATO = :contato";
            var dadosAtendimento = DbContext.Obter<OfiDadosAtendimentoParaFichaProprietarioModel>(sqlCommand, new { empresa, revenda, contato });

            return dadosAtendimento;
        }
        /// <summary>
        /// Reads the per-empresa/revenda code of the unidentified client. The int? type lets an
        /// empty value come back as null.
        /// </summary>
        private int? ObterClienteNaoIdentificado(int empresa, int revenda)
        {
            string sqlCommand = @"SELECT CLIENTE_NAO_IDENTIFICADO FROM CAC_PARAMETRO  WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            var clienteNaoIdentificado = DbContext.ExecuteScalar<int?>(sqlCommand, new { empresa, revenda });

            return clienteNaoIdentificado;
        }
        /// <summary>
        /// Inserts one OFI_FICHA_PROPRIETARIO row, with the named parameters bound from the model's
        /// properties. Returns a Portuguese status message based on the affected-row count, and
        /// never a null string.
        /// </summary>
        public string CriaRegistroOfiFichaProprietario(OfiFichaProprietarioResumidaModel registro, IDbTransaction transaction = null)
        {
            string resultado;

            string insertString = 
                    @"INSERT INTO OFI_FICHA_PROPRIETARIO (CHASSI,
					                                        CLIENTE,
					                                        VENDEDOR,
					                                        USUARIO_VEICULO,
					                                        NOME_USUARIO,
					                                        PROPRIETARIO_ATUAL,
					                                        DTA_ULT_ALTERACAO,
                                                            DTA_AQUISICAO) 
                                                    VALUES (:Chassi,
					                                        :Cliente,
					                                        :Vendedor,
					                                        :UsuarioVeiculo,
					                                        :NomeUsuario,
					                                        :ProprietarioAtual,
					                                        :DtaUltAlteracao,
                                                            :DtaAquisicao)";

            if (DbContext.Execute(insertString, registro, transaction) > 0)
            {
                resultado = "Registro gravado com sucesso";
            }
            else
            {
                resultado = "Nenhum registro foi gravado";
            }

            // The log call comes after the if/else, so it runs whether or not a row was written.
            // Its key is chassis and client joined by a hyphen: chassis "ABC" and client 12 give
            // "ABC-12".
            new FuncoesGerais().GravaLogAlteracao(1, 1, "I", "OFI_FICHA_PROPRIETARIO", $"{registro.Chassi}-{registro.Cliente}", registro, registro);

            return resultado;
        }

        /// <summary>
        /// Classifies the payment conditions of a contact and returns 0, 1 or 3. 3 means every
        /// condition found is approved. 1 means at least one is not approved. 0 means none were
        /// found or nroOs is above 0. The two ref strings return the condition lists.
        /// </summary>
        public int ConsisteAprovacaoCondPagto(int empresa, 
                                              int revenda, 
                                              long contato, 
                                              int nroOs, 
                                              char tipoServicoOs,
                                              ref string condPagtos,
                                              ref string condPagtosNaoAprovadas)
        {
            int consisteAprovacao = 0;

            // Only a non-positive nroOs is checked. For any positive nroOs the method returns 0
            // and leaves both ref strings as the caller passed them.
            if (nroOs <= 0)
            {
                // The inner join to OFI_SOLICITACAO gives one copy of each payment row per request
                // of the contact. The GROUP BY over every selected column folds these copies into
                // one row per distinct payment line.
                var sqlString = $@"
                                select OFP.EMPRESA,
                                       OFP.REVENDA, 
                                       OFP.CONTATO, 
                                       OFP.CONDICAO, 
                                       OFP.NRO_DIAS, 
                                       OFP.VALOR, 
                                       OFP.ORCAMENTO_APROVADO 
                                   from OFI_FORMA_PAGAMENTO OFP 
                                  inner join OFI_SOLICITACAO OS 
                                        on (OS.EMPRESA = OFP.EMPRESA 
                                       and  OS.REVENDA = OFP.REVENDA 
                                       and  OS.CONTATO = OFP.CONTATO )
                                where OFP.EMPRESA = {empresa}
                                  and OFP.REVENDA = {revenda}
                                  and OFP.ORIGEM = 'P'
                                  and OFP.CONTATO = {contato}
                                 group by OFP.EMPRESA, OFP.REVENDA, OFP.CONTATO,  OFP.CONDICAO, OFP.NRO_DIAS, OFP.VALOR, OFP.ORCAMENTO_APROVADO 
                                ";

                // Runs through Conexao.GetInstance() instead of the module's DbContext, and
                // without a transaction.
                var listaCondPagto = Conexao.GetInstance().ObterLista<ConsisteAprovacaoCondPagtoModel>(sqlString);

                // When the list is null, the ref strings keep the caller's values and the result
                // stays 0. An empty list resets both to "" and also returns 0.
                if (listaCondPagto != null)
                {
                    condPagtos = "";
                    condPagtosNaoAprovadas = "";

                    // Each condition code is appended with a trailing comma to one of two lists,
                    // depending on whether OrcamentoAprovado is 'S'. A duplicate code appears once
                    // per row returned.
                    foreach (var condPagto in listaCondPagto)
                    {
                        if (condPagto.OrcamentoAprovado == 'S')
                        {
                            condPagtos += condPagto.Condicao + ",";
                        }
                        else
                        {
                            condPagtosNaoAprovadas += condPagto.Condicao + ",";
                        }
                    }

                    // Example: conditions 10 'S' and 20 'S' give "10,20," and an empty unapproved
                    // list, so the result is 3. Adding 30 'N' makes the unapproved list "30,", so
                    // the result is 1 instead.
                    if ((condPagtos != "") && (condPagtosNaoAprovadas == ""))
                    {
                        condPagtos = CNPUtils.FiltroVirgula(condPagtos);
                        consisteAprovacao = 3;
                    }
                    else
                    {
                        // Both lists go through CNPUtils.FiltroVirgula here, because either one
                        // may be filled when a condition is not approved.
                        if (condPagtosNaoAprovadas != "")
                        {
                            condPagtos = CNPUtils.FiltroVirgula(condPagtos);
                            condPagtosNaoAprovadas = CNPUtils.FiltroVirgula(condPagtosNaoAprovadas);
                            consisteAprovacao = 1;
                        }
                    }
                }
            }

            return consisteAprovacao;
        }
        public  void GetHorariosLivresOficina(string numero_dn, int? dias)
        {
            var concessionaria = GetConcessionaria(numero_dn);
           
        }
        /// <summary>
        /// Looks up the EMPRESA and REVENDA registered in NIS_PARAMETRO for a NUMERO_DN. The result
        /// is mapped to Concessionaria.
        /// </summary>
        public Concessionaria GetConcessionaria(string numero_dn)
        {
            string selectString = "select EMPRESA, REVENDA from NIS_PARAMETRO where NUMERO_DN = :numero_dn";
            var concessionaria = DbContext.Obter<Concessionaria>(selectString, new { numero_dn });

            return concessionaria;
        }
        /// <summary>
        /// Lists the payment conditions cross-referenced to a transaction type for the
        /// empresa/revenda, each with its description, payment type and base date. Conditions named
        /// in condicoesSelecionadas are excluded.
        /// </summary>
        public List<BuscaFormaPagamentoDisponivelModel> ObterFormasPagamentoDisponiveis(int empresa, int revenda, string tipoTransacao, string condicoesSelecionadas = "")
        {
            string query = @"
                            SELECT 
                                FRP.CONDICAO Condicao,
                                FCP.DES_CONDICAO Descricao,
                                FCP.TIPO_PAGTO Tipo,
                                FCP.DTA_BASE_PAGAMENTO DataBasePagamento
                            FROM 
                                FAT_REFCRUZADA_PAGTO FRP
                            INNER JOIN 
                                FAT_CONDICAO_PAGAMENTO FCP ON
                                    (FRP.EMPRESA = FCP.EMPRESA
                                     AND FRP.CONDICAO = FCP.CONDICAO)
                            WHERE 
                                FRP.TIPO_TRANSACAO = :TipoTransacao
                                AND FRP.EMPRESA = :Empresa
                                AND FRP.REVENDA = :Revenda
                            ";

            // Only a non-blank selection adds a filter. Null, "" or whitespace lists every
            // condition.
            if (!string.IsNullOrWhiteSpace(condicoesSelecionadas))
            {
                // Each comma-separated entry is trimmed of spaces and single quotes and kept only
                // if it parses as an int, so only integers are written into the SQL text. Example:
                // "'10', 20,abc" gives "10,20".
                var condicoes = string.Join(",", condicoesSelecionadas.Split(',')
                    .Select(c => int.TryParse(c.Trim(' ', '\''), out var condicao) ? condicao.ToString() : null)
                    .Where(c => c != null));
                // If no entry parses, condicoes is "" and no NOT IN clause is added, because an
                // empty "NOT IN ()" would not be valid SQL.
                if (condicoes != "")
                {
                    query += " AND FRP.CONDICAO NOT IN (" + condicoes + ")";
                }
            }

            // The three scalar filters are bound as parameters. Only the parsed condition list is
            // concatenated into the query text.
            var resultado = DbContext.ObterLista<BuscaFormaPagamentoDisponivelModel>(query, new
            {
                Empresa = empresa,
                Revenda = revenda,
                TipoTransacao = tipoTransacao
            });

            return resultado;
        }
    }
}
