/*
 * Serves the stock-item screens with e-commerce dates, an NCM segment pick list, associated items,
 * suppliers, and the function and parameter flags shown in the general item screen. It also
 * switches e-commerce integration on or off for a batch of items. In that batch path,
 * HabilitarDesabilitarEcommerce finds the items whose flag must change through
 * ObterListaItemEstoqueEcommerce, then asks for confirmation through MessageDialog. Inside its own
 * transaction it then runs VerificaInconsistencias, which either asks again or fills default
 * dimensions through DefineValorPadrao, and finally updates the store-level and company-level item
 * rows. The request flags PerguntaQtdItensEstoque and PerguntaVerificaInconsistencias decide
 * whether each question is raised or has already been answered.
 */
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Interfaces.Pecas;
using System.Linq;
using MelveLin.Utils;
using System;
using MelveLin.Geral.Modulos;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Seguranca.Modulo;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Método responsável por buscar os dados de E-commerce do item de estoque
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public PecItemEstoqueEcommerceResumidoModel BuscarDadosEcommerce(FiltroDadosEcommerceModel filtro, IDbTransaction transaction = null)
        {
            // The store-level row (PEC_ITEM_REVENDA) is joined to the company-level item row on
            // company and item, so stock dates and e-commerce dates come back in one record.
            var sqlScripr = @"   SELECT
	                                PIR.DTA_ULT_ENTRADA DtaUltEntrada,
	                                PIR.DTA_SAIDA DtaSaida,
	                                PIE.DTA_ALTER_ECOMMERCE DtaAlterEcommerce,
	                                PIE.DTA_ALTER_PRECO_ECOMMERCE DtaAlterPrecoEcommerce,
	                                PIE.DTA_DO_CADASTRO DtaDoCadastro,
	                                PIR.DTA_ESTOQUE_ALTERADO DtaEstoqueAlterado
                                FROM
	                                PEC_ITEM_REVENDA PIR
                                INNER JOIN PEC_ITEM_ESTOQUE PIE ON
	                                PIR.EMPRESA = PIE.EMPRESA
	                                AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                WHERE
	                                PIR.EMPRESA = :Empresa
	                                AND PIR.REVENDA = :Revenda
	                                AND PIR.ITEM_ESTOQUE = :ItemEstoque";
            // :Empresa, :Revenda and :ItemEstoque are bound by name from the filter, and the
            // column aliases match the model's properties.
            return this.DbContext.Obter<PecItemEstoqueEcommerceResumidoModel>(sqlScripr, filtro, transaction);
        }

        /// <summary>
        /// Método responsavel por buscar a lista de selecionados para segmento ncm
        /// </summary>
        /// <param name="selecionados"></param>
        /// <returns></returns>
        public SelRegistro SelSegmentoNcm(string selecionados)
        {           
            // Builds a single-choice list of NCM segments ordered by code, carrying the caller's
            // current selection through Selecionados.
            return pecItemEstoqueFuncoes.CriaSelRegistro(new SelRegistroParam()
            {
                ChaveTipoString = false
                ,CommandText = @"select COD_SEGMENTO_NCM Codigo, DESCRICAO_SEGMENTO_NCM Descricao from PEC_SEGMENTO_NCM ORDER BY COD_SEGMENTO_NCM"
                ,MultiplaEscolha = false
                ,Selecionados = selecionados
            },true);
        }

        /// <summary>
        /// Retorna Marcas vinculadas ao item inteligente
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public List<BuscaManutencaoItemAssociadoResponseModel> BuscarManutencaoItemAssociado(BuscaManutencaoItemAssociadoRequestModel filtro, IDbTransaction transaction = null)
        {
            // A zero company or item is rejected before any query runs, so the search never
            // executes with unset keys.
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA);
            }

            if (filtro.ItemEstoque == 0)
            {
                throw new BeltaroException("Nenhum Item estoque informado!");
            }

            // PEC_ITEM_ASSOCIADO links the item to ITEM_ESTOQUE_ASSOCIADO, which is matched to
            // PEC_ITEM_RELACAO.ITEM_PUBLICO. The relation's ITEM_ESTOQUE then pulls edition,
            // description and current public price from PEC_ITEM_ESTOQUE.
            var sqlScript = @"SELECT TBR.EMPRESA Empresa, 
		                                  TBR.ITEM_PUBLICO ItemPublico, 
		                                  IA.ITEM_ESTOQUE ItemEstoque,
		                                  IA.ITEM_ESTOQUE_ASSOCIADO ItemEstoqueAssociado, 
		                                  IE.ITEM_EDICAO ItemEdicao, 
		                                  IE.ITEM_ESTOQUE_PUB ItemEstoquePub, 	
		                                  IE.DES_ITEM_ESTOQUE DesItemEstoque, 
		                                  IE.PRECO_PUBLICO_ATUAL 	PrecoPublicoAtual
	                                  FROM PEC_ITEM_RELACAO TBR, 
		                                PEC_ITEM_ASSOCIADO IA, 
		                                PEC_ITEM_ESTOQUE IE 
	                                  WHERE IA.EMPRESA = :Empresa 
		                                and IA.ITEM_ESTOQUE = :ItemEstoque 
		                                and IA.EMPRESA = TBR.EMPRESA 
		                                and IA.ITEM_ESTOQUE_ASSOCIADO = TBR.ITEM_PUBLICO 
		                                and IA.EMPRESA = IE.EMPRESA 
		                                and TBR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE";

            var retorno = DbContext.ObterLista<BuscaManutencaoItemAssociadoResponseModel>(sqlScript, filtro, transaction);

            // An empty result raises an exception instead of returning an empty list, so callers
            // must treat that message as the no-data case.
            if (retorno is not null && retorno.Count > 0)
            {
                return retorno;
            }
            else
            {
                throw new BeltaroException($"Nenhum registro encontrado");
            }

        }

        /// <summary>
        /// Retorna Fornecedores do Item do Estoque selecionado
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public List<BuscaManutencaoFornecedoresResponseModel> BuscarManutencaoFornecedores(BuscaManutencaoFornecedoresRequestModel filtro, IDbTransaction transaction = null)
        {
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA);
            }

            if (filtro.ItemEstoque == 0)
            {
                throw new BeltaroException("Nenhum Item estoque informado!");
            }

            // The supplier name comes from FAT_CLIENTE, matched on CLIENTE only, and the item
            // description comes from PEC_ITEM_ESTOQUE for the same company and item.
            var sqlScript = @"SELECT PIF.EMPRESA Empresa
	                                    ,PIF.FORNECEDOR Fornecedor
	                                    ,PIF.ITEM_ESTOQUE ItemEstoque
	                                    ,PIF.ITEM_XML_FORNECEDOR ItemXmlFornecedor
	                                    ,FCL.NOME Nome
	                                    ,PIE.DES_ITEM_ESTOQUE DesItemEstoque
                                    FROM PEC_ITEM_FORNECEDOR PIF
                                    INNER JOIN FAT_CLIENTE FCL ON (FCL.CLIENTE = PIF.FORNECEDOR)
                                    INNER JOIN PEC_ITEM_ESTOQUE PIE ON (
		                                    PIE.EMPRESA = PIF.EMPRESA
		                                    AND PIE.ITEM_ESTOQUE = PIF.ITEM_ESTOQUE
		                                    )
                                    WHERE PIF.EMPRESA = :Empresa
	                                    AND PIF.ITEM_ESTOQUE = :ItemEstoque
                                    ORDER BY PIF.ITEM_ESTOQUE";

            var retorno = DbContext.ObterLista<BuscaManutencaoFornecedoresResponseModel>(sqlScript, filtro, transaction);

            // As with associated items, no rows means an exception, not an empty list.
            if (retorno is not null && retorno.Count > 0)
            {
                return retorno;
            }
            else
            {
                throw new BeltaroException($"Nenhum registro encontrado");
            }
        }

        /// <summary>
        /// Método responsável por buscar as funções da tela do geral de item estoque
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public ObtemFuncoesGeralItemEstoqueResponseModel ObtemFuncoesGeralItemEstoque(ObtemFuncoesGeralItemEstoqueRequestModel filtro)
        {
            // This instance is only used for the Simova check at the end of the method.
            SimovaModulo simova = new SimovaModulo();

            if (filtro.Empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA);
            }

            if (filtro.Revenda == 0)
            {
                throw new BeltaroException(REVENDA_NAO_INFORMADA);
            }

            // Negative values are rejected, and user 0 is accepted only for insertion.
            if (filtro.Usuario < 0 || (filtro.Usuario == 0 && !filtro.BlnInsercao))
            {
                throw new BeltaroException("Nenhum usuário informado!");
            }

            var response = new ObtemFuncoesGeralItemEstoqueResponseModel();

            // These function ids are the permissions checked for the user. The trailing notes name
            // the screen feature each one controls.
            int[] funcoes = { 
             47 //GERALPECAS - SPE
             , 48 //GERALPECAS - PRE
             , 326 //ALTERARFORNECEDORPRINCIPAL
             , 377 //PROCSUGESTAOPECASCLICOM
             , 518 // GERALPECAS - ICP
             , 519 // GERPEC - CO
             , 683 // GERALPECAS - SFR
             , 788 //GERALPECAS - SFAB
             , 874 // Tribuatação (Operação Fiscal)
             , 875 //BAIXA PIS COFINS
             , 922 //TABELA DE FORNECEDORES
            };

            if (filtro.BlnInsercao)
            {
                // Se for Inserção, liberar todas as funções
                response.FuncoesUsuario = UsuariosModulo.ObterListaFuncoes(0, funcoes);
            }
            else
            {
                // The earlier user check lets 0 through only for insertion, so this branch always
                // passes a positive user id.
                response.FuncoesUsuario = UsuariosModulo.ObterListaFuncoes(filtro.Usuario, funcoes);
            }

            // The next four calls each read parameter fields for the same company and store and
            // fill separate groups in the response.
            response.CamposMarcas = ObtemCamposMarcasItemEstoque(filtro.Empresa, filtro.Revenda);

            response.CamposPecParamentro = ObtemCamposHifenItemEstoque(filtro.Empresa, filtro.Revenda);

            response.CamposOfiParamentro = ObtemCamposUtilizaIndustrializacaoItemEstoque(filtro.Empresa, filtro.Revenda);

            response.CamposGerRevenda = ObtemCamposUsarIntegracaoWMSItemEstoque(filtro.Empresa, filtro.Revenda);

            response.ForParametro = new ObtemCamposForParametroItemEstoqueModel()
            {
                IntegraAutoBusca = new ForParametroModulo().IntegraAutoBusca(filtro.Empresa, filtro.Revenda)
            };

            // Product release is checked with the fixed codes "DST" for the distributor flag and
            // "AUT" for the AutoShop parameters.
            response.LiberadoDistribuidor = ChaveMelveLinModulo.ProdutoLiberado(filtro.Empresa, "DST");
            response.HabilitaTstVW = moduloGerRevenda.ValidaApolloVWMostrarParametrosVW(filtro.Empresa, filtro.Revenda);
            // The markup tab is shown only when Homologacao returns false for this company and
            // store.
            response.MostrarTabMarkup = !moduloGerRevenda.Homologacao(filtro.Empresa, filtro.Revenda);
            response.MostrarParametrosAutoShop = ChaveMelveLinModulo.ProdutoLiberado(filtro.Empresa, "AUT");

            var busca = new VerificarMarcaUsoDrabetixRimRequestModel()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            };

            // The Drabetix RIM check needs only company and store, so a request is built from the
            // filter.
            response.UtilizaRimDrabetix = UtilizaRimDrabetix(busca);

            response.ValidaUtilizacaoSimova = simova.ValidaSimova(filtro.Empresa, filtro.Revenda);

            return response;
        }

        /// <summary>
        /// Válida Empresa revenda, Monta query e faz a execução do update no banco de dados
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public string HabilitarDesabilitarEcommerce(HabilitarDesabilitarEcommerceRequestModel filtro, IDbTransaction transaction = null)
        {
            // Holds the requested ids as one comma-separated string. It is reused for the lookup
            // and for both update conditions.
            var ListaItemEstoqueUpdate = string.Empty;
            List<InconsistenciasModel> ListaItemsEcommerce = new();

            if (filtro.Empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA);
            }
            if (filtro.Revenda == 0)
            {
                throw new BeltaroException(REVENDA_NAO_INFORMADA);
            }
            // An empty id list is rejected before any database work.
            if(filtro.ListaItemEstoque.Count == 0)
            {
                throw new BeltaroException("Necessário Informar pelo menos um Item.");
            }

            // se for maior que 50000 itens ele pega a lista dos 50000 itens
            if(filtro.ListaItemEstoque.Count >= 50000)
            {
                // Only the first 50000 ids are kept. For example, a list of 60000 ids produces a
                // string of the first 50000, while 1234 ids are all joined as "10,11,12,...".
                var listaPrimeirosItens = filtro.ListaItemEstoque.Take(50000);
                ListaItemEstoqueUpdate = string.Join(",", listaPrimeirosItens);
            }
            else
            {
                ListaItemEstoqueUpdate = string.Join(",", filtro.ListaItemEstoque.ToArray());
            }

            // Lista itens encontrados
            ListaItemsEcommerce.AddRange(ObterListaItemEstoqueEcommerce(filtro.Empresa, filtro.Revenda, ListaItemEstoqueUpdate, filtro.HabilitarDesabilitaEcommerce, transaction));

            // An empty result means none of the ids currently holds the opposite flag. For
            // example, asking to enable items that are already 'S' ends here.
            if (ListaItemsEcommerce.IsNullOrEmpty())
            {
                throw new BeltaroException("Não foi encontrado nenhum registro informado para Status ('HabilitarDesabilitaEcommerce') Solicitado.");
            }

            // Pede confirmação se o usuário realmente opera com essa quantidade de itens
            if (!filtro.PerguntaQtdItensEstoque)
            {
                // The question reports the size of the full request list. The exception thrown by
                // MessageDialog stops the call until the request arrives with
                // PerguntaQtdItensEstoque set.
                var mensagem = $"Essa operação irá afetar {filtro.ListaItemEstoque.Count} itens. Deseja continuar?";
                MessageDialog(mensagem);
            }

            if (!string.IsNullOrEmpty(ListaItemEstoqueUpdate))
            {
                // Inicia Transação
                transaction = DbContext.IniciaTransacao();

                // The try covers the inconsistency check and both updates. Any exception,
                // including a confirmation raised inside VerificaInconsistencias, rolls back
                // default values already written.
                try
                {
                // Verifica Inconsistências
                VerificaInconsistencias(new VerificaInconsistenciasRequestModel()
                {
                    Empresa = filtro.Empresa,
                    ListaItemEstoque = ListaItemsEcommerce,
                    PerguntaVerificaInconsistencias = filtro.PerguntaVerificaInconsistencias

                }, transaction);

                // Restricts the updates to the requested ids through an IN condition on
                // ITEM_ESTOQUE, passing 995 as the list size, the same value used by every IN list
                // here.
                var Condicao = "AND " + CNPUtils.AjustaInSelect(ITEM_ESTOQUE, ListaItemEstoqueUpdate, "in", 995) + "";
                var IntegraEcommerce = "";

                // true writes 'S' and false writes 'N'. This is the reverse of the filter
                // ObterListaItemEstoqueEcommerce uses to find the rows to change.
                switch (filtro.HabilitarDesabilitaEcommerce)
                {
                    case true:
                        IntegraEcommerce = "SET INTEGRA_ECOMMERCE = 'S'";
                        break;
                    default:
                        IntegraEcommerce = "SET INTEGRA_ECOMMERCE = 'N'";
                        break;
                }

                // Both date columns receive the current time, formatted by DataHoraPSql for the
                // configured database. :Empresa and :Revenda are bound from the request.
                var sqlScript = $@"UPDATE PEC_ITEM_REVENDA
                                    {IntegraEcommerce}
	                                    ,DTA_ESTOQUE_ALTERADO = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
	                                    ,DTA_ULT_ALTERACAO = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
                                    WHERE EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda {Condicao}";

                var retorno = DbContext.ExecuteCommand(sqlScript, filtro, transaction);

                // Zero affected rows raises an exception, which the catch turns into a rollback.
                if (retorno == 0)
                {
                    throw new BeltaroException("Erro ao habilitar e-commerce para os itens selecionados.");
                }

                // This update is scoped by company only, so it refreshes the two e-commerce dates
                // on the company-level item rows that BuscarDadosEcommerce reads.
                sqlScript = $@"UPDATE PEC_ITEM_ESTOQUE
                                        SET DTA_ALTER_ECOMMERCE = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
	                                        ,DTA_ALTER_PRECO_ECOMMERCE = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
                                        WHERE EMPRESA = :Empresa
                                        {Condicao}";
                retorno = DbContext.ExecuteCommand(sqlScript, filtro, transaction);

                if (retorno == 0)
                {
                    throw new BeltaroException($"Erro ao atualizar os campos da integração e-commerce para os itens selecionados.");
                }
                else
                {
                    // The commit happens only after both updates have affected at least one row.
                    DbContext.CommitTransaction(transaction);
                }                
                }
                catch
                {
                    DbContext.RollbackTransaction(transaction);
                    // The bare throw rethrows the original exception unchanged after the rollback.
                    throw;
                }
            }

            return "Processo concluído.";

        }

        /// <summary>
        /// Never returns normally for a non-empty message. It builds a yes/no dialog and throws it
        /// inside a BeltaroException with OP_CONF and code 208, which ends the current request. An
        /// empty message does nothing.
        /// </summary>
        private void MessageDialog(string strMessagem)
        {
            if (!string.IsNullOrEmpty(strMessagem))
            {
                var objMensagem = ConfiguracoesComunsDeDialogo.PerguntaSimNao(strMessagem);
                throw new BeltaroException(OP_CONF, "", null, 208, "", objMensagem);
            }
        }

        /// <summary>
        /// With PerguntaVerificaInconsistencias false, each item is checked and the user is asked
        /// about missing fields. With it true, the four dimension fields are filled with defaults
        /// instead.
        /// </summary>
        private void VerificaInconsistencias(VerificaInconsistenciasRequestModel filtro, IDbTransaction transaction = null)
        {
            if (!filtro.PerguntaVerificaInconsistencias)
            {
                foreach (var obj in filtro.ListaItemEstoque)
                {
                    var campos = string.Empty;

                    // The returned string names the fields left empty for this item. An empty
                    // string means the item is complete.
                    campos = pecItemEstoqueFuncoes.ValidaItemInconsistencias(obj, campos);

                    if (campos.Contains("ALTURA") && campos.Contains("LARGURA") && campos.Contains("COMPRIMENTO") && campos.Contains("PESO"))
                    {
                        return;
                    }

                    // The first item with any missing field raises the question, and since
                    // MessageDialog throws, later items are not examined.
                    if (campos.Length > 0)
                    {
                        var strMensagem = $@"Existem itens selecionados com os campos [Código --> {obj.ItemEstoque}-{campos}] não preenchidos em seu cadastro.
                                            'Deseja prosseguir com o processo informando automaticamente o valor padrão [1] nesses campos para os itens com as informações não preenchidas?";

                        MessageDialog(strMensagem);
                    }
                }

            }
            else
            {
                // Each of the four columns gets the literal value 1, matching the value offered in
                // the confirmation message.
                List<DefineValorPadraoModel> ListaCampoPadrao = new List<DefineValorPadraoModel>()
                {
                    new DefineValorPadraoModel()
                    {
                        Campo = "ALTURA_ITEM",
                        ValorPadrao = "1"
                    },
                    new DefineValorPadraoModel()
                    {
                        Campo = "LARGURA_ITEM",
                        ValorPadrao = "1"
                    },
                    new DefineValorPadraoModel()
                    {
                        Campo = "COMPRIMENTO_ITEM",
                        ValorPadrao = "1"
                    },
                    new DefineValorPadraoModel()
                    {
                        Campo = "PESO_ITEM",
                        ValorPadrao = "1"
                    }
                };

                DefineValorPadrao(new DefineValorPadraoRequestModel()
                {
                    Empresa = filtro.Empresa,
                    ListaItemEstoque = filtro.ListaItemEstoque,
                    ListaCampoPadrao = ListaCampoPadrao

                }, transaction);
            }

        }

        /// <summary>
        /// Updates only the items that ProcuraInconsistencias returns as a comma list. A blank list
        /// means nothing is written.
        /// </summary>
        private void DefineValorPadrao(DefineValorPadraoRequestModel filtro, IDbTransaction transaction = null)
        {
            var ItemEstoque = pecItemEstoqueFuncoes.ProcuraInconsistencias(filtro);

            if (!string.IsNullOrWhiteSpace(ItemEstoque))
            {
                var Set = string.Empty;

                var SqlScript = "UPDATE PEC_ITEM_ESTOQUE";

                // Builds the SET clause, with " SET " before the first pair and ", " before the
                // rest. For example, " SET ALTURA_ITEM = 1, LARGURA_ITEM = 1, COMPRIMENTO_ITEM =
                // 1, PESO_ITEM = 1". The values are inserted without quotes.
                foreach (var obj in filtro.ListaCampoPadrao)
                {
                    if (Set == "")
                    {
                        Set = " SET " + obj.Campo + " = " + obj.ValorPadrao;
                    }
                    else
                    {
                        Set += ", " + obj.Campo + " = " + obj.ValorPadrao;
                    }
                }

                var Condicao = @" WHERE EMPRESA = :Empresa
                                        AND " + CNPUtils.AjustaInSelect(ITEM_ESTOQUE, ItemEstoque, "in", 995) + " ";

                SqlScript += Set + Condicao;

                // The request model supplies :Empresa. The update runs inside the caller's
                // transaction, so it commits or rolls back together with the e-commerce updates.
                int cont = DbContext.ExecuteCommand(SqlScript, filtro, transaction);

                // Zero affected rows raises an exception, which triggers the caller's rollback.
                if (cont == 0)
                {
                    throw new BeltaroException("Erro ao definir [' " + string.Join(",", filtro.ListaCampoPadrao) + " '] padrão para os itens selecionados");
                }
            }
        }

        /// <summary>
        /// Returns, for the given ids, the items whose current flag is the opposite of the one
        /// requested, together with the dimensions used by the inconsistency check.
        /// </summary>
        private List<InconsistenciasModel> ObterListaItemEstoqueEcommerce(int Empresa, int Revenda, string ItensEstoque, bool HabilitarDesabilitaEcommerce, IDbTransaction transaction = null)
        {
            var condicao = string.Empty;

            // Enabling selects rows currently 'N' and disabling selects rows currently 'S', so
            // items already in the target state are left out.
            switch (HabilitarDesabilitaEcommerce)
            {
                case true:
                    condicao = " AND PIR.INTEGRA_ECOMMERCE = 'N'";
                    break;
                default:
                    condicao = " AND PIR.INTEGRA_ECOMMERCE = 'S'";
                    break;
            }

            var SqlScript = @"SELECT
                                        PIE.ITEM_ESTOQUE ItemEstoque
                                        ,PIR.INTEGRA_ECOMMERCE IntegraEcommerce   
                                        ,PIE.ALTURA_ITEM AlturaItem
	                                    ,PIE.LARGURA_ITEM LarguraItem
	                                    ,PIE.COMPRIMENTO_ITEM ComprimentoItem
	                                    ,PIE.PESO_ITEM PesoItem
                                    FROM PEC_ITEM_ESTOQUE PIE
                                    INNER JOIN PEC_ITEM_REVENDA PIR ON(PIE.EMPRESA=PIR.EMPRESA AND PIE.ITEM_ESTOQUE=PIR.ITEM_ESTOQUE)
                                    WHERE PIE.EMPRESA = :Empresa
                                        AND PIR.REVENDA = :Revenda
	                                    AND " + CNPUtils.AjustaInSelect("PIE.ITEM_ESTOQUE", ItensEstoque, "in", 995) + @"
                                        " + condicao;

            // Only Empresa and Revenda are bound as parameters. The id list is already part of the
            // SQL text.
            return DbContext.ObterLista<InconsistenciasModel>(SqlScript, new { Empresa, Revenda }, transaction);
        }
    }
}
