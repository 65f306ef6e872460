/*
 * Manages third-party service requisitions of the workshop. It reads them, searches them with
 * filters built into SQL, and moves them between the situations P, A, N, D and F. Approve, reject
 * and reopen each first check the workshop parameter that enables the feature, then permission
 * codes and the current situation read by ObterRegistro. Each then writes through DbContext and
 * finally posts an internal message to the requester. Value changes pass through Salvar, which
 * also pushes the sale value into the linked O.S. service and solicited service, while the markup
 * checks compare sale and cost against the percentage kept in the workshop parameters.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Text;
using System.Text.RegularExpressions;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// All data access goes through the DbContext inherited from BaseModulo. Several methods create
    /// sibling modules on that same context, sharing it and, where one is passed, the open
    /// transaction.
    /// </summary>
    public class OfiRequisicaoServicoTerceirosModulo : BaseModulo
    {
        /// <summary>
        /// The optional context is handed unchanged to BaseModulo.
        /// </summary>
        public OfiRequisicaoServicoTerceirosModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        /// <summary>
        /// Gathers the start-up flags for the screen: whether the user holds each of the permission
        /// codes 284, 848, 865, 866, 867 and 868, and whether the feature is enabled for the given
        /// empresa and revenda. Each flag comes from its own call.
        /// </summary>
        public ResponseInicializacaoModel ObterParametrosInicializacao(int empresa, int revenda, int usuario)
        {
            var retorno = new ResponseInicializacaoModel();
            // One FuncoesGerais on the shared context serves all six permission checks.
            var funcoesGerais = new FuncoesGerais(DbContext);

            retorno.PossuiPermissaoFuncao284 = funcoesGerais.PermissaoFuncao(usuario, 284);
            retorno.PossuiPermissaoFuncao848 = funcoesGerais.PermissaoFuncao(usuario, 848);
            retorno.PossuiPermissaoFuncao865 = funcoesGerais.PermissaoFuncao(usuario, 865);
            retorno.PossuiPermissaoFuncao866 = funcoesGerais.PermissaoFuncao(usuario, 866);
            retorno.PossuiPermissaoFuncao867 = funcoesGerais.PermissaoFuncao(usuario, 867);
            retorno.PossuiPermissaoFuncao868 = funcoesGerais.PermissaoFuncao(usuario, 868);
            retorno.UsaRequisicaoServicoTerceiro = UsaRequisicaoServicoTerceiro(empresa, revenda);

            return retorno;
        }

        /// <summary>
        /// Builds the approver picker through GerUsuarioModulo with permission code 848. In
        /// maintenance mode the requester must be known and is passed after a 0 in the id array.
        /// Otherwise the array is new int[1], a single element holding 0.
        /// </summary>
        public static SelRegistro SelRegistroUsuarioAprovador(RequestSelRegistroUsuarioAprovadorModel model)
        {
            // A maintenance call without a requester is refused before any lookup is made.
            if (model.Manutencao && !model.UsuarioSolicitante.HasValue)
                throw new BeltaroException("Usuário Solicitante deve ser informado!", (int?)null, null);
            else if (model.Manutencao)
                return GerUsuarioModulo.SelRegistroUsuario(new int[] { 0, model.UsuarioSolicitante.Value }, 848);
            else
                return GerUsuarioModulo.SelRegistroUsuario(new int[1], 848);
        }

        /// <summary>
        /// Delegates the revenda picker to GerRevendaModulo for the Oficina system with function
        /// 284. selecionados carries the entries already chosen, and multiplaEscolha defaults to
        /// allowing several.
        /// </summary>
        public static SelRegistro SelRegistroRevenda(int empresa, int usuario, string selecionados = "",
            bool multiplaEscolha = true)
        {
            return GerRevendaModulo.SelRegistroRevenda(empresa, usuario, MelveLin.Geral.Enumerados.Sistemas.Oficina,
                multiplaEscolha, funcao: 284, selecionados: selecionados);
        }

        /// <summary>
        /// Reads the raw requisition row by its three-part key with no joins, so the row comes back
        /// even when the related O.S., client or user rows are missing. Aprovar, Reprovar and
        /// Reabrir rely on it for the Situacao, the values and the requester, and they treat a null
        /// result as not found.
        /// </summary>
        public RequicaoServicoTerceirosModel ObterRegistro(int empresa, int revenda, int nroRequisicao)
        {
            var query = @"SELECT REQ.EMPRESA Empresa,
                                 REQ.REVENDA Revenda,
                                 REQ.NRO_REQUISICAO_SERV NroRequisicaoServ,
                                 REQ.FORNECEDOR Fornecedor,
                                 REQ.NRO_OS NroOs,
                                 REQ.NRO_LANCAMENTO NroLancamento,
                                 REQ.SERVICO_SOLICITADO ServicoSolicitado,
                                 REQ.VALOR Valor,
                                 REQ.VALOR_CUSTO ValorCusto,
                                 REQ.SITUACAO Situacao,
                                 REQ.USUARIO_SOLICITANTE UsuarioSolicitante,
                                 REQ.DATA_SOLICITACAO DataSolicitacao,
                                 REQ.OBS_SOLICITANTE ObsSolicitante,
                                 REQ.USUARIO_APROVADOR UsuarioAprovador,
                                 REQ.DATA_RESPOTA_APROVADOR DataRespotaAprovador,
                                 REQ.OBS_APROVADOR ObsAprovador,
                                 REQ.CONTATO_NF ContatoNf,
                                 REQ.DATA_NOTA_SERVICO DataNotaServico,
                                 REQ.DATA_REABRIU_REQAPR DataReabriuReqapr,
                                 REQ.USUARIO_REABRIU_REQAPR UsuarioReabriuReqapr
                            FROM OFI_REQUISICAO_SERVTERC REQ
                           WHERE REQ.EMPRESA = :empresa
                             AND REQ.REVENDA = :revenda
                             AND REQ.NRO_REQUISICAO_SERV = :nroRequisicao";
            return DbContext.Obter<RequicaoServicoTerceirosModel>(query, new { empresa, revenda, nroRequisicao });
        }
        
        /// <summary>
        /// Rejects a search that has no usable filter, and any date range whose start is after its
        /// end. A date range only counts as a filter when both ends are given. Example: with only
        /// DataInicioRequisicao set and every other field empty, the "at least one filter" error is
        /// thrown.
        /// </summary>
        private static void ValidarParametrosPesquisa(RequestPesquisarModel model)
        {
            if (!model.Revendas.IsAny() && !model.NroRequisicao.HasValue && !model.NroOs.HasValue &&
              !model.Fornecedor.HasValue && !model.UsuarioSolicitante.HasValue &&
              !model.UsuarioAprovador.HasValue && (!model.DataInicioRequisicao.HasValue ||
              !model.DataFimRequisicao.HasValue) && string.IsNullOrEmpty(model.SituacaoRequisicao) &&
              (!model.DataInicioAprovadaReprovada.HasValue || !model.DataFimAprovadaReprovada.HasValue) &&
              !model.NroNotaServico.HasValue && string.IsNullOrEmpty(model.Chassi) &&
              string.IsNullOrEmpty(model.Placa) && string.IsNullOrEmpty(model.Servico))
                throw new BeltaroException("É necessário preencher ao menos um filtro");

            // Both ends must be present before they are compared, and the comparison includes the
            // time part of the values as received.
            if (model.DataInicioRequisicao.HasValue && model.DataFimRequisicao.HasValue)
                if (model.DataInicioRequisicao.Value > model.DataFimRequisicao.Value)
                    throw new BeltaroException("Data de Requisição de início não pode ser maior que a final.");

            // The same rule applies to the approval/rejection range, which AppendSituacao later
            // widens to whole days.
            if (model.DataInicioAprovadaReprovada.HasValue && model.DataFimAprovadaReprovada.HasValue)
                if (model.DataInicioAprovadaReprovada.Value > model.DataFimAprovadaReprovada.Value)
                    throw new BeltaroException("Data de Aprovação/Reprovação de início não pode ser maior que a final.");
        }

        public ResponseObterModel ObterRequisicao(int empresa, int revenda, int nroRequisicao)
        {
            var query = @"SELECT REQ.EMPRESA Empresa,
                                 REQ.REVENDA Revenda,
                                 REQ.NRO_REQUISICAO_SERV NroRequisicaoServ,
                                 REQ.FORNECEDOR Fornecedor,
                                 CLI.NOME NomeFornecedor,
                                 REQ.NRO_OS NroOs,
                                 ATE.CHASSI Chassi,
                                 ATE.PLACA Placa,
                                 REQ.NRO_LANCAMENTO NroLancamento,
                                 REQ.SERVICO_SOLICITADO ServicoSolicitado,
                                 REQ.VALOR Valor,
                                 REQ.VALOR_CUSTO ValorCusto,
                                 REQ.SITUACAO Situacao,
                                 CASE REQ.SITUACAO 
                                   WHEN 'P' THEN 'Pendente'
                                   WHEN 'D' THEN 'Serviço Deletado'
                                   WHEN 'A' THEN 'Aprovada'
                                   WHEN 'F' THEN 'Nota Faturada'
                                   WHEN 'N' THEN 'Reprovada'
                                   ELSE 'Pendente'
                                 END DescricaoSituacao,
                                 REQ.USUARIO_SOLICITANTE UsuarioSolicitante,
                                 COALESCE(USUSOL.NOME, USUSOL.LOGIN) NomeUsuarioSolicitante,
                                 REQ.DATA_SOLICITACAO DataSolicitacao,
                                 REQ.OBS_SOLICITANTE ObsSolicitante,
                                 REQ.USUARIO_APROVADOR UsuarioAprovador,
                                 COALESCE(USUAPR.NOME, USUAPR.LOGIN) NomeUsuarioAprovador,
                                 REQ.DATA_RESPOTA_APROVADOR DataRespotaAprovador,
                                 REQ.OBS_APROVADOR ObsAprovador,
                                 REQ.CONTATO_NF ContatoNf,
                                 REQ.DATA_NOTA_SERVICO DataNotaServico,
                                 FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                 FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                 FMC.CONTATO Contato,
                                 REQ.DATA_REABRIU_REQAPR DataReabriuReqapr,
                                 REQ.USUARIO_REABRIU_REQAPR UsuarioReabriuReqapr,
                                 CASE OTS.TIPO_SERVICO_OS
                                   WHEN 'E' THEN 'Custo'
                                   WHEN 'I' THEN 'Despesa'
                                 END TipoServicoOs
                            FROM OFI_REQUISICAO_SERVTERC REQ
                           INNER JOIN OFI_ORDEM_SERVICO OS
                              ON (REQ.EMPRESA = OS.EMPRESA
                             AND REQ.REVENDA = OS.REVENDA
                             AND REQ.NRO_OS = OS.NRO_OS)
                           INNER JOIN OFI_ATENDIMENTO ATE
                              ON (OS.EMPRESA = ATE.EMPRESA
                             AND OS.REVENDA = ATE.REVENDA
                             AND OS.CONTATO = ATE.CONTATO)
                           INNER JOIN FAT_CLIENTE CLI
                              ON (REQ.FORNECEDOR = CLI.CLIENTE)
                           INNER JOIN GER_USUARIO USUSOL
                              ON (REQ.USUARIO_SOLICITANTE = USUSOL.USUARIO)
                           LEFT  JOIN GER_USUARIO USUAPR
                              ON (REQ.USUARIO_APROVADOR = USUAPR.USUARIO)
                            LEFT JOIN FAT_MOVIMENTO_CAPA FMC
                              ON (REQ.EMPRESA = FMC.EMPRESA
                             AND REQ.REVENDA = FMC.REVENDA
                             AND REQ.CONTATO_NF = FMC.CONTATO)
                            LEFT JOIN OFI_SERVICO_OS OSO
                              ON OSO.EMPRESA = REQ.EMPRESA
                             AND OSO.REVENDA = REQ.REVENDA
                             AND OSO.NRO_OS = REQ.NRO_OS
                             AND OSO.NRO_LANCAMENTO = REQ.NRO_LANCAMENTO
                             AND OSO.NRO_REQUISICAO_SERV = REQ.NRO_REQUISICAO_SERV
                            LEFT JOIN OFI_TIPO_SERVICO OTS
                              ON OTS.EMPRESA = OSO.EMPRESA
                             AND OTS.REVENDA = OSO.REVENDA
                             AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
                           WHERE REQ.EMPRESA = :empresa
                             AND REQ.REVENDA = :revenda
                             AND REQ.NRO_REQUISICAO_SERV = :nroRequisicao";

            return DbContext.Obter<ResponseObterModel>(query, new { empresa, revenda, nroRequisicao });
        }

        /// <summary>
        /// Returns the O.S. numbers whose attendance matches a chassis and/or a plate, optionally
        /// limited to a set of revendas. A null or empty chassi or placa leaves that clause out,
        /// which is how AppendListaNroOs searches by one criterion at a time. The chassi is
        /// compared with LIKE using the value as given, so it acts as a pattern only if the caller
        /// includes wildcards, while placa must match exactly.
        /// </summary>
        private int[] BuscaOSPelaPlacaEChassi(int empresa, int[] revendas, string chassi, string placa)
        {
            StringBuilder query = new StringBuilder("SELECT OS.NRO_OS ")
                                      .Append("FROM OFI_ORDEM_SERVICO OS ")
                                      .Append("INNER JOIN OFI_ATENDIMENTO ATE on (OS.EMPRESA = ATE.EMPRESA AND ")
                                      .Append("                                   OS.REVENDA = ATE.REVENDA AND ")
                                      .Append("                                   OS.CONTATO = ATE.CONTATO) ")
                                      .Append("WHERE ATE.EMPRESA = :empresa ");
            // The revenda clause is added only when the array has items. Without it, every revenda
            // of the empresa is searched.
            if (revendas.IsAny())
                query.Append(" AND ATE.REVENDA in :revendas ");
            if (!string.IsNullOrEmpty(chassi))
                query.Append(" AND ATE.CHASSI like :chassi ");
            if (!string.IsNullOrEmpty(placa))
                query.Append(" AND ATE.PLACA = :placa ");

            var result = DbContext.ToListDictionary(query.ToString(), new { empresa, revendas, chassi, placa });
            if (result.IsAny())
            {
                // Each row carries the NRO_OS column selected above. Its value is turned into text
                // and then parsed to int.
                return result.Select(k =>
                {
                    if (k.TryGetValue("NRO_OS", out object numOS))
                        return numOS.ToString();
                    else
                        return null;
                }).Select(int.Parse).ToArray();
            }

            // No match gives an empty array, which AppendListaNroOs turns into a match-nothing
            // condition.
            return Array.Empty<int>();
        }

        /// <summary>
        /// Finds the CONTATO keys of invoice headers that have the given invoice number, restricted
        /// to MODALIDADE 'D' and STATUS 'F' and optionally to the revendas. These keys are later
        /// matched against REQ.CONTATO_NF. Series is not filtered, so the result can hold more than
        /// one key for the same number.
        /// </summary>
        private int[] BuscaContatoPeloNumeroNota(int empresa, int[] revendas, int numeroNota)
        {
            StringBuilder query = new StringBuilder("SELECT FMC.CONTATO ")
                                      .Append("FROM FAT_MOVIMENTO_CAPA FMC ")
                                      .Append("WHERE FMC.EMPRESA = :empresa ");

            if (revendas.IsAny())
                query.Append(" AND FMC.REVENDA in :revendas ");

            query.Append(" AND FMC.NUMERO_NOTA_FISCAL = :numeroNota ")
                 .Append(" AND FMC.MODALIDADE = 'D' ")
                 .Append(" AND FMC.STATUS = 'F' ");

            var result = DbContext.ToListDictionary(query.ToString(), new { empresa, revendas, numeroNota });
            if (result.IsAny())
            {
                return result.Select(k =>
                {
                    if (k.TryGetValue("CONTATO", out object NFF))
                        return NFF.ToString();
                    else
                        return null;
                }).Select(int.Parse).ToArray();
            }

            return Array.Empty<int>();
        }

        /// <summary>
        /// Reads the workshop parameters for the empresa/revenda pair and reports whether the
        /// third-party service flag equals 'S'. Any other value gives false, and so does a null
        /// flag, because the lifted comparison with a null int? is false.
        /// </summary>
        public bool UsaRequisicaoServicoTerceiro(int empresa, int revenda)
        {
            OfiParametroModulo parametroModulo = new OfiParametroModulo(DbContext);
            return (int?)(parametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel
            {
                Empresa = empresa,
                Revenda = revenda
            }).UtilizaServicoTerceiros) == 0x53; // S == 53 hex
        }
        
        /// <summary>
        /// Returns the markup percentage for third-party services only when the markup flag is 'S',
        /// and null otherwise. ValidaValorMarkup treats null as 0. ServicoMarkupInvalido skips all
        /// checks on null, since null &gt; 0 is false.
        /// </summary>
        public double? PerMarkup(int empresa, int revenda)
        {
            OfiParametroModulo parametroModulo = new OfiParametroModulo(DbContext);
            OfiParametroCompletoModel parametro = parametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel
            {
                Empresa = empresa,
                Revenda = revenda
            });
            if ((int?)(parametro.UtilizaMarkupServTerc) == 0x53) // S == 53 hex
                return parametro.PerMarkupServTerc;

            return null;
        }

        /// <summary>
        /// Throws when the sale value is below the cost plus the configured markup percentage of
        /// that cost. A missing or non-positive percentage skips the check. Example: markup 20 and
        /// cost 100 give a minimum of 20 * (100 / 100) + 100 = 120, so a sale value of 119.99
        /// throws and 120 passes.
        /// </summary>
        public void ValidaValorMarkup(int empresa, int revenda, decimal valorVenda, decimal valorCusto)
        {
            decimal percentualMarkup = (decimal)(PerMarkup(empresa, revenda) ?? 0);
            if (percentualMarkup > 0)
            {
                // The result equals cost × (1 + percent / 100). Example: markup 12.5 and cost 80
                // give 12.5 × 0.8 + 80 = 90.
                decimal valorMarkup = percentualMarkup * (valorCusto / 100) + valorCusto;
                // The ":C" format uses the current culture's currency format for the values in the
                // message.
                if (valorVenda < valorMarkup)
                    throw new BeltaroException($"Requisição de Serviço de Terceiro." +
                        $"\n\nO Valor de Venda {valorVenda:C} deve ser no mínimo de {percentualMarkup}% maior que o Valor de Custo {valorCusto:C}." +
                        $"\nValor de Venda mínimo {valorMarkup:C}.");
            }
        }

        /// <summary>
        /// Approves a requisition. The feature must be enabled and the requisition must exist and
        /// be in situation 'P'. The approver named in the request must be the acting user, and that
        /// user must hold permission 848. The markup rule is checked before any write, so a too-low
        /// sale value leaves the data untouched.
        /// </summary>
        public void Aprovar(RequestAprovarModel model)
        {
            if (!UsaRequisicaoServicoTerceiro(model.Empresa, model.Revenda))
                throw new BeltaroException("Serviço não habilitado nos parâmetros de oficina!");

            var funcoesGerais = new FuncoesGerais(DbContext);
            // Loaded once and reused both for the checks and for the message sent at the end. The
            // message therefore carries the requester and the O.S. as read before the update.
            var requisicao = ObterRegistro(model.Empresa, model.Revenda, model.NroRequisicao)
                ?? throw new BeltaroException("Requisição de Serviço não encontrada!");
            if (model.UsuarioAprovador != model.Usuario || !funcoesGerais.PermissaoFuncao(model.Usuario, 848) 
                || requisicao.Situacao != 'P')
                throw new BeltaroException("Não é possível Aprovar a requisição de serviço de terceiros. " +
                    "Verifique se a requisição está Pendente, se você é o aprovador ou se possui a permissão 848!");

            ValidaValorMarkup(model.Empresa, model.Revenda, model.ValorVenda, model.ValorCusto);

            // The transaction is opened here and passed to Salvar, which then neither commits nor
            // rolls back. The value update and the situation change therefore commit or roll back
            // together.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // When supplier, sale value, cost, approver and approver note all match the stored
                // row, only the situation update runs. In that case the O.S. service values are
                // not touched.
                if (requisicao.Fornecedor != model.Fornecedor || requisicao.Valor != model.ValorVenda
                    || requisicao.ValorCusto != model.ValorCusto || requisicao.UsuarioAprovador != model.UsuarioAprovador
                    || requisicao.ObsAprovador != model.ObsAprovador)
                {
                    Salvar(new RequestSalvarModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        NroRequisicao = model.NroRequisicao,
                        Fornecedor = model.Fornecedor,
                        ValorVenda = model.ValorVenda,
                        ValorCusto = model.ValorCusto,
                        UsuarioAprovador = model.UsuarioAprovador,
                        ObsAprovador = model.ObsAprovador
                    }, transaction);
                }
                // Sets situation 'A', records the current time as the response date and stores the
                // approver note.
                AprovarRequisicao(model.Empresa, model.Revenda, model.NroRequisicao, model.ObsAprovador, transaction);
                DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // Any failure inside the block, including one from Salvar, undoes both writes, and
                // the exception is then rethrown unchanged.
                DbContext.RollbackTransaction();
                throw;
            }

            // The message is sent only after the commit succeeds. A failure while posting it still
            // reaches the caller, but the approval is already saved. UsuarioSolicitante.Value
            // requires the stored requisition to have a requester.
            EnviarCorreioAprovacao(new DadosEmailModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                NroRequisicao = model.NroRequisicao,
                NroOs = requisicao.NroOs,
                Servico = requisicao.ServicoSolicitado,
                ObsAprovador = model.ObsAprovador,
                UsuarioOrigem = model.Usuario,
                UsuarioDestino = requisicao.UsuarioSolicitante.Value
            });
        }

        /// <summary>
        /// Rejects a requisition without a transaction, so the status update and the message post
        /// are separate steps. Unlike approval, the sale and cost values are neither re-saved nor
        /// checked against markup.
        /// </summary>
        public void Reprovar(RequestReprovarModel model)
        {
            if (!UsaRequisicaoServicoTerceiro(model.Empresa, model.Revenda))
                throw new BeltaroException("Serviço não habilitado nos parâmetros de oficina!");

            var funcoesGerais = new FuncoesGerais(DbContext);
            var requisicao = ObterRegistro(model.Empresa, model.Revenda, model.NroRequisicao)
                ?? throw new BeltaroException("Requisição de Serviço não encontrada!");
            // Unlike approval, only invoiced ('F') and deleted ('D') requisitions are refused here.
            // Any other requisition the approver can act on can be rejected.
            if (model.UsuarioAprovador != model.Usuario || !funcoesGerais.PermissaoFuncao(model.Usuario, 848)
                || requisicao.Situacao == 'F' || requisicao.Situacao == 'D')
                throw new BeltaroException("Não é possível Reprovar a requisição de serviço de terceiros. " +
                    "Verifique se você é o aprovador ou se possui a permissão 848!");

            // Sets situation 'N', the response date and the approver note. The approver stored on
            // the row is left as it was.
            ReprovarRequisicao(model.Empresa, model.Revenda, model.NroRequisicao, model.ObsAprovador);
            // The message to the requester carries the rejection note. As in Aprovar, the
            // requester must be present for .Value.
            EnviarCorreioReprovacao(new DadosEmailModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                NroRequisicao = model.NroRequisicao,
                NroOs = requisicao.NroOs,
                Servico = requisicao.ServicoSolicitado,
                ObsAprovador = model.ObsAprovador,
                UsuarioOrigem = model.Usuario,
                UsuarioDestino = requisicao.UsuarioSolicitante.Value
            });
        }

        /// <summary>
        /// Detaches a requisition from its O.S. service and deletes the service's mechanic rows,
        /// the O.S. service row and the matching solicited service, all in one transaction. It
        /// refuses when no service is found for the requisition, or when the returned model has
        /// Servico -1 and no NroRequisicao.
        /// </summary>
        public void RemoverRequisicaoServicoOs(int empresa, int revenda, int nroRequisicao)
        {
            OfiServicoOSModulo ofiServicoOsModulo = new OfiServicoOSModulo(DbContext);
            OfiServicoOSModel servicoOsModel = ofiServicoOsModulo.ObterServicoPelaRequisicao(empresa, revenda, nroRequisicao);
            if (servicoOsModel == null || (servicoOsModel.Servico == -1 && servicoOsModel.NroRequisicao == null))
                throw new BeltaroException("Serviço não localizado, deve fazer a exclusão do serviço manualmente");
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // The link to the requisition is removed first, then the dependent rows. All keys
                // come from the model loaded before the transaction began.
                ofiServicoOsModulo.RemoverRequisicaoDoServicoOs(servicoOsModel, transaction);
                ExcluirDadosOrdemServico(servicoOsModel, transaction);
                DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // Here the rollback receives the transaction object, and the exception is
                // rethrown.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Reopens an approved requisition, returning it to pending. It requires the feature,
        /// permission 865 and situation 'A', and unlike approval the acting user need not be the
        /// approver. The linked O.S. service must exist with a solicitation number above zero, and
        /// that solicitation must not be in situation 8 or 9.
        /// </summary>
        public void Reabrir(RequestReabrirModel model)
        {
            if (!UsaRequisicaoServicoTerceiro(model.Empresa, model.Revenda))
                throw new BeltaroException("Serviço não habilitado nos parâmetros de oficina!");

            var funcoesGerais = new FuncoesGerais(DbContext);
            var requisicao = ObterRegistro(model.Empresa, model.Revenda, model.NroRequisicao)
                ?? throw new BeltaroException("Requisição de Serviço não encontrada!");
            if (!funcoesGerais.PermissaoFuncao(model.Usuario, 865) || requisicao.Situacao != 'A')
                throw new BeltaroException("Não é possível Reabrir a requisição de serviço de terceiros. " +
                    "Verifique se você possui a permissão 865 ou a situação da requição está Aprovada!");

            OfiServicoOSModulo ofiServicoOsModulo = new OfiServicoOSModulo(DbContext);
            OfiServicoOSModel ofiServicoOSModel = ofiServicoOsModulo.ObterServicoPelaRequisicao(model.Empresa,
                model.Revenda, model.NroRequisicao);
            // A service without a solicitation, that is with NroSolicitacao 0 or less, is refused
            // the same way as a missing service.
            if (ofiServicoOSModel != null && ofiServicoOSModel.NroSolicitacao > 0)
            {
                OfiSolicitacaoModulo ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
                var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(ofiServicoOSModel.Empresa,
                    ofiServicoOSModel.Revenda, ofiServicoOSModel.Contato, ofiServicoOSModel.NroSolicitacao);
                // The solicitation's Situacao is read without a null check, so a positive
                // solicitation number must point to an existing row.
                if (solicitacao.Situacao == 8 || solicitacao.Situacao == 9)
                    throw new BeltaroException("Impossível reabrir, solicitação da requisiçao na O.S. está encerrada!");
            }
            else
                throw new BeltaroException("Serviço não localizado!");

            // As in Reprovar, the status change and the message are separate steps with no
            // transaction.
            ReabrirRequisicao(model.Empresa, model.Revenda, model.NroRequisicao, model.Usuario);
            // The reopening message has no observation line, because this request carries no note.
            EnviarCorreioReabertura(new DadosEmailModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                NroRequisicao = model.NroRequisicao,
                NroOs = requisicao.NroOs,
                Servico = requisicao.ServicoSolicitado,
                UsuarioOrigem = model.Usuario,
                UsuarioDestino = requisicao.UsuarioSolicitante.Value
            });
        }

        /// <summary>
        /// Deletes the O.S. rows tied to a service in dependency order: mechanics first, then the
        /// service, then the solicited service. All three run inside the caller's transaction when
        /// one is given.
        /// </summary>
        private void ExcluirDadosOrdemServico(OfiServicoOSModel model,
            System.Data.IDbTransaction transaction = null)
        {
            ExcluirMecanicoServicoOs(model, transaction);
            ExcluirServicoOs(model, transaction);
            ExcluirServicoSolicitado(model, transaction);
        }

        /// <summary>
        /// Saves edited values. When the caller passes a transaction, Salvar only runs inside it
        /// and leaves commit and rollback to the caller, as Aprovar does. When none is passed, it
        /// opens its own transaction and commits or rolls it back.
        /// </summary>
        public void Salvar(RequestSalvarModel model, System.Data.IDbTransaction transaction = null)
        {
            var localTransaction = transaction ?? DbContext.BeginTrasaction();
            try
            {
                AtualizarDadosRequisicao(model, localTransaction);

                // Only a transaction opened here is committed, so an outer caller's unit of work
                // is left for that caller to finish.
                if (transaction == null)
                    DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                if (transaction == null)
                    DbContext.RollbackTransaction(localTransaction);
                throw;
            }
        }

        /// <summary>
        /// Writes the requisition's values first. If the requisition is linked to an O.S. service
        /// with NroOS above 0, it then copies the sale value to that service and to the solicited
        /// service the service points to. The cost value stays on the requisition only, and every
        /// lookup and write here uses the given transaction.
        /// </summary>
        private void AtualizarDadosRequisicao(RequestSalvarModel model, System.Data.IDbTransaction transaction = null)
        {
            EditarRequisicao(model, transaction);

            OfiServicoOSModulo ofiServicoOsModulo = new OfiServicoOSModulo(DbContext);
            var servicoOsModel = ofiServicoOsModulo.ObterServicoPelaRequisicao(model.Empresa, model.Revenda,
                model.NroRequisicao, transaction);
            // ?.NroOS > 0 is false for a null model or a null number, so an unlinked requisition
            // stops after its own update.
            if (servicoOsModel?.NroOS > 0)
            {
                var valorVenda = model.ValorVenda;
                ofiServicoOsModulo.AlteraValorServicoOs(servicoOsModel, valorVenda, transaction);
                OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
                var ofiServicoSolicitadoModel = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(servicoOsModel.Empresa,
                    servicoOsModel.Revenda, servicoOsModel.Contato, servicoOsModel.NroSolicitacao,
                    servicoOsModel.NroLancamento, transaction);
                // The solicited service is updated only when it was found with a Contato above 0.
                // The sale value is converted to double for that call.
                if (ofiServicoSolicitadoModel?.Contato > 0)
                {
                    ofiServicoSolicitadoModulo.AtualizarValorOfiServicoSolicitado(
                        ofiServicoSolicitadoModel.Empresa, ofiServicoSolicitadoModel.Revenda,
                        ofiServicoSolicitadoModel.Contato, ofiServicoSolicitadoModel.NroSolicitacao,
                        ofiServicoSolicitadoModel.NroLancamento, (double)valorVenda, transaction);
                }
            }
        }

        /// <summary>
        /// Marks the requisition approved, using the process's local current time as the response
        /// date. All other columns keep their values.
        /// </summary>
        private void AprovarRequisicao(int empresa, int revenda, int nroRequisicao,
            string obsAprovador, System.Data.IDbTransaction transaction = null)
        {
            var qry = @"UPDATE OFI_REQUISICAO_SERVTERC 
                               SET SITUACAO = 'A', 
                                   DATA_RESPOTA_APROVADOR = :dataRespostaAprovador, 
                                   OBS_APROVADOR = :obsAprovador 
                             WHERE EMPRESA = :empresa 
                               AND REVENDA = :revenda 
                               AND NRO_REQUISICAO_SERV = :nroRequisicao";

            DbContext.Execute(qry, new { empresa, revenda, nroRequisicao, dataRespostaAprovador = DateTime.Now, obsAprovador }, transaction);
        }

        /// <summary>
        /// Collects everything needed to print a requisition: the supplier's identity and address,
        /// the vehicle, values and situation, the requester, the report logo from the workshop
        /// parameters, and the revenda's own address and phone data. The supplier document comes
        /// from the legal-entity table when FISJUR is 'J' and from the natural-person table
        /// otherwise, cast to 14 or 11 characters respectively. The situation CASE has no 'P'
        /// branch, so 'P' shows as Pendente through ELSE.
        /// </summary>
        public MelveLin.DTO.Models.Oficina.OrdemServico.DadosImpressaoModel ObterDadosImpressaoRequisicao(int empresa, int revenda, int nroRequisicao)
        {
            var query = @"select REQ.NRO_REQUISICAO_SERV NroRequisicaoServ,
                                   REQ.FORNECEDOR Fornecedor,
                                   coalesce(CLI.FANTASIA, CLI.NOME) NomeFantasiaFornecedor,
                                   case CLI.FISJUR when 'J' then (select cast(CGC as varchar(14))
                                                                    from FAT_PESSOA_JURIDICA
                                                                   where CLIENTE = CLI.CLIENTE)
                                                            else (select cast(CPF as varchar(11))
                                                                    from FAT_PESSOA_FISICA
                                                                   where CLIENTE = CLI.CLIENTE) end CnpjFornecedor,
                                   CLI.NUMERO_ENTREGA NroFornecedor,
                                   CLI.LOGRADOURO_ENTREGA EnderecoFornecedor,
                                   CLI.COMPLEMENTO_ENTREGA ComplementoFornecedor,
                                   CLI.BAIRRO_ENTREGA BairroFornecedor,
                                   CLI.MUNICIPIO_ENTREGA CidadeFornecedor,
                                   VIACLI.DES_TIPOVIA TipoviaFornecedor,
                                   CLI.UF_ENTREGA UfFornecedor,
                                   CLI.CEP_ENTREGA CepFornecedor,                                    
                                   CLI.DDD_TELEFONE DddTelefoneFornecedor,
                                   CLI.TELEFONE TelefoneFornecedor,
                                   CLI.DDD_FAX DddFaxFornecedor,
                                   CLI.FAX FaxFornecedor,                                            
                                   REQ.NRO_OS NroOs,                                                        
                                   ATE.CHASSI Chassi,
                                   ATE.PLACA Placa,
                                   REQ.NRO_LANCAMENTO NroLancamento,
                                   REQ.SERVICO_SOLICITADO ServicoSolicitado,
                                   REQ.VALOR Valor,
                                   REQ.VALOR_CUSTO ValorCusto,
                                   REQ.SITUACAO Situacao,
                                   CASE REQ.SITUACAO
                                     WHEN 'D' then 'Serviço Deletado'
                                     WHEN 'A' then 'Aprovada'
                                     WHEN 'F' then 'Nota Faturada'
                                     WHEN 'N' then 'Reprovada'
                                     ELSE 'Pendente'
                                   END DescricaoSituacao,                                            
                                   REQ.USUARIO_SOLICITANTE UsuarioSolicitante,                                           
                                   coalesce(USUSOL.NOME, USUSOL.LOGIN) NomeUsuarioSolicitante,      
                                   REQ.DATA_SOLICITACAO DataSolicitacao,
                                   REQ.OBS_SOLICITANTE ObsSolicitante,
                                   PAR.LOGO_RELATORIO_VISITA LogoRelatorioVisita,
                                   REV.CNPJ Cnpj,
                                   REV.NOME_FANTASIA NomeFantasia,
                                   VIAREV.DES_TIPOVIA RevTipovia,
                                   REV.NRO_ENDERECO NroEndereco,
                                   REV.ENDERECO Endereco,
                                   REV.BAIRRO Bairro,
                                   REV.COMPLEMENTO RevComplemento,
                                   REV.CIDADE Cidade,
                                   REV.UF Uf,
                                   REV.CEP Cep,
                                   CLI_REV.DDD_TELEFONE RevDddTelefone,
                                   CLI_REV.TELEFONE RevTelefone,
                                   CLI_REV.DDD_FAX RevDddFax,
                                   CLI_REV.FAX RevFax
                            from   OFI_REQUISICAO_SERVTERC REQ                                        
                            inner join OFI_ORDEM_SERVICO OS                                           
                            on (REQ.EMPRESA = OS.EMPRESA                                              
                            and REQ.REVENDA = OS.REVENDA                                              
                            and REQ.NRO_OS = OS.NRO_OS)                                               
                            inner join OFI_ATENDIMENTO ATE                                            
                            on (OS.EMPRESA = ATE.EMPRESA                                              
                            and OS.REVENDA = ATE.REVENDA                                              
                            and OS.CONTATO = ATE.CONTATO)                                             
                            inner  join FAT_CLIENTE CLI                                               
                            on     REQ.FORNECEDOR = CLI.CLIENTE                                       
                            inner  join GER_USUARIO USUSOL                                            
                            on     REQ.USUARIO_SOLICITANTE = USUSOL.USUARIO                           
                            left   join OFI_PARAMETRO PAR                                             
                            on     PAR.EMPRESA = REQ.EMPRESA                                          
                            and    PAR.REVENDA = REQ.REVENDA                                          
                            left   join GER_REVENDA REV                                               
                            on     REV.EMPRESA = REQ.EMPRESA                                          
                            and    REV.REVENDA = REQ.REVENDA                                          
                            left   join FAT_CLIENTE CLI_REV                                           
                            on     CLI_REV.CLIENTE = REV.CLIENTE                                      
                            left join GER_TIPOVIA VIAREV                                              
                            on VIAREV.TIPOVIA = REV.TIPOVIA                                           
                            left join GER_TIPOVIA VIACLI                                              
                            on VIACLI.TIPOVIA = CLI.TIPOVIA_ENTREGA                                   
                            where  REQ.EMPRESA = :empresa
                            and    REQ.REVENDA = :revenda
                            and    REQ.NRO_REQUISICAO_SERV = :nroRequisicao";

            return DbContext.Obter<MelveLin.DTO.Models.Oficina.OrdemServico.DadosImpressaoModel>(query, new { empresa, revenda, nroRequisicao });
        }

        /// <summary>
        /// Posts an internal message to the requester announcing the approval. The subject and body
        /// include the requisition number and the acting user's name. The body also lists empresa,
        /// revenda, O.S., service and the approver note, and the message is saved with Situacao 'N'
        /// and the current time.
        /// </summary>
        private void EnviarCorreioAprovacao(MelveLin.DTO.Models.Oficina.OrdemServico.DadosEmailModel model)
        {
            var nomeUsuarioManipulador = new GerUsuarioModulo(DbContext).ObterNomeUsuario(model.UsuarioOrigem);

            var assuntoEmail = $"Requisição de Serviço de Terceiros [{model.NroRequisicao}] Aprovada";

            StringBuilder corpoEmail = new StringBuilder($"Sua requisição [{model.NroRequisicao}] foi aprovada pelo(a) usuário(a) {nomeUsuarioManipulador}\n\n");
            corpoEmail.Append($"Empresa: {model.Empresa}\n");
            corpoEmail.Append($"Revenda: {model.Revenda}\n");
            corpoEmail.Append($"Requisição: {model.NroRequisicao}\n");
            corpoEmail.Append($"Número O.S.: {model.NroOs}\n");
            corpoEmail.Append($"Serviço: {model.Servico}\n");
            corpoEmail.Append($"Observação: {model.ObsAprovador}");

            var gerMensagem = new GerMensagemModulo(DbContext);
            gerMensagem.PostGerMensagem(new GerMensagemModel
            {
                DtaMensagem = DateTime.Now,
                UsuarioOrigem = model.UsuarioOrigem,
                UsuarioDestino = model.UsuarioDestino,
                Assunto = assuntoEmail,
                Mensagem = corpoEmail.ToString(),
                Situacao = 'N'
            });
        }

        /// <summary>
        /// Uses the same layout as the approval message, with "Reprovada" in the subject and
        /// "reprovada" in the opening line.
        /// </summary>
        private void EnviarCorreioReprovacao(MelveLin.DTO.Models.Oficina.OrdemServico.DadosEmailModel model)
        {
            var nomeUsuarioManipulador = new GerUsuarioModulo(DbContext).ObterNomeUsuario(model.UsuarioOrigem);

            var assuntoEmail = $"Requisição de Serviço de Terceiros [{model.NroRequisicao}] Reprovada";

            StringBuilder corpoEmail = new StringBuilder($"Sua requisição [{model.NroRequisicao}] foi reprovada pelo(a) usuário(a) {nomeUsuarioManipulador}\n\n");
            corpoEmail.Append($"Empresa: {model.Empresa}\n");
            corpoEmail.Append($"Revenda: {model.Revenda}\n");
            corpoEmail.Append($"Requisição: {model.NroRequisicao}\n");
            corpoEmail.Append($"Número O.S.: {model.NroOs}\n");
            corpoEmail.Append($"Serviço: {model.Servico}\n");
            corpoEmail.Append($"Observação: {model.ObsAprovador}");

            var gerMensagem = new GerMensagemModulo(DbContext);
            gerMensagem.PostGerMensagem(new GerMensagemModel
            {
                DtaMensagem = DateTime.Now,
                UsuarioOrigem = model.UsuarioOrigem,
                UsuarioDestino = model.UsuarioDestino,
                Assunto = assuntoEmail,
                Mensagem = corpoEmail.ToString(),
                Situacao = 'N'
            });
        }

        /// <summary>
        /// Uses the same layout again for reopening, but has no Observação line, since the request
        /// carries no note.
        /// </summary>
        private void EnviarCorreioReabertura(MelveLin.DTO.Models.Oficina.OrdemServico.DadosEmailModel model)
        {
            var nomeUsuarioManipulador = new GerUsuarioModulo(DbContext).ObterNomeUsuario(model.UsuarioOrigem);

            var assuntoEmail = $"Requisição de Serviço de Terceiros [{model.NroRequisicao}] Reaberta";

            StringBuilder corpoEmail = new StringBuilder($"Sua requisição [{model.NroRequisicao}] foi reaberta pelo(a) usuário(a) {nomeUsuarioManipulador}\n\n");
            corpoEmail.Append($"Empresa: {model.Empresa}\n");
            corpoEmail.Append($"Revenda: {model.Revenda}\n");
            corpoEmail.Append($"Requisição: {model.NroRequisicao}\n");
            corpoEmail.Append($"Número O.S.: {model.NroOs}\n");
            corpoEmail.Append($"Serviço: {model.Servico}\n");

            var gerMensagem = new GerMensagemModulo(DbContext);
            gerMensagem.PostGerMensagem(new GerMensagemModel
            {
                DtaMensagem = DateTime.Now,
                UsuarioOrigem = model.UsuarioOrigem,
                UsuarioDestino = model.UsuarioDestino,
                Assunto = assuntoEmail,
                Mensagem = corpoEmail.ToString(),
                Situacao = 'N'
            });
        }

        /// <summary>
        /// Overwrites sale value, cost, supplier, approver and approver note in one update. The
        /// bind names match the property names of RequestSalvarModel, which is passed whole as the
        /// parameter object. This update leaves the situation and the dates unchanged.
        /// </summary>
        private void EditarRequisicao(RequestSalvarModel model, System.Data.IDbTransaction transaction = null)
        {
            var qry = @"UPDATE OFI_REQUISICAO_SERVTERC 
                               SET VALOR = :ValorVenda, 
                                   VALOR_CUSTO = :ValorCusto, 
                                   FORNECEDOR = :Fornecedor, 
                                   USUARIO_APROVADOR = :UsuarioAprovador, 
                                   OBS_APROVADOR = :ObsAprovador 
                             WHERE EMPRESA = :Empresa 
                               AND REVENDA = :Revenda 
                               AND NRO_REQUISICAO_SERV = :NroRequisicao";

            DbContext.Execute(qry, model, transaction);
        }

        /// <summary>
        /// Works like AprovarRequisicao but sets 'N'. Both leave USUARIO_APROVADOR as stored.
        /// </summary>
        private void ReprovarRequisicao(int empresa, int revenda, int nroRequisicao,
            string obsAprovador, System.Data.IDbTransaction transaction = null)
        {
            var qry = @"UPDATE OFI_REQUISICAO_SERVTERC 
                               SET SITUACAO = 'N', 
                                   DATA_RESPOTA_APROVADOR = :dataRespostaAprovador, 
                                   OBS_APROVADOR = :obsAprovador 
                             WHERE EMPRESA = :empresa 
                               AND REVENDA = :revenda 
                               AND NRO_REQUISICAO_SERV = :nroRequisicao";

            DbContext.Execute(qry, new { empresa, revenda, nroRequisicao, dataRespostaAprovador = DateTime.Now, obsAprovador }, transaction);
        }

        /// <summary>
        /// Deletes the mechanic rows of the O.S. launch identified by empresa, revenda, NroOS and
        /// NroLancamento.
        /// </summary>
        public void ExcluirMecanicoServicoOs(OfiServicoOSModel model, System.Data.IDbTransaction transaction = null)
        {
            var qry = @"DELETE 
                              FROM OFI_MECANICO_SERVICO_OS 
                             WHERE EMPRESA = :Empresa 
                               AND REVENDA = :Revenda 
                               AND NRO_OS = :NroOS
                               AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(qry, new { model.Empresa, model.Revenda, model.NroOS, model.NroLancamento }, transaction);
        }

        /// <summary>
        /// Deletes the O.S. service row with the same four-part key. ExcluirDadosOrdemServico calls
        /// it after the mechanic rows are gone.
        /// </summary>
        public void ExcluirServicoOs(OfiServicoOSModel model, System.Data.IDbTransaction transaction = null)
        {
            var qry = @"DELETE 
                              FROM OFI_SERVICO_OS 
                             WHERE EMPRESA = :Empresa 
                               AND REVENDA = :Revenda 
                               AND NRO_OS = :NroOS
                               AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(qry, new { model.Empresa, model.Revenda, model.NroOS, model.NroLancamento }, transaction);
        }

        /// <summary>
        /// The solicited service is keyed by attendance contact and solicitation number instead of
        /// by O.S. So it uses Contato and NroSolicitacao from the O.S. service model, together with
        /// NroLancamento.
        /// </summary>
        public void ExcluirServicoSolicitado(OfiServicoOSModel model, System.Data.IDbTransaction transaction = null)
        {
            var qry = @"DELETE 
                              FROM OFI_SERVICO_SOLICITADO 
                             WHERE EMPRESA = :Empresa 
                               AND REVENDA = :Revenda 
                               AND CONTATO = :Contato
                               AND NRO_SOLICITACAO = :NroSolicitacao
                               AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(qry, new { model.Empresa, model.Revenda, model.Contato, model.NroSolicitacao, model.NroLancamento }, transaction);
        }

        /// <summary>
        /// Returns the requisition to 'P', records who reopened it and when, and clears the
        /// response date. The approver and approver note stay on the row.
        /// </summary>
        public void ReabrirRequisicao(int empresa, int revenda, int nroRequisicao, int usuario, System.Data.IDbTransaction transaction = null)
        {
            var qry = @"UPDATE OFI_REQUISICAO_SERVTERC 
                               SET SITUACAO = 'P', 
                                   DATA_REABRIU_REQAPR = :dataReabriuReqapr,
                                   USUARIO_REABRIU_REQAPR = :usuarioReabriuReqapr,
                                   DATA_RESPOTA_APROVADOR = NULL
                             WHERE EMPRESA = :empresa 
                               AND REVENDA = :revenda 
                               AND NRO_REQUISICAO_SERV = :nroRequisicao";

            DbContext.Execute(qry, new { empresa, revenda, nroRequisicao, dataReabriuReqapr = DateTime.Now, usuarioReabriuReqapr = usuario }, transaction);
        }

        /// <summary>
        /// Runs a filtered search. Validation comes first, then the fixed SELECT that already
        /// filters by empresa. Each optional filter is then appended as an AND clause, with its
        /// value stored in ParametrosPesquisarModel. The chassis, plate and invoice filters run
        /// their own queries first and are turned into IN lists.
        /// </summary>
        public IReadOnlyList<ResponsePesquisaModel> Pesquisar(RequestPesquisarModel model)
        {
            ValidarParametrosPesquisa(model);

            StringBuilder query = BuildBaseQuery();

            var parametros = new ParametrosPesquisarModel { Empresa = model.Empresa };

            AppendConditionsToQuery(query, model, parametros);

            return DbContext.ObterLista<ResponsePesquisaModel>(query.ToString(), parametros);
        }

        /// <summary>
        /// Same as Pesquisar, but an empty result becomes a BeltaroException instead of an empty
        /// list.
        /// </summary>
        public IReadOnlyList<ResponsePesquisaModel> PesquisarRegistros(RequestPesquisarModel model)
        {
            var requisicoes = Pesquisar(model);

            if (requisicoes.IsAny())
                return requisicoes;

            throw new BeltaroException("Nenhum registro foi encontrado para os filtros informados");
        }

        /// <summary>
        /// Base SELECT for the searches, with the same columns and joins as ObterRequisicao. It
        /// ends in the empresa filter, so every fragment appended later must start with AND. The
        /// bind name here is :Empresa, filled from ParametrosPesquisarModel.Empresa.
        /// </summary>
        private static StringBuilder BuildBaseQuery()
        {
            return new StringBuilder(@"SELECT REQ.EMPRESA Empresa,
                                 REQ.REVENDA Revenda,
                                 REQ.NRO_REQUISICAO_SERV NroRequisicaoServ,
                                 REQ.FORNECEDOR Fornecedor,
                                 CLI.NOME NomeFornecedor,
                                 REQ.NRO_OS NroOs,
                                 ATE.CHASSI Chassi,
                                 ATE.PLACA Placa,
                                 REQ.NRO_LANCAMENTO NroLancamento,
                                 REQ.SERVICO_SOLICITADO ServicoSolicitado,
                                 REQ.VALOR Valor,
                                 REQ.VALOR_CUSTO ValorCusto,
                                 REQ.SITUACAO Situacao,
                                 CASE REQ.SITUACAO 
                                   WHEN 'P' THEN 'Pendente'
                                   WHEN 'D' THEN 'Serviço Deletado'
                                   WHEN 'A' THEN 'Aprovada'
                                   WHEN 'F' THEN 'Nota Faturada'
                                   WHEN 'N' THEN 'Reprovada'
                                   ELSE 'Pendente'
                                 END DescricaoSituacao,
                                 REQ.USUARIO_SOLICITANTE UsuarioSolicitante,
                                 COALESCE(USUSOL.NOME, USUSOL.LOGIN) NomeUsuarioSolicitante,
                                 REQ.DATA_SOLICITACAO DataSolicitacao,
                                 REQ.OBS_SOLICITANTE ObsSolicitante,
                                 REQ.USUARIO_APROVADOR UsuarioAprovador,
                                 COALESCE(USUAPR.NOME, USUAPR.LOGIN) NomeUsuarioAprovador,
                                 REQ.DATA_RESPOTA_APROVADOR DataRespotaAprovador,
                                 REQ.OBS_APROVADOR ObsAprovador,
                                 REQ.CONTATO_NF ContatoNf,
                                 REQ.DATA_NOTA_SERVICO DataNotaServico,
                                 FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                 FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                 FMC.CONTATO Contato,
                                 REQ.DATA_REABRIU_REQAPR DataReabriuReqapr,
                                 REQ.USUARIO_REABRIU_REQAPR UsuarioReabriuReqapr,
                                 CASE OTS.TIPO_SERVICO_OS
                                   WHEN 'E' THEN 'Custo'
                                   WHEN 'I' THEN 'Despesa'
                                 END TipoServicoOs
                            FROM OFI_REQUISICAO_SERVTERC REQ
                           INNER JOIN OFI_ORDEM_SERVICO OS
                              ON (REQ.EMPRESA = OS.EMPRESA
                             AND REQ.REVENDA = OS.REVENDA
                             AND REQ.NRO_OS = OS.NRO_OS)
                           INNER JOIN OFI_ATENDIMENTO ATE
                              ON (OS.EMPRESA = ATE.EMPRESA
                             AND OS.REVENDA = ATE.REVENDA
                             AND OS.CONTATO = ATE.CONTATO)
                           INNER JOIN FAT_CLIENTE CLI
                              ON (REQ.FORNECEDOR = CLI.CLIENTE)
                           INNER JOIN GER_USUARIO USUSOL
                              ON (REQ.USUARIO_SOLICITANTE = USUSOL.USUARIO)
                           LEFT  JOIN GER_USUARIO USUAPR
                              ON (REQ.USUARIO_APROVADOR = USUAPR.USUARIO)
                            LEFT JOIN FAT_MOVIMENTO_CAPA FMC
                              ON (REQ.EMPRESA = FMC.EMPRESA
                             AND REQ.REVENDA = FMC.REVENDA
                             AND REQ.CONTATO_NF = FMC.CONTATO)
                            LEFT JOIN OFI_SERVICO_OS OSO
                              ON OSO.EMPRESA = REQ.EMPRESA
                             AND OSO.REVENDA = REQ.REVENDA
                             AND OSO.NRO_OS = REQ.NRO_OS
                             AND OSO.NRO_LANCAMENTO = REQ.NRO_LANCAMENTO
                             AND OSO.NRO_REQUISICAO_SERV = REQ.NRO_REQUISICAO_SERV
                            LEFT JOIN OFI_TIPO_SERVICO OTS
                              ON OTS.EMPRESA = OSO.EMPRESA
                             AND OTS.REVENDA = OSO.REVENDA
                             AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
                           WHERE REQ.EMPRESA = :Empresa");
        }

        /// <summary>
        /// Appends queryCondition only when the predicate holds for the model. It never touches the
        /// parameters, which the caller sets separately.
        /// </summary>
        private static void CheckCondition(StringBuilder query, RequestPesquisarModel model,
            Predicate<RequestPesquisarModel> condition, string queryCondition)
        {
            if (condition(model))
            {
                query.Append(queryCondition);
            }
        }

        /// <summary>
        /// Appends the simple filters in a fixed order, then the derived ones. Each parameter is
        /// assigned whether or not its clause was added. Values whose clause is absent, such as
        /// Servico "%%" for an empty service text, are simply not referenced by the SQL.
        /// </summary>
        private void AppendConditionsToQuery(StringBuilder query,
            RequestPesquisarModel model, ParametrosPesquisarModel parameters)
        {
            // Revendas arrives as comma-separated text and is parsed into an int array for the IN
            // list.
            CheckCondition(query, model, m => !string.IsNullOrWhiteSpace(m.Revendas), " AND REQ.REVENDA IN :Revendas ");
            parameters.Revendas = ParseRevendas(model.Revendas);

            CheckCondition(query, model, m => m.NroRequisicao.HasValue, " AND REQ.NRO_REQUISICAO_SERV = :NroRequisicao ");
            parameters.NroRequisicao = model.NroRequisicao;

            CheckCondition(query, model, m => m.NroOs.HasValue, " AND REQ.NRO_OS = :NroOs ");
            parameters.NroOs = model.NroOs;

            CheckCondition(query, model, m => m.Fornecedor.HasValue, " AND REQ.FORNECEDOR = :Fornecedor ");
            parameters.Fornecedor = model.Fornecedor;

            CheckCondition(query, model, m => m.UsuarioSolicitante.HasValue, " AND REQ.USUARIO_SOLICITANTE = :UsuarioSolicitante ");
            parameters.UsuarioSolicitante = model.UsuarioSolicitante;

            CheckCondition(query, model, m => m.UsuarioAprovador.HasValue, " AND REQ.USUARIO_APROVADOR = :UsuarioAprovador ");
            parameters.UsuarioAprovador = model.UsuarioAprovador;

            // The requisition date range applies only when both ends are given. Example: an end
            // date at midnight plus 23:59:59 becomes the last second of that day, so requisitions
            // from the whole final day match.
            CheckCondition(query, model, m => m.DataInicioRequisicao.HasValue && m.DataFimRequisicao.HasValue,
              " AND REQ.DATA_SOLICITACAO BETWEEN :DataInicioRequisicao AND :DataFimRequisicao ");
            // Adding a zero TimeSpan leaves the start unchanged. On a null date, the lifted
            // addition yields null.
            parameters.DataInicioRequisicao = model.DataInicioRequisicao + new TimeSpan(0, 0, 0);
            parameters.DataFimRequisicao = model.DataFimRequisicao + new TimeSpan(23, 59, 59);

            // The service text is matched anywhere in SERVICO_SOLICITADO by wrapping it in %. For
            // example, "ALINH" becomes "%ALINH%".
            CheckCondition(query, model, m => !string.IsNullOrEmpty(m.Servico),
              " AND REQ.SERVICO_SOLICITADO LIKE :Servico ");
            parameters.Servico = "%" + model.Servico + "%";

            AppendListaNroOs(query, model, parameters);

            AppendSituacao(query, model, parameters);

            AppendListaNotaServico(query, model, parameters);
        }

        /// <summary>
        /// The approval/rejection date range takes priority. When both of its ends are set, the
        /// situation filter comes from SituacaoAprovadaReprovada and SituacaoRequisicao is ignored.
        /// An empty value or "X" expands to {"A", "N"}, the two situations whose actions set a
        /// response date.
        /// </summary>
        private static void AppendSituacao(StringBuilder query, RequestPesquisarModel model,
          ParametrosPesquisarModel parameters)
        {
            if (model.DataInicioAprovadaReprovada.HasValue && model.DataFimAprovadaReprovada.HasValue)
            {
                query.Append(" AND REQ.DATA_RESPOTA_APROVADOR BETWEEN :DataInicioAprovadaReprovada AND :DataFimAprovadaReprovada");
                // .Date drops any time part, so the range covers whole days, from 00:00:00 on the
                // first day to 23:59:59 on the last.
                parameters.DataInicioAprovadaReprovada = model.DataInicioAprovadaReprovada.Value.Date + new TimeSpan(0, 0, 0);
                parameters.DataFimAprovadaReprovada = model.DataFimAprovadaReprovada.Value.Date + new TimeSpan(23, 59, 59);
                if (string.IsNullOrEmpty(model.SituacaoAprovadaReprovada) ||
                  model.SituacaoAprovadaReprovada == "X")
                    parameters.SituacaoAprovadaReprovada = new[] { "A", "N" };
                else
                    parameters.SituacaoAprovadaReprovada = new[] { model.SituacaoAprovadaReprovada };
                query.Append(" AND REQ.SITUACAO IN :SituacaoAprovadaReprovada");
            }
            else if (!string.IsNullOrEmpty(model.SituacaoRequisicao))
            {
                // "X" selects all five situations. Any other non-empty value is used as a single
                // situation letter.
                if (model.SituacaoRequisicao == "X")
                    parameters.SituacaoRequisicao = new[] { "A", "N", "D", "P", "F" };
                else
                    parameters.SituacaoRequisicao = new[] { model.SituacaoRequisicao };
                query.Append(" AND REQ.SITUACAO IN :SituacaoRequisicao");
            }
        }

        /// <summary>
        /// Filters by service invoice number through BuscaContatoPeloNumeroNota, using the same
        /// revenda list as the main filter.
        /// </summary>
        private void AppendListaNotaServico(StringBuilder query, RequestPesquisarModel model,
            ParametrosPesquisarModel parameters)
        {
            if (model.NroNotaServico.HasValue)
            {
                var revendas = ParseRevendas(model.Revendas);
                var listaNroNota = BuscaContatoPeloNumeroNota(model.Empresa, revendas, model.NroNotaServico.Value);
                // When no invoice matches the number, a condition that matches nothing is added.
                if (listaNroNota.IsAny())
                {
                    query.Append(" AND REQ.CONTATO_NF IN :ListaNroNotasServico");
                    parameters.ListaNroNotasServico = listaNroNota;
                }
                else
                    query.Append(" AND 1 = 0");
            }
        }

        /// <summary>
        /// Turns "1,3" into [1, 3], while null, empty or blank text gives an empty array. int.Parse
        /// accepts surrounding spaces, so "1, 3" also works. An empty entry such as "1,,3" throws
        /// FormatException.
        /// </summary>
        private int[] ParseRevendas(string revendas)
        {
            if (!string.IsNullOrWhiteSpace(revendas))
            {
                return revendas.Split(',').Select(int.Parse).ToArray();
            }

            return Array.Empty<int>();
        }

        /// <summary>
        /// Resolves a chassis or plate to O.S. numbers before the main query runs. "" is passed for
        /// the unused criterion so that BuscaOSPelaPlacaEChassi leaves it out.
        /// </summary>
        private void AppendListaNroOs(StringBuilder query, RequestPesquisarModel model,
            ParametrosPesquisarModel parameters)
        {
            var revendas = ParseRevendas(model.Revendas);

            // Chassis takes precedence over plate; a plate is used only when no chassis is given.
            // When no O.S. matches, a condition that matches nothing is added.
            if (!string.IsNullOrEmpty(model.Chassi))
            {
                var listaNroOsChassi = BuscaOSPelaPlacaEChassi(model.Empresa, revendas, model.Chassi, "");
                if (listaNroOsChassi.IsAny())
                {
                    query.Append(" AND REQ.NRO_OS IN :ListaNroOs ");
                    parameters.ListaNroOs = listaNroOsChassi;
                }
                else
                    query.Append(" AND 1 = 0 ");
            }
            else if (!string.IsNullOrEmpty(model.Placa))
            {
                var listaNroOsPlaca = BuscaOSPelaPlacaEChassi(model.Empresa, revendas, "", model.Placa);
                if (listaNroOsPlaca.IsAny())
                {
                    query.Append(" AND REQ.NRO_OS IN :ListaNroOs");
                    parameters.ListaNroOs = listaNroOsPlaca;
                }
                else
                    query.Append(" AND 1 = 0 ");
            }
        }
        
        /// <summary>
        /// Decides whether an O.S. service may be edited, returning an empty string when it may and
        /// a message when it may not. Only service type 2 is checked, and only when the feature is
        /// enabled. A linked requisition blocks value changes for users without permission 866, and
        /// blocks any edit once its situation is no longer 'P'.
        /// </summary>
        public string PermiteAlterarServico(int empresa, int revenda, int usuario, int nroOs, int nroLancamento, int tipoServico, bool alterouValor = false)
        {
            string erro = "";
            if (tipoServico == 2 && UsaRequisicaoServicoTerceiro(empresa, revenda))
            {
                OfiRequisicaoServtercModel requisicaoServterc = BuscaRequisicaoPeloServicoController(empresa, revenda, nroOs, nroLancamento);

                if (requisicaoServterc.NroRequisicaoServ > 0 & alterouValor && !new FuncoesGerais().PermissaoFuncao(usuario, 866))
                {
                    return "Usuário não possui permissão à função 866, para alteração dos valores de um serviço que possui requisição de serviço de terceiro";
                }

                if (requisicaoServterc.NroRequisicaoServ > 0)
                {
                    if (!((int?)(requisicaoServterc.Situacao) == 80)) // 80 = P (Pendente)
                    {
                        // The message shows the requisition number and then appends the situation
                        // label. A situation other than A, D, F or N adds no label.
                        erro = $"Não é possível editar serviço que possui requisição de serviço de terceiro Aprovada {System.Environment.NewLine}\n                            Requisição Nro: {requisicaoServterc.NroRequisicaoServ} -  Situação:";
                        switch (requisicaoServterc.Situacao)
                        {
                            case 'A':
                                erro += "Aprovada";
                                break;
                            case 'D':
                                erro += "Serviço Deletado";
                                break;
                            case 'F':
                                erro += "Nota Faturada";
                                break;
                            case 'N':
                                erro += "Reprovada";
                                break;
                        };
                    }
                }
            }
            return erro;
        }

        /// <summary>
        /// Finds the requisition linked to an O.S. launch. An empty model is returned instead of
        /// null when the service is missing, has no positive empresa or revenda, or has no
        /// requisition number. PermiteAlterarServico tests NroRequisicaoServ &gt; 0 to tell these
        /// cases apart.
        /// </summary>
        public OfiRequisicaoServtercModel BuscaRequisicaoPeloServicoController(int empresa, int revenda, int nroOs, int nroLancamento)
        {
            OfiServicoOSModel servicoOS = new OfiServicoOSModulo().ObterOfiServicoOs(empresa, revenda, nroOs, nroLancamento);
            if (servicoOS != null && servicoOS.Empresa > 0 && servicoOS.Revenda > 0    )
            {
                // GetValueOrDefault(0) makes a null requisition number fail the > 0 test.
                if (servicoOS.NroRequisicaoServ.GetValueOrDefault(0) > 0)
                {
                    return new OfiRequisicaoServtercModulo().ObterRegistroOfiRequisicaoServterc(empresa, revenda, servicoOS.NroRequisicaoServ.Value);
                }
            }
            return new OfiRequisicaoServtercModel();
        }

        /// <summary>
        /// Marks a requisition 'D' after its service was deleted. Errors are returned in the Error
        /// field instead of thrown: feature disabled, missing key parts, or no requisition found.
        /// On success, the returned object is the updated requisition.
        /// </summary>
        public RetornoRequisicaoServicoTerceiro RequisicaoComServicoDeletadoController(int empresa, int revenda, int requisicao)
        {
            RetornoRequisicaoServicoTerceiro retorno = new RetornoRequisicaoServicoTerceiro
            {
                Empresa = empresa,
                Revenda = revenda,
                NroRequisicaoServ = requisicao
            };

            if (!UsaRequisicaoServicoTerceiro(empresa, revenda))
            {
                retorno.Error = "Serviço não habilitado nos parâmetros de oficina!";
                return retorno;
            }

            // ValidaRequisicao only checks that each of the three key parts is at least 1.
            retorno.Error = ValidaRequisicao(new OfiRequisicaoServtercModel { Empresa = empresa, Revenda = revenda, NroRequisicaoServ = requisicao }).Error;

            if (string.IsNullOrEmpty(retorno.Error))
            {
                
                RetornoRequisicaoServicoTerceiro requisicaoServicoTerceiro = (RetornoRequisicaoServicoTerceiro)new OfiRequisicaoServtercModulo().ObterRegistroOfiRequisicaoServterc(empresa, revenda, requisicao);
                if (requisicaoServicoTerceiro != null && requisicaoServicoTerceiro.NroRequisicaoServ > 0)
                {
                    retorno = (RetornoRequisicaoServicoTerceiro)RequisicaoComServicoDeletadoRepository(requisicaoServicoTerceiro);
                }
                else
                {
                    retorno.Error = "Requisição não localizada!";
                }

            }
            return retorno;
        }

        /// <summary>
        /// Sets situation 'D' on the given model and persists it through
        /// OfiRequisicaoServtercModulo, passing the same model as both arguments. The changed model
        /// is returned.
        /// </summary>
        public MelveLin.DTO.Models.Oficina.OfiRequisicaoServtercModel RequisicaoComServicoDeletadoRepository(OfiRequisicaoServtercModel request)
        {
            request.Situacao = 'D';
            new OfiRequisicaoServtercModulo().AlteraRegistroOfiRequisicaoServterc(request, request);
            return request;
        }

        /// <summary>
        /// Echoes the three keys and sets Error when empresa, revenda or requisition number is
        /// below 1. Otherwise Error stays unset, which RequisicaoComServicoDeletadoController reads
        /// as valid.
        /// </summary>
        public RetornoRequisicaoServicoTerceiro ValidaRequisicao(OfiRequisicaoServtercModel servicoTerceiro)
        {
            RetornoRequisicaoServicoTerceiro retorno = new RetornoRequisicaoServicoTerceiro
            {
                Empresa = servicoTerceiro.Empresa,
                Revenda = servicoTerceiro.Revenda,
                NroRequisicaoServ = servicoTerceiro.NroRequisicaoServ
            };
            if (retorno.Empresa < 1 || retorno.Revenda < 1 || retorno.NroRequisicaoServ < 1)
            {
                retorno.Error = "Empresa, Revenda e número da Requisição são obrigatórios para consultar uma requisição";
            }

            return retorno;
        }

        /// <summary>
        /// Lists the launch numbers, newest first and as text, of approved requisitions of an O.S.
        /// Each listed requisition has at least one remittance row in OFI_NF_REMESSA_REQ_SERVTERC
        /// but none with TIPO_REMESSA 'E'. The inner join yields one output row per remittance row.
        /// </summary>
        public List<string> RetornaRemessaTerceiros(int empresa, int revenda, long nroOs)
        {

            var listaLacamento = DbContext.ObterLista<string>(@"SELECT ORS.NRO_LANCAMENTO
                                      FROM   OFI_REQUISICAO_SERVTERC ORS            
                                      INNER  JOIN OFI_NF_REMESSA_REQ_SERVTERC NFR   
                                      ON     ORS.EMPRESA = NFR.EMPRESA              
                                      AND    ORS.REVENDA = NFR.REVENDA              
                                      AND    ORS.NRO_REQUISICAO_SERV = NFR.NRO_REQUISICAO_SERV                         
                                      WHERE  ORS.EMPRESA = :empresa
                                      AND    ORS.REVENDA = :revenda
                                      AND    ORS.SITUACAO = 'A'                  
                                      AND    ORS.NRO_OS = :nroOs
                                      AND    NOT EXISTS( SELECT  1                  
                                                         FROM    OFI_NF_REMESSA_REQ_SERVTERC NFR_IN                    
                                                         WHERE   ORS.EMPRESA = NFR_IN.EMPRESA                          
                                                         AND     ORS.REVENDA = NFR_IN.REVENDA                          
                                                         AND     ORS.NRO_REQUISICAO_SERV = NFR_IN.NRO_REQUISICAO_SERV  
                                                         AND     NFR_IN.TIPO_REMESSA = 'E')                          
                                      ORDER  BY ORS.NRO_LANCAMENTO DESC ", new { empresa, revenda, nroOs });

            return listaLacamento;
        }

        /// <summary>
        /// When a positive markup is configured, checks every requisition of the O.S. outside
        /// situations 'D' and 'N'. It throws if any launch is below cost plus markup, or, with
        /// ConsisteValorNfReq on, has no invoice contact. Launches are collected first, so a single
        /// exception names all the offending ones.
        /// </summary>
        public void ServicoMarkupInvalido(int empresa, int revenda, long nroOs)
        {
            var listaReq = new List<int?>();
            var listaNfs = new List<int?>();
            if (PerMarkup(empresa, revenda) > 0)
            {
                foreach (RequicaoServicoTerceirosModel item in RetornaDadosLancamento(empresa, revenda, nroOs))
                {
                    // ValidaValorMarkup's exception serves as the test and is caught here. A null
                    // value or cost counts as 0. Example: cost 100, markup 10 and a null sale
                    // value give 0 < 110, so the launch is listed.
                    try
                    {
                        ValidaValorMarkup(empresa, revenda, item.Valor.GetValueOrDefault(),
                            item.ValorCusto.GetValueOrDefault());
                    }
                    catch (BeltaroException)
                    {
                        listaReq.Add(item.NroLancamento);
                    }

                    // The parameter is read again for every item, and an item can be added to both
                    // lists.
                    if (new OfiParametroModulo().ConsisteValorNfReq(empresa, revenda))
                    {
                        if (item.ContatoNf == null)
                        {
                            listaNfs.Add(item.NroLancamento);
                        }
                    }
                }

                ValidaLancamentosMarkup(listaReq, listaNfs);
            }
        }

        /// <summary>
        /// Markup problems are reported first, so the missing-invoice list is raised only when
        /// every launch passed markup. Lists of two or more are joined with commas, and the last
        /// separator is replaced by " e "; launches 7, 5 and 3 read "7, 5 e 3". The regex runs with
        /// a 100 ms timeout.
        /// </summary>
        private void ValidaLancamentosMarkup(List<int?> listaReq, List<int?> listaNfs)
        {
            if (listaReq.Any())
            {
                string texto = listaReq.Count > 1 ?
                    $"Os valores de venda dos lançamentos {Regex.Replace(string.Join(", ", listaReq), ", (\\d+)$", " e $1", RegexOptions.None, TimeSpan.FromMilliseconds(100))} estão menores que os valores com markup." :
                    $"O valor de venda do lançamento {listaReq[0]} está menor que o valor com markup.";
                throw new BeltaroException(texto +
                    "\nMenu: \"Oficina\", \"Parâmetros\", \"Módulo\", aba \"OS\", sub-aba \"Serviços Terceiros\".");
            }

            if (listaNfs.Any())
            {
                throw new BeltaroException(listaNfs.Count > 1 ?
                    $"Não foram efetivadas as entradas das notas fiscais emitidas pelos prestadores de serviços de terceiros nos lançamentos {Regex.Replace(string.Join(", ", listaNfs), ", (\\d+)$", " e $1", RegexOptions.None, TimeSpan.FromMilliseconds(100))}." :
                    $"Não foi efetivada a entrada da nota fiscal emitida pelo prestador de serviço de terceiro no lançamento {listaNfs[0]}.");
            }
        }

        /// <summary>
        /// Reads launch number, sale value, cost and invoice contact for the O.S.'s requisitions
        /// outside situations 'D' and 'N', newest launch first. Empresa, revenda and O.S. are bound
        /// as parameters.
        /// </summary>
        private List<RequicaoServicoTerceirosModel> RetornaDadosLancamento(int empresa, int revenda, long nroOs)
        {
            return DbContext.ObterLista<RequicaoServicoTerceirosModel>($@" SELECT ORS.NRO_LANCAMENTO NroLancamento,                   
                                             ORS.VALOR Valor,                            
                                             ORS.VALOR_CUSTO ValorCusto,                      
                                             ORS.CONTATO_NF ContatoNf                        
                                      FROM   OFI_REQUISICAO_SERVTERC ORS           
                                      WHERE  ORS.EMPRESA = :empresa
                                      AND    ORS.REVENDA = :revenda
                                      AND    NOT (ORS.SITUACAO IN ('D', 'N'))  
                                      AND    ORS.NRO_OS = :nroOs
                                      ORDER  BY ORS.NRO_LANCAMENTO DESC ", new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Strips leading zeros but keeps at least the last character, and i ends as the one-based
        /// position of the first kept character. "0012" stops at i = 3 and asks CNPUtils.Copy for 4
        /// - 3 + 1 = 2 characters from there. "000" stops at i = 3 because of the i &lt; Length
        /// bound, which keeps one character.
        /// </summary>
        public string RemoveZerosAEsquerda(string pTexto)
        {
            int i = 1;
            while ((i < pTexto.Length) && (pTexto[i - 1] == '0'))
                i++;
            return CNPUtils.Copy(pTexto, i, (pTexto.Length - i + 1));
        }

        /// <summary>
        /// Returns only the markup amount, not cost plus markup. A value of 200 with 15 percent
        /// gives 15 × 2 = 30, and a zero or negative percentage gives 0.
        /// </summary>
        public decimal ValorMarkup(decimal valor, decimal markupServTerc)
        {
            if (markupServTerc <= 0)
            {
                return 0;
            }
            else
            {
                return (markupServTerc * (valor / 100));
            }
        }
    }
}
