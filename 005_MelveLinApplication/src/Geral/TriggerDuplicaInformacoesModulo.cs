using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Contabilidade;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Model;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;

namespace MelveLin.Application.Geral;

public class TriggerDuplicaInformacoesModulo : BaseModulo
{
    private static string TriggerPecItemEstoqueName = "PecItemEstoqueTrigger";

    public void DuplicaInformacoes()
    {
        // When the feature is on, each run makes sure the sequence and trigger exist and are
        // enabled before copying; when off, an existing trigger is disabled and dropped.
        if (VerificaTrigger())
        {
            CriaTrigger();
            AtivaTrigger();
            AtualizaDados();
        }
        else if (PossuiTriggerCriada())
        {
            DesativaTrigger();
            DropTrigger();
        }
    }

    public void AtualizaDados()
    {
        var pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
        var gerLogTriggerModulo = new GerLogTriggerModulo();
        var pecItemRelacaoModulo = new PecItemRelacaoModulo(DbContext);

        // Remove as ações que ja foram realizadas a mais de 3 meses
        gerLogTriggerModulo.RemoveInformacoesMesTrigger(3, "PEC_ITEM_ESTOQUE");

        var retornaEmpresas = ObtemEmpresas();
        foreach (var empresa in retornaEmpresas)
        {
            var acoes = gerLogTriggerModulo.ObtemAcoesGerLogTrigger(empresa.Empresa, empresa.EmpresaDuplicarPecas, "PEC_ITEM_ESTOQUE");
            // At most 500 pending actions per company are handled per run; with 1200 pending, 500
            // run now and the other 700 wait for later runs.
            var acoesSelecionada = acoes.GetRange(0, acoes.Count <= 500 ? acoes.Count : 500);

            foreach (var custo in acoesSelecionada)
            {
                // One transaction per action, so a failure rolls back only that action's item and
                // any discount groups, tax codes, categories and subgroups it created, and the
                // loop moves on to the next action.
                var transaction = DbContext.BeginTrasaction();
                try
                {
                    // CHAVE is written by the trigger as "EMPRESA;ITEM_ESTOQUE_PUB", e.g.
                    // "12;ABC-1" gives company 12 and public item "ABC-1".
                    var chaveSeparada = custo.Chave.Split(";");
                    var empresaChave = chaveSeparada[0];
                    var itemEstoquePub = chaveSeparada[1];
                    // Obtem PEC_ITEM_ESTOQUE da empresa da chave
                    var pecItemEstoqueEmpresaChave = pecItemEstoqueModulo.GetPecItemEstoque(empresaChave.ToInt(), itemEstoquePub, transaction);

                    // A delete is applied to the target company by public code, without reading
                    // the source row, since the source row no longer exists.
                    if (custo.Tipo == 'D')
                    {
                        pecItemEstoqueModulo.DeletePecItemEstoque(empresa.Empresa, itemEstoquePub, transaction);
                    }
                    else if (pecItemEstoqueEmpresaChave != null && (custo.Tipo == 'I' || custo.Tipo == 'U'))
                    {
                        // Faz a verificação se estão null, ou se existe no banco o Grupo de Desconto, Codigo de tributação, Categoria e SubGrupo
                        var grupoDesconto = VerificaPecGrupoDesconto(pecItemEstoqueEmpresaChave.Empresa, pecItemEstoqueEmpresaChave.GrupoDesconto, empresa.Empresa, transaction);
                        // Entry and exit tax codes are resolved separately because each one may
                        // need its own copy in the target company.
                        var codigoTributacaoE = VerificaGerCodigoTributacao(pecItemEstoqueEmpresaChave.Empresa, pecItemEstoqueEmpresaChave.CodigoTributacaoE, empresa.Empresa, transaction);
                        var codigoTributacaoS = VerificaGerCodigoTributacao(pecItemEstoqueEmpresaChave.Empresa, pecItemEstoqueEmpresaChave.CodigoTributacaoS, empresa.Empresa, transaction);
                        var categoria = VerificaPecCategoria(pecItemEstoqueEmpresaChave.Empresa, pecItemEstoqueEmpresaChave.Categoria, empresa.Empresa, transaction);
                        var subGrupo = VerificaPecSubGrupo(pecItemEstoqueEmpresaChave.Empresa, pecItemEstoqueEmpresaChave.SubGrupo, empresa.Empresa, transaction);

                        // Atualiza o objeto com a empresa selecionada
                        pecItemEstoqueEmpresaChave.Empresa = empresa.Empresa;
                        pecItemEstoqueEmpresaChave.GrupoDesconto = grupoDesconto;
                        pecItemEstoqueEmpresaChave.CodigoTributacaoE = codigoTributacaoE;
                        pecItemEstoqueEmpresaChave.CodigoTributacaoS = codigoTributacaoS;
                        pecItemEstoqueEmpresaChave.Categoria = categoria;
                        pecItemEstoqueEmpresaChave.SubGrupo = subGrupo;
                        // Flag "S" makes the trigger's WHEN/WHERE filter skip this write, so
                        // copying a change into the target company does not log a new action that
                        // would be copied back. The flag is cleared in bulk by
                        // DesativaIgnorarTrigger at the end of AtualizaDados.
                        pecItemEstoqueEmpresaChave.IgnorarTrigger = "S";

                        // Caso o item ainda não exista na empresa alvo ele é inserido com o próximo número, caso contrário é atualizado
                        if (pecItemEstoqueModulo.GetPecItemEstoque(empresa.Empresa, itemEstoquePub, transaction) == null)
                        {
                            // Target company lacks this public item code, so a fresh ITEM_ESTOQUE
                            // number is drawn inside the same transaction; the public code
                            // ITEM_ESTOQUE_PUB is carried over unchanged from the source row.
                            pecItemEstoqueEmpresaChave.ItemEstoque = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(1, 1, "PEC_ITEM_ESTOQUE", "ITEM_ESTOQUE", 1, "", 0,
                                                                                                                                       transaction);
                            pecItemEstoqueModulo.InsertPecItemEstoque(pecItemEstoqueEmpresaChave, transaction);

                            // Cria o a relação de item da nova empresa
                            pecItemRelacaoModulo.CriaRegistroPecItemRelacao(new PecItemRelacaoModel
                                                                            {
                                                                                Empresa = pecItemEstoqueEmpresaChave.Empresa,
                                                                                ItemEstoque = pecItemEstoqueEmpresaChave.ItemEstoque,
                                                                                ItemPublico = pecItemEstoqueEmpresaChave.ItemEstoque
                                                                            }, transaction);
                        }
                        else
                        {
                            pecItemEstoqueModulo.UpdatePecItemEstoque(pecItemEstoqueEmpresaChave, itemEstoquePub, transaction);

                            // Re-read after the update to get the target row's own ITEM_ESTOQUE,
                            // which differs from the source number, for the relation check.
                            var pecItemEstoqueAlvo = pecItemEstoqueModulo.GetPecItemEstoque(pecItemEstoqueEmpresaChave.Empresa, itemEstoquePub, transaction);
                            if (!pecItemRelacaoModulo.ExistePecItemRelacao(pecItemEstoqueAlvo.Empresa, pecItemEstoqueAlvo.ItemEstoque, transaction))
                            {
                                // Cria o a relação de item da nova empresa
                                pecItemRelacaoModulo.CriaRegistroPecItemRelacao(new PecItemRelacaoModel
                                                                                {
                                                                                    Empresa = pecItemEstoqueEmpresaChave.Empresa,
                                                                                    ItemEstoque = pecItemEstoqueAlvo.ItemEstoque,
                                                                                    ItemPublico = pecItemEstoqueAlvo.ItemEstoque
                                                                                }, transaction);
                            }
                        }
                    }
                    DbContext.CommitTransaction(transaction);
                    // The action is marked "S" only after commit; on failure it is marked "E" and
                    // logged, so a failing action is not left pending.
                    gerLogTriggerModulo.MarcaRealizadoPecItemEstoque(custo.Id, empresa.Empresa, "S");
                }
                catch (Exception excecao)
                {
                    DbContext.RollbackTransaction(transaction);
                    gerLogTriggerModulo.MarcaRealizadoPecItemEstoque(custo.Id, empresa.Empresa, "E");
                    SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                                                          {
                                                              Processo = DTO.Models.SisLog.EnumListaProcessos.Pecas,
                                                              Operacao = DTO.Models.SisLog.EnumListaOperacoes.Alterar,
                                                              Empresa = empresa.Empresa,
                                                              Usuario = -1,
                                                              Descricao = $"{nameof(TriggerDuplicaInformacoesModulo)} - {nameof(AtualizaDados)} - Código da Ação (GER_LOG_TRIGGER.ID) [{custo.Id}]."
                                                          }, excecao);
                }
            }
        }

