/*
 * Registers local stock items with a remote REST service, one item at a time. EnviaItensNovos
 * selects active items of this company and branch that have no remote item code but whose group
 * already has a remote code. It posts each item to /item with its group nested in the request and
 * saves the returned id in PEC_ITEM_REVENDA. Each item gets its own transaction in the Transaction
 * property. A failure rolls back that item and is logged and rethrown, so earlier items stay
 * committed and later ones wait for the next run.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.DTO.Requests.Recapagem;
using MelveLin.DTO.Results.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Recapagem.Modulos
{
    public class JunIntegracaoItemModulo : BaseModulo
    {
        private readonly Int32 Empresa;
        private readonly Int32 Revenda;
        private readonly JunParametroModel Parametros;
        private readonly JunIntegracaoRestModulo junIntegracaoRest;
        private readonly JunLogModulo junLogModulo;

        /// <summary>
        /// Transaction of the item being processed, replaced on each loop pass.
        /// </summary>
        private DbTransaction Transaction { get; set; }

        public JunIntegracaoItemModulo(Int32 empresa, Int32 revenda)
        {
            this.Empresa = empresa;
            this.Revenda = revenda;
            Parametros = new JunParametroModulo().ObterRegistroJunParametro(new JunParametroBaseModel() { Empresa = Empresa, Revenda = Revenda });
            junIntegracaoRest = new JunIntegracaoRestModulo();
            // Log entries of this module are recorded under the JUN_ITEM_ESTOQUE key.
            junLogModulo = new JunLogModulo(empresa, revenda, Canonico.JUN_ITEM_ESTOQUE);
        }

        /// <summary>
        /// Each property matches a column alias of the query below. CodigoGrupoAlvodor and Grupo
        /// can be non-nullable because the IS NOT NULL filter and the inner-join equality exclude
        /// null values.
        /// </summary>
        public class DadosItem
        {
            public Int32 ItemEstoque { get; set; }
            public String DesItemEstoque { get; set; }
            public String UnidadeMedida { get; set; }
            public Int32 CodigoGrupoAlvodor { get; set; }
            public String DesGrupoAlvodor { get; set; }
            public String Marca { get; set; }
            public Int32 Grupo { get; set; }
        }

        public Boolean EnviaItensNovos()
        {
            List<JunRegistroLog> ListaLog = new List<JunRegistroLog>();
            // An item qualifies only when its marca and grupo have a JUN_GRUPO_PECAS row for the
            // same company and branch with a remote code. Items with status 'A' whose remote item
            // code is null or 0 are picked.
            String SQL = $@"select PIR.ITEM_ESTOQUE as ItemEstoque,
                                   PIE.DES_ITEM_ESTOQUE as DesItemEstoque,
                                   PIE.UNIDADE_MEDIDA as UnidadeMedida,
                                   JGP.CODIGO_GRUPO_ALVODOR as CodigoGrupoAlvodor,
                                   JGP.DES_GRUPO_ALVODOR as DesGrupoAlvodor,
                                   JGP.MARCA as Marca,
                                   JGP.GRUPO as Grupo
                              from PEC_ITEM_REVENDA PIR
                             inner join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                             inner join PEC_GRUPO PEG on (PIE.MARCA = PEG.MARCA and PIE.GRUPO = PEG.GRUPO)
                             inner join JUN_GRUPO_PECAS JGP on (JGP.EMPRESA = PIR.EMPRESA and JGP.REVENDA = PIR.REVENDA and PEG.MARCA = JGP.MARCA and PEG.GRUPO = JGP.GRUPO)
                             where PIR.EMPRESA = {Empresa}
                               and PIR.REVENDA = {Revenda}
                               and PIR.SITUACAO_ITEM = 'A'
                               and (PIR.CODIGO_ITEM_ALVODOR IS NULL
                                or PIR.CODIGO_ITEM_ALVODOR = 0)
                               and JGP.CODIGO_GRUPO_ALVODOR IS NOT NULL";
            // The selection runs outside any transaction; each item then opens its own
            // transaction.
            List<DadosItem> ListaDados = DbContext.ObterLista<DadosItem>(SQL);
            foreach (DadosItem Registro in ListaDados)
            {
                Transaction = DbContext.BeginTrasaction();
                try
                {
                    // Monta a request do grupo de pecas do item de estoque
                    JunGrupoRequest requestGrupo = new JunGrupoRequest()
                    {
                        cdGrupoApollo = $"{Registro.Marca}.{Registro.Grupo}",
                        cdGrupoErp = Registro.CodigoGrupoAlvodor,
                        descricao = Registro.DesGrupoAlvodor
                    };

                    // Monta a request do item de estoque
                    JunItemRequest request = new JunItemRequest()
                    {
                        id = 0,
                        descricao = Registro.DesItemEstoque,
                        grupo = requestGrupo,
                        idMarca = Parametros.IdMarcaItensAlvodor,
                        unMedida = Registro.UnidadeMedida,
                        cdItemApollo = Registro.ItemEstoque.ToString()
                    };

                    // Cadastra o item na alvodor atraves do endpoint
                    junLogModulo.AdicionaListaLog("S", $"Cadastro do Item na AlvoDor - Item {request.descricao}", MensagemDirecao.SAIDA, MensagemStatus.PENDENTE, MensagemTipo.ENVIO, "", "", "", request, ref ListaLog);
                    // The id returned by the service becomes the item's remote code. Storing it
                    // below makes the item drop out of the selection on the next run.
                    JunItemResult result = junIntegracaoRest.IntegracaoPost<JunItemResult>(Parametros, "/item", request);
                    junLogModulo.AdicionaListaLog("S", $"Retorno do cadastro do Item na AlvoDor - Item {result.id} - {result.descricao}", MensagemDirecao.ENTRADA, MensagemStatus.SUCESSO, MensagemTipo.RETORNO, "", "", "", result, ref ListaLog);

                    // Atualiza os dados do item na PEC_ITEM_REVENDA
                    SQL = $@"update PEC_ITEM_REVENDA set CODIGO_ITEM_ALVODOR = {result.id}
                              where EMPRESA = {Empresa}
                                and REVENDA = {Revenda}
                                and ITEM_ESTOQUE = {Registro.ItemEstoque}";
                    // Runs inside the item's transaction, so it takes effect only at the commit
                    // below.
                    DbContext.Execute(SQL, null, Transaction);

                    DbContext.CommitTransaction(Transaction);
                    junLogModulo.GravaLog(ref ListaLog);
                }
                catch (Exception ex)
                {
                    // Undoes only this item's update. The rethrow ends the loop, so the remaining
                    // items are tried on a later call.
                    DbContext.RollbackTransaction(Transaction);
                    junLogModulo.AdicionaListaLog("N", $"Falha ao enviar itens novos para a Alvodor", MensagemDirecao.NAO_INFORMADO, MensagemStatus.FALHA, MensagemTipo.EXCEPTION, BeltaroException.StackTraceList(new StackTrace(true)), ex.ToString(), ex.Message, null, ref ListaLog, true);
                    throw new BeltaroException(ex, $"Falha ao enviar itens novos", ex.ToString());
                }
            }

            return true;
        }

    }
}
