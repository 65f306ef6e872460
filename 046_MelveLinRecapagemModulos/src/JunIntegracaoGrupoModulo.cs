/*
 * Synchronizes part groups in both directions between the local JUN_GRUPO_PECAS table and a remote
 * REST service. EnviaGruposNovos pushes local groups that have no remote code or are flagged 'N'.
 * AtualizaGruposPendentes pulls the remote list and matches each entry to a local row, first by
 * its "Marca.Grupo" key and then by remote code. It then creates or updates that row and confirms
 * receipt remotely. Each group runs in its own transaction held in the shared Transaction
 * property, so groups already done stay committed when a later one fails; every failure is logged
 * and rethrown, which ends the run.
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
    public class JunIntegracaoGrupoModulo : BaseModulo
    {
        private readonly Int32 Empresa;
        private readonly Int32 Revenda;
        private readonly JunParametroModel Parametros;
        private readonly JunIntegracaoRestModulo junIntegracaoRest;
        private readonly JunGrupoPecasModulo junGrupoPecasModulo;
        private readonly JunLogModulo junLogModulo;

        /// <summary>
        /// Holds the transaction of the group being processed. It is replaced at the start of each
        /// loop pass and passed to every database call of that pass, so those calls commit or roll
        /// back together.
        /// </summary>
        private DbTransaction Transaction { get; set; }

        public JunIntegracaoGrupoModulo(Int32 empresa, Int32 revenda)
        {
            this.Empresa = empresa;
            this.Revenda = revenda;
            // Parameters are read once per instance and reused by every REST call this instance
            // makes.
            Parametros = new JunParametroModulo().ObterRegistroJunParametro(new JunParametroBaseModel() { Empresa = Empresa, Revenda = Revenda });
            junIntegracaoRest = new JunIntegracaoRestModulo();
            // Uses this module's DbContext, so its updates can join the transactions opened here.
            junGrupoPecasModulo = new JunGrupoPecasModulo(DbContext);
            junLogModulo = new JunLogModulo(Empresa, Revenda, Canonico.JUN_GRUPO_PECAS);
        }

        /// <summary>
        /// Target of the query in EnviaGruposNovos; each property matches a column alias there.
        /// CodigoGrupoAlvodor is nullable because the query selects rows whose remote code is still
        /// null.
        /// </summary>
        private class DadosGrupo
        {
            public Int32 Sequencia { get; set; }
            public String Marca { get; set; }
            public Int32 Grupo { get; set; }
            public String DesGrupo { get; set; }
            public Int32? CodigoGrupoAlvodor { get; set; }
        }

        public Boolean EnviaGruposNovos()
        {
            List<JunRegistroLog> ListaLog = new List<JunRegistroLog>();
            // Selects groups of this company and branch whose remote code is null or 0, or whose
            // send status is 'N'. The inner join with PEC_GRUPO supplies the description and drops
            // rows that have no matching local group.
            String SQL = $@"select JGP.SEQUENCIA as Sequencia,
                                   JGP.MARCA as Marca,
                                   JGP.GRUPO as Grupo,
                                   PEG.DES_GRUPO as DesGrupo,
                                   JGP.CODIGO_GRUPO_ALVODOR as CodigoGrupoAlvodor
                              from JUN_GRUPO_PECAS JGP
                             inner join PEC_GRUPO PEG on (JGP.MARCA = PEG.MARCA and JGP.GRUPO = PEG.GRUPO)
                             where JGP.EMPRESA = {Empresa}
                               and JGP.REVENDA = {Revenda}
                               and ((JGP.CODIGO_GRUPO_ALVODOR is null
                                or JGP.CODIGO_GRUPO_ALVODOR = 0)
                                or JGP.STATUS_ENVIO_ALVODOR = 'N')";
            List<DadosGrupo> ListaDados = DbContext.ObterLista<DadosGrupo>(SQL);
            foreach (DadosGrupo Registro in ListaDados)
            {
                // One transaction per group, so a failure undoes only the current group's status
                // update.
                Transaction = DbContext.BeginTrasaction();
                try
                {
                    // The remote key is built as marca and grupo joined by a dot: marca "ABC" with
                    // grupo 12 gives "ABC.12". A group never sent has a null code, which
                    // GetValueOrDefault turns into 0.
                    JunGrupoRequest request = new JunGrupoRequest()
                    {
                        cdGrupoApollo = $"{Registro.Marca}.{Registro.Grupo}",
                        cdGrupoErp = Registro.CodigoGrupoAlvodor.GetValueOrDefault(),
                        descricao = Registro.DesGrupo
                    };
                    junLogModulo.AdicionaListaLog("S", $"Envio do Grupo de Itens na AlvoDor - Grupo {request.cdGrupoApollo}", MensagemDirecao.SAIDA, MensagemStatus.PENDENTE, MensagemTipo.ENVIO, "", "", "", request, ref ListaLog);
                    JunGrupoResult result = junIntegracaoRest.IntegracaoPost<JunGrupoResult>(Parametros, "/grupo", request);
                    junLogModulo.AdicionaListaLog("S", $"Retorno do envio do Grupo de Itens na AlvoDor - Grupo {result.cdGrupoApollo}", MensagemDirecao.ENTRADA, MensagemStatus.SUCESSO, MensagemTipo.RETORNO, "", "", "", result, ref ListaLog);
                    // Saves the description and code returned by the service and sets status 'C'.
                    // The row then leaves the selection above, unless the returned code is 0.
                    junGrupoPecasModulo.AtualizaStatusEnvio("C", result.descricao, result.cdGrupoErp, new JunGrupoPecasBaseModel() { Empresa = Empresa, Revenda = Revenda, Sequencia = Registro.Sequencia }, Transaction);
                    DbContext.CommitTransaction(Transaction);
                    // The log list is written only after the commit has succeeded.
                    junLogModulo.GravaLog(ref ListaLog);
                }
                catch (Exception ex)
                {
                    // Only the current group is rolled back, because earlier groups are already
                    // committed. The rethrow stops the loop, so later groups are left for the next
                    // run.
                    DbContext.RollbackTransaction(Transaction);
                    junLogModulo.AdicionaListaLog("N", $"Falha ao enviar grupos novos", MensagemDirecao.NAO_INFORMADO, MensagemStatus.FALHA, MensagemTipo.EXCEPTION, BeltaroException.StackTraceList(new StackTrace(true)), ex.ToString(), ex.Message, null, ref ListaLog, true);
                    throw new BeltaroException(ex, $"Falha ao enviar grupos novos", ex.ToString());
                }
            }

            return true;
        }

        /// <summary>
        /// Fetches the remote group list with GET /grupo and mirrors each entry locally. A fetch
        /// failure is logged and rethrown before any database work starts.
        /// </summary>
        public Boolean AtualizaGruposPendentes()
        {
            List<JunRegistroLog> ListaLog = new List<JunRegistroLog>();
            List<JunGrupoResult> ListaGrupo = new List<JunGrupoResult>();

            // Busca na AlvoDor os grupos pendentes
            try
            {
                junLogModulo.AdicionaListaLog("S", $"Busca de Grupo de Itens na AlvoDor - URL {Parametros.UrlServico}", MensagemDirecao.CONSULTA, MensagemStatus.PENDENTE, MensagemTipo.ENVIO, "", "", "", null, ref ListaLog);
                ListaGrupo = junIntegracaoRest.IntegracaoGetLista<JunGrupoResult>(Parametros, "/grupo");
                junLogModulo.AdicionaListaLog("S", $"Retorno da busca de Grupo de Itens na AlvoDor - URL {Parametros.UrlServico}", MensagemDirecao.ENTRADA, MensagemStatus.SUCESSO, MensagemTipo.RETORNO, "", "", "", ListaGrupo, ref ListaLog);
            }
            catch (Exception ex)
            {
                junLogModulo.AdicionaListaLog("N", $"Falha ao buscar grupos pendentes", MensagemDirecao.NAO_INFORMADO, MensagemStatus.FALHA, MensagemTipo.EXCEPTION, BeltaroException.StackTraceList(new StackTrace(true)), ex.ToString(), ex.Message, null, ref ListaLog, true);
                throw new BeltaroException(ex, $"Falha ao buscar grupos pendentes", ex.ToString());
            }

            // Each remote group gets its own transaction, and the confirmation is sent only after
            // the local row has been written.
            foreach (JunGrupoResult Grupo in ListaGrupo)
            {
                JunGrupoPecasModel JunGrupoPecas = null;
                String Marca = "";
                Int32 Grupo_ = 0;
                Transaction = DbContext.BeginTrasaction();
                try
                {
                    // Busca o grupo de itens no DMS pela marca e grupo do parametro cdGrupoApollo da AlvoDor
                    if (!String.IsNullOrEmpty(Grupo.cdGrupoApollo))
                    {
                        // "ABC.12" splits into "ABC" and "12", giving marca ABC and grupo 12. For
                        // "ABC.12.3" only the first two parts are used. A value without a dot
                        // skips to the lookup by code. A non-numeric second part makes Int32.Parse
                        // throw, which rolls back this group and ends the run.
                        String[] ParametrosGrupo = Grupo.cdGrupoApollo.Split(".");
                        if (ParametrosGrupo.Length > 1)
                        {
                            Marca = ParametrosGrupo[0];
                            Grupo_ = Int32.Parse(ParametrosGrupo[1]);
                            JunGrupoPecas = junGrupoPecasModulo.ObterRegistroJunGrupoPecas(Empresa, Revenda, Marca, Grupo_, Transaction);
                        }
                    }

                    // Busca o grupo de itens no DMS pelo parametro cdGrupoErp caso o parametro cdGrupoApollo venha vazio
                    if (JunGrupoPecas == null)
                    {
                        // The second lookup also runs when the key was well formed but matched no
                        // local row.
                        JunGrupoPecas = junGrupoPecasModulo.ObterRegistroJunGrupoPecas(Empresa, Revenda, Grupo.cdGrupoErp, Transaction);
                        if (JunGrupoPecas != null)
                        {
                            Marca = JunGrupoPecas.Marca;
                            // A row created below with a null Grupo can be matched here, so a
                            // null Grupo is read as 0.
                            Grupo_ = JunGrupoPecas.Grupo.GetValueOrDefault();
                        }
                    }

                    // Se o grupo de itens não foi encontrado no DMS então cria um novo registro caso contrário atualiza os dados
                    if (JunGrupoPecas == null)
                    {
                        // The new row has null Marca and Grupo, so the inner join in
                        // EnviaGruposNovos never selects it. Its sequence is taken inside the same
                        // transaction, and status 'C' marks it as received.
                        JunGrupoPecas = new JunGrupoPecasModel()
                        {
                            Empresa = Empresa,
                            Revenda = Revenda,
                            Sequencia = new Geral.FuncoesGerais(DbContext).BuscaProximoNumeroTran(Empresa, Revenda, "JUN_GRUPO_PECAS", "SEQUENCIA", 1, "", 0, Transaction),
                            Marca = null,
                            Grupo = null,
                            CodigoGrupoAlvodor = Grupo.cdGrupoErp,
                            DesGrupoAlvodor = Grupo.descricao,
                            StatusEnvioAlvodor = 'C'
                        };
                        // The insert and the confirmation below share the transaction, so a failed
                        // confirmation also removes this new row.
                        junGrupoPecasModulo.CriaRegistroJunGrupoPecas(JunGrupoPecas, Transaction);
                    }
                    else
                    {
                        // An existing row keeps its Marca and Grupo; only the remote description
                        // and code are overwritten.
                        JunGrupoPecas.DesGrupoAlvodor = Grupo.descricao;
                        JunGrupoPecas.CodigoGrupoAlvodor = Grupo.cdGrupoErp;
                        junGrupoPecasModulo.AlteraRegistroJunGrupoPecas(JunGrupoPecas, new JunGrupoPecasBaseModel() { Empresa = Empresa, Revenda = Revenda, Sequencia = JunGrupoPecas.Sequencia }, Transaction);
                    }

                    // Envia o codigo do grupo como confirmação de entrega            
                    junLogModulo.AdicionaListaLog("S", $"Envia confirmação de Grupo de Itens na AlvoDor - Grupo {Grupo.cdGrupoErp}", MensagemDirecao.SAIDA, MensagemStatus.PENDENTE, MensagemTipo.ENVIO, "", "", "", Grupo, ref ListaLog);
                    // The confirmation PUT runs before the commit, so if it throws, the local
                    // create or update for this group is rolled back.
                    JunGrupoResult result = junIntegracaoRest.IntegracaoConfirmacaoPut<JunGrupoResult>(Parametros, $"/grupo/confirma/{Grupo.cdGrupoErp}");
                    junLogModulo.AdicionaListaLog("S", $"Retorno do envio da confirmação de Grupo de Itens na AlvoDor - Grupo {Grupo.cdGrupoErp}", MensagemDirecao.ENTRADA, MensagemStatus.SUCESSO, MensagemTipo.RETORNO, "", "", "", result, ref ListaLog);

                    // Atualiza o status de confirmação de entrega
                    junGrupoPecasModulo.AtualizaStatusEnvio("C", Grupo.descricao, Grupo.cdGrupoErp, new JunGrupoPecasBaseModel() { Empresa = Empresa, Revenda = Revenda, Sequencia = JunGrupoPecas.Sequencia }, Transaction);
                    DbContext.CommitTransaction(Transaction);
                    junLogModulo.GravaLog(ref ListaLog);
                }
                catch (Exception ex)
                {
                    // Rolls back the current group only; groups already confirmed stay committed,
                    // and the rethrow ends the loop.
                    DbContext.RollbackTransaction(Transaction);
                    junLogModulo.AdicionaListaLog("N", $"Falha ao atualizar grupos pendentes", MensagemDirecao.NAO_INFORMADO, MensagemStatus.FALHA, MensagemTipo.EXCEPTION, BeltaroException.StackTraceList(new StackTrace(true)), ex.ToString(), ex.Message, null, ref ListaLog, true);
                    throw new BeltaroException(ex, $"Falha ao atualizar grupos pendentes", ex.ToString());
                }
            }

            return true;
        }
    }
}
