/*
 * Reads, compares and updates OFI_CDT rows when one is altered: most helpers load the stored
 * columns, write a FuncoesGerais.GravaLogAlteracao entry for each value the request changes, and
 * then run the matching UPDATE. Rows are addressed either by EMPRESA, REVENDA, MECANICO,
 * DTA_INICIO and SEQUENCIA, or by order and entry number. Every DbContext call takes the optional
 * transaction, so a caller can group them. Because each comparison reads the current row, a log
 * helper has to run before the update that writes the same columns. ValidaGravaLogAlteracaoCdt
 * also pushes changed hours into the service-order and requested-service modules, and
 * GravaTempoParado works out from which instant the last record counts.
 */
using System;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {

        /// <summary>
        /// Picks the instant from which the last OFI_CDT record counts and whether GravaTempoParado
        /// stays set. Nothing is written here; the transaction only reaches BuscaUltimoCdt. Trace
        /// for TipoHora not "E": BuscaUltimoCdt returns Situacao 'F', start 08:00 and closing
        /// 10:00, and the request starts at 10:30, so UltimoCdt becomes 10:30; with SegueServicos
        /// also true, the flag is cleared as well. If the closing is null and the situation is not
        /// 'F', UltimoCdt falls back to that record's own start.
        /// </summary>
        private RetornaDadosTipoHora GravaTempoParado(DadosTipoHoraRequest request, DateTime ultimoCdt, bool gravaTempoParado, IDbTransaction transaction = null)
        {
            // The seeded GravaTempoParado survives unless TipoHora is "E" or the SegueServicos
            // case below clears it. UltimoCdt is replaced in both branches, but the situation is
            // replaced only in the else branch.
            RetornaDadosTipoHora Result = new RetornaDadosTipoHora();
            Result.UltimoCdt = ultimoCdt;
            Result.GravaTempoParado = gravaTempoParado;
            Result.SituacaoUltimoCdt = request.SituacaoUltimoCdt;
            // Type "E" skips the lookup: the last record is taken to start at this request's
            // start, and GravaTempoParado is cleared.
            if (request.TipoHora == "E")
            {
                Result.GravaTempoParado = false;
                Result.UltimoCdt = request.DtaInicio;
            }
            else
            {
                // InicioUltimoCdt must have a value here, because .Value on an empty nullable
                // throws InvalidOperationException.
                RetornaBuscaUltimoCdt buscaUltimoCdt = this.BuscaUltimoCdt(request.Empresa, request.Revenda, request.Mecanico, request.SituacaoUltimoCdt, request.InicioUltimoCdt.Value, transaction);
                Result.UltimoCdt = buscaUltimoCdt.DtaEncerramento;
                Result.SituacaoUltimoCdt = buscaUltimoCdt.Situacao;
                Result.InicioUltimoCdt = buscaUltimoCdt.DtaInicio;
                // A closed ('F') last record that started at a different instant than this request
                // counts from this request's start, but only when it has a closing time.
                if (Result.SituacaoUltimoCdt == 'F' && Result.InicioUltimoCdt != request.DtaInicio)
                {
                    if (buscaUltimoCdt.DtaEncerramento != null)
                    {
                        Result.UltimoCdt = request.DtaInicio;
                    }
                }
                // Applies when the lookup gave no closing time and the rule above did not fire;
                // the last record's own start is used instead.
                if (Result.UltimoCdt == null)
                {
                    Result.UltimoCdt = Result.InicioUltimoCdt;
                }
                // Checked last, so it overrides the earlier choices: continuing services after a
                // closed record counts from the request start and clears the flag.
                if (request.SegueServicos && Result.SituacaoUltimoCdt == 'F')
                {
                    Result.UltimoCdt = request.DtaInicio;
                    Result.GravaTempoParado = false;
                }
            }
            return Result;
        }

        /// <summary>
        /// Returns the entry number to use. It is unchanged when GravarServico is false; otherwise
        /// it is whatever FuncoesGeraisOficinaModulo.GravaServico leaves in the ref argument.
        /// </summary>
        private int GravaServico(GravaCdtRequest request)
        {
            FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
            int nroLancamento = request.NroLancamento;
            if (request.GravarServico)
            {
                funcoesGeraisOficinaModulo.GravaServico(request.Empresa, request.Revenda, request.NroOs, request.Mecanico,
                    request.Servico, request.ExecutadoSecao, request.NroSolicitacao, request.TipoServico, request.Descricao,
                    request.ObsMecanico, request.HoraCobrada, request.ValorUnitario, ref nroLancamento, true, null);
            }
            return nroLancamento;
        }

        /// <summary>
        /// Updates every OFI_CDT row of the request's EMPRESA, REVENDA, MECANICO and DTA_INICIO,
        /// not just one sequence. The row whose SEQUENCIA matches gets the new HORA_PADRAO and
        /// HORA_COBRADA. Each other row gets the largest value among rows sharing its EMPRESA,
        /// REVENDA, MECANICO, NRO_OS, NRO_LANCAMENTO and SERVICO, at any start time and itself
        /// included. Example: with sequences 1 and 2 at that start, request sequence 2 and
        /// horaPadrao 1.5, row 2 gets 1.5 while row 1 gets the maximum HORA_PADRAO of its own
        /// group.
        /// </summary>
        private void AtualizaHoraPadraoCobradaCdt(AtualizaHoraPadraoCobradaCdtRequest request, IDbTransaction transaction = null)
        {
            const string commandtext = @"UPDATE OFI_CDT set HORA_PADRAO = case when sequencia = :sequencia
                                                                  then :horaPadrao
                                                                  else (select max(cdt.hora_padrao)
                                                                          from ofi_cdt cdt
                                                                        where cdt.empresa = ofi_cdt.empresa
                                                                          and cdt.revenda = ofi_cdt.revenda
                                                                          and cdt.mecanico = ofi_cdt.mecanico
                                                                          and cdt.nro_os = ofi_cdt.nro_os
                                                                          and cdt.nro_lancamento = ofi_cdt.nro_lancamento
                                                                          and cdt.servico = ofi_cdt.servico)
                                                                   end,
                                                    HORA_COBRADA = case when sequencia = :sequencia
                                                                   then :horaServCdt
                                                                   else (select max(cdt.hora_cobrada)
                                                                           from ofi_cdt cdt
                                                                          where cdt.empresa = ofi_cdt.empresa
                                                                            and cdt.revenda = ofi_cdt.revenda
                                                                            and cdt.mecanico = ofi_cdt.mecanico
                                                                            and cdt.nro_os = ofi_cdt.nro_os
                                                                            and cdt.nro_lancamento = ofi_cdt.nro_lancamento
                                                                            and cdt.servico = ofi_cdt.servico)
                                                                    end
                                                                  where EMPRESA = :empresa
                                                                    and REVENDA = :revenda
                                                                    and MECANICO = :mecanico
                                                                    and DTA_INICIO = :dtaInicio";
            // The :sequencia marker appears twice in the SQL, and both uses take the one Sequencia
            // value.
            DbContext.Execute(commandtext,
                                    new
                                    {
                                        sequencia = request.Sequencia,
                                        horaPadrao = request.HoraPadrao,
                                        horaServCdt = request.HoraServCdt,
                                        empresa = request.Empresa,
                                        revenda = request.Revenda,
                                        mecanico = request.Mecanico,
                                        dtaInicio = request.DtaInicio
                                    }
                        , transaction);
        }

        /// <summary>
        /// Runs its main branch only for a changed service on a record in situation 'A' with an
        /// order number above zero; in any other case it goes straight to AlteraServico. In the
        /// branch it logs hour changes and pushes the chosen hours to OFI_CDT, the service order
        /// and the requested service. It also refreshes the request's entry, contact and request
        /// numbers before AlteraServico sees the request.
        /// </summary>
        private void ValidaGravaLogAlteracaoCdt(GravaCdtRequest request, string atualizaServCdt, IDbTransaction transaction = null)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            OfiServicoOSModulo ofiServicoOSModulo = new OfiServicoOSModulo();
            OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo();
            decimal servMecanicoCdt = 0;
            if (request.AlterarServico && request.Situacao == 'A' && request.NroOs > 0)
            {
                // Cleared before anything else, so AlteraServico at the end receives
                // AlterarServico false whenever this branch ran.
                request.AlterarServico = false;
                // The lookup omits SEQUENCIA and reads a row with the request's start. It runs
                // before AtualizaHoraPadraoCobradaCdt below, so the log compares against what was
                // stored.
                RetornaHoraCobrada RetornaHoraCobrada = DbContext.Obter<RetornaHoraCobrada>(@" SELECT HORA_PADRAO HoraPadrao,
                                                                                       HORA_COBRADA HoraCobrada
                                                                                  from OFI_CDT
                                                                                 where EMPRESA = :empresa
                                                                                   and REVENDA = :revenda
                                                                                   and MECANICO = :mecanico
                                                                                   and DTA_INICIO = :dtaInicio",
                                                                             new { empresa = request.Empresa, revenda = request.Revenda, mecanico = request.Mecanico, dtaInicio = request.DtaInicio }, transaction);

                // When no row is found, no log is written, but the updates below still run.
                if (RetornaHoraCobrada != null)
                {
                    // Each log entry carries the order number as key, then the stored value, then
                    // the requested one.
                    if (RetornaHoraCobrada.HoraPadrao != request.HoraPadrao) {
                        funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.NroOs.ToString(), RetornaHoraCobrada.HoraPadrao, request.HoraPadrao, transaction);
                    }
                    if (RetornaHoraCobrada.HoraCobrada != request.HoraCobrada)
                    {
                        funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.NroOs.ToString(), RetornaHoraCobrada.HoraCobrada, request.HoraCobrada, transaction);
                    }
                }
                // Only the exact string "S" selects the real hours; any other value, null
                // included, uses the charged hours. The chosen figure feeds all three updates
                // below.
                if (atualizaServCdt == "S") {
                    servMecanicoCdt = request.HoraReal;
                }
                else {
                    servMecanicoCdt = request.HoraCobrada;
                }
                var atualizaHoraPadraoCobradaCdtRequest = new AtualizaHoraPadraoCobradaCdtRequest
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Mecanico = request.Mecanico,
                    Sequencia = request.Sequencia,
                    DtaInicio = request.DtaInicio,
                    HoraPadrao = request.HoraPadrao,
                    HoraServCdt = servMecanicoCdt
                };

                // Writes the new standard hours and the chosen hours to the matching sequence, and
                // re-levels the sibling rows of that start as AtualizaHoraPadraoCobradaCdt
                // describes.
                AtualizaHoraPadraoCobradaCdt(atualizaHoraPadraoCobradaCdtRequest, transaction);

                var atualizaServicoOsCdt = new AtualizaServicoOsCdt()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    NroLancamento = request.NroLancamento,
                    Descricao = request.Descricao,
                    ObsMecanico = request.ObsMecanico,
                    HoraServMecanicoCdt = servMecanicoCdt,
                    ValorUnitario = request.ValorUnitario,
                    TipoServico = request.TipoServico
                };
                // Targets the order line of NroOs and the request's NroLancamento, which at this
                // point still holds the value the caller supplied.
                ofiServicoOSModulo.AtualizaDadosParaCdt(atualizaServicoOsCdt, false, transaction);

                // Reselected after the updates. NroLancamento is overwritten with
                // NroLancamentoSol, so from here on the request holds that number instead of the
                // order line number, including when AlteraServico receives it.
                var dadosCdtEServicoOs = SelecionaDadosCdtEServicoOs(request.Empresa, request.Revenda, request.Mecanico, request.DtaInicio, request.Sequencia, transaction);
                request.NroLancamento = dadosCdtEServicoOs.NroLancamentoSol;
                request.Contato = dadosCdtEServicoOs.Contato;
                request.NroSolicitacao = dadosCdtEServicoOs.NroSolicitacao;

                var alteraOfiServicoSolicitado = new AlteraOfiServicoSolicitado()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroLancamento = request.NroLancamento,
                    NroSolicitacao = request.NroSolicitacao,
                    HoraServCdt = servMecanicoCdt,
                    ValUnitario = request.ValorUnitario
                };
                // Applies the chosen hours and unit value to the entry identified by the refreshed
                // Contato, NroSolicitacao and NroLancamento.
                ofiServicoSolicitadoModulo.AlteraQuantidadeValor(alteraOfiServicoSolicitado, transaction);
            }
            // Always runs, whether or not the branch above did.
            AlteraServico(request, atualizaServCdt, transaction);
        }
        /// <summary>
        /// Reads TIPO_SERVICO and EXECUTADO_SECAO of one row by its full key.
        /// AtualizaServicoAuxiliar treats a null result as no row and skips its logging.
        /// </summary>
        public TipoServicoExecutadoAuxiliar RetornaTipoServicoExecutado(int empresa, int revenda, int mecanico,
                                                                       DateTime dtaInicio, int sequencia, IDbTransaction transaction = null)
        {
            var commandText = @"select TIPO_SERVICO TipoServico,
                                                                           EXECUTADO_SECAO ExecutadoSecao
                                                                      from OFI_CDT
                                                                     where EMPRESA = :empresa
                                                                       and REVENDA = :revenda
                                                                       and MECANICO = :mecanico
                                                                       and DTA_INICIO = :dtaInicio
                                                                       and SEQUENCIA = :sequencia";
            return DbContext.Obter<TipoServicoExecutadoAuxiliar>(commandText,
                                                        new { empresa, revenda, mecanico, dtaInicio, sequencia },
                                                        transaction);
        }
        /// <summary>
        /// Writes the same two columns for the same full key; a key with no row changes nothing.
        /// </summary>
        public void AtualizaTipoServicoExecutado(AtualizaTipoServicoExecutado request, IDbTransaction transaction = null)
        {
            const string commandText = @"UPDATE OFI_CDT SET TIPO_SERVICO = :tipoServico,
                                                    EXECUTADO_SECAO = :executadoSecao
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and MECANICO = :mecanico
                                                and DTA_INICIO = :dtaInicio
                                                and SEQUENCIA = :sequencia";
            DbContext.Execute(commandText,
                                    new
                                    {
                                        tipoServico = request.TipoServico,
                                        executadoSecao = request.ExecutadoSecao,
                                        empresa = request.Empresa,
                                        revenda = request.Revenda,
                                        mecanico = request.Mecanico,
                                        dtaInicio = request.DtaInicio,
                                        sequencia = request.Sequencia
                                    }
                        , transaction);
        }

        /// <summary>
        /// Always returns a new object, copied field by field from the query, or all zeros when the
        /// query returns nothing. Because of the left outer join, an OFI_CDT row with no matching
        /// OFI_SERVICO_OS line still yields its order and entry numbers, while the OFI_SERVICO_OS
        /// columns come back empty. NroLancamento receives NRO_LANCAMENTO_SOL; the row's own entry
        /// number goes into NroLancamentoOsAnterior.
        /// </summary>
        public RetornaDadosCdtServicoOs RetornaDadosOfiCdtServicoOs(int empresa, int revenda, int mecanico, DateTime dtaInicio,
                                                                       int sequencia, IDbTransaction transaction = null)
        {
            var result = new RetornaDadosCdtServicoOs();

            RetornaDadosCdtServicoOs servico = DbContext.Obter<RetornaDadosCdtServicoOs>(@"SELECT CDT.NRO_OS NroOsAnterior,
                                                                                        CDT.NRO_LANCAMENTO NroLancamentoOsAnterior,
                                                                                        SOS.CONTATO Contato,
                                                                                        SOS.NRO_SOLICITACAO NroSolicitacao,
                                                                                        SOS.NRO_LANCAMENTO_SOL NroLancamento
                                                                                   from OFI_CDT CDT left outer join OFI_SERVICO_OS SOS
                                                                                     on SOS.EMPRESA = CDT.EMPRESA
                                                                                    and SOS.REVENDA = CDT.REVENDA
                                                                                    and SOS.NRO_OS = CDT.NRO_OS
                                                                                    and SOS.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO
                                                                                  where CDT.EMPRESA = :empresa
                                                                                    and CDT.REVENDA = :revenda
                                                                                    and CDT.MECANICO = :mecanico
                                                                                    and CDT.DTA_INICIO = :dtaInicio
                                                                                    and CDT.SEQUENCIA = :sequencia",
                                                                         new { empresa, revenda, mecanico, dtaInicio, sequencia }, transaction);
            if (servico != null)
            {
                result.NroOsAnterior = servico.NroOsAnterior;
                result.NroLancamentoOsAnterior = servico.NroLancamentoOsAnterior;
                result.Contato = servico.Contato;
                result.NroSolicitacao = servico.NroSolicitacao;
                result.NroLancamento = servico.NroLancamento;
            }
            else
            {
                result.NroOsAnterior = 0;
                result.NroLancamentoOsAnterior = 0;
                result.Contato = 0;
                result.NroSolicitacao = 0;
                result.NroLancamento = 0;
            }
            return result;
        }

        /// <summary>
        /// Compares stored columns of one row, found by full key, with the request and writes one
        /// log entry per difference. The stored row only decides whether to log. Each entry carries
        /// the request's value as key and first value and the order number as second, except the
        /// NRO_OS entry, which passes the request's order number for both. It reads the current
        /// state, so it has to run before AtualizaOfiCdt writes the same columns.
        /// </summary>
        private void AtualizaLogCadastroLogAlteracaoCdt(AtualizacaoLogRequest request,
                                                            IDbTransaction transaction = null)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            RetornaDadosCdtAuxiliar servicoAux = AtualizaDadosAuxiliar(request, transaction);

            // Nothing is logged when the key matches no row.
            if (servicoAux != null)
            {
                if (servicoAux.NroOs != request.NroOs)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.NroOs.ToString(),
                                                       request.NroOs, request.NroOs, transaction);
                }
                if (servicoAux.NroLancamento != request.NroLancamento)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.NroLancamento.ToString(),
                                                       request.NroLancamento, request.NroOs, transaction);
                }
                if (servicoAux.SecaoOficina != request.SecaoOficina)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.SecaoOficina.ToString(),
                                                       request.SecaoOficina, request.NroOs, transaction);
                }
                if (servicoAux.Servico != request.Servico)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.Servico.ToString(),
                                                       request.Servico, request.NroOs, transaction);
                }
                if (servicoAux.ExecutadoSecao != request.ExecutadoSecao)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.ExecutadoSecao.ToString(),
                                                       request.ExecutadoSecao, request.NroOs, transaction);
                }
                if (servicoAux.HoraPadrao != request.HoraPadrao)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.HoraPadrao.ToString(),
                                                       request.HoraPadrao, request.NroOs, transaction);
                }
                if (servicoAux.HoraCobrada != request.HoraCobrada)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.HoraCobrada.ToString(),
                                                       request.HoraCobrada, request.NroOs, transaction);
                }
            }
        }
        /// <summary>
        /// Looks up by the request's previous order and entry number, and compares those stored values
        /// against the request.
        /// </summary>
        private void AtualizaLogCadastroLogAlteracaoCdtDois(AtualizacaoLogRequestDois request, IDbTransaction transaction = null)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // The row is found by the previous order and entry pair, so this has to run before
            // UpdateOfiCdtServico moves rows off that pair; afterwards the lookup would miss or
            // see the new values.
            var servicoAux = RetornaDadosOfiCdtServicoAuxiliar(request.Empresa, request.Revenda, request.NroOsAnterior, request.NroLancamentoAnterior, transaction);
            if (servicoAux != null)
            {
                // Here the key is the stored value, followed by the new value and then the
                // previous order number. The next two entries use a composite context instead,
                // such as "1500-3" for previous order 1500 and entry 3.
                if (servicoAux.NroOs != request.NroOs)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", servicoAux.NroOs.ToString(),
                                                request.NroOs, request.NroOsAnterior, transaction);
                }
                if (servicoAux.NroLancamento != request.NroLancamento)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", servicoAux.NroLancamento.ToString(),
                                                request.NroLancamento, request.NroOsAnterior.ToString() + "-" + request.NroLancamentoAnterior.ToString(), transaction);
                }
                if (servicoAux.Servico != request.Servico)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", servicoAux.Servico.ToString(),
                                                request.Servico, request.NroOsAnterior.ToString() + "-" + request.NroLancamentoAnterior.ToString(), transaction);
                }
            }
        }
        /// <summary>
        /// Clears AlterarServico, logs TIPO_SERVICO and EXECUTADO_SECAO differences against the
        /// stored row, then writes both columns by the full key. The update runs even when no
        /// stored row was found, and in that case it changes nothing.
        /// </summary>
        private void AtualizaServicoAuxiliar(GravaCdtRequest request, IDbTransaction transaction = null)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            request.AlterarServico = false;
            var tipoServicoExecutadoAuxiliar = RetornaTipoServicoExecutado(request.Empresa, request.Revenda, request.Mecanico, request.DtaInicio, request.Sequencia, transaction);
            if (tipoServicoExecutadoAuxiliar != null)
            {
                // These entries pass the requested value before the stored one, the reverse of the
                // order in ValidaGravaLogAlteracaoCdt.
                if (tipoServicoExecutadoAuxiliar.TipoServico != request.TipoServico)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.NroOs.ToString(),
                                                        request.TipoServico, tipoServicoExecutadoAuxiliar.TipoServico, transaction);
                }

                if (tipoServicoExecutadoAuxiliar.ExecutadoSecao != request.ExecutadoSecao)
                {
                    funcoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, "A", "OFI_CDT", request.NroOs.ToString(),
                                                        request.ExecutadoSecao, tipoServicoExecutadoAuxiliar.ExecutadoSecao, transaction);
                }
            }
            var atualizaTipoServicoExecutado = new AtualizaTipoServicoExecutado
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Mecanico = request.Mecanico,
                DtaInicio = request.DtaInicio,
                Sequencia = request.Sequencia,
                TipoServico = request.TipoServico,
                ExecutadoSecao = request.ExecutadoSecao
            };
            // The write comes after the comparisons, so the log sees the values stored before this
            // change.
            AtualizaTipoServicoExecutado(atualizaTipoServicoExecutado, transaction);
        }
        /// <summary>
        /// Only reads, changing nothing: it returns the eight columns that AtualizaOfiCdt writes,
        /// for one row by full key. AtualizaLogCadastroLogAlteracaoCdt uses it as the before-image.
        /// </summary>
        private RetornaDadosCdtAuxiliar AtualizaDadosAuxiliar(AtualizacaoLogRequest request, IDbTransaction transaction = null)
        {
            var commandText = @"SELECT NRO_OS NroOs,
                                                                      NRO_LANCAMENTO NroLancamento,
                                                                      SECAO_OFICINA SecaoOficina,
                                                                      SERVICO Servico,
                                                                      TIPO_SERVICO TipoServico,
                                                                      EXECUTADO_SECAO ExecutadoSecao,
                                                                      HORA_PADRAO HoraPadrao,
                                                                      HORA_COBRADA HoraCobrada
                                                                 FROM OFI_CDT
                                                                where EMPRESA = :empresa
                                                                  and REVENDA = :revenda
                                                                  and MECANICO = :mecanico
                                                                  and DTA_INICIO = :dtaInicio
                                                                  and SEQUENCIA = :sequencia";
            return DbContext.Obter<RetornaDadosCdtAuxiliar>(commandText,
                                                        new { empresa = request.Empresa, revenda = request.Revenda, mecanico = request.Mecanico, dtaInicio = request.DtaInicio, sequencia = request.Sequencia },
                                                        transaction);
        }
        /// <summary>
        /// Overwrites all eight columns with the request's values, changed or not, for one row by
        /// full key. Any logging of those changes has to read the row first through
        /// AtualizaDadosAuxiliar.
        /// </summary>
        private void AtualizaOfiCdt(GravaCdtRequest request, IDbTransaction transaction = null)
        {
            var commandText = @"Update OFI_CDT set NRO_OS = :nroOs,
                                                    NRO_LANCAMENTO = :nroLancamento,
                                                    SECAO_OFICINA = :secaoOficina,
                                                    SERVICO = :servico,
                                                    TIPO_SERVICO = :tipoServico,
                                                    EXECUTADO_SECAO = :executadoSecao,
                                                    HORA_PADRAO = :horaPadrao,
                                                    HORA_COBRADA = :horaCobrada
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and MECANICO = :mecanico
                                                and DTA_INICIO = :dtaInicio
                                                and SEQUENCIA = :sequencia";
            DbContext.Execute(commandText,
                                    new
                                    {
                                        nroOs = request.NroOs,
                                        nroLancamento = request.NroLancamento,
                                        secaoOficina = request.SecaoOficina,
                                        servico = request.Servico,
                                        tipoServico = request.TipoServico,
                                        executadoSecao = request.ExecutadoSecao,
                                        horaPadrao = request.HoraPadrao,
                                        horaCobrada = request.HoraCobrada,
                                        empresa = request.Empresa,
                                        revenda = request.Revenda,
                                        mecanico = request.Mecanico,
                                        dtaInicio = request.DtaInicio,
                                        sequencia = request.Sequencia
                                    }
                        , transaction);
        }
        /// <summary>
        /// Filters by EMPRESA, REVENDA, NRO_OS and NRO_LANCAMENTO only, without MECANICO,
        /// DTA_INICIO or SEQUENCIA, so several rows can match. Which of them the single-row read
        /// returns is left to DbContext.Obter.
        /// </summary>
        private RetornaNroOSLancamentoAnterior RetornaDadosOfiCdtServicoAuxiliar(int empresa, int revenda, int nroOs, int nroLancamento, IDbTransaction transaction = null)
        {
            var commandText = @"Select NRO_OS NroOs,
                                               NRO_LANCAMENTO NroLancamento,
                                               SERVICO Servico
                                          from OFI_CDT
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda
                                           and NRO_OS = :nroOs
                                           and NRO_LANCAMENTO = :nroLancamento";
            return DbContext.Obter<RetornaNroOSLancamentoAnterior>(commandText,
                                                        new { empresa, revenda, nroOs, nroLancamento },
                                                        transaction);
        }

        /// <summary>
        /// Moves every row on the previous order and entry pair, for any MECANICO, to the new
        /// order, entry and service. The request object itself is the parameter source, so the
        /// markers are named after its properties.
        /// </summary>
        private void UpdateOfiCdtServico(AtualizacaoLogRequestDois request, IDbTransaction transaction = null)
        {
            var commandText = @"UPDATE OFI_CDT set
                                        NRO_OS = :NroOs,
                                        NRO_LANCAMENTO = :NroLancamento,
                                        SERVICO = :Servico
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and NRO_OS = :NroOsAnterior
                                    and NRO_LANCAMENTO = :NroLancamentoAnterior";
            DbContext.Execute(commandText, request, transaction);

        }
    }

}
