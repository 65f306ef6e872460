/*
 * Helpers for a worker that reads queued Kafka records about external work orders and reflects
 * them in workshop service orders (OS). They cover configuration checks, OS state guards, code
 * lookups, status and log updates on queue records, thin forwards to ScaKafkaBDModulo and related
 * modules, and the re-creation of requests, parts and services after a cancellation. Almost every
 * member reads Empresa and Revenda from the shared Parametro, so it must be loaded before any of
 * them run. ValidaOS also reads the shared ScaOfiAtendimento.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System.Data;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public partial class ScaKafkaService : BaseModulo
    {
        /// <summary>
        /// Collects every missing or zero configuration value into one ExceptionList instead of
        /// stopping at the first, then raises them together. A misconfigured Empresa.Revenda
        /// therefore reports all its gaps in a single error. Nullable codes are tested with
        /// GetValueOrDefault(0), so null and 0 both count as missing.
        /// </summary>
        private void ValidaParametros()
        {
            var erros = new ExceptionList();

            if (string.IsNullOrEmpty(Parametro.OrganizacaoIdDd))
            {
                erros.AddMessage($"Não encontrou Id Organização nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (string.IsNullOrEmpty(Parametro.UrlTokenDd) || string.IsNullOrEmpty(Parametro.UsuarioTokenDd) || string.IsNullOrEmpty(Parametro.SenhaTokenDd))
            {
                erros.AddMessage($"Não encontrou Url/Usuario/Senha do token, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (string.IsNullOrEmpty(Parametro.UrlApiDd))
            {
                erros.AddMessage($"Não encontrou Url da API, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            // Only exactly zero is rejected here; a negative count passes this check, and the same
            // holds for the interval below.
            if (Parametro.NvezesReprocessoEntradaDd == 0)
            {
                erros.AddMessage($"Numero de vezes para reprocessamento da fila do Kafka deve ser maior que 0, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (Parametro.IntervaloReprocessoEntradDd == 0)
            {
                erros.AddMessage($"Intervalo para reprocessamento da fila do Kafka deve ser maior que 0, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (string.IsNullOrEmpty(Parametro.TipoServicoManutencao))
            {
                erros.AddMessage($"Não encontrou Tipo de Serviço para Manutenção, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (string.IsNullOrEmpty(Parametro.TipoServicoReparo))
            {
                erros.AddMessage($"Não encontrou Tipo de Serviço para Reparo, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (string.IsNullOrEmpty(Parametro.TipoServicoVhc))
            {
                erros.AddMessage($"Não encontrou Tipo de Serviço para VHC (Check List), nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (string.IsNullOrEmpty(Parametro.TipoServicoOutros))
            {
                erros.AddMessage($"Não encontrou Tipo de Serviço para Outros, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (Parametro.VendedorPadraoDd.GetValueOrDefault(0) == 0)
            {
                erros.AddMessage($"Não encontrou Vendedor, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (Parametro.DepartamentoPadraoDd.GetValueOrDefault(0) == 0)
            {
                erros.AddMessage($"Não encontrou Departamento, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (Parametro.CategoriaOsPadraoDd.GetValueOrDefault(0) == 0)
            {
                erros.AddMessage($"Não encontrou Categoria da OS, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            if (Parametro.MotivoCancelamento.GetValueOrDefault(0) == 0)
            {
                erros.AddMessage($"Não encontrou Motivo de Cancelamento, nos parametros da Empresa.Revenda {Parametro.Empresa}.{Parametro.Revenda}");
            }

            // Called once after all checks have run, so the raised error carries the full set of
            // messages added above.
            erros.RaiseBeltaroException();
        }

        /// <summary>
        /// Blocks changes to an OS that can no longer take entries. msg1 is the attempted action
        /// inserted after "Não foi possível", and msg2 is appended as context. The checks run in
        /// order and the first match throws. If none match, the method returns normally.
        /// </summary>
        private void ValidaOS(string msg1, string msg2 = "")
        {
            // With no OS number (null or 0) there is nothing to check, so the method returns
            // silently and lets the caller proceed.
            if (ScaOfiAtendimento.NroOs.GetValueOrDefault(0) == 0)
            {
                return;
            }

            // Contato.Value throws InvalidOperationException if Contato is null while NroOs is
            // set.
            var dadosOs = OfiOrdemServicoModulo.ObterDadosOrdemServico(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, ScaOfiAtendimento.NroOs.Value);

            if (dadosOs == null)
            {
                throw new BeltaroException($"Ordem de serviço inválida ou não encontrada. O.S. {ScaOfiAtendimento.NroOs} - {msg2}");
            }

            // A value above 1 in any of the five service-type fields is reported as the OS having
            // gone to the cashier. For example, ServicoGarantia = 2 blocks the change, while 1
            // does not.
            if (dadosOs.ServicoInterno > 1 || dadosOs.ServicoExterno > 1 || dadosOs.ServicoGarantia > 1 || dadosOs.ServicoRevisao > 1 || dadosOs.ServicoPmsScania > 1)
            {
                throw new BeltaroException($"Não foi possível {msg1}. O.S. enviada para o Frente de Caixa. O.S. {ScaOfiAtendimento.NroOs} - {msg2}");
            }

            if (dadosOs.SituacaoLancamento == 'F')
            {
                throw new BeltaroException($"Não foi possível {msg1}. O.S. fechada para lançamentos. O.S. {ScaOfiAtendimento.NroOs} - {msg2}");
            }

            // Situation 7 or 9 is reported as cancelled/invoiced, and 8 separately as partially
            // invoiced; any other value passes.
            if (dadosOs.SituacaoOs == 7 || dadosOs.SituacaoOs == 9)
            {
                throw new BeltaroException($"Não foi possível {msg1}. O.S. já Cancelada/Faturada. O.S. {ScaOfiAtendimento.NroOs} - {msg2}");
            }

            if (dadosOs.SituacaoOs == 8)
            {
                throw new BeltaroException($"Não foi possível {msg1}. O.S. faturada Parcial. O.S. {ScaOfiAtendimento.NroOs} - {msg2}");
            }
        }

        /// <summary>
        /// Resolves a labour code to the internal service number for a contact. When the branch
        /// flag from ObterValidaSerieMaodeobra is 'S', the vehicle's chassis is fetched and its
        /// series is passed to the query. Otherwise the series stays an empty string. Only the
        /// first result is used. A null or empty list, or a first entry with Servico 0, throws with
        /// the code in the message.
        /// </summary>
        private int RetornaCodigoServico(long contato, string maoDeObra)
        {
            var scaDesSerieVeiculo = "";

            if (OfiParametroModulo.ObterValidaSerieMaodeobra(Parametro.Empresa, Parametro.Revenda) == 'S')
            {
                var chassi = OfiAtendimentoModulo.ObterChassi(Parametro.Empresa, Parametro.Revenda, contato);
                scaDesSerieVeiculo = OfiFichaSeguimentoModulo.ObterScaDesSerie(Parametro.Empresa, chassi);
            }

            var listaServico = OfiServicoModulo.ConsultaServicosAtendimentoOficina(new ConsultaServicosAtendimentoOficinaModel() { Empresa = Parametro.Empresa, Revenda = Parametro.Revenda, Contato = contato, MaoDeObra = maoDeObra, ProcurarPelo = 0, ScaDesSerieVeiculo = scaDesSerieVeiculo });

            if (listaServico == null || listaServico.Count <= 0 || listaServico[0].Servico == 0)
            {
                throw new BeltaroException("Não encontrou o cadastro do serviço. Código: " + maoDeObra);
            }

            return listaServico[0].Servico;
        }

        private string MontaCodigoMaoDeObra(string mainGroup, string subGroup, string code)
        {
            // Plain concatenation with no separator, e.g. "12" + "34" + "567" gives "1234567". A
            // null part contributes nothing.
            return mainGroup + subGroup + code;
        }

        private string RetornaCodigoPeca(string labourDescricao)
        {
            // Null and empty both stop here, so the message always ends with nothing after
            // "Descrição ".
            if (string.IsNullOrEmpty(labourDescricao))
            {
                throw new BeltaroException("Não encontrou o código da peça na descrição do serviço (part-labour). Descrição " + labourDescricao);
            }
            // Takes the first seven characters as the part code, then trims padding. A description
            // shorter than seven characters makes Substring throw ArgumentOutOfRangeException
            // rather than the BeltaroException above.
            return labourDescricao.Substring(0, 7).Trim();
        }

        /// <summary>
        /// Both bounds are built from DateTime.Today through PrimeiraHora and UltimaHora, giving a
        /// single-day window for the queue filter.
        /// </summary>
        public DataCorrenteFiltroKafkaResult ObterDataCorrenteFiltroKafka()
        {
            return new DataCorrenteFiltroKafkaResult()
            {
                DataInicio = DateTime.Today.PrimeiraHora(),
                DataFinal = DateTime.Today.UltimaHora()
            };
        }
        private bool TemOs(string workOrderId)
        {
            /// Cenário 1.A: Verifica se a tabela de integração já existe. 
            /// Quando for Create ou uma Ressurreição, esse registro será gravado antes do Worker encontrar o Id. Por isso que as outras condições são importantes.
            if (!string.IsNullOrEmpty(PossuiOs(workOrderId)))
                return true;

            // When the work order itself has no integration record, the replacement id stored at
            // cancellation time is checked instead. An order that was cancelled and recreated
            // under a new id therefore still counts as having an OS.
            var scaCancelamentoDd = BuscaWorkorderNewScaCancelamentoDd(workOrderId);

            if(!string.IsNullOrEmpty(PossuiOs(scaCancelamentoDd.WorkorderNew)))
                return true;

            return false;
        }

        /// <summary>
        /// Logs the exception against the record's Kafka key and sequence id, then marks the queue
        /// record as failed. The next attempt time is the current time plus
        /// IntervaloReprocessoSaidaDd minutes, e.g. 10 at 14:00 gives 14:10.
        /// </summary>
        private void LogExcecaoAsync(ScaKafkaModel itemKafka, string mensagemIntegracao, Exception ex)
        {
            var keyKafka = itemKafka.KeyKafka;
            var idKafka = itemKafka.IdKafka;

            SisLogSingleton.GravarLogExcecaoAsync(new ScaGeralService().GeraSisLogBaseModel(new ScaOrigemRequest() { Id = keyKafka, Origem = ScaOrigem.WorkerKafka, Sequencia = idKafka }, this.Parametro), ex);
            AlteraRegistroScaKafkaErro(idKafka, mensagemIntegracao, DateTime.Now.AddMinutes(this.Parametro.IntervaloReprocessoSaidaDd));
        }

        /// <summary>
        /// Writes an INFO log for the work order and marks the queue record successful. It passes
        /// status 6 instead of the default 1 of AlteraRegistroScaKafkaSucesso. The log base model
        /// is built here without Parametro, unlike in LogExcecaoAsync.
        /// </summary>
        private void LogLoopSucesso(string workOrderId, long idKafka, string mensagemIntegracao)
        {
            SisLogSingleton.GravarLog(new ScaGeralService().GeraSisLogBaseModel(new ScaOrigemRequest() { Id = workOrderId, Origem = ScaOrigem.WorkerKafka, Sequencia = idKafka }), EnumListaSeveridades.INFO);
            AlteraRegistroScaKafkaSucesso(idKafka, mensagemIntegracao, 6);
        }

        /// <summary>
        /// This and the following members up to PossuiOs forward to ScaKafkaBDModulo unchanged.
        /// Each passes along the optional transaction, so a caller can group several of them in one
        /// unit of work.
        /// </summary>
        public List<ScaKafkaModel> ObterListaScaKafka(IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.ObterListaScaKafka(transaction);
        }

        public List<ScaKafkaModel> ObterListaScaKafka(string organizacaoIdDd, int tentativas, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.ObterListaScaKafka(organizacaoIdDd, tentativas, transaction);
        }

        public ScaKafkaModel ObterRegistroScaKafka(ScaKafkaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.ObterRegistroScaKafka(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaKafka(ScaKafkaModel registro, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.CriaRegistroScaKafka(registro, transaction);
        }

        public string AlteraRegistroScaKafka(ScaKafkaModel registro, ScaKafkaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.AlteraRegistroScaKafka(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Empresa and Revenda are taken from Parametro, so callers supply only the queue id, the
        /// message and, when not 1, the status.
        /// </summary>
        private string AlteraRegistroScaKafkaSucesso(long idKafka, string mensagemIntegracao, int status = 1, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.AlteraRegistroScaKafkaSucesso(idKafka, this.Parametro.Empresa, this.Parametro.Revenda, mensagemIntegracao, status, transaction);
        }

        /// <summary>
        /// dtaBrirazoTentativa is passed through as given; LogExcecaoAsync fills it with the
        /// current time plus the configured interval.
        /// </summary>
        private string AlteraRegistroScaKafkaErro(long idKafka, string mensagemIntegracao, DateTime? dtaBrirazoTentativa, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.AlteraRegistroScaKafkaErro(idKafka, this.Parametro.Empresa, this.Parametro.Revenda, mensagemIntegracao, dtaBrirazoTentativa, transaction);
        }

        public string ExcluiRegistroScaKafka(long IdKafka, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.ExcluiRegistroScaKafka(IdKafka, transaction);
        }

        public List<ScaKafkaNroOsResult> ObterListaScaKafkaPorData(ScaFilaProcFiltroDataRequest filtroData, IDbTransaction transaction = null)
        {
            // The date range is checked by CNPUtils.ValidarIntervaloDatas before the query runs,
            // so an invalid range never reaches ScaKafkaBDModulo.
            CNPUtils.ValidarIntervaloDatas(filtroData.DataInicio, filtroData.DataFinal);
            return this.ScaKafkaBDModulo.ObterListaScaKafkaPorData(filtroData, transaction);
        }

        public List<ScaKafkaNroOsResult> ObterListaScaKafkaFiltroForm(ScaFilaProcFiltroFormularioRequest filtroFormulario, IDbTransaction transaction = null)
        {
            // DataInicio is cast to DateTime before validation, so the form must supply it.
            CNPUtils.ValidarIntervaloDatas((DateTime)filtroFormulario.DataInicio, filtroFormulario.DataFinal);
            return this.ScaKafkaBDModulo.ObterListaScaKafkaFiltroForm(filtroFormulario, transaction);
        }

        public List<LogFilaProcResult> ObtemLogFilaProc(ScaFilaProcBuscarLog WorkOrderId, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.ObtemLogFilaProc(WorkOrderId, transaction);
        }

        public string AlteraTentativaStatusScaKafka(ScaListaReprocessar idKafka, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.AlteraTentativaStatusScaKafka(idKafka, transaction);
        }

        private bool PossuiLabourId(string labourID, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.PossuiLabourId(labourID, transaction);
        }

        private bool PossuiPecaQuantidade(string partID, string itemEstoquePub, string quantidade, string labourID = null, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.PossuiPecaQuantidade(partID, itemEstoquePub, quantidade, labourID, transaction);
        }

        private bool PossuiJobId(string jobID, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.PossuiJobId(jobID, transaction);
        }

        private bool VerificaRegistrosPendentesEnviar(string workorderId, IDbTransaction transaction = null)
        {

            return this.ScaKafkaBDModulo.VerificaRegistrosPendentesEnviar(workorderId, transaction);
        }

        /// <summary>
        /// Returns a string rather than a bool. TemOs treats any non-empty value as a match and
        /// null or empty as none.
        /// </summary>
        private string PossuiOs(string workOrderId, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.PossuiOs(this.Parametro.Empresa, this.Parametro.Revenda, workOrderId, transaction);
        }

        private string IncrementaScaKafkaTentativa(string organizacaoIdDd, IDbTransaction transaction = null)
        {
            return this.ScaKafkaBDModulo.IncrementaScaKafkaTentativa(organizacaoIdDd, transaction);
        }

        /// <summary>
        /// The three loop checks are scoped by Empresa and Revenda plus the work order, unlike
        /// PossuiLabourId and PossuiJobId, which pass only the id.
        /// </summary>
        private bool VerificaLoopLabour(string workorderId, string labourId)
        {
            return this.ScaKafkaBDModulo.VerificaLoopLabour(this.Parametro.Empresa, this.Parametro.Revenda, workorderId, labourId);
        }

        private bool VerificaLoopPart(string workorderId, string partId)
        {
            return this.ScaKafkaBDModulo.VerificaLoopPart(this.Parametro.Empresa, this.Parametro.Revenda, workorderId, partId);
        }

        private bool VerificaLoopJob(string workorderId, string jobId)
        {
            return this.ScaKafkaBDModulo.VerificaLoopJob(this.Parametro.Empresa, this.Parametro.Revenda, workorderId, jobId);
        }

        /// <summary>
        /// Reads from ScaSolicitacaoBDModulo rather than ScaKafkaBDModulo, still scoped by Empresa
        /// and Revenda.
        /// </summary>
        private bool TemOsCancelada(string workOrderId, IDbTransaction transaction = null)
        {
            return this.ScaSolicitacaoBDModulo.TemOsCancelada(this.Parametro.Empresa, this.Parametro.Revenda, workOrderId, transaction);
        }

        private ScaCancelamentoDdModel BuscaWorkorderNewScaCancelamentoDd(string workorderOld, IDbTransaction transaction = null)
        {
            return this.ScaCancelamentoDdModulo.BuscaWorkorderNewScaCancelamentoDd(this.Parametro.Empresa, this.Parametro.Revenda, workorderOld, transaction);
        }

        /// <summary>
        /// Re-creates each request returned by SelecionaSolicitacaoCreateRequest for the contact,
        /// then its parts and services. Each new id is written back to the matching cancellation
        /// record, all under the optional transaction. An empty list leaves everything untouched.
        /// </summary>
        private void RegravaSolicitacoes(long contato, int nroOs, IDbTransaction transaction = null)
        {
            var listaSolicitacoesCriar = ScaSolicitacaoModulo.SelecionaSolicitacaoCreateRequest(Parametro.Empresa, Parametro.Revenda, contato, transaction);

            foreach (var itemSolicitacao in listaSolicitacoesCriar)
            {
                var ofiSolicitacao = OfiSolicitacaoModulo.ObterOfiSolicitacao(Parametro.Empresa, Parametro.Revenda, contato, itemSolicitacao.NroSolicitacao, transaction);
                // The request's OS type is captured before rewriting, because
                // AtualizaDescricaoTipoOsOfiSolicitacao below replaces it with TipoServicoReparo.
                // The check at the end needs the original value.
                char? tipoServicoOfiSolicitacao = ofiSolicitacao.TipoServicoOs;

                // The cancellation record is found by the old JobId before RegravaSolicitacao. The
                // new id it returns is then stored on that same record through IdCancelaJobDd.
                var scaCancelJobDd = ScaCancelamentoJobDdModulo.ObterRegistroScaCancelamentoJobDdPorJobId(itemSolicitacao.JobId, transaction);

                var jobIdNew = ScaSolicitacaoModulo.RegravaSolicitacao(itemSolicitacao, Parametro, transaction);

                ScaCancelamentoJobDdModulo.AtualizaJobIdNew(scaCancelJobDd.IdCancelaJobDd, jobIdNew, transaction);

                OfiSolicitacaoModulo.AtualizaDescricaoTipoOsOfiSolicitacao(Parametro.Empresa, Parametro.Revenda, contato, itemSolicitacao.NroSolicitacao, itemSolicitacao.DesSolicitacao, Parametro.TipoServicoReparo, transaction);

                var listaPecas = ScaPecaModulo.SelecionaPecaDadosPorSeq(itemSolicitacao.SeqAtendimento, itemSolicitacao.SeqSolicitacao, transaction);
                foreach (var itemPeca in listaPecas)
                {
                    // Parts with no PartId are matched to their cancellation record by LabourId
                    // instead. The record is fetched before RegravaPeca so the returned new id can
                    // be linked to it.
                    var scaCancelPartD = ScaCancelamentoPartDModulo.ObterRegistroScaCancelamentoPartDdPorPartId(string.IsNullOrEmpty(itemPeca.PartId) ? itemPeca.LabourId : itemPeca.PartId, transaction);

                    var partIdNew = ScaPecaModulo.RegravaPeca(itemPeca, Parametro, transaction);

                    ScaCancelamentoPartDModulo.AtualizaPartIdNew(scaCancelPartD.IdCancelaPartDd, partIdNew, transaction);
                }

                var listaServicos = ScaServicoModulo.SelecionaDadosServicoPorSeq(itemSolicitacao.SeqAtendimento, itemSolicitacao.SeqSolicitacao, transaction);
                foreach (var itemServico in listaServicos)
                {
                    // Same order as for parts: fetch the cancellation record by the old LabourId,
                    // re-create the service, then store labourIdNew on that record.
                    var scaCancelLabourD = ScaCancelamentoLabourDdModulo.ObterRegistroScaCancelamentoLabourDdPorLabourId(itemServico.LabourId, transaction);

                    var labourIdNew = ScaServicoModulo.RegravaServico(itemServico, Parametro, transaction);

                    ScaCancelamentoLabourDdModulo.AtualizaLabourIdNew(scaCancelLabourD.IdCancelaLabourDd, labourIdNew, transaction);
                }

                // If no request of the contact still has the original type after it was replaced
                // by the repair type, AtualizaExtIntGarRevPmsCancelamento is run for that type on
                // the OS. The (char) cast requires the original type to be non-null.
                if (!OfiSolicitacaoModulo.ExisteTipoServico(Parametro.Empresa, Parametro.Revenda, contato, (tipoServicoOfiSolicitacao).ToString(), false, transaction))
                {
                    this.OfiOrdemServicoModulo.AtualizaExtIntGarRevPmsCancelamento(Parametro.Empresa, Parametro.Revenda, contato, nroOs, (char)tipoServicoOfiSolicitacao, transaction);
                }
            }
        }
    }
}
