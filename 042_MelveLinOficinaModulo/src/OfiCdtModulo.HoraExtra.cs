/*
 * Records a mechanic's workshop time entries outside normal hours, with every read and write going
 * through the transaction held in the InicioCdtContexto passed by ref. GravarCdt first rejects a
 * start that overlaps an earlier entry or falls inside the mechanic's shift. It then writes
 * sequence 1 for the main service, marks that OS service as in execution and links the mechanic to
 * it. After that it writes sequence 2 onward for each active extra service of the same OS.
 * GravaOfiCdtProgramacao turns an OS service into a workshop schedule record.
 * GravarCdtOutrosLancamentos writes a single sequence 1 entry whose real hours come from its two
 * times.
 */
using System;
using System.Net;
using System.Data.Common;
using Dapper;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.DTO;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Seguranca;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.DTO.Enum;
using MelveLin.IntegracaoContabil;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Infra;
using MelveLin.Fabrica.VW;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Expects contexto to carry the shift bounds, the dealer info, the CDT parameters and the
        /// service modules. CodigoMecanico must have a value, because .Value is read when the
        /// records are built. Every rejection is a BeltaroException with status 412
        /// (PreconditionFailed), and this method neither commits nor rolls back the transaction.
        /// </summary>
        private void GravarCdt(ref InicioCdtContexto contexto)
        {
            int empresa = contexto.cdt.Empresa;
            int revenda = contexto.cdt.Revenda;
            // An overlap is rejected only when the new start is before the found entry's
            // DtaEncerramento. A start exactly at that time passes, and a null DtaEncerramento
            // makes the comparison false, so such an entry does not block.
            OfiCdtCompletoModel existeCdt = ObterCdtMecanicoData(empresa, revenda, contexto.cdt.CodigoMecanico.GetValueOrDefault(0), contexto.dataInicial, contexto.transaction);
            // tpServico is read once, from the main entry's TipoServico, and is reused for the
            // warranty checks of every extra service below.
            OfiTipoServicoModel tpServico = new OfiTipoServicoModulo(this.DbContext).GetOfiTipoServico(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.TipoServico, contexto.transaction);
            OfiCdtCompletoModel cdt = new OfiCdtCompletoModel
            {
                NroOs = contexto.cdt.NroOs,
                NroLancamento = contexto.cdt.NroLancamento,
                HoraPadrao = contexto.cdt.HoraPadrao,
                SecaoOficina = contexto.cdt.SecaoMecanico.GetValueOrDefault(0),
                ExecutadoSecao = contexto.cdt.SecaoServico,
                TipoServico = contexto.cdt.TipoServico,
                TipoHora = contexto.cdt.TipoHora
            };

            if (existeCdt != null && contexto.dataInicial < existeCdt.DtaEncerramento)
            {
                throw new BeltaroException("Existe serviço lançado neste horário. Selecione nova hora inicial.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            char tipoData = 'N';
            // A null calendar type falls back to 'N', which checks both shifts. '1' checks only
            // shift 1, '2' only shift 2, and any other value skips both checks.
            tipoData = new GerCalendario(DbContext).RetornaTipoData(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.dataInicial, contexto.transaction) ?? 'N';
            if (tipoData == 'N' || tipoData == '1')
            {
                // Both bounds are inclusive: with shift 1 from 08:00 to 12:00, a start at 12:00 is
                // rejected and 12:01 passes.
                if (contexto.dataInicial >= contexto.horaIniTurno1 && contexto.dataInicial <= contexto.horaFimTurno1)
                {
                    throw new BeltaroException("Horário de inicio dentro do expediente do mecânico.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }
            }
            if (tipoData == 'N' || tipoData == '2')
            {
                // Shift 2 is checked only when both of its bounds are later than FromOADate(0),
                // the OLE Automation zero date, which here means the mechanic has no second shift.
                if ((contexto.horaIniTurno2 > DateTime.FromOADate(0) && contexto.horaFimTurno2 > DateTime.FromOADate(0)) && (contexto.dataInicial >= contexto.horaIniTurno2 && contexto.dataInicial <= contexto.horaFimTurno2))
                {
                    throw new BeltaroException("Horário de inicio dentro do expediente do mecânico.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }
            }

            var existeCdtDataInicio = ObterCdtMecanicoDataInicio(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico.GetValueOrDefault(0), contexto.dataInicial, contexto.transaction);
            // The main record is written only when no entry starts at exactly this time. Otherwise
            // the method goes straight to the extra-services loop.
            if (existeCdtDataInicio == null)
            {
                cdt.Empresa = contexto.cdt.Empresa;
                cdt.Revenda = contexto.cdt.Revenda;
                cdt.Mecanico = contexto.cdt.CodigoMecanico.Value;
                cdt.DtaInicio = contexto.dataInicial;
                cdt.Sequencia = 1;

                // With Tolerancia zero or less, this keeps the OADate zero value, which is never
                // later than now, so HoraMaquina becomes 'S'.
                DateTime horaMaximaLancamento = DateTime.FromOADate(0);
                if (contexto.cdt.ParametroCdt.Tolerancia > 0) // Se tolerancia maior que zero, acrescenta este tempo na hora de validação
                {
                    // Tolerancia is read as a fraction of a day through FromOADate. For example,
                    // 0.25 becomes 06:00, so a start at 14:00 gives a limit of 20:00.
                    horaMaximaLancamento = contexto.dataInicial + DateTime.FromOADate((double)(contexto.cdt.ParametroCdt.Tolerancia ?? 0)).TimeOfDay;
                }

                if (horaMaximaLancamento > DateTime.Now) // Ultrapassou a hora atual
                {
                    cdt.HoraMaquina = 'N';
                }
                else
                {
                    cdt.HoraMaquina = 'S'; // Ultrapassou a hora máxima permitida no lançamento, gravar com a base na hora máquina
                }

                cdt.Situacao = 'A';
                #region TipoHora E=Excedente, N=Normal
                // This overrides the TipoHora copied in the initializer, so every entry this
                // method writes is 'E'.
                cdt.TipoHora = 'E';
                if (contexto.cdt.Servico > 0)
                {
                    cdt.Servico = contexto.cdt.Servico;
                    // Warranty services, and 'C' services at SCA dealers, when DiminuirTPRGar is
                    // 'S', are billed less the ValTPRGar deduction. For example, 2.0 standard
                    // hours less 0.3 gives 1.7 billed. When Servico is 0 or less, HoraCobrada
                    // stays unset.
                    if ((tpServico.TipoServicoOS == "G" || (contexto.infoRevenda.Marca == "SCA" && tpServico.TipoServicoOS == "C")) && contexto.cdt.ParametroCdt.DiminuirTPRGar == 'S')
                    {
                        cdt.HoraCobrada = cdt.HoraPadrao - (contexto.cdt.ParametroCdt.ValTPRGar ?? 0);
                    }
                    else
                    {
                        cdt.HoraCobrada = cdt.HoraPadrao;
                    }
                }
                #endregion
                CriaRegistroOfiCdt(cdt, contexto.transaction);

                // Atualizar ultimo cdt fechado mecanico
                OfiMecanicoModulo ofiMecanico = new OfiMecanicoModulo(this.DbContext);
                ofiMecanico.AtualizaUltimoCdtFechadoStatus(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico.Value, contexto.dataInicial, 'S', contexto.transaction);

                OfiServicoOSModel servico = contexto.ofiServicoOsModulo.ObterOfiServicoOs(contexto.cdt.Empresa, contexto.cdt.Revenda, cdt.NroOs.GetValueOrDefault(0), cdt.NroLancamento.GetValueOrDefault(0), transaction: contexto.transaction);
                if (servico != null)
                {
                    servico.Situacao = "E";
                    // NroProdutivos rises by one but never past 9. A service at 0 becomes 1, which
                    // the next check treats as the first entry.
                    if (servico.NroProdutivos < 9)
                    {
                        servico.NroProdutivos = servico.NroProdutivos + 1;
                    }
                    if (servico.NroProdutivos == 1) // Primeiro apontamento, se necessário pode ser alterado para encerramento para casos onde o funcionário produza menos de 1 hora por exemplo
                    {
                        // An existing start date is kept, but Mecanico is overwritten on the first
                        // entry.
                        if (servico.DtaInicioServico == null)
                        {
                            servico.DtaInicioServico = contexto.dataInicial;
                        }
                        servico.Mecanico = contexto.cdt.CodigoMecanico;
                    }
                    // The quantity is replaced only while it still equals HoraPadrao. Once it has
                    // been reduced, say from 2.0 to 1.7, it no longer matches, so a later entry
                    // does not reduce it again.
                    if ((tpServico.TipoServicoOS == "G" || (contexto.infoRevenda.Marca == "SCA" && tpServico.TipoServicoOS == "C")) && contexto.cdt.ParametroCdt.DiminuirTPRGar == 'S' && servico.Quantidade == (decimal)(cdt.HoraPadrao ?? 0))
                    {
                        servico.Quantidade = (decimal)(cdt.HoraCobrada ?? 0);
                    }
                    // The service is written even when only Situacao changed.
                    contexto.ofiServicoOsModulo.PutOfiServicoOS(servico, servico.NroOS, servico.NroLancamento, contexto.transaction);
                }

                if (cdt.NroOs > 0 && cdt.NroLancamento > 0)
                {
                    OfiMecanicoServicoOsModulo ofiMecanicoServicoOsModulo = contexto.ofiMecanicoServico;
                    // The mechanic–service link is created only when none exists for this OS,
                    // lancamento and mechanic, so repeated entries on the same service add no
                    // duplicate.
                    if (ofiMecanicoServicoOsModulo.ObterRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsBaseModel
                    {
                        Empresa = contexto.cdt.Empresa,
                        Revenda = contexto.cdt.Revenda,
                        NroOs = cdt.NroOs.GetValueOrDefault(0),
                        NroLancamento = cdt.NroLancamento.GetValueOrDefault(0),
                        Mecanico = contexto.cdt.CodigoMecanico.GetValueOrDefault(0)
                    }, contexto.transaction) == null)
                    {
                        OfiMecanicoServicoOsModulo ofiMecanicoServico = contexto.ofiMecanicoServico;
                        ofiMecanicoServico.CriaRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsModel
                        {
                            Empresa = contexto.cdt.Empresa,
                            Revenda = contexto.cdt.Revenda,
                            NroOs = cdt.NroOs.GetValueOrDefault(0),
                            NroLancamento = cdt.NroLancamento.GetValueOrDefault(0),
                            Mecanico = contexto.cdt.CodigoMecanico.GetValueOrDefault(0),
                            ExecutadoSecao = cdt.ExecutadoSecao
                        }, contexto.transaction);
                    }
                }
            }

            // Extra entries start at sequence 2 because 1 is the main entry. The counter advances
            // only when a service is found, so skipped or missing lines leave no gap. The loop
            // runs whether or not the main record was written.
            var nroSeq = 2;
            foreach (var s in contexto.cdt.OutrosServicosOs)
            {
                if (s.Ativo == 'S')
                {
                    // Extra services are looked up in the main entry's OS, and one that is not
                    // found is skipped without error.
                    OfiServicoOSModel servico = contexto.ofiServicoOsModulo.ObterOfiServicoOs(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.NroOs ?? 0, s.NroLancamento ?? 0, transaction: contexto.transaction);
                    if (servico != null)
                    {
                        // HoraPadrao comes from this service's quantity, while the section fields
                        // come from the main entry.
                        OfiCdtCompletoModel cdtOutros = new OfiCdtCompletoModel
                        {
                            Empresa = contexto.cdt.Empresa,
                            Revenda = contexto.cdt.Revenda,
                            Mecanico = contexto.cdt.CodigoMecanico.Value,
                            DtaInicio = contexto.dataInicial,
                            Sequencia = nroSeq,
                            NroOs = servico.NroOS,
                            NroLancamento = servico.NroLancamento,
                            SecaoOficina = cdt.SecaoOficina,
                            Servico = servico.Servico,
                            TipoServico = servico.TipoServico,
                            ExecutadoSecao = cdt.ExecutadoSecao,
                            TipoHora = 'E',
                            HoraPadrao = (double)servico.Quantidade
                        };

                        // The warranty condition uses the main entry's tpServico, not this
                        // service's own TipoServico.
                        if ((tpServico.TipoServicoOS == "G" || (contexto.infoRevenda.Marca == "SCA" && tpServico.TipoServicoOS == "C")) && contexto.cdt.ParametroCdt.DiminuirTPRGar == 'S')
                        {
                            cdtOutros.HoraCobrada = (double)servico.Quantidade - (contexto.cdt.ParametroCdt.ValTPRGar ?? 0);

                            // The stored time of the service is compared with Quantidade at a
                            // precision of 0.001, with a null stored time read as 0. When the
                            // comparison returns 0, the service quantity is rewritten to this
                            // entry's HoraCobrada through AlteraQuantidadeServico.
                            if (CNPUtils.CompareValue(contexto.ofiServicoOsModulo.BuscaTempoServicoOs(contexto.cdt.Empresa, contexto.cdt.Revenda, servico.NroOS, servico.NroLancamento, contexto.transaction) ?? 0, servico.Quantidade, 0.001) == 0)
                            {
                                // Tratamento que altera a quantidade da OS caso haja preenchimento do TPR garantia
                                contexto.ofiServicoOsModulo.AlteraQuantidadeServico(new AlteraQuantidadeServicoModel
                                {
                                    OriginalEmpresa = contexto.cdt.Empresa,
                                    OriginalRevenda = contexto.cdt.Revenda,
                                    OriginalNroOs = servico.NroOS,
                                    OriginalNroLancamento = servico.NroLancamento,
                                    Quantidade = (decimal)(cdtOutros.HoraCobrada ?? 0)
                                }, contexto.transaction);
                            }
                        }
                        else
                        {
                            // Outside the warranty case, the billed hours equal the service
                            // quantity unchanged.
                            cdtOutros.HoraCobrada = (double)servico.Quantidade;
                        }

                        cdtOutros.Situacao = 'A';
                        CriaRegistroOfiCdt(cdtOutros, contexto.transaction);

                        // Unlike the main entry, extra services change neither NroProdutivos nor
                        // Mecanico. They only get situation 'E' and a start date when none is set.
                        servico.Situacao = "E";
                        if (servico.DtaInicioServico == null)
                        {
                            servico.DtaInicioServico = contexto.dataInicial;
                        }
                        // The service quantity is set to this entry's own billed hours, only while
                        // it still equals the main entry's standard hours.
                        if ((tpServico.TipoServicoOS == "G" || (contexto.infoRevenda.Marca == "SCA" && tpServico.TipoServicoOS == "C")) && contexto.cdt.ParametroCdt.DiminuirTPRGar == 'S' && servico.Quantidade == (decimal)(cdt.HoraPadrao ?? 0))
                        {
                            servico.Quantidade = (decimal)(cdtOutros.HoraCobrada ?? 0);
                        }
                        contexto.ofiServicoOsModulo.PutOfiServicoOS(servico, servico.NroOS, servico.NroLancamento, contexto.transaction);
                        // This uses the same check as the main entry: the link is created only
                        // when absent.
                        if (servico.NroOS > 0 && servico.NroLancamento > 0)
                        {
                            OfiMecanicoServicoOsModulo ofiMecanicoServicoOsModulo = contexto.ofiMecanicoServico;
                            if (ofiMecanicoServicoOsModulo.ObterRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsBaseModel
                            {
                                Empresa = contexto.cdt.Empresa,
                                Revenda = contexto.cdt.Revenda,
                                NroOs = servico.NroOS,
                                NroLancamento = servico.NroLancamento,
                                Mecanico = contexto.cdt.CodigoMecanico.GetValueOrDefault(0)
                            }, contexto.transaction) == null)
                            {
                                OfiMecanicoServicoOsModulo ofiMecanicoServico = contexto.ofiMecanicoServico;
                                ofiMecanicoServico.CriaRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsModel
                                {
                                    Empresa = contexto.cdt.Empresa,
                                    Revenda = contexto.cdt.Revenda,
                                    NroOs = servico.NroOS,
                                    NroLancamento = servico.NroLancamento,
                                    Mecanico = contexto.cdt.CodigoMecanico.GetValueOrDefault(0),
                                    ExecutadoSecao = cdt.ExecutadoSecao
                                }, contexto.transaction);
                            }
                        }
                        nroSeq++;
                    }
                }
            }
        }

        /// <summary>
        /// contexto is used only for its transaction. A null DtaInicioServico falls back to the
        /// DateTime default, and a null Mecanico falls back to 0.
        /// </summary>
        private void GravaOfiCdtProgramacao(OfiServicoOSModel servico, ref InicioCdtContexto contexto)
        {
            OfiProgramacaoOficinaModulo programacaoModulo = new OfiProgramacaoOficinaModulo(this.DbContext);
            // The closing time is the start plus the hours as whole minutes, truncated: 1.755
            // hours is 105.3 minutes, so 105 minutes are added. Situacao 'X' and Tipo 'A' are
            // fixed, and both NroLancamento and NroLancamentoOs take the service's NroLancamento.
            programacaoModulo.CriaRegistroOfiProgramacaoOficina(new OfiProgramacaoOficinaCompletoModel
            {
                Empresa = servico.Empresa,
                Revenda = servico.Revenda,
                Mecanico = servico.Mecanico.GetValueOrDefault(0),
                DtaAgendamento = servico.DtaInicioServico.GetValueOrDefault(),
                Tempo = (double)servico.Quantidade,
                DtaEncerramento = servico.DtaInicioServico.GetValueOrDefault().AddMinutes(Math.Truncate((double)servico.Quantidade * 60)),
                Situacao = 'X',
                Tipo = 'A',
                Contato = servico.Contato,
                NroSolicitacao = servico.NroSolicitacao,
                NroLancamento = servico.NroLancamento,
                NroLancamentoOs = servico.NroLancamento,
                NroOs = servico.NroOS
            }, contexto.transaction);
        }

        /// <summary>
        /// Writes one standalone entry with TipoHora 'N' for a span the caller gives. It touches no
        /// OS service, schedule or mechanic link.
        /// </summary>
        private void GravarCdtOutrosLancamentos(int empresa, int revenda, int mecanico, int secaoOficina, DateTime dtaInicio, DateTime dtaEncerramento, string tipoServico, char situacao, ref InicioCdtContexto contexto)
        {
            // Both times pass through ZeraSegundos before the lookup, so the existence check and
            // the stored record use the same start value.
            dtaInicio = dtaInicio.ZeraSegundos();
            dtaEncerramento = dtaEncerramento.ZeraSegundos();
            var existeCdt = ObterRegistroOfiCdt(new OfiCdtBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Mecanico = mecanico,
                Sequencia = 1,
                DtaInicio = dtaInicio
            }, contexto.transaction);
            // Only a sequence 1 entry starting at the same normalized time blocks the write;
            // entries at other times are not checked here.
            if (existeCdt != null)
            {
                throw new BeltaroException("Erro ao gravar CDT, já existe um apontamento de CDT em aberto para este mecânico. Finalize este apontamento para realizar um novo lançamento.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            OfiCdtModulo CdtModulo = this;
            // HoraReal is the minute span between the two times divided by 60, then passed to
            // SimpleRoundTo with -2. For example, 09:00 to 10:20 gives 80 / 60, about 1.333,
            // before rounding.
            OfiCdtCompletoModel cdt = new OfiCdtCompletoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Mecanico = mecanico,
                DtaInicio = dtaInicio,
                Sequencia = 1,
                SecaoOficina = secaoOficina,
                TipoServico = tipoServico,
                DtaEncerramento = dtaEncerramento,
                Situacao = situacao,
                HoraReal = CNPUtils.SimpleRoundTo(CNPUtils.MinuteSpan(dtaEncerramento, dtaInicio) / 60d, -2),
                TipoHora = 'N',
            };
            CdtModulo.CriaRegistroOfiCdt(cdt, contexto.transaction);
        }
    }
}
