/*
 * Keeps the OFI_CDT time rows of one mechanic and the service lines of an order in step, all
 * inside an optional caller-supplied transaction. When a service is changed, AlteraServico picks a
 * path by order number; DadosOfiCdtServicoAuxiliar then logs, rewrites the CDT row and pushes
 * hours to OFI_SERVICO_OS, and may move the line off a previous order. When a new period starts,
 * GravaInicioCdtAuxiliar fills the gap since UltimoCdt with idle and "LANCHE" rows. It advances
 * request.UltimoCdt after each filled gap, and GravaCdtDois then writes the final gap plus the
 * open row. InsereSeTempoParadoEInicioTurno writes one break and reopens the rows found at
 * UltimoCdt after it, and every insert goes through InsereOfiCdtAuxiliar.
 */
using System.Data;
using Dapper;
using MelveLin.DTO;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.Chrysler.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Interfaces.Oficina;
using Newtonsoft.Json.Schema;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Applies an edited service to the CDT row and its service line, and when the lookup
        /// reports a previous order and entry, moves the service onto the current order and removes
        /// the previous order's records.
        /// </summary>
        private void DadosOfiCdtServicoAuxiliar(GravaCdtRequest request, string atualizaServCdt, IDbTransaction transaction = null)
        {
            // Dados is only assigned here when GravarServico is true, so without that flag the
            // relinking block further down has no lookup data to act on.
            var dados = new DadosOfiCdtServicoAuxiliarRetorno();
            OfiServicoOSModulo modulo = new OfiServicoOSModulo();

            OfiMecanicoServicoOsModulo OfiMercanicoServico = new OfiMecanicoServicoOsModulo();

            OfiServicoSolicitadoModulo servicoSolicitadoModulo = new OfiServicoSolicitadoModulo();

            // The lookup is keyed by mechanic, start time and workshop section, and must run
            // before AtualizaOfiCdt changes the row it reads from.
            if (request.GravarServico)
            {
                dados.Dados = RetornaDadosOfiCdtServicoOs(request.Empresa, request.Revenda, request.Mecanico, request.DtaInicio, request.SecaoOficina,
                                                transaction);
            }

            // The log call comes before the CDT update, so both get the same request values;
            // Sequencia and the hour fields identify and describe the changed row.
            AtualizaLogCadastroLogAlteracaoCdt(new AtualizacaoLogRequest
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NroOs = request.NroOs,
                Mecanico = request.Mecanico,
                NroLancamento = request.NroLancamento,
                Sequencia = request.Sequencia,
                DtaInicio = request.DtaInicio,
                SecaoOficina = request.SecaoOficina,
                Servico = request.Servico,
                ExecutadoSecao = request.ExecutadoSecao,
                HoraPadrao = request.HoraPadrao,
                HoraCobrada = request.HoraCobrada
            }, transaction);

            AtualizaOfiCdt(request, transaction);


            // Only the exact string "S" selects real hours; null, empty or any other value falls
            // back to charged hours. Example: HoraReal 1.5 and HoraCobrada 2.0 with "N" sends 2.0
            // to the service line.
            if (atualizaServCdt == "S")
            {
                dados.HoraServCdt = request.HoraReal;
            }
            else
            {
                dados.HoraServCdt = request.HoraCobrada;
            }


            // Pushes description, observation, unit value, service type and the chosen hours onto
            // the OFI_SERVICO_OS line identified by order and entry number.
            modulo.AtualizaDadosParaCdt(new AtualizaServicoOsCdt
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NroOs = request.NroOs,
                NroLancamento = request.NroLancamento,
                Descricao = request.Descricao,
                HoraServMecanicoCdt = dados.HoraServCdt,
                ObsMecanico = request.ObsMecanico,
                ValorUnitario = request.ValorUnitario,
                TipoServico = request.TipoServico
            }, true, transaction);

            // Stores the section-executed value on the mechanic's assignment for this order line,
            // keeping it equal to what was just written to the CDT row.
            OfiMercanicoServico.AlteraExecutadoSecaoMecanico(request.Empresa,
                                                       request.Revenda,
                                                       request.NroOs,
                                                       request.NroLancamento,
                                                       request.Mecanico,
                                                       request.ExecutadoSecao,
                                                       transaction);

            // A null number fails the > 0 test, so this block needs both previous numbers present
            // and positive. Example: NroOsAnterior 0 skips all the moves and deletes below.
            if (dados.Dados != null && (dados.Dados.NroOsAnterior > 0 && dados.Dados.NroOsAnterior != null) &&
                (dados.Dados.NroLancamentoOsAnterior > 0 && dados.Dados.NroLancamentoOsAnterior != null))
            {
                // The move is logged first, with both the previous and the current order and entry
                // numbers, before any record of the previous order is changed or deleted.
                AtualizaLogCadastroLogAlteracaoCdtDois(new AtualizacaoLogRequestDois
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    NroOsAnterior = dados.Dados.NroOsAnterior.Value,
                    NroLancamento = request.NroLancamento,
                    NroLancamentoAnterior = dados.Dados.NroLancamentoOsAnterior.Value,
                    Servico = request.Servico
                }, transaction);

                // Repoints the CDT service data from the previous order and entry to the current
                // ones, using the same arguments as the log call above.
                UpdateOfiCdtServico(new AtualizacaoLogRequestDois
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    NroOsAnterior = dados.Dados.NroOsAnterior.Value,
                    NroLancamento = request.NroLancamento,
                    NroLancamentoAnterior = dados.Dados.NroLancamentoOsAnterior.Value,
                    Servico = request.Servico
                }, transaction);

                // The service line is updated to reference the current order before the deletes,
                // so the previous order's rows are only removed after their data has been carried
                // over.
                modulo.AtualizaOfiServicoOs(request.Empresa,
                                            request.Revenda,
                                            request.NroOs,
                                            dados.Dados.NroOsAnterior.Value,
                                            request.NroLancamento,
                                            dados.Dados.NroLancamentoOsAnterior.Value,
                                            transaction);

                // Removes this mechanic's assignment on the previous order line; assignments of
                // other mechanics on that line are not targeted by this call.
                OfiMercanicoServico.DeletaOfiMecanicoServicoOs(request.Empresa,
                                                         request.Revenda,
                                                         dados.Dados.NroOsAnterior.Value,
                                                         dados.Dados.NroLancamentoOsAnterior.Value,
                                                         request.Mecanico,
                                                         transaction);

                // Deletes the previous order's service line itself, after its mechanic assignment
                // has been removed above.
                modulo.DeletaOfiServicoOs(request.Empresa,
                                          request.Revenda,
                                          dados.Dados.NroOsAnterior.Value,
                                          dados.Dados.NroLancamentoOsAnterior.Value,
                                          transaction);

                // Uses the solicitation and entry numbers from the lookup with .Value, so both
                // must be non-null whenever this block runs, or an InvalidOperationException is
                // thrown.
                servicoSolicitadoModulo.DeletaOfiServicoSolicitadoSimplificado(request.Empresa,
                                                                               request.Revenda,
                                                                               request.Contato,
                                                                               dados.Dados.NroSolicitacao.Value,
                                                                               dados.Dados.NroLancamento.Value,
                                                                               transaction);
            }
        }
        /// <summary>
        /// Dispatches a service edit by order number and refreshes mechanic data afterwards; does
        /// nothing when AlterarServico is false.
        /// </summary>
        private void AlteraServico(GravaCdtRequest request, string atualizaServCdt, IDbTransaction transaction = null)
        {
            var modulo = new OfiServicoOSModulo();

            if (request.AlterarServico)
            {
                // Order number 0 takes the auxiliary path. Any other value, including a negative
                // one, goes through DadosOfiCdtServicoAuxiliar.
                if (request.NroOs == 0)
                {
                    AtualizaServicoAuxiliar(request, transaction);
                }
                else
                {
                    DadosOfiCdtServicoAuxiliar(request, atualizaServCdt, transaction);
                }

                // Runs after either path, but only for a positive order and entry. Example: NroOs
                // 0 takes the auxiliary path and skips this update entirely.
                if (request.NroOs > 0 && request.NroLancamento > 0)
                {
                    modulo.AtualizaDadosMecanico(new AtualizaDadosMecanicoCdt
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Mecanico = request.Mecanico,
                        NroOs = request.NroOs,
                        NroLancamento = request.NroLancamento,
                        DtaInicio = request.DtaInicio,
                        ObsMecanico = request.ObsMecanico
                    }, transaction);
                }
            }
        }
        /// <summary>
        /// Returns contact, solicitation number and solicitation entry number for one CDT row. The
        /// row is identified by company, branch, mechanic, start time and sequence.
        /// </summary>
        private RetornaDadosOfiCdtEServicoOs SelecionaDadosCdtEServicoOs(int empresa,
                                                                         int revenda,
                                                                         int mecanico,
                                                                         DateTime dtaInicio,
                                                                         int sequencia, IDbTransaction transaction = null)
        {
            var retorno = new RetornaDadosOfiCdtEServicoOs();

            // The left outer join keeps the CDT row even when no matching OFI_SERVICO_OS line
            // exists, in which case the three service columns come back empty.
            var busca = DbContext.Obter<RetornaDadosOfiCdtEServicoOs>(@"SELECT SOS.CONTATO Contato,
                                                                                           SOS.NRO_SOLICITACAO NroSolicitacao,
                                                                                           SOS.NRO_LANCAMENTO_SOL NroLancamentoSol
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
                new
                {
                    empresa,
                    revenda,
                    mecanico,
                    dtaInicio,
                    sequencia

                }, transaction);

            // Copies into a fresh object instead of returning busca, so callers get a non-null
            // result either way.
            if (busca != null)
            {
                retorno.Contato = busca.Contato;
                retorno.NroSolicitacao = busca.NroSolicitacao;
                retorno.NroLancamentoSol = busca.NroLancamentoSol;
            }
            else
            {
                // No CDT row found yields zeros, so callers test for 0 rather than for null.
                retorno.Contato = 0;
                retorno.NroSolicitacao = 0;
                retorno.NroLancamentoSol = 0;
            }
            return retorno;
        }
        /// <summary>
        /// Decides whether to write the start and the end of a CDT period from the edit flag and
        /// the current situation code.
        /// </summary>
        private RetornaGravaServicoCdt ValidaGravaAlteracao(bool alterarServico, string situacao)
        {
            var valor = new RetornaGravaServicoCdt();

            // An edit of an existing service sets neither flag here, whatever the situation is.
            if (!alterarServico)
            {
                // Start is written for a missing situation or "F". Example: "F" sets both flags,
                // "A" only GravaFinalCdt, and any other code sets neither.
                if (string.IsNullOrEmpty(situacao) || situacao == "F")
                {
                    valor.GravaInicioCdt = true;
                }

                // End is written for "A", "F" or an empty or null situation.
                if (situacao == "A" || situacao == "F" || string.IsNullOrEmpty(situacao))
                {
                    valor.GravaFinalCdt = true;
                }
            }

            return valor;
        }
        /// <summary>
        /// Inserts one OFI_CDT row; Dapper binds each :Name placeholder to the InsereOfiCdt
        /// property of the same name, so renaming a property breaks the insert.
        /// </summary>
        public void InsereOfiCdtAuxiliar(InsereOfiCdt request, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"INSERT INTO OFI_CDT (
					EMPRESA,
					REVENDA,
					MECANICO,
					DTA_INICIO,
					SEQUENCIA,
					NRO_OS,
					NRO_LANCAMENTO,
					SECAO_OFICINA,
					SERVICO,
					TIPO_SERVICO,
					EXECUTADO_SECAO,
					HORA_REAL,
					DTA_ENCERRAMENTO,
					TIPO_HORA,
					HORA_PADRAO,
					HORA_COBRADA,
					HORA_MAQUINA,
					SITUACAO,
					MOTIVO_PARADA)
					VALUES (
					:Empresa,
					:Revenda,
					:Mecanico,
					:DtaInicio,
					:Sequencia,
					:NroOs,
					:NroLancamento,
					:SecaoOficina,
					:Servico,
					:TipoServico,
					:ExecutadoSecao,
					:HoraReal,
					:DtaEncerramento,
					:TipoHora,
					:HoraPadrao,
					:HoraCobrada,
					:HoraMaquina,
					:Situacao,
					:MotivoParada)", request, transaction);
        }
        /// <summary>
        /// Fills the time between UltimoCdt and the new start with closed rows, then calls
        /// GravaCdtDois. Both the flag GravaInicioCdt and GravaTempoParado must be set. UltimoCdt
        /// must have a value, since the template reads it with .Value before any check.
        /// </summary>
        private void GravaInicioCdtAuxiliar(GravaInicioCdtRequest request, IOfiTorreControleInterface modulo, IDbTransaction transaction = null)
        {
            if (request.GravaInicioCdt && request.GravaTempoParado)
            {
                // One template object is reused and mutated for every insert below; fields not
                // reset by a later block carry over, e.g. TipoHora stays at the request's value
                // after blocks 2 to 4 change it.
                var insereOfiCdt = new InsereOfiCdt
                {
                    Empresa = request.DadosPrincipais.Empresa,
                    Revenda = request.DadosPrincipais.Revenda,
                    Mecanico = request.DadosPrincipais.Mecanico,
                    DtaInicio = request.UltimoCdt!.Value,
                    NroOs = request.DadosPrincipais.NroOs,
                    Servico = request.DadosPrincipais.Servico,
                    NroLancamento = request.DadosPrincipais.NroLancamento,
                    Sequencia = 1,
                    SecaoOficina = request.DadosPrincipais.SecaoOficina,
                    TipoServico = request.ServicoImprodutivo,
                    HoraReal = request.InicioIntervalo1.HasValue
                        ? modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                                                    request.DadosPrincipais.Revenda,
                                                    request.DadosPrincipais.Mecanico,
                                                    request.InicioIntervalo1.Value,
                                                    request.UltimoCdt!.Value)
                        : 0,
                    DtaEncerramento = request.InicioIntervalo1,
                    TipoHora = 'N',
                    Situacao = 'F'
                };

                //1 IF
                if (request.UltimoCdt!.HasValue)
                {
                    // Block 1, gap before the first interval. It runs only when UltimoCdt is
                    // before InicioIntervalo1 and the new start is after it. Only TimeOfDay is
                    // compared, so the dates of these values play no part.
                    if (request.InicioIntervalo1.HasValue)
                    {
                        if (request.UltimoCdt!.Value.TimeOfDay < request.InicioIntervalo1.Value.TimeOfDay)
                        {
                            // Example: UltimoCdt 08:00, interval 10:00 to 10:15 and new start
                            // 11:00 write an idle row 08:00 to 10:00 and a LANCHE row 10:00 to
                            // 10:15.
                            if (request.DadosPrincipais.DtaInicio.TimeOfDay > request.InicioIntervalo1.Value.TimeOfDay)
                            {
                                //inicio do primeiro grava
                                InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
                                // The LANCHE row keeps TipoHora 'N' from the template, unlike the
                                // break rows in the later blocks. FinalIntervalo1 must be set
                                // here.
                                insereOfiCdt.DtaInicio = request.InicioIntervalo1.Value;
                                insereOfiCdt.TipoServico = "LANCHE";
                                insereOfiCdt.HoraReal = modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                                                                                 request.DadosPrincipais.Revenda,
                                                                                 request.DadosPrincipais.Mecanico,
                                                                                 request.InicioIntervalo1.Value,
                                                                                 request.FinalIntervalo1!.Value);
                                insereOfiCdt.DtaEncerramento = request.FinalIntervalo1;
                                InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
                                // Advancing UltimoCdt makes the next blocks start from the end of
                                // this break. Example: after the trace above, block 2 compares
                                // from 10:15.
                                request.UltimoCdt = request.FinalIntervalo1;
                            }
                        }
                    }
                }

                //2 IF
                if (request.UltimoCdt.HasValue)
                {
                    // Block 2, gap before the break between shifts. It runs when UltimoCdt is
                    // before FinalTurno1 and the new start is at or after InicioTurno2.
                    if (request.InicioTurno2.HasValue)
                    {
                        if (request.FinalTurno1.HasValue)
                        {
                            if (request.UltimoCdt!.Value.TimeOfDay < request.FinalTurno1.Value.TimeOfDay)
                            {
                                // Example: UltimoCdt 10:15, first shift ends 12:00, second starts
                                // 13:00, new start 14:00 writes idle 10:15 to 12:00 and LANCHE
                                // 12:00 to 13:00.
                                if (request.DadosPrincipais.DtaInicio.TimeOfDay >= request.InicioTurno2.Value.TimeOfDay)
                                {
                                    // The idle row keeps the TipoHora left by block 1 or the
                                    // template, and only the following LANCHE row takes the
                                    // request's TipoHora.
                                    insereOfiCdt.DtaInicio = request.UltimoCdt!.Value;
                                    insereOfiCdt.TipoServico = request.ServicoImprodutivo;
                                    insereOfiCdt.HoraReal = modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                                                                                     request.DadosPrincipais.Revenda,
                                                                                     request.DadosPrincipais.Mecanico,
                                                                                     request.UltimoCdt!.Value,
                                                                                     request.FinalTurno1.Value);
                                    insereOfiCdt.DtaEncerramento = request.FinalTurno1;
                                    InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
                                    insereOfiCdt.DtaInicio = request.FinalTurno1.Value;
                                    insereOfiCdt.TipoServico = "LANCHE";
                                    insereOfiCdt.HoraReal = modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                                                                                    request.DadosPrincipais.Revenda,
                                                                                    request.DadosPrincipais.Mecanico,
                                                                                    request.FinalTurno1.Value,
                                                                                    request.InicioTurno2.Value);
                                    insereOfiCdt.DtaEncerramento = request.InicioTurno2;
                                    insereOfiCdt.TipoHora = request.DadosPrincipais.TipoHora.ToChar();
                                    InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
                                    // UltimoCdt becomes InicioTurno2, so block 3's equality test
                                    // with FinalTurno1 normally fails after this block has run.
                                    request.UltimoCdt = request.InicioTurno2;
                                }
                            }
                        }
                    }
                }

                //3 IF
                if (request.UltimoCdt.HasValue)
                {
                    // Block 3, same shift break when the last record ended exactly at FinalTurno1,
                    // so only the LANCHE row is needed and no idle row.
                    if (request.FinalTurno1.HasValue)
                    {
                        if (request.InicioTurno2.HasValue)
                        {
                            // Example: UltimoCdt 12:00, FinalTurno1 12:00, InicioTurno2 13:00, new
                            // start 13:30 writes one LANCHE row 12:00 to 13:00.
                            if (request.UltimoCdt!.Value.TimeOfDay == request.FinalTurno1.Value.TimeOfDay)
                            {
                                if (request.DadosPrincipais.DtaInicio.TimeOfDay >= request.InicioTurno2.Value.TimeOfDay)
                                {
                                    insereOfiCdt.DtaInicio = request.FinalTurno1.Value;
                                    insereOfiCdt.TipoServico = "LANCHE";
                                    insereOfiCdt.HoraReal = modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                                                                                     request.DadosPrincipais.Revenda,
                                                                                     request.DadosPrincipais.Mecanico,
                                                                                     request.FinalTurno1.Value,
                                                                                     request.InicioTurno2.Value);
                                    insereOfiCdt.DtaEncerramento = request.InicioTurno2;
                                    insereOfiCdt.TipoHora = request.DadosPrincipais.TipoHora.ToChar();
                                    InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
                                    request.UltimoCdt = request.InicioTurno2;
                                }
                            }
                        }
                    }
                }

                //4 IF
                if (request.UltimoCdt.HasValue)
                {
                    // Block 4, gap before the second interval. It needs both ends of that
                    // interval, UltimoCdt before InicioIntervalo2 and the new start after it.
                    if (request.InicioIntervalo2.HasValue)
                    {
                        if (request.FinalIntervalo2.HasValue)
                        {
                            // Example: UltimoCdt 13:00, interval 15:00 to 15:15 and new start
                            // 16:00 write idle 13:00 to 15:00 and LANCHE 15:00 to 15:15.
                            if (request.UltimoCdt!.Value.TimeOfDay < request.InicioIntervalo2!.Value.TimeOfDay)
                            {
                                if (request.DadosPrincipais.DtaInicio.TimeOfDay > request.InicioIntervalo2.Value.TimeOfDay)
                                {
                                    insereOfiCdt.DtaInicio = request.UltimoCdt!.Value;
                                    insereOfiCdt.TipoServico = request.ServicoImprodutivo;
                                    insereOfiCdt.HoraReal = modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                                                                                     request.DadosPrincipais.Revenda,
                                                                                     request.DadosPrincipais.Mecanico,
                                                                                     request.UltimoCdt!.Value,
                                                                                     request.InicioIntervalo2.Value);
                                    insereOfiCdt.DtaEncerramento = request.InicioIntervalo2;
                                    // Situacao is set to 'F' explicitly, so both rows of this
                                    // block are written as closed rows.
                                    insereOfiCdt.Situacao = 'F';
                                    InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
                                    insereOfiCdt.DtaInicio = request.InicioIntervalo2.Value;
                                    insereOfiCdt.TipoServico = "LANCHE";
                                    insereOfiCdt.HoraReal = modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                                                                                     request.DadosPrincipais.Revenda,
                                                                                     request.DadosPrincipais.Mecanico,
                                                                                     request.InicioIntervalo2.Value,
                                                                                     request.FinalIntervalo2.Value);
                                    insereOfiCdt.DtaEncerramento = request.FinalIntervalo2;
                                    insereOfiCdt.TipoHora = request.DadosPrincipais.TipoHora.ToChar();
                                    InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
                                    // Leaves UltimoCdt at the end of the second interval, which is
                                    // where GravaCdtDois starts its final idle gap.
                                    request.UltimoCdt = request.FinalIntervalo2;
                                }
                            }
                        }
                    }
                }

                // Runs after every block and reads UltimoCdt as the blocks left it, so the final
                // gap never overlaps a break row written above.
                GravaCdtDois(request, modulo, transaction);

            }
        }
        /// <summary>
        /// This writes the final idle gap from UltimoCdt to the new start, when there is one. It
        /// then always writes the new period as an open row with Situacao 'A'. That open row starts
        /// at the new period's start and has no end time.
        /// </summary>
        private void GravaCdtDois(GravaInicioCdtRequest request, IOfiTorreControleInterface modulo, IDbTransaction transaction = null)
        {
            // HoraReal is computed from UltimoCdt to the new start before the HasValue check, so
            // UltimoCdt must already have a value here.
            var insereOfiCdt = new InsereOfiCdt
            {
                Empresa = request.DadosPrincipais.Empresa,
                Revenda = request.DadosPrincipais.Revenda,
                Mecanico = request.DadosPrincipais.Mecanico,
                DtaInicio = request.UltimoCdt!.Value,
                NroOs = request.DadosPrincipais.NroOs,
                Servico = request.DadosPrincipais.Servico,
                NroLancamento = request.DadosPrincipais.NroLancamento,
                Sequencia = 1,
                SecaoOficina = request.DadosPrincipais.SecaoOficina,
                TipoServico = request.ServicoImprodutivo,
                HoraReal = modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                                                    request.DadosPrincipais.Revenda,
                                                    request.DadosPrincipais.Mecanico,
                                                    request.UltimoCdt.Value,
                                                    request.DadosPrincipais.DtaInicio),
                DtaEncerramento = request.DadosPrincipais.DtaInicio,
                TipoHora = 'N',
                Situacao = 'F'
            };

            if (request.UltimoCdt.HasValue)
            {
                // Equal times write no gap row. Example: UltimoCdt 15:15 and new start 16:00 write
                // an idle row 15:15 to 16:00, then the open row at 16:00.
                if (request.DadosPrincipais.DtaInicio.TimeOfDay > request.UltimoCdt.Value.TimeOfDay)
                {
                    InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
                    // Sets UltimoCdt to InicioTurno2, not to the new start, and nothing after it
                    // in this method reads UltimoCdt.
                    request.UltimoCdt = request.InicioTurno2;
                }
            }

            // This marks the open row, which has no measured real hours yet. Do not treat it as a
            // duration, because the row is still open.
            insereOfiCdt.HoraReal = 48;
            // The open row reuses order, service, entry and Sequencia 1 from the template; only
            // the fields set below change.
            insereOfiCdt.DtaInicio = request.DadosPrincipais.DtaInicio;
            insereOfiCdt.DtaEncerramento = null;
            insereOfiCdt.TipoServico = request.DadosPrincipais.TipoServico;
            insereOfiCdt.ExecutadoSecao = request.DadosPrincipais.ExecutadoSecao;
            insereOfiCdt.TipoHora = request.DadosPrincipais.TipoHora.ToChar();
            insereOfiCdt.HoraPadrao = request.DadosPrincipais.HoraPadrao.ToDouble();
            insereOfiCdt.HoraCobrada = request.DadosPrincipais.HoraCobrada.ToDouble();
            insereOfiCdt.HoraMaquina = request.DadosPrincipais.HoraMaquina.ToChar();
            insereOfiCdt.Situacao = 'A';
            InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
        }
        /// <summary>
        /// Records the effective start date of the order's services. Order numbers of 0 or below
        /// are skipped with no database call.
        /// </summary>
        private void AtualizaDataEfetivaServico(int empresa, int revenda, int nroOs, DateTime dtaInicio, IDbTransaction transaction = null)
        {
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();

            if (nroOs > 0)
            {
                ofiOrdemServicoModulo.AtualizaDataEfetivaInicioServico(empresa, revenda, nroOs, dtaInicio, transaction);
            }
        }
        /// <summary>
        /// Marks one service line with situation 'E' and assigns the mechanic. A zero or negative
        /// order or entry number skips both updates.
        /// </summary>
        private void AtualizaDadosOfiServicoOsAuxiliar(AtualizaDadosOfiServicoOsAuxiliar request, IDbTransaction transaction = null)
        {
            if (request.NroOs > 0 && request.NroLancamento > 0)
            {
                // This situation update runs on every call, without any condition on the line's
                // current situation.
                DbContext.Execute(@"UPDATE OFI_SERVICO_OS set SITUACAO = 'E'
                                      where EMPRESA = :empresa
                                        and REVENDA = :revenda
                                        and NRO_OS = :nroOs
                                        and NRO_LANCAMENTO = :nroLancamento", new
                                {
                                    request.Empresa,
                                    request.Revenda,
                                    request.NroOs,
                                    request.NroLancamento
                                }, transaction);

                // The DTA_INICIO_SERVICO is null filter keeps the first recorded start. Example: a
                // second call for the same line leaves mechanic, observation and start unchanged.
                DbContext.Execute(@"UPDATE OFI_SERVICO_OS set MECANICO = :mecanico,
                                                               OBS_MECANICO = :obsMecanico,
                                                               DTA_INICIO_SERVICO = :dtaInicio
                                                     where EMPRESA = :empresa
                                                       and REVENDA = :revenda
                                                       and NRO_OS = :nroOs
                                                       and NRO_LANCAMENTO = :nroLancamento
                                                       and DTA_INICIO_SERVICO is null", new
                {
                    request.Empresa,
                    request.Revenda,
                    request.NroOs,
                    request.NroLancamento,
                    request.Mecanico,
                    request.ObsMecanico,
                    request.DtaInicio
                }, transaction);
            }
        }
        /// <summary>
        /// Moves the last-CDT date in the CDT parameters forward when the new start falls on a
        /// later day. This only happens if no OFI_CDT row of the company and branch exists within
        /// the window built from the previous day.
        /// </summary>
        private void SelecionaNroOSAtualizaOfParametroAux(int empresa, int revenda, DateTime dtaUltimoCdt, DateTime inicioUltimoCdt, IDbTransaction transaction = null)
        {
            OfiParametroCDTModulo ofiParametroCDTModulo = new OfiParametroCDTModulo();

            // Only dates are compared. Example: a previous value late on day D and a new start on
            // day D+1 go on, while two values on the same day do nothing.
            if (inicioUltimoCdt.Date > dtaUltimoCdt.Date)
            {
                // The window runs from one minute after PrimeiraHora() of the previous date up to
                // its UltimaHora(), for all mechanics of the company and branch.
                var nroOs = DbContext.ObterScalar<int?>(@"select NRO_OS from OFI_CDT
                                                                   where EMPRESA = :empresa
                                                                     and REVENDA = :revenda
                                                                     and DTA_INICIO between :dtaUm and :dtaDois",
                                                                     new
                                                                     {
                                                                         empresa,
                                                                         revenda,
                                                                         dtaUm = dtaUltimoCdt.PrimeiraHora().AddMinutes(1),
                                                                         dtaDois = dtaUltimoCdt.UltimaHora()
                                                                     }, transaction);

                // A null result from the scalar query is taken as no activity, and the parameter
                // is then set to inicioUltimoCdt.
                if (!nroOs.HasValue)
                {
                    ofiParametroCDTModulo.AtualizarDataUltimoCdt(empresa, revenda, inicioUltimoCdt, null, transaction);
                }
            }
        }
        /// <summary>
        /// Writes one break row, then reopens the CDT rows found at UltimoCdt so they continue
        /// after the break. It returns the new UltimoCdt.
        /// </summary>
        private DateTime? InsereSeTempoParadoEInicioTurno(GravaFinalCdtRequest request, bool usaFinalTurno, IOfiTorreControleInterface modulo, IDbTransaction transaction = null)
        {
            DateTime? dtaInicio;
            DateTime? dtaEncerramento;
            // The flag chooses between the break between shifts and the first interval. Both ends
            // of the chosen break must be set, since .Value is read on them when building the row.
            if (usaFinalTurno)
            {
                dtaInicio = request.FinalTurno1;
                dtaEncerramento = request.InicioTurno2;
            }
            else
            {
                dtaInicio = request.InicioIntervalo1;
                dtaEncerramento = request.FinalIntervalo1;
            }

            // HoraReal is computed even when GravaTempoParado is false and the break row is never
            // inserted.
            var insereOfiCdt = new InsereOfiCdt
            {
                Empresa = request.DadosPrincipais.Empresa,
                Revenda = request.DadosPrincipais.Revenda,
                Mecanico = request.DadosPrincipais.Mecanico,
                DtaInicio = dtaInicio!.Value,
                NroOs = request.DadosPrincipais.NroOs,
                Servico = request.DadosPrincipais.Servico,
                NroLancamento = request.DadosPrincipais.NroLancamento,
                Sequencia = 1,
                SecaoOficina = request.DadosPrincipais.SecaoOficina,
                TipoServico = "LANCHE",
                HoraReal = modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                                                        request.DadosPrincipais.Revenda,
                                                        request.DadosPrincipais.Mecanico,
                                                        dtaInicio!.Value,
                                                        dtaEncerramento!.Value),
                DtaEncerramento = dtaEncerramento,
                TipoHora = request.DadosPrincipais.TipoHora.ToChar(),
                Situacao = 'F'
            };

            // Without GravaTempoParado no break row is written, but the reopening below still
            // runs.
            if (request.GravaTempoParado)
            {
                InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
            }


            // Looks up rows by mechanic, UltimoCdt and the request's Sequencia, so UltimoCdt must
            // be set.
            var ofiCdtModel = new OfiCdtModel
            {
                Empresa = request.DadosPrincipais.Empresa,
                Revenda = request.DadosPrincipais.Revenda,
                Mecanico = request.DadosPrincipais.Mecanico,
                DataInicio = request.UltimoCdt!.Value,
                Sequencia = request.DadosPrincipais.Sequencia
            };

            List<OfiCdtTabela> registro;
            // The flag passed to ObterRegistroOfiCdt is the inverse of GravaTempoParado.
            if (!request.GravaTempoParado)
            {
                registro = ObterRegistroOfiCdt(ofiCdtModel, true, transaction);
            }
            else
            {
                registro = ObterRegistroOfiCdt(ofiCdtModel, false, transaction);
            }

            // Each found row is written again as an open row starting when the break ends.
            // Example: break 10:00 to 10:15 reopens every row at 10:15 with HoraReal 0, Situacao
            // 'A' and TipoHora 'N'.
            foreach (var item in registro)
            {
                // Company, branch and mechanic stay from the request; order, service, entry,
                // sequence and hour fields are copied from the found row.
                insereOfiCdt.DtaInicio = dtaEncerramento!.Value;
                insereOfiCdt.NroOs = item.NroOs;
                insereOfiCdt.Servico = item.Servico;
                insereOfiCdt.NroLancamento = item.NroLancamento;
                insereOfiCdt.Sequencia = item.Sequencia;
                insereOfiCdt.SecaoOficina = item.SecaoOficina;
                insereOfiCdt.TipoServico = item.TipoServico;
                insereOfiCdt.HoraReal = 0;
                insereOfiCdt.DtaEncerramento = null;
                insereOfiCdt.ExecutadoSecao = item.ExecutadoSecao;
                insereOfiCdt.HoraPadrao = item.HoraPadrao;
                insereOfiCdt.HoraCobrada = item.HoraCobrada;
                insereOfiCdt.HoraMaquina = item.HoraMaquina;
                insereOfiCdt.TipoHora = 'N';
                insereOfiCdt.Situacao = 'A';
                InsereOfiCdtAuxiliar(insereOfiCdt, transaction);
            }

            // UltimoCdt becomes InicioTurno2 whichever break was chosen, so with usaFinalTurno
            // false the returned value is still the second shift's start.
            request.UltimoCdt = request.InicioTurno2;

            return request.UltimoCdt;
        }
    }
}
