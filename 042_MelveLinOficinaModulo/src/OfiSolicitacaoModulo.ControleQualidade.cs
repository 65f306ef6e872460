/*
 * Reads and updates OFI_SOLICITACAO rows, the requests attached to a workshop service order
 * identified by company, branch and contact. The quality-control list joins each request with its
 * latest checklist answer and appends one extra road-test row. The maintenance flow first lists
 * requests and rejects cancelled or invoiced orders, then saves each request's approval,
 * new-defect and rework fields and may create a delivery checklist. The delivery checklist is
 * either copied from the contact's existing type 'E' checklist or seeded from the default
 * checklist set in the workshop parameters. Smaller helpers run existence checks, type lookups, a
 * reason picker and a pending-repair status update.
 */
using MelveLin.DTO.Enum;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.Manutencao;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Rotinas que envolve o banco de dados da tabela OFI_SOLICITACAO.
    /// </summary>
    public partial class OfiSolicitacaoModulo : BaseModulo, IOfiSolicitacaoModulo
    {
        #region Métodos CQ
        /// <summary>
        /// Builds the quality-control list for one contact and service order: one row per distinct
        /// request, then one extra row with NroSolicitacao 0 for the road test. Any database error
        /// is rethrown as BeltaroException with the original message as detail.
        /// </summary>
        public List<OfiSolicitacaoCQModel> ObterSolicitacoesCQ(int empresa, int revenda, long contato, int nroOs, System.Data.IDbTransaction transaction = null)
        {
            try
            {
                // Built from the same DbContext, so the road-test lookup below runs against the
                // same connection and can share the optional transaction.
                var vwbMobChecklistCqOsItemModulo = new VwbMobChecklistCqOsItemModulo(DbContext);
                // The company, branch, contact and SITUACAO <> 8 filters sit in the ON clause of
                // an inner join, so they filter the result just as a WHERE clause would. The left
                // join keeps requests that have no checklist answer yet, which leave SITUACAO and
                // AjusteFeito null. Its inner query keeps only the checklist row with the latest
                // DTA_REALIZACAO for each company, branch, order, ID and request. Only ID 0 rows
                // for the given order are matched. DISTINCT collapses the duplicates produced by
                // several service lines in OFI_SERVICO_OS.
                var query = @"
                                   select distinct (OS.NRO_SOLICITACAO) NroSolicitacao,
                                                    OS.DES_SOLICITACAO DesSolicitacao,
                                                    case
                                                      when OS.ID_VWB_COR_SERVICO in (1) then
                                                       'S'
                                                      else
                                                       'N'
                                                    end ApresentaChecklistRevisao,
                                                    CASE
                                                      WHEN OCS.IDENTIFICACAO = 'L' THEN
                                                       'S'
                                                      ELSE
                                                       'N'
                                                    END Lavagem,
                                                    MCOI.SITUACAO,
                                                    MCOI.AJUSTE_FEITO AjusteFeito
                                      from OFI_SOLICITACAO OS
                                     inner join OFI_SERVICO_OS OSO
                                        on (OS.CONTATO = OSO.CONTATO and OS.EMPRESA = OSO.EMPRESA and
                                           OS.REVENDA = OSO.REVENDA)
                                     inner join OFI_SERVICO OFIS
                                        on (OSO.EMPRESA = OFIS.EMPRESA and OSO.SERVICO = OFIS.SERVICO)
                                     inner join OFI_CATEGORIA_SERVICO OCS
                                        on (OFIS.EMPRESA = OCS.EMPRESA and
                                           OFIS.CATEGORIA_SERVICO = OCS.CATEGORIA_SERVICO)
                                       and OS.EMPRESA = :Empresa
                                       and OS.REVENDA = :Revenda
                                       and OS.CONTATO = :Contato
                                       and OS.SITUACAO <> 8
                                      left join (select MCOI.ID,
                                                        MCOI.NRO_OS,
                                                        MCOI.SITUACAO,
                                                        MCOI.DTA_REALIZACAO DTA_REALIZACAO,
                                                        MCOI.EMPRESA,
                                                        MCOI.REVENDA,
                                                        MCOI.NRO_SOLICITACAO,
                                                        MCOI.AJUSTE_FEITO
                                                   from VWB_MOB_CHECKLIST_CQ_OS_ITEM MCOI 
                                                   where MCOI.DTA_REALIZACAO =
                                           (SELECT max(MCOI1.DTA_REALIZACAO)
                                               from VWB_MOB_CHECKLIST_CQ_OS_ITEM MCOI1
                                              where MCOI.EMPRESA = MCOI1.EMPRESA
                                                and MCOI.REVENDA = MCOI1.REVENDA
                                                and MCOI.NRO_OS = MCOI1.NRO_OS
                                                and MCOI.ID = MCOI1.ID
                                                and MCOI.NRO_SOLICITACAO = MCOI1.NRO_SOLICITACAO)
                                    ) MCOI
                                        on (MCOI.ID = 0 and MCOI.NRO_OS = :NroOs and
                                           MCOI.NRO_SOLICITACAO = OS.NRO_SOLICITACAO 
                                           )";
                // Anonymous-object members are bound by name to the :Empresa, :Revenda, :Contato
                // and :NroOs placeholders.
                var objeto = new { empresa, revenda, contato, nroOs };
                var result = DbContext.ObterLista<OfiSolicitacaoCQModel>(query, objeto, transaction);

                // The road-test answer is stored outside OFI_SOLICITACAO, so it is read separately
                // and added as a synthetic row.
                var testeRodagem = vwbMobChecklistCqOsItemModulo.ObterSituacaoTesteRodagem(empresa, revenda, nroOs, transaction);
                // Request number 0 marks this row as the road-test question rather than a real
                // request, and 'N' keeps the revision checklist hidden for it.
                result.Add(new OfiSolicitacaoCQModel
                {
                    ApresentaChecklistRevisao = 'N',
                    NroSolicitacao = 0,
                    DesSolicitacao = "Foi necessário realizar teste de rodagem?",
                    Situacao = testeRodagem
                });

                return result;
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Erro ao obter solicitações.", ex.Message, new System.Diagnostics.StackTrace(true));
            }
        }
        #endregion
        /// <summary>
        /// Método que checa se existe solicitação de Revisão aguardando conclusão para a os informada.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="transaction"></param>
        /// <returns>True - Achou; False - Não achou</returns>
        public bool SolicitacaoRevisao(int Empresa, int Revenda, long Contato, System.Data.IDbTransaction transaction = null)
        {
            // Declared before the try block and assigned inside it, so both are reachable by the
            // code that follows the query.
            string Query;
            int? Retorno;

            try
            {
                // Matches only requests whose ID_VWB_COR_SERVICO is 1, the same value that turns
                // on ApresentaChecklistRevisao in the quality-control list.
                Query = @"
                            select OS.ID_VWB_COR_SERVICO 
                              from OFI_SOLICITACAO OS
                             where OS.EMPRESA = :Empresa
                               and OS.REVENDA = :Revenda
                               and OS.CONTATO = :Contato
                               and OS.ID_VWB_COR_SERVICO = 1
                ";

                // The only column selected is ID_VWB_COR_SERVICO, and the filter forces it to 1,
                // so a returned value means a revision request exists.
                Retorno = DbContext.ObterScalar<int?>(Query, new { Empresa, Revenda, Contato }, transaction);

                // A null scalar is read as no match, so the method returns false; any non-null
                // value returns true.
                return Retorno != null;
            }
            catch (Exception Excecao)
            {
                throw new BeltaroException("Erro ao checar solicitação.", Excecao.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Verifica exitencia da solicitação pela descrição em uma OS (OfiOrdemServico.Contato)
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pRevenda"></param>
        /// <param name="pContato"></param>
        /// <param name="pDescricao"></param>
        /// <param name="pFiltraCancelado">Se true, não traz as solicitações canceladas.</param>
        /// <returns></returns>
        public bool ExisteRegistroPelaDescricao(int pEmpresa, int pRevenda, long pContato, string pDescricao,char tipoServicoOs,string tipoServico, bool pFiltraCancelado = false)
        {
            // SITUACAO 8 is the value excluded when cancelled requests are filtered out; without
            // the flag, requests in every situation are counted.
            string vParam_Where = pFiltraCancelado ? " and SITUACAO <> 8" : string.Empty;
            // The stored description is compared after UPPER and TRIM, and the argument is
            // uppercased and trimmed the same way, so " troca de oleo " matches "TROCA DE OLEO". A
            // null pDescricao throws NullReferenceException before any query runs. No transaction
            // is passed, so the check runs outside any transaction the caller may hold.
            return ExisteRegistro("OFI_SOLICITACAO", $@"EMPRESA = :Empresa 
																					and REVENDA = :Revenda	
																					and CONTATO = :Contato
																					and TIPO_SERVICO_OS = :TipoServicoOs
																					and TIPO_SERVICO = :TipoServico
																					{vParam_Where}
																					and UPPER(TRIM(DES_SOLICITACAO)) = :Descricao", new {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                Descricao = pDescricao.ToUpper().Trim(),
                TipoServicoOs=tipoServicoOs,
                TipoServico=tipoServico }, null);
        }
        /// <summary>
        /// True when at least one request of the given company and branch belongs to the quote and
        /// has exactly the given situation; the contact is not part of the filter.
        /// </summary>
        public bool ExisteRegistroPorOrcamento(int empresa, int revenda, long orcamento, int situacao, IDbTransaction transaction = null)
        {
            return ExisteRegistro("OFI_SOLICITACAO",
                "Empresa = :Empresa AND Revenda = :Revenda AND NRO_ORCAMENTO = :NroOrcamento AND SITUACAO = :Situacao",
                new { Empresa = empresa, Revenda = revenda, NroOrcamento = orcamento, Situacao = situacao }, transaction);
        }

        /// <summary>
        /// Rejects cancelled and invoiced orders with status 412 before touching the database, then
        /// returns every request of the contact on the given service order.
        /// </summary>
        public SolicitacoesOsResponse RetornaSolicitacoesOS(ObterSolicitacoesOSRequest request)
        {
            if (request.SituacaoOS == EnumSituacaoOs.Cancelada)
            {
                throw new BeltaroException("Ordem de Serviço cancelada.", null, 412);
            }
            if (request.SituacaoOS == EnumSituacaoOs.Faturada)
            {
                throw new BeltaroException("Ordem de Serviço já encerrada.", null, 412);
            }

            // The joins with OFI_ORDEM_SERVICO and OFI_ATENDIMENTO make the request visible only
            // when the order and the attendance record both exist. The CASE turns approval 'S'
            // into 'Feito' and every other value, null included, into 'Pendente'.
            var query =
                @"SELECT  OS.NRO_SOLICITACAO                        AS NumeroSolicitacao, 
                                    OS.DES_SOLICITACAO                        AS DesSolicitacao,
                                    OS.SOLICITACAO_APROVADA                   AS SolicitacaoAprovada,
                                    CASE WHEN OS.SOLICITACAO_APROVADA = 'S'
                                           THEN 'Feito'
                                         WHEN OS.SOLICITACAO_APROVADA = 'N'
                                           THEN 'Pendente'
                                         ELSE 'Pendente'
                                    END                                       AS DescricaoSolicitacaoAprovada,
                                    OS.MOTIVO_RETRABALHO                      AS MotivoRetrabalho, 
                                    OS.NOVO_DEFEITO                           AS NovoDefeito, 
                                    OS.DES_NOVO_DEFEITO                       AS DesNovoDefeito 
                                        from OFI_SOLICITACAO OS 
                                    inner join OFI_ORDEM_SERVICO OOS 
                                        on (OOS.EMPRESA = OS.EMPRESA
                                        and OOS.REVENDA = OS.REVENDA 
                                        and OOS.CONTATO = OS.CONTATO) 
                                    inner join OFI_ATENDIMENTO OA 
                                        on (OA.EMPRESA = OS.EMPRESA 
                                        and OA.REVENDA = OS.REVENDA 
                                        and OA.CONTATO = OS.CONTATO) 
                                    where OOS.EMPRESA = :CodigoEmpresa 
                                        and OOS.REVENDA = :CodigoRevenda 
                                        and OOS.NRO_OS =  :NumeroOrdemServico 
                                        and OS.CONTATO =  :CodigoContato";

            // The request object itself supplies the parameters, so its CodigoEmpresa,
            // CodigoRevenda, NumeroOrdemServico and CodigoContato properties must match the
            // placeholder names.
            var solicitacoesOs = DbContext.ObterLista<SolicitacaoOs>(query, request);

            // The key fields are echoed from the request, and the rows are copied into a new list.
            var response = new SolicitacoesOsResponse
            {
                CodigoEmpresa = request.CodigoEmpresa,
                CodigoRevenda = request.CodigoRevenda,
                CodigoContato = request.CodigoContato,
                NumeroOrdemServico = request.NumeroOrdemServico,
                SolicitacoesOs = new List<SolicitacaoOs>(solicitacoesOs)
            };

            return response;
        }

		#region AtualizarSolicitacaoOS
		/// <summary>
		/// Applies the same cancelled and invoiced checks as RetornaSolicitacoesOS, then updates
		/// each request in its own statement. No transaction is passed to Execute, so items updated
		/// before a later failure stay written.
		/// </summary>
		public void AtualizarSolicitacaoOS(GravarManutencaoSolicitacaoRequest request)
        {
            if (request.SituacaoOS == EnumSituacaoOs.Cancelada)
            {
                throw new BeltaroException("Ordem de Serviço cancelada.", null, 412);
            }
            if (request.SituacaoOS == EnumSituacaoOs.Faturada)
            {
                throw new BeltaroException("Ordem de Serviço já encerrada.", null, 412);
            }

            foreach (var item in request.SolicitacoesOs)
            {
                try
                {
                    // Every item needs an approval value. The exception raised here is caught by
                    // the catch below and rethrown as "Erro ao gravar solicitação.", with this
                    // text as the detail.
                    if (item.SolicitacaoAprovada == null)
                    {
                        throw new BeltaroException($"Favor preencher a situação da solicitação {item.NumeroSolicitacao} para continuar", null, 412);
                    }

                    // The new-defect description is kept only when NovoDefeito equals 83; for any
                    // other value, null included, it is blanked before the update.
                    if ((int?)item.NovoDefeito != 83)
                    {
                        item.DesNovoDefeito = "";
                    }


                    var query =
                        @"UPDATE OFI_SOLICITACAO
                            SET
                                SOLICITACAO_APROVADA = :SolicitacaoAprovada,
                                NOVO_DEFEITO = :NovoDefeito,
                                DES_NOVO_DEFEITO = :DesNovoDefeito";

                    // The rework reason column is added only when a value is sent, so a null
                    // MotivoRetrabalho leaves the stored reason unchanged instead of clearing it.
                    if (item.MotivoRetrabalho != null)
                    {
                        query += ", MOTIVO_RETRABALHO = :MotivoRetrabalho";
                    }

                    query +=
                        @" WHERE EMPRESA = :CodigoEmpresa 
                               AND REVENDA = :CodigoRevenda 
                               AND CONTATO = :CodigoContato 
                               AND NRO_SOLICITACAO = :NumeroSolicitacao";

                    // The char-like values are sent as strings through ToString, and a null
                    // NovoDefeito is sent as null.
                    DbContext.Execute(query, new
                    {
                        SolicitacaoAprovada = item.SolicitacaoAprovada?.ToString(),
                        NovoDefeito = item.NovoDefeito?.ToString(),
                        item.DesNovoDefeito,
                        item.MotivoRetrabalho,
                        request.CodigoEmpresa,
                        request.CodigoRevenda,
                        request.CodigoContato,
                        item.NumeroSolicitacao
                    });
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Erro ao gravar solicitação.", ex.Message,
                        new System.Diagnostics.StackTrace(true));
                }

                // The delivery checklist is created only when at least one request does not have
                // approval value 83.
                if (!InspecaoFinalPodeSerRealizada(request.SolicitacoesOs))
                {
                    CriarCheckListEntregaOficina(request.CodigoEmpresa, request.CodigoRevenda, request.CodigoContato, request.CodigoUsuario);
                }

                // The order's final-inspection flag is written with the value taken from the
                // request.
                new OfiOrdemServicoModulo().AtualizaInspecaoFinalizada(request.CodigoEmpresa, request.CodigoRevenda, request.NumeroOrdemServico, request.InspecaoFinalizada);
            }
        }

        /// <summary>
        /// True only when every item's approval equals 83. An empty list returns true, because All
        /// over no elements is true.
        /// </summary>
        public bool InspecaoFinalPodeSerRealizada(List<SolicitacaoOs> lista)
        {
            return lista.All(item => (int?)item.SolicitacaoAprovada == 83);
        }

        /// <summary>
        /// Creates a new type 'E' delivery checklist, a header plus items, for the contact. If type
        /// 'E' records already exist, their items are copied with the new timestamp. Otherwise the
        /// default delivery checklist from the workshop parameters is used, with every item
        /// pending.
        /// </summary>
        public void CriarCheckListEntregaOficina(int empresa, int revenda, long contato, int usuario)
        {
            OfiCheckVeiculoItemModulo _ofiCheckVeiculoItemModulo = new OfiCheckVeiculoItemModulo();
            OfiCheckVeiculoModulo _ofiCheckVeiculoModulo = new OfiCheckVeiculoModulo();
            var listaRegistroOficina = _ofiCheckVeiculoModulo.ObterRegistroOfiCheckVeiculoTipoE(new OfiCheckVeiculoBaseModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato
            });

            // A single timestamp is shared by the header and all items, so the items link to the
            // header created in this call.
            DateTime dtaRealizacao = DateTime.Now;

            if (listaRegistroOficina.Count > 0)
            {
                var listaChecklistItemOrigem = _ofiCheckVeiculoItemModulo.ObterListaOfiChkVeiculoItem(empresa, revenda, (int)contato, dtaRealizacao);

                // The header is inserted even when the source item list turns out to be empty.
                InserirRegistroCapa(empresa, revenda, contato, dtaRealizacao, usuario);

                if (listaChecklistItemOrigem.Count > 0)
                {
                    foreach (var item in listaChecklistItemOrigem)
                    {
                        _ofiCheckVeiculoItemModulo.Insere(new OfiChkVeiculoItemModel()
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = contato,
                            DtaRealizacao = dtaRealizacao,
                            Tipo = 'E',
                            Ordem = item.Ordem,
                            Observacao = item.Observacao,
                            Checklist = item.Checklist,
                            Situacao = item.Situacao
                        });
                    }
                }
            }
            else
            {
                //Insere o check list padrão preenchido com situação "P" = pendente, para ser validado pelo cliente.
                int codigoChecklist = new OfiParametroModulo(empresa, revenda).CheckListPadraoEntrega ?? 0;
                // A missing parameter becomes 0 through ??, and the method throws 412 before
                // inserting anything, so no header is left without items.
                if (codigoChecklist == 0)
                {
                    throw new BeltaroException("O campo Check List padrão para entrega do veículo tem que ser informado nos parametros de Oficina.", null, 412);
                }

                InserirRegistroCapa(empresa, revenda, contato, dtaRealizacao, usuario);

                // Reads every item of the configured checklist for this company and branch, each
                // carrying its order and checklist code.
                var listaCheckOrigem = new VeiListaVerificacaoItemModulo(null).GetTodosItemLista(empresa, revenda, codigoChecklist);

                foreach (var item in listaCheckOrigem)
                {
                    _ofiCheckVeiculoItemModulo.Insere(new OfiChkVeiculoItemModel()
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Contato = contato,
                        DtaRealizacao = dtaRealizacao,
                        Tipo = 'E',
                        Ordem = (int)item.Ordem,
                        Checklist = item.Checklist,
                        Situacao = 'P',
                        Observacao = ""
                    });
                }
            }

        }

        /// <summary>
        /// Inserts the type 'E' header that the checklist items are attached to through company,
        /// branch, contact and DtaRealizacao.
        /// </summary>
        private void InserirRegistroCapa(int empresa, int revenda, long contato, DateTime dtaRealizacao, int usuario)
        {
            new OfiCheckVeiculoModulo().Insere(new OfiCheckVeiculoModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                DtaRealizacao = dtaRealizacao,
                UsuResponsavel = usuario,
                Tipo = 'E'
            });
        }

        #endregion

        #region RetornaTipoServicoOsOrcamento
        /// <summary>
        /// Retorna Valor de enum EnumTipoServicoOs com letra desejada
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="orcamento"></param>
        /// <param name="dbTransaction"></param>
        /// <returns></returns>

        public string RetornaTipoServicoOsOrcamento(int empresa, int revenda, long contato, int orcamento, IDbTransaction dbTransaction = null)
        {
            // Reads TIPO_SERVICO_OS for a quote on a contact, returning it as a string.
            return DbContext.Obter<string>(@"SELECT TIPO_SERVICO_OS
                           from OFI_SOLICITACAO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_ORCAMENTO = :orcamento", new { empresa, revenda, contato, orcamento }, dbTransaction);
        }
        #endregion

        #region SelRegistroMotivoRetrabalho
        /// <summary>
        /// Sets up and runs a single-choice picker over the reasons in GER_MOTIVO with TIPO_MOTIVO
        /// 'Y' for the company and branch, sorted by description. Code is the key column and
        /// Description the shown text, and the caller's previous selection is passed in.
        /// </summary>
        public SelRegistro SelRegistroMotivoRetrabalho(SelRegistroMotivoRetrabalhoRequest pFiltro)
        {
            SelRegistro light = new SelRegistro();
            light.fChaveTipoString = false;
            light.fCampoChave = "Código";
            light.fCampoDescricao = "Descrição";
            light.fSeparadorCampo = ".";
            light.fSeparadorRegistro = ",";
            light.Colunas = new string[] { "Código", "Descrição" };
            light.fCommandText =
                $@"select MOTIVO, DES_MOTIVO
								from GER_MOTIVO
								where EMPRESA  = {pFiltro.Empresa}
								and REVENDA = {pFiltro.Revenda}
								and TIPO_MOTIVO = 'Y'
								order by DES_MOTIVO ";
            light.fIndice = 0;
            light.fMultiplaEscolha = false;
            light.fSelecionados = pFiltro.Selecionados;
            light.fCaption = $"Selecione um registro";
            // The picker is executed here, so the returned object already holds the query result.
            light.execute();
            return light;

        }
        #endregion

        #region ObterOfiSolicitacoes
        /// <summary>
        /// Lists a contact's requests, narrowed by the service types that have a count above zero
        /// in ofiOrdSer. The contact bound to the query comes from ofiOrdSer.Contato.
        /// </summary>
        public List<OfiSolicitacoes> ObterOfiSolicitacoes(int empresa, int revenda, int contato, ObterOrdemServicoManutencaoSolicitacoesAtivasModel ofiOrdSer, bool Orcamento = false)
        {
            string query = string.Empty;

            if (ofiOrdSer != null)
            {
                string tipoServicoOs = "";

                // Builds a quoted IN list in the fixed order E, I, R, G. For example,
                // ServicoExterno 2, ServicoInterno 0 and ServicoRevisao 1 give "'E', 'R'"; the
                // comma is added only when the list already has an entry.
                if (ofiOrdSer.ServicoExterno > 0) tipoServicoOs = "'E'";
                if (ofiOrdSer.ServicoInterno > 0) tipoServicoOs += string.IsNullOrEmpty(tipoServicoOs) ? "'I'" : $", 'I'";
                if (ofiOrdSer.ServicoRevisao > 0) tipoServicoOs += string.IsNullOrEmpty(tipoServicoOs) ? "'R'" : $", 'R'";
                if (ofiOrdSer.ServicoGarantia > 0) tipoServicoOs += string.IsNullOrEmpty(tipoServicoOs) ? "'G'" : $", 'G'";

                query =
                    $@"Select NRO_SOLICITACAO NroSolicitacao,
	                               NRO_ORCAMENTO NroOrcamento,
	                               DES_SOLICITACAO DesSolicitacao,
	                               TIPO_SERVICO TipoServico,
	                               TIPO_SERVICO_OS TipoServicoOs,
	                               RECLAME_CLIENTE_RENAULT ReclameClienteRenault,
	                               DES_DIAGNOSTICO DesDiagnostico,
	                               CONTADOR_CUPOM_FISCAL ContadorCupomFiscal,
	                               NUMERO_COO NumeroCoo,
	                               COD_CCC_RECLAMACAO CodCccReclamacao 
                            from OFI_SOLICITACAO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and CONTATO = :contato";

                // Quote mode keeps situations 1 and 2 and ignores the service types. Otherwise
                // situations 6, 7 and 9 are kept, across all types when no count is above zero, or
                // restricted to the collected types.
                if (Orcamento)
                {
                    query += " and SITUACAO in (1, 2)";
                }
                else if (string.IsNullOrEmpty(tipoServicoOs))
                {
                    query += " and SITUACAO in (6, 7, 9)";
                }
                else
                {
                    query += " and TIPO_SERVICO_OS in (" + tipoServicoOs + ") and SITUACAO in (6, 7, 9)";
                }
                query += " Order by NRO_SOLICITACAO";
            }
            return DbContext.ObterLista<OfiSolicitacoes>(query, new
            {
                empresa,
                revenda,
                contato = ofiOrdSer?.Contato
            });
        }
        #endregion

        /// <summary>
        /// Sets STATUS_REPARO_PEND, 'P' by default, on every request of the contact whose SITUACAO
        /// is 8. Rows in any other situation are left as they are.
        /// </summary>
        public void UpdateStatusReparoPend(int empresa, int revenda, int contatoReparoPend, IDbTransaction transaction = null, string status = "P")
        {
            string query =
                @"update OFI_SOLICITACAO
                           set STATUS_REPARO_PEND = :status
                           where CONTATO = :contatoReparoPend
                             and EMPRESA = :empresa
                             and REVENDA = :revenda
                             and SITUACAO = 8";
            // The optional transaction is passed through, so the update commits or rolls back
            // together with the caller's other work.
            DbContext.ExecuteCommand(query, new { empresa, revenda, contatoReparoPend, status }, transaction);
        }
    }
}
