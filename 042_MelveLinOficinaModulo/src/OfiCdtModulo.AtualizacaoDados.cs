/*
 * Reads, sums and updates mechanics' time-appointment rows in the OFI_CDT table for one EMPRESA
 * and REVENDA, and applies the checks tied to closing them, such as the minimum completion
 * percentage for warranty services. Every statement runs through the shared DbContext, and methods
 * that take a transaction pass it to their DbContext calls so a caller can group several of these
 * reads and writes. BotaoEncerrarModalCdtFinal, VerificaCdtOsGarantia and the first BuscaUltimoCdt
 * build some helper modules without handing them DbContext. Most statements locate rows by
 * mechanic, start instant (DTA_INICIO) and SEQUENCIA, and several sums and latest-row lookups keep
 * only SEQUENCIA 1. Dates are either bound as parameters or written into the SQL text by
 * CNPUtils.DataHoraPSql, which is told whether the connection is SQL Server or Oracle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Delegates to an OfiServicoOSModulo built on this module's DbContext, so the lookup runs
        /// on the same connection and, when one is given, inside the same transaction.
        /// </summary>
        public OfiServicoOSModel AbreDataSetAltServicoOs(int empresa, int revenda, int numeroOs, int lancamento, IDbTransaction transaction = null)
        {
            OfiServicoOSModulo servicoOsModulo = new OfiServicoOSModulo(DbContext);

            return servicoOsModulo.ObterServicoOsReterInss(empresa, revenda, numeroOs, lancamento, transaction);
        }

        public decimal TotalHorasTrabalhadas(int empresa, int revenda, int nroOs, int lancamento, IDbTransaction transaction = null)
        {
            // Only the rows of this exact OS launch (NRO_LANCAMENTO) are summed. SUM over no
            // matching rows yields NULL, which is read as decimal? and turned into 0 by
            // GetValueOrDefault.
            string sql = @"select sum(HORA_REAL) TOTAL_HORAS 
                                 from OFI_CDT
                    where EMPRESA   = :empresa
                      and REVENDA   = :revenda
                      and NRO_OS = :nroOs
                      and NRO_LANCAMENTO = :lancamento ";

            return DbContext.ExecuteScalar<decimal?>(sql, new
            {
                empresa,
                revenda,
                nroOs,
                lancamento
            }, transaction).GetValueOrDefault();
        }

        /// <summary>
        /// Returns an empty string when the check passes or does not apply; on failure it throws
        /// when msg is true and returns the failure text when msg is false.
        /// </summary>
        public string VerificaTempoServicoGarantia(int empresa, int revenda, int nroOs, int servico, double tpr, double tempoAtual, string tipoServ, bool msg, string modelo, string mo, IDbTransaction transaction = null)
        {
            string msgParam = string.Empty;
            GerRevendaDadosMarcaModel marca = new GerRevendaModulo(DbContext).ObterDadosMarca(empresa, revenda, transaction);
            // The CDT parameters are read before the service type is known, so they are loaded
            // even when the check is skipped.
            OfiParametroCDTModulo cdt = new OfiParametroCDTModulo(DbContext);
            OfiParametroCDTModel parametroCDT = cdt.GetParametroCDT(empresa, revenda, transaction);

            OfiTipoServicoModulo ofiTipoServico = new OfiTipoServicoModulo(DbContext);
            string tipoServico = ofiTipoServico.RetornaTipoServicoSelecionado(empresa, revenda, tipoServ, transaction);

            // Service type 'G' is always checked, and 'C' is checked only when the dealership's
            // brand is SCA.
            if (tipoServico == "G" || (marca.Marca == "SCA" && tipoServico == "C"))
            {
                double perc = parametroCDT.PercMinTrabOsGar.GetValueOrDefault(0);
                // A missing or zero percentage, or a service with no standard time, disables
                // the check, and an empty message is returned.
                if (perc > 0 && tpr > 0)
                {
                    // The sum covers every launch of this service on the OS, not a single
                    // NRO_LANCAMENTO; tempoAtual is then added on top of the stored hours.
                    const string sql = @"select sum(HORA_REAL) TOTAL 
                        from OFI_CDT 
                        where EMPRESA = :empresa
                         and REVENDA = :revenda
                         and NRO_OS = :nroOs
                         and SERVICO = :servico ";


                    double total = DbContext.ExecuteScalar<double?>(sql, new
                    {
                        empresa,
                        revenda,
                        nroOs,
                        servico

                    }, transaction).GetValueOrDefault() + tempoAtual;

                    // Completion as a percentage of the standard time tpr. Example: stored 1.2 h
                    // plus tempoAtual 0.3 h gives 1.5; with tpr 2.0 that is 75, so a parameter of
                    // 80 leads to the failure text.
                    double concluido = total * 100 / tpr;
                    // The branch runs when CompareValue returns -1 for the completion against the
                    // minimum, both compared as decimals with a tolerance of 0.001.
                    if (CNPUtils.CompareValue((decimal)concluido, (decimal)perc, 0.001) == -1)
                    {
                        string msgRetorno = $"Percentual mínimo de conclusão do serviço em garantia não foi atingido." +
                                      $"\r\nParametrizado [{perc:0.00}] - Concluído [{concluido:0.00}]." +
                                      $"\r\nApontamento não pode ser encerrado.";

                        if (msg)
                        {
                            string modeloMo = string.Empty;
                            if (!string.IsNullOrEmpty(modelo))
                            {
                                // The model and labor prefix is added only to the thrown text and
                                // only when modelo is non-empty; mo is printed as given.
                                modeloMo = "Modelo [" + modelo + "] Mão-de-obra [" + mo + "]\n\n";
                            }
                            // Status 412 goes to BeltaroException, so the caller receives an
                            // exception instead of a return value.
                            throw new ExceptionManager.BeltaroException(modeloMo + msgRetorno, null, 412, "", null);
                        }
                        else
                        {
                            // Only \n is replaced, so each \r\n becomes \r followed by a space in
                            // the returned text.
                            msgParam = msgRetorno.Replace("\n", " ");
                        }
                    }
                }
            }
            return msgParam;
        }

        /// <summary>
        /// UtilizaCq is cast to int? and is true only when it equals 83; a null value becomes 0 and
        /// gives false. listaUsuariosAlerta is copied as stored and may be null.
        /// </summary>
        public void DadosOfiParametroCq(int empresa, int revenda, out bool utilizaCq, out string listaUsuariosAlerta, IDbTransaction transaction = null)
        {
            var parametroCompleto = new OfiParametroModulo(DbContext).ObterRegistroOfiParametro(empresa, revenda, transaction);
            utilizaCq = ((int?)parametroCompleto.UtilizaCq).GetValueOrDefault() == 83;
            listaUsuariosAlerta = parametroCompleto.UsuAlertaCqResponsavel;
        }

        public void BotaoEncerrarModalCdtFinal(BotaoEncerrarModalCdt request)
        {
            // For brands other than GM it may stamp today's date as the OS conclusion date; then,
            // whatever the brand, it sets the mechanic's workshop programming to situation 'E' and
            // refreshes the OS alteration date.
            var programacaoOficinaModulo = new OfiProgramacaoOficinaModulo();
            var marca = new GerRevendaModulo().ObterDadosMarca(request.Empresa, request.Revenda);
            DateTime dataHoje = DateTime.Now.Date;

            if (marca.Marca != "GM")
            {
                if (request.NroOs != null)
                {
                    // The conclusion date is written only when ObtemOfiServicoSituacao returns
                    // null for the OS and ObterOrdemServico finds the OS; dataHoje has no time
                    // part.
                    if (new OfiServicoOSModulo().ObtemOfiServicoSituacao(request.Empresa, request.Revenda, (int)request.NroOs) == null)
                    {
                        var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();

                        if (ofiOrdemServicoModulo.ObterOrdemServico(request.Empresa, request.Revenda, (int)request.NroOs) != null)
                        {
                            ofiOrdemServicoModulo.AtualizaDataConclusao(request.Empresa, request.Revenda, (int)request.NroOs, dataHoje);
                        }
                    }
                }
            }

            // NroOs may be null here: AtualizaSituacaoProgramacaoOficina receives it as is, and
            // ToString on a null int? gives an empty string for AtualizaDataAlteracaoOS.
            programacaoOficinaModulo.AtualizaSituacaoProgramacaoOficina(request.Empresa, request.Revenda, request.CodigoMecanico, request.NroOs, request.NroLancamento, 'E');
            new FuncoesGeraisOficinaModulo().AtualizaDataAlteracaoOS(request.Empresa.ToString(), request.Revenda.ToString(), request.NroOs.ToString());
        }

        public bool VerificaSolicitacaoEncerradaPorNroLancamentoScania(int empresa, int revenda, int nroOs, int nroLancamento)
        {
            return true;
        }

        /// <summary>
        /// Sums only first-sequence rows of normal hours (TIPO_HORA 'N'), leaving out the 'LANCHE'
        /// service type; BETWEEN includes both dataInicio and dataFim, and no matching row gives 0.
        /// </summary>
        public decimal SomaTemposMecanico(int empresa, int revenda, int mecanico, DateTime dataInicio, DateTime dataFim, IDbTransaction transaction = null)
        {
            string sql = @"SELECT SUM(HORA_REAL) HORA_REAL 
                            FROM OFI_CDT
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND MECANICO = :mecanico
                             AND SEQUENCIA = 1
                             AND TIPO_SERVICO <> 'LANCHE'
                             AND DTA_INICIO BETWEEN :dataInicio AND :dataFim
                             AND TIPO_HORA = 'N'";


            return DbContext.ObterScalar<decimal?>(sql, new
            {
                empresa,
                revenda,
                mecanico,
                dataInicio,
                dataFim
            }, transaction).GetValueOrDefault();
        }

        public void AtualizaDadosEncerramento(int empresa, int revenda, int mecanico, DateTime dtaInicio, DateTime dtaFim, IDbTransaction transaction = null)
        {
            // Closes every row of the mechanic that starts at dtaInicio, whatever its SEQUENCIA,
            // setting the end instant, situation 'F' and the elapsed hours.
            var cmdText = @"UPDATE OFI_CDT 
                               SET DTA_ENCERRAMENTO = :dtaFim,
                                   HORA_REAL = :horaReal,
                                   SITUACAO = 'F'
                             WHERE EMPRESA = :empresa
                               AND REVENDA = :revenda
                               AND MECANICO = :mecanico
                               AND DTA_INICIO = :dtaInicio";

            // Elapsed hours rounded to two decimals using Math.Round's default midpoint-to-even
            // rule. Example: 08:00 to 09:20 is 80 minutes, 1.3333 hours, stored as 1.33; a dtaFim
            // earlier than dtaInicio gives a negative value.
            var horaReal = Math.Round((dtaFim - dtaInicio).TotalMinutes / 60, 2);

            DbContext.Execute(cmdText, new
            {
                empresa,
                revenda,
                mecanico,
                dtaInicio,
                dtaFim,
                horaReal
            }, transaction);
        }

        /// <summary>
        /// Returns the latest normal-hours start of the mechanic within the inclusive range, or
        /// null when there is none; unlike BuscaUltimoCdt it does not require SEQUENCIA 1.
        /// </summary>
        public DateTime? ObterDataInicioCdt(int empresa, int revenda, int mecanico, DateTime dtaInicio, DateTime dtaFim, IDbTransaction transaction = null)
        {
            string sql = @"SELECT MAX(DTA_INICIO) DTA_INICIO 
                            FROM OFI_CDT
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND MECANICO = :mecanico
                             AND DTA_INICIO between :dtaInicio AND :dtaFim
                             AND TIPO_HORA = 'N'";


            return DbContext.ObterScalar<DateTime?>(sql, new
            {
                empresa,
                revenda,
                mecanico,
                dtaInicio,
                dtaFim
            }, transaction);
        }

        public void AtualizarHoraReal(int empresa, int revenda, int mecanico, double diferencaReal, DateTime dtIni, DateTime dtFim, System.Data.IDbTransaction transaction)
        {
            // diferencaReal may be negative. The subquery picks the latest normal-hours start in
            // the range among rows whose HORA_REAL exceeds the size of the change, and the update
            // adds the change to every row of the mechanic at that start. Example: -0.25 only
            // targets starts that have a row above 0.25; if none qualifies the subquery is NULL
            // and no row changes.
            var cmdText = @"UPDATE OFI_CDT SET HORA_REAL = HORA_REAL + :diferencaReal
                                         WHERE EMPRESA = :empresa
                                           AND REVENDA = :revenda
                                           AND MECANICO = :mecanico
                                           AND DTA_INICIO = (SELECT MAX(DTA_INICIO) FROM OFI_CDT
                                                             WHERE EMPRESA = :empresa
                                                               AND REVENDA = :revenda
                                                               AND MECANICO = :mecanico
                                                               AND TIPO_HORA = 'N'
                                                               AND HORA_REAL > :diferencaRealAbs
                                                               AND DTA_INICIO BETWEEN :dtIni AND :dtFim)";

            DbContext.Execute(cmdText, new
            {
                empresa,
                revenda,
                mecanico,
                diferencaReal,
                diferencaRealAbs = Math.Abs(diferencaReal),
                dtIni,
                dtFim
            }, transaction);
        }


        public int VerificaRegistrosCdt(int Empresa, int Revenda, DateTime DataInicio, DateTime DataFim,
            IDbTransaction dbTransaction = null)
        {
            // The range bounds are written into the SQL text by DataHoraPSql in the dialect of the
            // detected provider. COUNT gives 0 when no row falls in the range, so the int scalar
            // always has a value.
            string providerName = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            var sql = $@" SELECT COUNT(SEQUENCIA)
                          FROM OFI_CDT
                          WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda
                            AND DTA_INICIO BETWEEN {CNPUtils.DataHoraPSql(DataInicio, providerName)} 
                                               AND {CNPUtils.DataHoraPSql(DataFim, providerName)}  ";

            return DbContext.ExecuteScalar<int>(sql, new
            {
                Empresa,
                Revenda,
                DataInicio,
                DataFim
            }, dbTransaction);
        }

        public bool ServicoPossuiSequencia(OfiCdtModel ofiCdt, DbTransaction dbTransaction = null)
        {
            // True when the mechanic has some row with SEQUENCIA above 1 at ofiCdt.DataInicio. The
            // scalar is the first column of the first row, so with no row it is null and the
            // method returns false; ofiCdt itself supplies :Empresa, :Revenda and :Mecanico.
            string providerName = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            var sql = "SELECT SEQUENCIA " +
                      "FROM OFI_CDT " +
                      "WHERE EMPRESA = :Empresa " +
                      "  AND REVENDA = :Revenda " +
                      "  AND MECANICO = :Mecanico " +
                      "  AND DTA_INICIO = " + CNPUtils.DataHoraPSql(ofiCdt.DataInicio, providerName) + " " +
                      "  AND SEQUENCIA > 1";

            var sequencia = DbContext.ExecuteScalar<string>(sql, ofiCdt, dbTransaction);
            return !string.IsNullOrEmpty(sequencia);
        }

        public void ExcluiCdt(OfiCdtModel Filtro, IDbTransaction dbTransaction = null)
        {
            // Deletes only the rows matching this mechanic, SEQUENCIA and start instant, so other
            // sequences at the same start remain.
            string providerName = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            string sql =
                " Delete From OFI_CDT " +
                    " Where EMPRESA = :Empresa" +
                        " and REVENDA = :Revenda" +
                        " and MECANICO = :Mecanico" +
                        " and SEQUENCIA = :Sequencia" +
                        " and DTA_INICIO = " + CNPUtils.DataHoraPSql(Filtro.DataInicio, providerName);

            DbContext.Execute(sql, Filtro, dbTransaction);
        }

        public bool VerificaCdtOsGarantia(int Empresa, int Revenda, int NroOs, IDbTransaction transaction = null)
        {
            // For SCA brands the IN list ends as ('G' ,'C') ), otherwise as ('G' )); this string
            // also supplies the closing parenthesis of the subquery.
            string CdtCap = CNPMarcas.VerificaMarca(new GerRevendaModulo().ObterMarca(Empresa, Revenda), "SCA") ? " ,'C') " : ")";
            var sql =
                " SELECT OC.EMPRESA " +
                    " FROM OFI_CDT OC" +
                    " WHERE OC.EMPRESA = :Empresa " +
                    "   AND OC.REVENDA = :Revenda " +
                    "   AND OC.NRO_OS = :NroOs " +
                    "   AND OC.DTA_ENCERRAMENTO IS NULL" +
                    "   AND OC.TIPO_SERVICO IN (SELECT TIPO_SERVICO " +
                                            " FROM OFI_TIPO_SERVICO OTS " +
                                            " WHERE OTS.EMPRESA = OC.EMPRESA" +
                                            "   AND OTS.REVENDA = OC.REVENDA" +
                                            "   AND OTS.TIPO_SERVICO = OC.TIPO_SERVICO" +
                                            "   AND OTS.TIPO_SERVICO_OS IN ('G' " + CdtCap + ")";

            // True when an open appointment of the OS (DTA_ENCERRAMENTO still null) has a warranty
            // service type. The scalar is the EMPRESA of the first row found; no row gives null,
            // read as 0 and so false.
            var existeServicoPendente = DbContext.ObterScalar<int?>(sql, new
            {
                Empresa,
                Revenda,
                NroOs
            }, transaction);

            return existeServicoPendente.GetValueOrDefault() > 0;
        }

        public List<InclusaoCdtModel> ObterListaCdtMecanicoOs(int Empresa, int Revenda, int Mecanico, int NroOs, IDbTransaction dbTransaction = null)
        {
            // Rows come back ordered by start and then by sequence, so a mechanic's appointments
            // on the OS are listed in time order.
            const string sql = @" SELECT EMPRESA Empresa,
                                 REVENDA Revenda,
                                 DTA_INICIO DataInicio,
                                 DTA_ENCERRAMENTO DataEncerramento,
                                 NRO_OS NroOs,
                                 NRO_LANCAMENTO NroLancamento,
                                 MECANICO Mecanico,
                                 HORA_REAL HoraReal,
                                 HORA_PADRAO HoraPadrao,
                                 SEQUENCIA Sequencia
                          FROM OFI_CDT
                          WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND NRO_OS = :NroOs 
                          ORDER BY DTA_INICIO, SEQUENCIA";

            return DbContext.ObterLista<InclusaoCdtModel>(sql, new
            {
                Empresa,
                Revenda,
                Mecanico,
                NroOs
            }, dbTransaction);
        }

        public double? RetornaHoraPadrao(DadosCdtModel Filtro, IDbTransaction dbTransaction = null)
        {
            // Sums standard hours over rows matching both the exact start and the exact end
            // instant in Filtro; returns null when nothing matches, since SUM over no rows is
            // NULL.
            return DbContext.ObterScalar<double?>(" SELECT SUM(HORA_PADRAO)" +
                                                      " FROM OFI_CDT" +
                                                      " WHERE EMPRESA = :Empresa" +
                                                       " AND REVENDA = :Revenda" +
                                                       " AND NRO_OS = :NroOs" +
                                                       " AND MECANICO = :Mecanico" +
                                                       " AND DTA_INICIO = :DataInicio" +
                                                       " AND DTA_ENCERRAMENTO = :DataEncerramento", Filtro,
                                                       dbTransaction);
        }

        public void AtualizaHoraReal(DadosCdtModel DadosCdt, IDbTransaction dbTransaction = null)
        {
            // Writes HoraReal only to the rows fixed by mechanic, start, OS and sequence; other
            // sequences at the same start are untouched.
            var sql = "Update OFI_CDT " +
                         "SET HORA_REAL = :HoraReal" +
                          " WHERE EMPRESA = :Empresa " +
                            " AND REVENDA = :Revenda" +
                            " AND MECANICO = :Mecanico" +
                            " AND DTA_INICIO = :DataInicio" +
                            " AND NRO_OS = :NroOs" +
                            " AND SEQUENCIA = :Sequencia ";

            DbContext.Execute(sql, DadosCdt, dbTransaction);
        }

        public RetornaBuscaUltimoCdt BuscaUltimoCdt(int empresa, int revenda, int mecanico, char situacao, DateTime dtaInicio, IDbTransaction transaction = null)
        {
            // The defaults echo the arguments: situacao and dtaInicio come back unchanged, and the
            // end stays null unless a row or the mechanic's schedule supplies one.
            var retorno = new RetornaBuscaUltimoCdt();
            var mecanicoModulo = new OfiMecanicoModulo();
            retorno.Situacao = situacao;
            retorno.DtaInicio = dtaInicio;
            retorno.DtaEncerramento = default(DateTime?);

            // The window runs from dtaInicio.PrimeiraHora() plus one minute to
            // dtaInicio.UltimaHora(). The subquery takes the latest normal-hours start of any
            // sequence, and the outer query then requires SEQUENCIA 1 at that start, so a latest
            // start without a first-sequence row yields no record.
            var buscaUmRegistro = DbContext.Obter<RetornaBuscaUltimoCdt>(@"SELECT DTA_INICIO DtaInicio,
                                                           DTA_ENCERRAMENTO DtaEncerramento,
                                                           SITUACAO Situacao
                                                      from OFI_CDT
                                                     where EMPRESA = :empresa
                                                       and REVENDA = :revenda
                                                       and MECANICO = :mecanico
                                                       and SEQUENCIA = 1
                                                       and DTA_INICIO = (select max (DTA_INICIO) from OFI_CDT
                                                                          where EMPRESA = :empresa
                                                                            and REVENDA = :revenda
                                                                            and MECANICO = :mecanico
                                                                            and DTA_INICIO between :dtaInicio
                                                                            and :dtaFim
                                                                            and TIPO_HORA = 'N')",
                                                           new
                                                           {
                                                               empresa,
                                                               revenda,
                                                               mecanico,
                                                               dtaInicio = dtaInicio.PrimeiraHora().AddMinutes(1),
                                                               dtaFim = dtaInicio.UltimaHora()
                                                           }, transaction);

            if (buscaUmRegistro != null)
            {
                // When a row is found, its situation and start replace the defaults, while the end
                // date is copied only when it is set.
                if (buscaUmRegistro.DtaEncerramento != null)
                {
                    retorno.DtaEncerramento = buscaUmRegistro.DtaEncerramento;
                }

                retorno.Situacao = buscaUmRegistro.Situacao;
                retorno.DtaInicio = buscaUmRegistro.DtaInicio;
            }
            else
            {
                // With no row in the window, the end comes from InicioTurno1 of the mechanic's
                // schedule; the Saturday schedule is requested when DiaDaSemana() returns
                // "Sábado".
                if (dtaInicio.DiaDaSemana() == "Sábado")
                {
                    retorno.DtaEncerramento = mecanicoModulo.RetornaHorariosMecanicoParaCdt(empresa, revenda, mecanico, true, transaction).InicioTurno1;
                }
                else
                {
                    retorno.DtaEncerramento = mecanicoModulo.RetornaHorariosMecanicoParaCdt(empresa, revenda, mecanico, false, transaction).InicioTurno1;
                }
            }

            return retorno;
        }

        public DadosCDTPorOs BuscaUltimoCdt(DadosCdtModel DadosCdt, IDbTransaction dbTransaction = null)
        {
            // Unlike the overload above, the window comes straight from DadosCdt.DataInicio and
            // DataEncerramento, embedded as literals by DataHoraPSql, and the subquery also
            // requires SEQUENCIA 1.
            var providerName = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            var sql = $@" SELECT DTA_INICIO DtaInicio,
                                 DTA_ENCERRAMENTO DtaEncerramento,
                                 SITUACAO Situacao
                          FROM OFI_CDT
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND SEQUENCIA = 1
                            AND DTA_INICIO = (SELECT MAX(DTA_INICIO)
                                              FROM OFI_CDT 
                                              WHERE EMPRESA = :Empresa
                                                AND REVENDA = :Revenda
                                                AND MECANICO = :Mecanico
                                                AND SEQUENCIA = 1
                                                AND TIPO_HORA = 'N'
                                                AND DTA_INICIO BETWEEN {CNPUtils.DataHoraPSql(DadosCdt.DataInicio, providerName)}
                                                                   AND {CNPUtils.DataHoraPSql(DadosCdt.DataEncerramento, providerName)}) ";

            return DbContext.Obter<DadosCDTPorOs>(sql, DadosCdt, dbTransaction);
        }

        public void AtualizaHorasCdt(DadosCdtModel DadosCdt, IDbTransaction dbTransaction = null)
        {
            var providerName = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            // Touches every row of the mechanic at the start instant. The row whose SEQUENCIA
            // equals DadosCdt.Sequencia gets HoraPadrao and HoraCobrada, and each other row takes
            // the largest value among rows sharing its mechanic, OS, launch and service.
            var sql = @" UPDATE OFI_CDT SET
                          HORA_PADRAO = CASE WHEN SEQUENCIA = :Sequencia THEN :HoraPadrao
                                             ELSE (SELECT MAX(CDT.HORA_PADRAO)
                                                   FROM OFI_CDT CDT
                                                   WHERE CDT.EMPRESA = OFI_CDT.EMPRESA
                                                     AND CDT.REVENDA = OFI_CDT.REVENDA
                                                     AND CDT.MECANICO = OFI_CDT.MECANICO
                                                     AND CDT.NRO_OS = OFI_CDT.NRO_OS
                                                     AND CDT.NRO_LANCAMENTO = OFI_CDT.NRO_LANCAMENTO
                                                     AND CDT.SERVICO = OFI_CDT.SERVICO)
                                        END,
                          HORA_COBRADA = CASE WHEN SEQUENCIA = :Sequencia THEN :HoraCobrada
                                              ELSE (SELECT MAX(CDT.HORA_COBRADA)
                                                    FROM OFI_CDT CDT
                                                    WHERE CDT.EMPRESA = OFI_CDT.EMPRESA
                                                      AND CDT.REVENDA = OFI_CDT.REVENDA
                                                      AND CDT.MECANICO = OFI_CDT.MECANICO
                                                      AND CDT.NRO_OS = OFI_CDT.NRO_OS
                                                      AND CDT.NRO_LANCAMENTO = OFI_CDT.NRO_LANCAMENTO
                                                      AND CDT.SERVICO = OFI_CDT.SERVICO)
                                         END
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND DTA_INICIO = " + CNPUtils.DataHoraPSql(DadosCdt.DataInicio, providerName) + " ";

            DbContext.Execute(sql, DadosCdt, dbTransaction);
        }

        public void AtualizaTipoSecaoCdt(DadosCdtModel DadosCdt, IDbTransaction dbTransaction = null)
        {
            string providerName = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            // Only the row with the given sequence at that start receives the new service type and
            // section flag.
            string sql =
                @" UPDATE OFI_CDT SET
                          TIPO_SERVICO = :TipoServico,
                          EXECUTADO_SECAO = :ExecutadoSecao
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND DTA_INICIO = " + CNPUtils.DataHoraPSql(DadosCdt.DataInicio, providerName) + @" 
                            AND SEQUENCIA = :Sequencia ";

            DbContext.Execute(sql, DadosCdt, dbTransaction);
        }

        public void AtualizaDadosCdt(DadosCdtModel DadosCdt, IDbTransaction dbTransaction = null)
        {
            var providerName = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            // Assigns OS, launch, service, section and hours to one sequence at the start instant;
            // these include the columns that InsertCdtBase leaves out.
            var sql = @" UPDATE OFI_CDT SET
                            NRO_OS = :NroOs,
                            NRO_LANCAMENTO = :NroLancamento,
                            SECAO_OFICINA = :SecaoOficina,
                            SERVICO = :Servico,
                            TIPO_SERVICO = :TipoServico,
                            EXECUTADO_SECAO = :ExecutadoSecao,
                            HORA_PADRAO = :HoraPadrao,
                            HORA_COBRADA = :HoraCobrada
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND DTA_INICIO = " + CNPUtils.DataHoraPSql(DadosCdt.DataInicio, providerName) + @" 
                            AND SEQUENCIA = :Sequencia ";

            DbContext.Execute(sql, DadosCdt, dbTransaction);
        }


        public DadosCdtModel ObterDadosCdtOs(int Empresa, int Revenda, int NroOs, int NroLancamento, IDbTransaction dbTransaction = null)
        {
            // Several rows can share an OS launch, but Obter returns a single DadosCdtModel with
            // only NroOs, NroLancamento and Servico filled.
            const string sql = @" SELECT NRO_OS NroOs,
                                NRO_LANCAMENTO NroLancamento,
                                SERVICO Servico
                         FROM OFI_CDT
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_OS = :NroOs
                           AND NRO_LANCAMENTO = :NroLancamento ";

            return DbContext.Obter<DadosCdtModel>(sql, new
            {
                Empresa,
                Revenda,
                NroOs,
                NroLancamento
            }, dbTransaction);
        }

        public void AtualizaDadosCdtOs(AtualizaDadosCdtOs DadosCdt, IDbTransaction dbTransaction = null)
        {
            // Moves every row of the old OS and launch to the new values, across all mechanics and
            // sequences, identified through NroOsAnterior and NroLancamentoAnterior.
            const string sql = @" UPDATE OFI_CDT SET
                            NRO_OS = :NroOs,
                            NRO_LANCAMENTO = :NroLancamento,
                            SERVICO = :Servico                            
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOsAnterior
                            AND NRO_LANCAMENTO = :NroLancamentoAnterior ";

            DbContext.Execute(sql, DadosCdt, dbTransaction);
        }

        public void InsertCdtBase(InclusaoCdtModel InsereCdt, IDbTransaction dbTransaction = null)
        {
            // Inserts without NRO_OS, NRO_LANCAMENTO, SERVICO, HORA_PADRAO and HORA_COBRADA;
            // AtualizaDadosCdt is the method in this class that writes all of those columns.
            const string sql = @" INSERT INTO OFI_CDT(EMPRESA, REVENDA, MECANICO, DTA_INICIO, SEQUENCIA, SECAO_OFICINA, 
                                              TIPO_SERVICO, HORA_REAL, DTA_ENCERRAMENTO, TIPO_HORA, SITUACAO)
                          VALUES (:Empresa, :Revenda, :Mecanico, :DataInicio, :Sequencia, :SecaoOficina, 
                                  :TipoServico, :HoraReal, :DataEncerramento, :TipoHora, :Situacao) ";

            DbContext.Execute(sql, InsereCdt, dbTransaction);
        }

        public void AtualizaDadosCdtAberto(InclusaoCdtModel DadosCdt, IDbTransaction dbTransaction = null)
        {
            string providerName = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            // Closes only rows still in situation 'A' at that start, so a row already in 'F' keeps
            // its end and hours. Both instants are embedded as literals by DataHoraPSql, while
            // HoraReal is bound as a parameter.
            var sql = $@" UPDATE OFI_CDT SET
                            DTA_ENCERRAMENTO = {CNPUtils.DataHoraPSql(DadosCdt.DataEncerramento, providerName)},
                            HORA_REAL = :HoraReal,
                            SITUACAO = 'F'
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND DTA_INICIO = {CNPUtils.DataHoraPSql(DadosCdt.DataInicio, providerName)}
                            AND SITUACAO = 'A' ";

            DbContext.Execute(sql, DadosCdt, dbTransaction);
        }
    }
}
