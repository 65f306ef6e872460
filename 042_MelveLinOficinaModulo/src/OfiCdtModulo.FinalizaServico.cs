/*
 * Closes a mechanic's OFI_CDT time entries and updates the work-order services they belong to,
 * running every query in the transaction carried by an EncerramentoCdtContexto.
 * EncerraOutrosServicos sends the in-progress services, and the launched services marked for
 * closing, one at a time to EncerraServico, sharing one EncerramentoServicoContexto whose sequence
 * counter grows with each service. EncerraServico either closes an open CDT row or writes a new
 * closed one through GravaRegistroCdt, then makes sure the mechanic–service link exists and sets
 * the service situation. FinalizaServicoOs sets the final situation of a single service, may alert
 * quality-control users, and also makes sure the link exists. The context structs are mutable and
 * passed by ref so that changes persist across calls.
 */
namespace MelveLin.Oficina.Modulo
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Dapper;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.DTO.Requests.Oficina.CDT;
    using MelveLin.Geral.Modulos;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;

    public partial class OfiCdtModulo : BaseModulo
    {
        private void GravaRegistroCdt(int empresa, int revenda, int mecanico, int sequencia, int servico, int secaoOficina, int horaReal, int executadoSecao, int nroOs, int nroLancamentoOs, DateTime dtaInicio, DateTime dtaTermino, char? tipoHora, string tipoServico, char situacao, double quantidade, ref EncerramentoCdtContexto contexto)
        {
            // Seconds are dropped first so the existence check, the MAX query and the stored
            // record all use the same minute-precision start, and HoraReal is worked out from
            // whole minutes.
            dtaInicio = dtaInicio.ZeraSegundos();
            dtaTermino = dtaTermino.ZeraSegundos();
            // A hit on the full key (company, dealer, mechanic, sequence, start) means an insert
            // with this sequence would collide.
            if (ObterRegistroOfiCdt(new OfiCdtBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Mecanico = mecanico,
                Sequencia = sequencia,
                DtaInicio = dtaInicio,
            }, contexto.transaction) != null)
            {
                // If a record already exists for this mechanic, start time and sequence, the
                // sequence is moved past the highest one stored for this mechanic and start time.
                const string sqlGetSequencia = @"select MAX(SEQUENCIA) SEQUENCIA from OFI_CDT
					            WHERE 
						            EMPRESA = :empresa
					            AND REVENDA = :revenda
					            AND MECANICO = :mecanico
					            AND DTA_INICIO = :dtaInicio";

                // A row was just found, so MAX is never empty here. Example: sequence 2 is
                // requested and rows 2 and 5 exist at this start, so MAX is 5 and the new sequence
                // is 6.
                sequencia = DbContext.ExecuteScalar<int>(sqlGetSequencia, new
                {
                    @empresa = empresa,
                    @revenda = revenda,
                    @mecanico = mecanico,
                    @dtaInicio = dtaInicio,
                    @sequencia = sequencia,
                }, contexto.transaction) + 1;
            }

            var cdt = new OfiCdtCompletoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Mecanico = mecanico,
                DtaInicio = dtaInicio,
                Sequencia = sequencia,
            };

            // An OS number of zero means no OS, and the OS and launch fields keep their model
            // defaults.
            if (nroOs > 0)
            {
                cdt.NroOs = nroOs;
                cdt.NroLancamento = nroLancamentoOs;
            }

            cdt.SecaoOficina = secaoOficina;

            // Zero service, zero section, null hour type and non-positive quantity are all treated
            // as not given, so those fields stay at their defaults.
            if (servico != 0)
            {
                cdt.Servico = servico;
            }

            cdt.TipoServico = tipoServico;

            if (executadoSecao != 0)
            { 
                cdt.ExecutadoSecao = executadoSecao;
            }

            cdt.DtaEncerramento = dtaTermino;

            if (tipoHora != null)
            {
                cdt.TipoHora = tipoHora;
            }

            cdt.Situacao = situacao;

            if (quantidade > 0)
            {
                cdt.HoraPadrao = quantidade;
            }

            // horaReal only acts as a flag, and every call in this file passes 1. Example: 08:00
            // to 10:00 is 120 minutes, divided by 60 gives 2, rounded by SimpleRoundTo with -2.
            if (horaReal > 0)
            {
                cdt.HoraReal = CNPUtils.SimpleRoundTo(CNPUtils.MinuteSpan(dtaTermino, dtaInicio) / 60, -2);
            }

            CriaRegistroOfiCdt(cdt, contexto.transaction);
        }

        private void EncerraOutrosServicos(int nroLancamento, int mecanico, int secaoOficina, int executadoSecao, string tipoHora, DateTime dataInicio, DateTime dataFim, ref EncerramentoCdtContexto contexto)
        {
            // Sequence numbering for the rows written in this run starts at 2. DataHoraInicio
            // takes the open service's start, to fill services that have none.
            EncerramentoServicoContexto servicoContexto = new EncerramentoServicoContexto
            {
                nroLancamento = nroLancamento,
                mecanico = mecanico,
                secaoOficina = secaoOficina,
                executadoSecao = executadoSecao,
                dataInicio = dataInicio,
                dataFim = dataFim,
                tipoHora = tipoHora,
                ofiMecanicoServico = new OfiMecanicoServicoOsModulo(DbContext),
                PossuiServicoAberto = false,
                Sequencia = 2,
                DataHoraInicio = contexto.servicoAberto.DtaInicioServico,
            };
            // Every in-progress service is passed whatever its Encerrar flag. EncerraServico
            // decides what to write from that flag and from the CDT rows it finds.
            foreach (RetornaSqlOutrosServicosAnd item in contexto.request.ServicosEmAndamento)
            {
                EncerraServico(item, ref contexto, ref servicoContexto);
            }

            if (contexto.request.ServicosLancados.IsAny())
            {
                foreach (RetornaOutrosServicosOs item in contexto.request.ServicosLancados)
                {
                    // Launched services are processed only when explicitly marked 'S'.
                    if (item.Encerrar != 'S')
                    {
                        continue;
                    }

                    EncerraServico(item, ref contexto, ref servicoContexto);
                }
            }
        }

        private void EncerraServico(BaseServicoModel cds, ref EncerramentoCdtContexto contexto, ref EncerramentoServicoContexto servico)
        {
            // The service whose launch number matches the one passed in is skipped completely: no
            // CDT row, no situation change, and the sequence does not advance.
            if (cds.NroLancamento == servico.nroLancamento)
            {
                return;
            }

            // The struct is shared across calls, so the flag left by the previous service must be
            // cleared.
            servico.PossuiServicoAberto = false;

            // Only services tied to both an OS and a launch look up existing rows. Every other
            // service gets a new closed row unconditionally.
            if (cds.NroOs > 0 && cds.NroLancamento > 0)
            {
                var AbreDataSetCdtModel = new AbreDataSetCdtModel
                {
                    Empresa = contexto.request.Empresa,
                    Revenda = contexto.request.Revenda,
                    Mecanico = 0,
                    Inicio = DateTime.FromOADate(0),
                    Sequencia = 0,
                    NroOs = cds.NroOs.GetValueOrDefault(),
                    NroLancamento = cds.NroLancamento.GetValueOrDefault(),
                };

                // The query passes zero mechanic, zero sequence and the OA date 0 as start, and
                // filters by the OS and launch.
                var DataSetCdt = AbreDataSetCdt(AbreDataSetCdtModel, contexto.transaction);

                if (DataSetCdt.IsAny())
                {
                    foreach (var row in DataSetCdt)
                    {

                        // Rows are null-checked, and any row in situation 'A' marks the service as
                        // having an open entry.
                        if (row?.Situacao == 'A')
                        {
                            servico.PossuiServicoAberto = true;
                        }
                    }

                    // With no open row, a new row in situation 'F' is written spanning dataInicio
                    // to dataFim, with HoraReal computed because the flag passed is 1.
                    if (!servico.PossuiServicoAberto)
                    {
                        GravaRegistroCdt(contexto.request.Empresa, contexto.request.Revenda, servico.mecanico, servico.Sequencia, cds.Servico.GetValueOrDefault(0), servico.secaoOficina, 1, servico.executadoSecao, cds.NroOs.GetValueOrDefault(0), cds.NroLancamento.GetValueOrDefault(0), servico.dataInicio, servico.dataFim, servico.tipoHora.ToChar(), cds.TipoServico, 'F', cds.Quantidade, ref contexto);
                    }
                    else
                    {
                        // List.Find returns the first open row, so only that one is closed even if
                        // several are open.
                        var row = DataSetCdt.Find(x => x.Situacao is 'A');
                        if (row != null)
                        {
                            row.DtaEncerramento = servico.dataFim;
                            row.Situacao = 'F';
                            row.HoraReal = CNPUtils.SimpleRoundTo(CNPUtils.MinuteSpan(servico.dataFim, servico.dataInicio) / 60, -2);
                            AlteraRegistroOfiCdt(row, contexto.transaction);
                        }
                    }
                }
                else if (cds.Encerrar == 'S')
                {
                    GravaRegistroCdt(contexto.request.Empresa, contexto.request.Revenda, servico.mecanico, servico.Sequencia, cds.Servico.GetValueOrDefault(0), servico.secaoOficina, 1, servico.executadoSecao, cds.NroOs.GetValueOrDefault(0), cds.NroLancamento.GetValueOrDefault(0), servico.dataInicio, servico.dataFim, servico.tipoHora.ToChar(), cds.TipoServico, 'F', cds.Quantidade, ref contexto);
                }
            }
            else
            {
                GravaRegistroCdt(contexto.request.Empresa, contexto.request.Revenda, servico.mecanico, servico.Sequencia, cds.Servico.GetValueOrDefault(0), servico.secaoOficina, 1, servico.executadoSecao, cds.NroOs.GetValueOrDefault(0), cds.NroLancamento.GetValueOrDefault(0), servico.dataInicio, servico.dataFim, servico.tipoHora.ToChar(), cds.TipoServico, 'F', cds.Quantidade, ref contexto);
            }

            // A link is created once per OS, launch and mechanic. An existing link keeps its
            // ExecutadoSecao.
            if (servico.ofiMecanicoServico.ObterRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsBaseModel
            {
                Empresa = contexto.request.Empresa,
                Revenda = contexto.request.Revenda,
                NroOs = cds.NroOs.GetValueOrDefault(0),
                NroLancamento = cds.NroLancamento.GetValueOrDefault(0),
                Mecanico = servico.mecanico,
            }, contexto.transaction) is null)
            {
                servico.ofiMecanicoServico.CriaRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsModel
                {
                    Empresa = contexto.request.Empresa,
                    Revenda = contexto.request.Revenda,
                    NroOs = cds.NroOs.GetValueOrDefault(0),
                    NroLancamento = cds.NroLancamento.GetValueOrDefault(0),
                    Mecanico = servico.mecanico,
                    ExecutadoSecao = servico.executadoSecao,
                }, contexto.transaction);
            }

            var ofiServicoOs = AbreDataSetAltServicoOs(contexto.request.Empresa, contexto.request.Revenda, cds.NroOs.GetValueOrDefault(0), cds.NroLancamento.GetValueOrDefault(0), contexto.transaction);
            if (ofiServicoOs != null)
            {
                // QtdFuturo is compared directly, so a null never equals 0 and yields "P". Only
                // zero future quantity without ManterAberto 'S' gives "F".
                ofiServicoOs.Situacao = cds.QtdFuturo == 0 && cds.ManterAberto != 'S' ? "F" : "P";

                // Quantidade is replaced by the total hours worked. With DiminuirTPRGar 'S',
                // ValTPRGar is subtracted, with null treated as 0. Example: 3.5 hours worked minus
                // 0.5 gives 3.0.
                if (contexto.request.ParametroCdt.AtualizarServicoPeloCDT is "S")
                {
                    if (contexto.request.ParametroCdt.DiminuirTPRGar is 'S')
                    {
                        ofiServicoOs.Quantidade = TotalHorasTrabalhadas(contexto.request.Empresa, contexto.request.Revenda, ofiServicoOs.NroOS, ofiServicoOs.NroLancamento, contexto.transaction) - (decimal)contexto.request.ParametroCdt.ValTPRGar.GetValueOrDefault(0);
                    }
                    else
                    {
                        ofiServicoOs.Quantidade = TotalHorasTrabalhadas(contexto.request.Empresa, contexto.request.Revenda, ofiServicoOs.NroOS, ofiServicoOs.NroLancamento, contexto.transaction);
                    }
                }

                // The service start is set only once and is never overwritten on later closings.
                if (!ofiServicoOs.DtaInicioServico.HasValue)
                {
                    ofiServicoOs.DtaInicioServico = servico.DataHoraInicio;
                }

                var ofiServicoOsModulo = new OfiServicoOSModulo(DbContext);
                ofiServicoOsModulo.PutOfiServicoOS(ofiServicoOs, ofiServicoOs.NroOS, ofiServicoOs.NroLancamento, contexto.transaction);
            }

            // Applies when nothing is left for the future but the service is kept open: the
            // requested service is set to 'N'.
            if (contexto.request.ParametroCdt.AjustarHorAgendaMec is 'S' && cds.QtdFuturo == 0 && cds.ManterAberto == 'S')
            {
                var ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
                ofiServicoSolicitadoModulo.AtualizaSituacaoServicoSolicitado(cds.Empresa, cds.Revenda, cds.Contato, cds.NroSolicitacao, cds.NroLancamentoSol, 'N', contexto.transaction);
            }

            // Incremented after each processed service. Because the struct is passed by ref, the
            // next call from EncerraOutrosServicos gets the next sequence.
            servico.Sequencia++;
        }

        private void FinalizaServicoOs(BaseServicoModel cds, ref EncerramentoCdtContexto contexto)
        {
            var ofiServicoOsModulo = new OfiServicoOSModulo(DbContext);
            // Nothing is done for a service without an OS number.
            if (cds.NroOs.GetValueOrDefault(0) > 0)
            {
                var ofiServicoOs = AbreDataSetAltServicoOs(contexto.request.Empresa, contexto.request.Revenda, cds.NroOs.GetValueOrDefault(0), cds.NroLancamento.GetValueOrDefault(0), contexto.transaction);
                if (ofiServicoOs != null)
                {
                    // The mechanic comes from the context, not from the service item.
                    ofiServicoOs.Mecanico = contexto.Mecanico;

                    // A null QtdFuturo counts as 0 here. With ManterAberto 'S', NroProdutivos 1
                    // gives "P" and any other count gives "E". Otherwise the brand rule gives "E",
                    // or else "F". A nonzero future quantity always gives "P".
                    if (cds.QtdFuturo.GetValueOrDefault(0) == 0)
                    {
                        if (cds.ManterAberto == 'S')
                        {
                            ofiServicoOs.Situacao = ofiServicoOs.NroProdutivos.GetValueOrDefault() == 1 ? "P" : "E";
                        }
                        else if (((contexto.marca.Marca == "RENNOTIA" && contexto.marca.TipoMarca == "C") & contexto.encerraMultiploApontamento) is true)
                        {
                            // Requires brand "RENNOTIA" with type "C" and
                            // encerraMultiploApontamento set. The non-short-circuit & still
                            // evaluates both sides, but the result is the same as &&.
                            ofiServicoOs.Situacao = "E";
                        }
                        else
                        {
                            ofiServicoOs.Situacao = "F";
                        }
                    }
                    else
                    {
                        ofiServicoOs.Situacao = "P";
                    }

                    ofiServicoOsModulo.PutOfiServicoOS(ofiServicoOs, ofiServicoOs.NroOS, ofiServicoOs.NroLancamento, contexto.transaction);

                    // The service is saved before the quality-control check, so the count of
                    // unclosed services, run in the same transaction, reflects this service's new
                    // situation.
                    DadosOfiParametroCq(contexto.request.Empresa, contexto.request.Revenda, out var alertaCqAtivo, out var alertaExcCqUsuarios, contexto.transaction);
                    if (alertaCqAtivo)
                    {
                        var count = ofiServicoOsModulo.RetornaTotalServicoOsNaoFechado(contexto.request.Empresa, contexto.request.Revenda, ofiServicoOs.NroOS, contexto.transaction).GetValueOrDefault(0);

                        if (count == 0)
                        {
                            // One message goes to each comma-separated entry, converted with
                            // ToInt. Example: "12,40" sends messages to users 12 and 40, both with
                            // origin user 0.
                            var alertaCqUsuariosList = alertaExcCqUsuarios.Split(',').ToList();
                            var gerMensagemModulo = new GerMensagemModulo(DbContext, contexto.transaction);
                            foreach (var alertaCqUsuario in alertaCqUsuariosList)
                            {
                                gerMensagemModulo.PostGerMensagem(new GerMensagemModel
                                {
                                    DtaMensagem = DateTime.Now,
                                    UsuarioOrigem = 0,
                                    UsuarioDestino = alertaCqUsuario.ToInt(),
                                    Assunto = $"Alerta CQ: Conclusão de O.S. [{ofiServicoOs.NroOS}]",
                                    Mensagem = $"Alerta de Controle de Qualidade: Conclusão de todos os serviços da O.S. [{ofiServicoOs.NroOS}]",
                                    Situacao = 'N',
                                    PushNotification = 'S',
                                });
                            }

                            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
                            // The OS alert date is stamped with the current time only after the
                            // messages have been posted.
                            ofiOrdemServicoModulo.UpdateDtaAlertaConclusaoOs(contexto.request.Empresa, contexto.request.Revenda, DateTime.Now, ofiServicoOs.NroOS, contexto.transaction);
                        }
                    }
                }

                // Stays 0 when neither a CDT row nor the mechanic record provides a section.
                var executadoSecao = 0;
                // Only the first CDT row of the OS and launch is used, both for the section and
                // for the stop reason.
                var cdt = AbreDataSetCdt(new AbreDataSetCdtModel
                {
                    Empresa = contexto.request.Empresa,
                    Revenda = contexto.request.Revenda,
                    Mecanico = 0,
                    Inicio = DateTime.FromOADate(0),
                    Sequencia = 0,
                    NroOs = cds.NroOs.GetValueOrDefault(0),
                    NroLancamento = cds.NroLancamento.GetValueOrDefault(0),
                }, contexto.transaction).FirstOrDefault();

                if (cdt != null)
                {
                    executadoSecao = cdt.ExecutadoSecao ?? 0;

                    // When the service is kept open and a positive motive is given, the motive is
                    // written into that first row as its stop reason.
                    if (cds.ManterAberto == 'S')
                    {
                        if (cds.Motivo.GetValueOrDefault(0) > 0)
                        {
                            cdt.MotivoParada = cds.Motivo;
                            AlteraRegistroOfiCdt(cdt, contexto.transaction);
                        }
                    }
                }
                else
                {
                    // Without any CDT row, the section falls back to that of the context's
                    // mechanic.
                    var mecanico = AbreDataSetAltMecanico(contexto.request.Empresa, contexto.request.Revenda, contexto.Mecanico, contexto.transaction);
                    if (mecanico is not null)
                    {
                        executadoSecao = mecanico.SecaoOficina;
                    }
                }

                // The link is keyed by the item's mechanic (null becomes 0), while the situation
                // update above used the context's mechanic.
                var ofiMecanicoServicoOs = new OfiMecanicoServicoOsModulo(DbContext);

                //verifica se a estrutura já existe na ofi_mecanicos_servico_os
                //se não existir cria a estrutura
                if (ofiMecanicoServicoOs.ObterRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsBaseModel
                {
                    Empresa = contexto.request.Empresa,
                    Revenda = contexto.request.Revenda,
                    NroOs = cds.NroOs.GetValueOrDefault(0),
                    NroLancamento = cds.NroLancamento.GetValueOrDefault(0),
                    Mecanico = cds.Mecanico.GetValueOrDefault(0)
                }, contexto.transaction) is null)
                {
                    ofiMecanicoServicoOs.CriaRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsModel
                    {
                        Empresa = contexto.request.Empresa,
                        Revenda = contexto.request.Revenda,
                        NroOs = cds.NroOs.GetValueOrDefault(0),
                        NroLancamento = cds.NroLancamento.GetValueOrDefault(0),
                        Mecanico = cds.Mecanico.GetValueOrDefault(0),
                        ExecutadoSecao = executadoSecao
                    }, contexto.transaction);
                }
            }
        }

        /// <summary>
        /// Starts a normal-hours entry (TipoHora 'N'): the start must fall inside the mechanic's
        /// shift, and the idle and break gaps since the last entry are filled first.
        /// </summary>
        private void ExecutarInserirCdtNormal(ref InicioCdtContexto contexto, DateTime dataInicial)
        {
            // The start is passed through the context. Because the struct is passed by ref, the
            // caller's copy also holds it afterwards.
            contexto.dataInicial = dataInicial;
            RegistraCdtInicial(ref contexto);
        }

        /// <summary>
        /// Starts an extra-hours entry: the start must fall outside the mechanic's shift.
        /// </summary>
        private void ExecutarInserirCdt(ref InicioCdtContexto contexto, DateTime dataInicial)
        {
            // The start time is stored in the ref context, like in the normal-hours path, before
            // the entry is written.
            contexto.dataInicial = dataInicial;
            GravarCdt(ref contexto);
        }

        /// <summary>
        /// Holds the start request, transaction, start time, shift and break boundaries and helper
        /// modules for the start paths. It is a mutable struct and must be passed by ref so that
        /// writes persist.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private struct InicioCdtContexto
        {
            public BtnOkInicioCdtRequest cdt;
            public OfiCdtModulo modulo;
            public System.Data.IDbTransaction transaction;
            public DateTime dataInicial;
            public DateTime horaIniTurno1;
            public DateTime horaIniIntervalo1;
            public DateTime horaFimIntervalo1;
            public DateTime horaFimTurno1;
            public DateTime horaIniTurno2;
            public DateTime horaIniIntervalo2;
            public DateTime horaFimIntervalo2;
            public DateTime horaFimTurno2;
            public GerRevendaCompleto infoRevenda;
            public OfiServicoOSModulo ofiServicoOsModulo;
            public bool insereChipRENNOTIA;
            public OfiMecanicoServicoOsModulo ofiMecanicoServico;
        }
        /// <summary>
        /// Shared state for closing entries: the request with the service lists and CDT parameters,
        /// the transaction every query uses, the open service whose start fills DataHoraInicio, and
        /// the brand data and flag read by FinalizaServicoOs.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private struct EncerramentoCdtContexto
        {
            public OfiCdtModulo modulo;
            public BotaoEncerrarModalCdt request;
            public int Mecanico;
            public DateTime dataProcessamento;
            public IDbTransaction transaction;
            public RetornaSqlOutrosServicosAnd servicoAberto;
            public GerRevendaDadosMarcaModel marca;
            public bool encerraMultiploApontamento;
        }
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private struct HorarioTurnoContexto
        {
            public DateTime horaIniTurno1;
            public DateTime horaIniIntervalo1;
            public DateTime horaFimIntervalo1;
            public DateTime horaFimTurno1;
            public DateTime horaIniTurno2;
            public DateTime horaIniIntervalo2;
            public DateTime horaFimIntervalo2;
            public DateTime horaFimTurno2;
            public string comando;
            public string tipoServico;
        }
        /// <summary>
        /// Per-run state created once in EncerraOutrosServicos and passed by ref to each
        /// EncerraServico call. Its times, section and hour type apply to every row written in the
        /// run.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private struct EncerramentoServicoContexto
        {
            public int nroLancamento;
            /// <summary>
            /// Recomputed for each service from the CDT rows it finds.
            /// </summary>
            public bool PossuiServicoAberto;
            public int mecanico;
            /// <summary>
            /// Sequence handed to GravaRegistroCdt, which may still move it past an existing row.
            /// It advances by one per processed service.
            /// </summary>
            public int Sequencia;
            public int secaoOficina;
            public int executadoSecao;
            public DateTime dataInicio; 
            public DateTime dataFim;
            public string tipoHora;
            public OfiMecanicoServicoOsModulo ofiMecanicoServico;
            /// <summary>
            /// Written into a service's DtaInicioServico only when that field has no value.
            /// </summary>
            public DateTime DataHoraInicio;
        }
    }
}