        // The trigger is disabled while IGNORAR_TRIGGER is reset, so clearing the flag on every
        // row does not log one 'U' action per row; it is then re-enabled for normal use.
        DesativaTrigger();
        pecItemEstoqueModulo.DesativaIgnorarTrigger();
        AtivaTrigger();
    }

    public bool PossuiTriggerCriada()
    {
        if (DbContext.IsOracle())
        {
            string sqlCountTrigger = @"SELECT 1 FROM USER_TRIGGERS where table_name = 'PEC_ITEM_ESTOQUE' and trigger_name = :triggerName ";
            // Oracle keeps unquoted names in upper case, so the name is upper-cased before the
            // USER_TRIGGERS lookup.
            if (!string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(sqlCountTrigger, new { triggerName = TriggerPecItemEstoqueName.ToUpper() })))
            {
                return true;
            }
        }
        else
        {
            // On SQL Server the trigger is found in sys.sysobjects by name and parent table, with
            // no schema filter.
            string sqlCountTrigger = @"select name Nome from sys.sysobjects where xtype = 'TR' and name = :TriggerPecItemEstoqueName and object_name(parent_obj) = 'PEC_ITEM_ESTOQUE' ";
            if (!string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(sqlCountTrigger, new { TriggerPecItemEstoqueName })))
            {
                return true;
            }
        }

        return false;
    }

    public void CriaTrigger()
    {
        var sql = "";
        if (DbContext.IsOracle())
        {
            sql = "select SEQUENCE_NAME from user_sequences where SEQUENCE_NAME = 'IDGERLOGTRIGGER'";
        }
        else
        {
            sql = "SELECT name FROM sys.sequences WHERE name = 'IdGerLogTrigger'";
        }

        // The sequence feeding GER_LOG_TRIGGER.ID is created once; Oracle lists it upper case, SQL
        // Server by the name as written.
        if (string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(sql)))
        {
            sql = @"create sequence IdGerLogTrigger
                                  minvalue 1
                                  maxvalue 9999999999
                                  start with 1
                                  increment by 1
                                  cache 20";
            DbContext.Execute(sql);
        }

        if (DbContext.IsOracle())
        {
            if (!PossuiTriggerCriada())
            {
                // Row-level trigger: an update logs the OLD company and public code, so a change
                // to the key is logged under the key the target company still holds.
                sql = "CREATE OR REPLACE TRIGGER " + TriggerPecItemEstoqueName + @"
							AFTER INSERT OR DELETE OR UPDATE ON PEC_ITEM_ESTOQUE
							REFERENCING NEW AS NEW OLD AS OLD
							FOR EACH ROW
							WHEN (COALESCE(NEW.IGNORAR_TRIGGER, 'N') <> 'S' and COALESCE(OLD.IGNORAR_TRIGGER, 'N') <> 'S')
							DECLARE 
								v_source_action VARCHAR2 (1);
								v_source_empresa NUMBER(6,0);
								v_source_item_estoque_pub VARCHAR2 (20);
								v_source_Id NUMBER;
							 BEGIN
							IF INSERTING THEN
							   v_source_action := 'I';
							   v_source_empresa := :new.EMPRESA;
							   v_source_item_estoque_pub := :new.ITEM_ESTOQUE_PUB;
							ELSIF UPDATING
							THEN
							   v_source_action := 'U';
							   v_source_empresa := :old.EMPRESA;
							   v_source_item_estoque_pub := :old.ITEM_ESTOQUE_PUB;
							ELSIF DELETING
							THEN
							   v_source_action := 'D';
							   v_source_empresa := :old.EMPRESA;
							   v_source_item_estoque_pub := :old.ITEM_ESTOQUE_PUB;
							END IF;
							v_source_Id := IdGerLogTrigger.nextval;

								INSERT INTO GER_LOG_TRIGGER (ID, CHAVE, TABELA, DATA_ALTERACAO, TIPO) 
							  values (v_source_Id, v_source_empresa || ';' || v_source_item_estoque_pub, 'PEC_ITEM_ESTOQUE', SYSDATE, v_source_action);
							END;  ";
                DbContext.Execute(sql);
            }
        }
        else
        {
            if (!PossuiTriggerCriada())
            {
                // Statement-level trigger: one row is logged per affected row, and all rows of one
                // statement share the same Tipo. DELETED rows are used only when INSERTED is
                // empty, so an update logs only the new key.
                sql = @"CREATE TRIGGER " + TriggerPecItemEstoqueName + @" ON PEC_ITEM_ESTOQUE
							AFTER INSERT, UPDATE, DELETE
							 AS
							BEGIN
								 INSERT INTO GER_LOG_TRIGGER (ID, CHAVE, TABELA, DATA_ALTERACAO, TIPO) 
								 select 
								    (Next Value For IdGerLogTrigger) as ID,
									CONCAT(CONCAT(AB.EMPRESA, ';'), AB.ITEM_ESTOQUE_PUB) as CHAVE,
									'PEC_ITEM_ESTOQUE' as Tabela,
									CURRENT_TIMESTAMP as DataAlteracao,
									(CASE WHEN EXISTS(SELECT * FROM INSERTED)
										  AND EXISTS(SELECT * FROM DELETED)
										  THEN 'U'
										  WHEN EXISTS(SELECT * FROM INSERTED)
										  THEN 'I'
										  WHEN EXISTS(SELECT * FROM DELETED)
										  THEN 'D'
										  ELSE NULL
									  END) as Tipo
								from (
									   select EMPRESA, ITEM_ESTOQUE_PUB, IGNORAR_TRIGGER from DELETED WHERE NOT EXISTS(select ITEM_ESTOQUE_PUB from INSERTED)
									   UNION 
									   select EMPRESA, ITEM_ESTOQUE_PUB, IGNORAR_TRIGGER from INSERTED) AB  WHERE COALESCE(AB.IGNORAR_TRIGGER, 'N') <> 'S'
							END";

                // Runs with empty parameters and null transaction; the last argument differs from
                // the default Execute call used elsewhere.
                DbContext.Execute(sql, new { }, null, false);
            }
        }
    }

    /// <summary>
    /// Faz a verificação e a duplicação da linha de PEC_GRUPO_DESCONTO de acordo com a empresaAlvo, caso não tenha o grupo 
    /// de desconto na empresa alvo ele faz a duplicação do grupo de desconto para ela
    /// </summary>
    /// <param name="Empresa">Empresa que está na PEC_ITEM_ESTOQUE solicitado</param>
    /// <param name="GrupoDesconto">Grupo de desconto em string</param>
    /// <param name="empresaAlvo">Em qual empresa o grupo de desconto estará para a atualização da PEC_ITEM_ESTOQUE</param>
    public string VerificaPecGrupoDesconto(int Empresa, string GrupoDesconto, int empresaAlvo, IDbTransaction transaction = null)
    {
        string grupoDescontoRetorno = null;
        if (string.IsNullOrEmpty(GrupoDesconto))
        {
            return grupoDescontoRetorno;
        }

        var pecGrupoDescontoModulo = new PecGrupoDescontoModulo(DbContext);

        // Obtem o grupo de desconto de acordo com a empresa e o codigo
        var consulta = pecGrupoDescontoModulo.GetGrupoDesconto(Empresa, GrupoDesconto, transaction).First();
        consulta.Empresa = empresaAlvo;

        // Obtem a lista de todos os grupo de desconto da empresa null traz todos
        var listaGrupoDesconto = pecGrupoDescontoModulo.GetGrupoDesconto(empresaAlvo, null, transaction);

        // Faz a verificação para caso não exista então adiciona
        if (listaGrupoDesconto != null && listaGrupoDesconto.Count > 0)
        {
            // Verifica se a empresa alvo possui o objeto passado salvo pela empresa chave da PEC_ITEM_ESTOQUE
            // Se caso não tem ele faz a insert caso tenha ele devolve o item de acordo com a empresa alvo
            if (!listaGrupoDesconto.Where(x => x.GrupoDesconto == consulta.GrupoDesconto).Any())
            {
                pecGrupoDescontoModulo.PostGrupoDesconto(consulta, transaction);
                return consulta.GrupoDesconto;
            }

            return consulta.GrupoDesconto;
        }

        // Se caso não há registro na empresa alvo faz a insert do objeto passado com a empresa alvo
        pecGrupoDescontoModulo.PostGrupoDesconto(consulta, transaction);
        return consulta.GrupoDesconto;
    }

    /// <summary>
    /// Faz a verificação e a duplicação da linha de GER_CODIGO_TRIBUTACAO de acordo com a empresaAlvo, caso não tenha o codigo de tributação 
    /// na empresa alvo ele faz a duplicação da linha de GER_CODIGO_TRIBUTACAO para ela
    /// </summary>
    /// <param name="empresa">Empresa que está na PEC_ITEM_ESTOQUE solicitado</param>
    /// <param name="codigoTributacao">Codigo de tributação por 1 numero</param>
    /// <param name="empresaAlvo">Em qual empresa o codigo de tributação estará para a atualização da PEC_ITEM_ESTOQUE</param>
    public int VerificaGerCodigoTributacao(int empresa, int codigoTributacao, int empresaAlvo, IDbTransaction transaction = null)
    {
        var gerCodigoTributacaoModulo = new GerCodigoTributacaoModulo(DbContext);

        // Obtem o codigo de tributação de acordo com a empresa e o codigo
        var consulta = gerCodigoTributacaoModulo.ObterListaGerCodigoTributacao(empresa, codigoTributacao, transaction).First();
        consulta.Empresa = empresaAlvo;

        // Obtem a lista de todos os codigo de tributação da empresa null traz todos
        var listaGerCodigoTributacao = gerCodigoTributacaoModulo.ObterListaGerCodigoTributacao(empresaAlvo, null, transaction);

        // Faz a verificação para caso não exista então adiciona
        if (listaGerCodigoTributacao != null && listaGerCodigoTributacao.Count > 0)
        {
            // Verifica se a empresa alvo possui o objeto passado salvo pela empresa chave do codigo de tributação na PEC_ITEM_ESTOQUE
            // Se caso não tem ele faz a insert caso tenha ele devolve o item de acordo com a empresa alvo
            if (!listaGerCodigoTributacao.Where(x => x.CodigoTributacao == consulta.CodigoTributacao).Any())
            {
                gerCodigoTributacaoModulo.CriaRegistroGerCodigoTributacao(consulta, transaction);
                return consulta.CodigoTributacao;
            }

            return consulta.CodigoTributacao;
        }

        // Se caso não há registro na empresa alvo faz a insert do objeto passado com a empresa alvo
        gerCodigoTributacaoModulo.CriaRegistroGerCodigoTributacao(consulta, transaction);
        return consulta.CodigoTributacao;
    }

    /// <summary>
    /// Faz a verificação e a duplicação da linha de PEC_CATEGORIA de acordo com a empresaAlvo, caso não tenha a categoria 
    /// na empresa alvo ele faz a duplicação da linha de PEC_CATEGORIA para ela
    /// </summary>
    /// <param name="empresa">Empresa que está na PEC_ITEM_ESTOQUE solicitado</param>
    /// <param name="categoria">Categoria da Empresa para puxar o objeto(Linha da consulta na tabela PEC_CATEGORIA)</param>
    /// <param name="empresaAlvo">Em qual empresa a categoria estará para a atualização da PEC_ITEM_ESTOQUE</param>
    public int VerificaPecCategoria(int empresa, int categoria, int empresaAlvo, IDbTransaction transaction = null)
    {
        var pecCategoriaItensModulo = new PecCategoriaItensModulo(DbContext);

        // Obtem a categoria de acordo com a empresa e o codigo
        var consulta = pecCategoriaItensModulo.ObterListaPecCategoria(empresa, categoria, transaction).First();

        // Verifica se existe categoria contabil para trocar
        if (consulta.CategoriaContabil != null)
        {
            consulta.CategoriaContabil = VerificaCtbCategoriaContabil(consulta.Empresa, (int)consulta.CategoriaContabil, empresaAlvo, transaction);
        }

        // Verifica se o grupo de desconto existe na duplicação, caso não tenha então ele cria por padrão
        if (!string.IsNullOrEmpty(consulta.GrupoDesconto))
        {
            consulta.GrupoDesconto = VerificaPecGrupoDesconto(consulta.Empresa, consulta.GrupoDesconto, empresaAlvo, transaction);
        }

        consulta.Empresa = empresaAlvo;

        // Obtem a lista de todas as categorias da empresa null traz todas
        var listaPecCategoriaItensModulo = pecCategoriaItensModulo.ObterListaPecCategoria(empresaAlvo, null, transaction);

        if (listaPecCategoriaItensModulo != null && listaPecCategoriaItensModulo.Any())
        {
            var listaConsuta = listaPecCategoriaItensModulo.Where(x => x.Categoria == consulta.Categoria).ToList();
            if (listaConsuta.Any())
            {
                // A same-code row whose fields all match, Empresa included since it was already
                // switched, is reused directly.
                var objetoRetorno = VerificaCamposTabela(listaConsuta.Cast<object>().ToList(), consulta);
                if (objetoRetorno != null)
                {
                    return listaConsuta[0].Categoria;
                }
            }

            // Verifica se a empresa alvo possui o objeto passado salvo pela empresa chave da categoria na PEC_ITEM_ESTOQUE
            // Se caso não tem ele faz a insert caso tenha ele devolve o item de acordo com a empresa alvo
            var consultaRetorno = VerificaCamposTabela(listaPecCategoriaItensModulo.Cast<object>().ToList(), consulta, "Categoria;DesCategoria")?.Cast<PecCategoriaModel>().First();
            if (consultaRetorno == null)
            {
                if (!listaConsuta.Any())
                {
                    pecCategoriaItensModulo.CriaRegistroPecCategoria(consulta, transaction);
                    return consulta.Categoria;
                }

                // Reached only when the source code is already used in the target by a different
                // category, so the copy gets a new code instead of clashing.
                consulta.Categoria = pecCategoriaItensModulo.ProximoCodigoCategoriaDisponivel(empresaAlvo, transaction);

                pecCategoriaItensModulo.CriaRegistroPecCategoria(consulta, transaction);
                return consulta.Categoria;
            }

            return consultaRetorno.Categoria;
        }

        // Se caso não há registro na empresa alvo faz a insert do objeto passado com a empresa alvo
        pecCategoriaItensModulo.CriaRegistroPecCategoria(consulta, transaction);
        return consulta.Categoria;
    }

    /// <summary>
    /// Faz a verificação e a duplicação da linha de PEC_SUB_GRUPO de acordo com a empresaAlvo, caso não tenha o subGrupo
    /// na empresa alvo ele faz a duplicação da linha de PEC_SUB_GRUPO para ela
    /// </summary>
    /// <param name="empresa">Empresa que está na PEC_ITEM_ESTOQUE solicitado</param>
    /// <param name="subGrupo">SubGrupo da Empresa para puxar o objeto(Linha da consulta na tabela PEC_SUB_GRUPO) em string</param>
    /// <param name="empresaAlvo">Em qual empresa o subGrupo estará para a atualização da PEC_ITEM_ESTOQUE</param>
    public string VerificaPecSubGrupo(int empresa, string subGrupo, int empresaAlvo, IDbTransaction transaction = null)
    {
        string retornoSubGrupo = null;
        if (string.IsNullOrEmpty(subGrupo))
        {
            return retornoSubGrupo;
        }

        var pecSubGrupoModulo = new PecSubGrupoModulo(DbContext);

        // Obtem o subGrupo de acordo com a empresa e o codigo
        var consulta = pecSubGrupoModulo.ObterListaPecSubgrupo(empresa, subGrupo, transaction).First();
        consulta.Empresa = empresaAlvo;

        // Obtem a lista de todos os subGrupos da empresa null traz todos
        var listaPecSubGrupo = pecSubGrupoModulo.ObterListaPecSubgrupo(empresaAlvo, null, transaction);

        if (listaPecSubGrupo != null && listaPecSubGrupo.Any())
        {
            // Verifica se a empresa alvo possui o objeto passado salvo pela empresa chave do subGrupo na PEC_ITEM_ESTOQUE
            // Se caso não tem ele faz a insert caso tenha ele devolve o item de acordo com a empresa alvo
            var listaPecSubGrupoIgual = listaPecSubGrupo.Where(x => x.SubGrupo == consulta.SubGrupo).ToList();

            if (listaPecSubGrupoIgual.Any())
            {
                var objetoRetorno = VerificaCamposTabela(listaPecSubGrupoIgual.Cast<object>().ToList(), consulta);
                if (objetoRetorno != null && objetoRetorno.Any())
                {
                    return listaPecSubGrupoIgual[0].SubGrupo;
                }
            }

            // Same rule as for categories: an exact same-code match first, then a content match
            // ignoring code and description, then an insert under a new code if the source code is
            // already taken.
            var consultaRetorno = VerificaCamposTabela(listaPecSubGrupo.Cast<object>().ToList(), consulta, "SubGrupo;Descricao")?.Cast<PecSubGrupoModel>().First();
            if (consultaRetorno == null)
            {
                if (!listaPecSubGrupoIgual.Any())
                {
                    pecSubGrupoModulo.CriaRegistroPecSubgrupo(consulta, transaction);
                    return consulta.SubGrupo;
                }

                consulta.SubGrupo = pecSubGrupoModulo.ProximoCodigoSubGrupoDisponivel(empresaAlvo, transaction);

                pecSubGrupoModulo.CriaRegistroPecSubgrupo(consulta, transaction);
                return consulta.SubGrupo;
            }

            return consultaRetorno.SubGrupo;
        }

        // Se caso não há registro na empresa alvo faz a insert do objeto passado com a empresa alvo
        pecSubGrupoModulo.CriaRegistroPecSubgrupo(consulta, transaction);
        return consulta.SubGrupo;
    }

    /// <summary>
    /// Faz a verificação e a duplicação da linha de CTB_CATEGORIA_CONTABIL de acordo com a empresaAlvo, caso não tenha a categoria contabil
    /// na empresa alvo ele faz a duplicação da linha de CTB_CATEGORIA_CONTABIL para ela
    /// </summary>
    /// <param name="empresa">Empresa que está na PEC_ITEM_ESTOQUE solicitado</param>
    /// <param name="categoriaContabil">Categoria contabil da Empresa para puxar o objeto(Linha da consulta na tabela CTB_CATEGORIA_CONTABIL)</param>
    /// <param name="empresaAlvo">Em qual empresa a categoria contabil estará para a atualização da PEC_ITEM_ESTOQUE</param>
    public int? VerificaCtbCategoriaContabil(int empresa, int? categoriaContabil, int empresaAlvo, IDbTransaction transaction = null)
    {
        if (!categoriaContabil.HasValue)
        {
            return null;
        }

        var ctbCategoriaContabilModulo = new CtbCategoriaContabilModulo(DbContext);

        var consulta = ctbCategoriaContabilModulo.ObterListaCtbCategoriaContabil(empresa, categoriaContabil, transaction).First();
        consulta.Empresa = empresaAlvo;

        var listaCtbCategoriaContabil = ctbCategoriaContabilModulo.ObterListaCtbCategoriaContabil(empresaAlvo, null, transaction);

        if (listaCtbCategoriaContabil != null && listaCtbCategoriaContabil.Count > 0)
        {
            var listaConsulta = listaCtbCategoriaContabil.Where(x => x.Categoria == consulta.Categoria).ToList();
            if (listaConsulta.Any())
            {
                var objetoRetorno = VerificaCamposTabela(listaConsulta.Cast<object>().ToList(), consulta);
                if (objetoRetorno != null)
                {
                    return listaConsulta[0].Categoria;
                }
            }

            // Verifica se a empresa alvo possui o objeto passado salvo pela empresa chave da CTB_CATEGORIA_CONTABIL na PEC_ITEM_ESTOQUE
            // Se caso não tem ele faz a insert caso tenha ele devolve o item de acordo com a empresa alvo
            var consultaRetorno = VerificaCamposTabela(listaCtbCategoriaContabil.Cast<object>().ToList(), consulta, "Categoria")?.Cast<CtbCategoriaContabilModel>().First();
            if (consultaRetorno == null)
            {
                if (!listaConsulta.Any())
                {
                    ctbCategoriaContabilModulo.CriaRegistroCtbCategoriaContabil(consulta, transaction);
                    return consulta.Categoria;
                }

                consulta.Categoria = ctbCategoriaContabilModulo.ProximoCodigoCtbCategoriaContabil(empresaAlvo, transaction);

                ctbCategoriaContabilModulo.CriaRegistroCtbCategoriaContabil(consulta, transaction);
                return consulta.Categoria;
            }

            return consultaRetorno.Categoria;
        }

        // Se caso não há registro na empresa alvo faz a insert do objeto passado com a empresa alvo
        ctbCategoriaContabilModulo.CriaRegistroCtbCategoriaContabil(consulta, transaction);
        return consulta.Categoria;
    }

    /// <summary>
    /// Returns the rows whose public properties all equal those of modelIgual when compared as
    /// strings, skipping the names given in removeCampos (";"-separated). Returns null, never an
    /// empty list, when nothing matches. modelIgual must expose every property the rows do.
    /// </summary>
    public List<object> VerificaCamposTabela(List<object> listaModel, object modelIgual, string removeCampos = null)
    {
        string[] campos = removeCampos?.Split(";");
        List<object> retornoTeste = null;

        foreach (var model in listaModel)
        {
            var mesmoCampos = true;
            var colunas = model.GetType().GetProperties();
            foreach (var coluna in colunas)
            {
                if (campos != null && campos.Any(x => x == coluna.Name))
                {
                    continue;
                }

                // The comparison uses ToString, so null equals null but not an empty string, and
                // numbers compare by their text.
                if (coluna.GetValue(model)?.ToString() != modelIgual.GetType().GetProperty(coluna.Name).GetValue(modelIgual)?.ToString())
                {
                    mesmoCampos = false;
                    break;
                }
            }

            if (mesmoCampos)
            {
                if (retornoTeste == null)
                {
                    retornoTeste = new List<object>();
                }

                retornoTeste.Add(model);
            }
        }

        return retornoTeste;
    }

    public bool VerificaTrigger()
    {
        // Verifica se produto está liberado, sem necessidade de verificar empresa
        if (!ChaveMelveLinModulo.VerificaProdutoLiberadoSemEmpresa("AUT", false))
        {
            return false;
        }

        string sql = @"SELECT PARAMETROS_PECAS_DMS FROM PEC_PARAMETRO ";
        var listaParametroPecasDms = DbContext.ObterListaScalar<string>(sql);
        try
        {
            foreach (var parametroPecasDms in listaParametroPecasDms)
            {
                if (parametroPecasDms == null)
                {
                    continue;
                }

                var parametroPecasDmsBaseModel = JsonConvert.DeserializeObject<PecParametrosDMSModel>(parametroPecasDms);

                // The feature is on if any company's parameters set TriggerPecas to 'S'. Invalid
                // JSON anywhere makes the result false.
                if (parametroPecasDmsBaseModel.TriggerPecas == 'S')
                {
                    return true;
                }
            }

            return false;
        }
        catch
        {
            return false;
        }
    }

    public List<RetornaParametrosTriggerModel> ObtemEmpresas()
    {
        string sql = @"SELECT EMPRESA as Empresa,
                                REVENDA as Revenda,
                                PARAMETROS_PECAS_DMS as ParametrosPecasDms
                        FROM PEC_PARAMETRO ";
        var listaParametroPecasDms = DbContext.ObterLista<RetornaParametrosTriggerModel>(sql);
        var listaRetorno = new List<RetornaParametrosTriggerModel>();
        try
        {
            foreach (var parametroPecasDms in listaParametroPecasDms)
            {
                if(string.IsNullOrEmpty(parametroPecasDms.ParametrosPecasDms))
                {
                    continue;
                }

                var parametroPecasDmsBaseModel = JsonConvert.DeserializeObject<PecParametrosDMSModel>(parametroPecasDms.ParametrosPecasDms);

                // Only companies with TriggerPecas 'S' are returned. A parse error stops the scan,
                // so later companies are skipped for this run.
                if (parametroPecasDmsBaseModel.TriggerPecas == 'S')
                {
                    parametroPecasDms.TriggerPecas = parametroPecasDmsBaseModel.TriggerPecas;
                    parametroPecasDms.EmpresaDuplicarPecas = parametroPecasDmsBaseModel.EmpresaDuplicarPecas;
                    listaRetorno.Add(parametroPecasDms);
                }
            }

            return listaRetorno;
        }
        catch
        {
            return listaRetorno;
        }
    }

    public void AtivaTrigger()
    {
        string sql;
        if (DbContext.IsOracle())
        {
            // Unlike disable and drop, this throws if the trigger does not exist; it is called
            // only after CriaTrigger or on an existing trigger.
            sql = "ALTER TRIGGER " + TriggerPecItemEstoqueName + " ENABLE";
            DbContext.Execute(sql);
        }
        else
        {
            sql = "ALTER TABLE PEC_ITEM_ESTOQUE ENABLE TRIGGER " + TriggerPecItemEstoqueName;
            DbContext.Execute(sql);
        }
    }

    public void DesativaTrigger()
    {
        // Errors are swallowed here because this runs both on cleanup and after copying, where the
        // trigger may already be gone.
        try
        {
            if (DbContext.IsOracle())
            {
                string sql = "ALTER TRIGGER " + TriggerPecItemEstoqueName + " DISABLE";
                DbContext.Execute(sql);
            }
            else
            {
                string sql = "ALTER TABLE PEC_ITEM_ESTOQUE DISABLE TRIGGER " + TriggerPecItemEstoqueName;
                DbContext.Execute(sql);
            }
        }
        catch
        {
            // Ignora caso as triggers não exista mais
        }
    }

    public void DropTrigger()
    {
        try
        {
            string sql = "DROP TRIGGER " + TriggerPecItemEstoqueName;
            DbContext.Execute(sql);
        }
        catch
        {
            // Ignora caso as triggers não exista mais
        }
    }
}
