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
        private void GravarCdt(ref InicioCdtContexto a)
        {
            int empresa = a.cdt.Empresa;
            int revenda = a.cdt.Revenda;
            OfiCdtCompletoModel existeCdt = ObterCdtMecanicoData(empresa, revenda, a.cdt.CodigoMecanico.GetValueOrDefault(0), a.dataInicial, a.transaction);
            OfiTipoServicoModel tpServico = new OfiTipoServicoModulo(this.DbContext).GetOfiTipoServico(a.cdt.Empresa, a.cdt.Revenda, a.cdt.TipoServico, a.transaction);
            OfiCdtCompletoModel cdt = new OfiCdtCompletoModel
            {
                NroOs = a.cdt.NroOs,
                NroLancamento = a.cdt.NroLancamento,
                HoraPadrao = a.cdt.HoraPadrao,
                SecaoOficina = a.cdt.SecaoMecanico.GetValueOrDefault(0),
                ExecutadoSecao = a.cdt.SecaoServico,
                TipoServico = a.cdt.TipoServico,
                TipoHora = a.cdt.TipoHora
            };

            // A mechanic's latest entry for that date still runs past the new start time, so the
            // two would overlap. This is rejected with 412 before anything is written.
            if (existeCdt != null && a.dataInicial < existeCdt.DtaEncerramento)
            {
                throw new BeltaroException("Existe serviço lançado neste horário. Selecione nova hora inicial.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            char tipoData = 'N';
            // A date with no calendar type counts as 'N'. With 'N' both shifts are checked, with
            // '1' only the first shift, and with '2' only the second.
            tipoData = new GerCalendario(DbContext).RetornaTipoData(a.cdt.Empresa, a.cdt.Revenda, a.dataInicial, a.transaction) ?? 'N';
            if (tipoData == 'N' || tipoData == '1')
            {
                if (a.dataInicial >= a.horaIniTurno1 && a.dataInicial <= a.horaFimTurno1)
                {
                    throw new BeltaroException("Horário de inicio dentro do expediente do mecânico.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }
            }
            if (tipoData == 'N' || tipoData == '2')
            {
                // The second shift is checked only when both its bounds are later than the OLE
                // zero date. Mechanics with a single shift leave these bounds at that zero date,
                // so they skip the check.
                if ((a.horaIniTurno2 > DateTime.FromOADate(0) && a.horaFimTurno2 > DateTime.FromOADate(0)) && (a.dataInicial >= a.horaIniTurno2 && a.dataInicial <= a.horaFimTurno2))
                {
                    throw new BeltaroException("Horário de inicio dentro do expediente do mecânico.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }
            }

            var existeCdtDataInicio = ObterCdtMecanicoDataInicio(a.cdt.Empresa, a.cdt.Revenda, a.cdt.CodigoMecanico.GetValueOrDefault(0), a.dataInicial, a.transaction);
            // The main entry is created only when no entry already starts at this exact minute for
            // the mechanic. The loop over other services below runs either way.
            if (existeCdtDataInicio == null)
            {
                cdt.Empresa = a.cdt.Empresa;
                cdt.Revenda = a.cdt.Revenda;
                cdt.Mecanico = a.cdt.CodigoMecanico.Value;
                cdt.DtaInicio = a.dataInicial;
                cdt.Sequencia = 1;

                // With no tolerance this stays at the OLE zero date, which is always in the past.
                // The entry is then flagged HoraMaquina 'S'.
                DateTime horaMaximaLancamento = DateTime.FromOADate(0);
                if (a.cdt.ParametroCdt.Tolerancia > 0) // Se tolerancia maior que zero, acrescenta este tempo na hora de validação
                {
                    // Tolerance is a fraction of a day in OLE date form, and only its time of day
                    // is added. For example, 0.0104166 is 15 minutes, so a start at 08:00 allows
                    // up to 08:15.
                    horaMaximaLancamento = a.dataInicial + DateTime.FromOADate((double)(a.cdt.ParametroCdt.Tolerancia ?? 0)).TimeOfDay;
                }

                // The start plus tolerance is still in the future, so the typed time is accepted
                // as is. For example, a start at 08:00 with a maximum of 08:15, checked at 08:10,
                // gives 'N'.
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
                // This overrides the TipoHora copied in the initializer. New entries are always
                // booked as 'E'.
                cdt.TipoHora = 'E';
                if (a.cdt.Servico > 0)
                {
                    cdt.Servico = a.cdt.Servico;
                    // Warranty services, and 'C' services at SCA dealers, when DiminuirTPRGar is
                    // 'S', are billed less the ValTPRGar deduction. For example, 2.0 standard
                    // hours less 0.3 gives 1.7 billed. When Servico is 0 or less, HoraCobrada
                    // stays unset.
                    if ((tpServico.TipoServicoOS == "G" || (a.infoRevenda.Marca == "SCA" && tpServico.TipoServicoOS == "C")) && a.cdt.ParametroCdt.DiminuirTPRGar == 'S')
                    {
                        cdt.HoraCobrada = cdt.HoraPadrao - (a.cdt.ParametroCdt.ValTPRGar ?? 0);
                    }
                    else
                    {
                        cdt.HoraCobrada = cdt.HoraPadrao;
                    }
                }
                #endregion
                // The entry is written before the mechanic and service rows are updated, and all
                // of these share the caller's transaction.
                CriaRegistroOfiCdt(cdt, a.transaction);

                // Atualizar ultimo cdt fechado mecanico
                OfiMecanicoModulo ofiMecanico = new OfiMecanicoModulo(this.DbContext);
                ofiMecanico.AtualizaUltimoCdtFechadoStatus(a.cdt.Empresa, a.cdt.Revenda, a.cdt.CodigoMecanico.Value, a.dataInicial, 'S', a.transaction);

                OfiServicoOSModel servico = a.ofiServicoOsModulo.ObterOfiServicoOs(a.cdt.Empresa, a.cdt.Revenda, cdt.NroOs.GetValueOrDefault(0), cdt.NroLancamento.GetValueOrDefault(0), transaction: a.transaction);
                if (servico != null)
                {
                    servico.Situacao = "E";
                    // The count of productive mechanics stops at 9 and is never raised beyond it.
                    if (servico.NroProdutivos < 9)
                    {
                        servico.NroProdutivos = servico.NroProdutivos + 1;
                    }
                    // Only the first mechanic to start sets the service's start date and mechanic.
                    // Later mechanics leave them as they are.
                    if (servico.NroProdutivos == 1) // Primeiro apontamento, se necessário pode ser alterado para encerramento para casos onde o funcionário produza menos de 1 hora por exemplo
                    {
                        if (servico.DtaInicioServico == null)
                        {
                            servico.DtaInicioServico = a.dataInicial;
                        }
                        servico.Mecanico = a.cdt.CodigoMecanico;
                    }
                    // The service quantity is lowered to the billed hours only while it still
                    // equals the standard hours. This keeps a second entry from deducting the
                    // warranty time twice.
                    if ((tpServico.TipoServicoOS == "G" || (a.infoRevenda.Marca == "SCA" && tpServico.TipoServicoOS == "C")) && a.cdt.ParametroCdt.DiminuirTPRGar == 'S' && servico.Quantidade == (decimal)(cdt.HoraPadrao ?? 0))
                    {
                        servico.Quantidade = (decimal)(cdt.HoraCobrada ?? 0);
                    }
                    a.ofiServicoOsModulo.PutOfiServicoOS(servico, servico.NroOS, servico.NroLancamento, a.transaction);
                }

                if (cdt.NroOs > 0 && cdt.NroLancamento > 0)
                {
                    OfiMecanicoServicoOsModulo ofiMecanicoServicoOsModulo = a.ofiMecanicoServico;
                    // The mechanic is linked to the service only once, so repeated starts on the
                    // same service add no duplicate link.
                    if (ofiMecanicoServicoOsModulo.ObterRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsBaseModel
                    {
                        Empresa = a.cdt.Empresa,
                        Revenda = a.cdt.Revenda,
                        NroOs = cdt.NroOs.GetValueOrDefault(0),
                        NroLancamento = cdt.NroLancamento.GetValueOrDefault(0),
                        Mecanico = a.cdt.CodigoMecanico.GetValueOrDefault(0)
                    }, a.transaction) == null)
                    {
                        OfiMecanicoServicoOsModulo ofiMecanicoServico = a.ofiMecanicoServico;
                        ofiMecanicoServico.CriaRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsModel
                        {
                            Empresa = a.cdt.Empresa,
                            Revenda = a.cdt.Revenda,
                            NroOs = cdt.NroOs.GetValueOrDefault(0),
                            NroLancamento = cdt.NroLancamento.GetValueOrDefault(0),
                            Mecanico = a.cdt.CodigoMecanico.GetValueOrDefault(0),
                            ExecutadoSecao = cdt.ExecutadoSecao
                        }, a.transaction);
                    }
                }
            }

            // The main entry uses sequence 1. Each other active service that is found takes the
            // next number, 2, 3 and so on. Skipped or missing services use no number.
            var nroSeq = 2;
            foreach (var s in a.cdt.OutrosServicosOs)
            {
                if (s.Ativo == 'S')
                {
                    // Other services are looked up under the main entry's order number with their
                    // own launch number.
                    OfiServicoOSModel servico = a.ofiServicoOsModulo.ObterOfiServicoOs(a.cdt.Empresa, a.cdt.Revenda, a.cdt.NroOs ?? 0, s.NroLancamento ?? 0, transaction: a.transaction);
                    if (servico != null)
                    {
                        OfiCdtCompletoModel cdtOutros = new OfiCdtCompletoModel
                        {
                            Empresa = a.cdt.Empresa,
                            Revenda = a.cdt.Revenda,
                            Mecanico = a.cdt.CodigoMecanico.Value,
                            DtaInicio = a.dataInicial,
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

                        if ((tpServico.TipoServicoOS == "G" || (a.infoRevenda.Marca == "SCA" && tpServico.TipoServicoOS == "C")) && a.cdt.ParametroCdt.DiminuirTPRGar == 'S')
                        {
                            cdtOutros.HoraCobrada = (double)servico.Quantidade - (a.cdt.ParametroCdt.ValTPRGar ?? 0);

                            // The order quantity is changed only when the stored service time
                            // matches the service quantity within 0.001 hours. A time that has
                            // already been adjusted is left alone.
                            if (CNPUtils.CompareValue(a.ofiServicoOsModulo.BuscaTempoServicoOs(a.cdt.Empresa, a.cdt.Revenda, servico.NroOS, servico.NroLancamento, a.transaction) ?? 0, servico.Quantidade, 0.001) == 0)
                            {
                                // Tratamento que altera a quantidade da OS caso haja preenchimento do TPR garantia
                                a.ofiServicoOsModulo.AlteraQuantidadeServico(new AlteraQuantidadeServicoModel
                                {
                                    OriginalEmpresa = a.cdt.Empresa,
                                    OriginalRevenda = a.cdt.Revenda,
                                    OriginalNroOs = servico.NroOS,
                                    OriginalNroLancamento = servico.NroLancamento,
                                    Quantidade = (decimal)(cdtOutros.HoraCobrada ?? 0)
                                }, a.transaction);
                            }
                        }
                        else
                        {
                            cdtOutros.HoraCobrada = (double)servico.Quantidade;
                        }

                        cdtOutros.Situacao = 'A';
                        CriaRegistroOfiCdt(cdtOutros, a.transaction);

                        servico.Situacao = "E";
                        if (servico.DtaInicioServico == null)
                        {
                            servico.DtaInicioServico = a.dataInicial;
                        }
                        // The service quantity is set to this entry's own billed hours, only while
                        // it still equals the main entry's standard hours.
                        if ((tpServico.TipoServicoOS == "G" || (a.infoRevenda.Marca == "SCA" && tpServico.TipoServicoOS == "C")) && a.cdt.ParametroCdt.DiminuirTPRGar == 'S' && servico.Quantidade == (decimal)(cdt.HoraPadrao ?? 0))
                        {
                            servico.Quantidade = (decimal)(cdtOutros.HoraCobrada ?? 0);
                        }
                        a.ofiServicoOsModulo.PutOfiServicoOS(servico, servico.NroOS, servico.NroLancamento, a.transaction);
                        if (servico.NroOS > 0 && servico.NroLancamento > 0)
                        {
                            OfiMecanicoServicoOsModulo ofiMecanicoServicoOsModulo = a.ofiMecanicoServico;
                            if (ofiMecanicoServicoOsModulo.ObterRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsBaseModel
                            {
                                Empresa = a.cdt.Empresa,
                                Revenda = a.cdt.Revenda,
                                NroOs = servico.NroOS,
                                NroLancamento = servico.NroLancamento,
                                Mecanico = a.cdt.CodigoMecanico.GetValueOrDefault(0)
                            }, a.transaction) == null)
                            {
                                OfiMecanicoServicoOsModulo ofiMecanicoServico = a.ofiMecanicoServico;
                                ofiMecanicoServico.CriaRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsModel
                                {
                                    Empresa = a.cdt.Empresa,
                                    Revenda = a.cdt.Revenda,
                                    NroOs = servico.NroOS,
                                    NroLancamento = servico.NroLancamento,
                                    Mecanico = a.cdt.CodigoMecanico.GetValueOrDefault(0),
                                    ExecutadoSecao = cdt.ExecutadoSecao
                                }, a.transaction);
                            }
                        }
                        nroSeq++;
                    }
                }
            }
        }

        /// <summary>
        /// The schedule slot starts at the service's start date and lasts for its quantity in
        /// hours. Minutes are truncated, so 1.26 hours (75.6 minutes) ends after 75 minutes.
        /// Without a start date it falls back to DateTime's default.
        /// </summary>
        private void GravaOfiCdtProgramacao(OfiServicoOSModel servico, ref InicioCdtContexto a)
        {
            OfiProgramacaoOficinaModulo programacaoModulo = new OfiProgramacaoOficinaModulo(this.DbContext);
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
            }, a.transaction);
        }

        private void GravarCdtOutrosLancamentos(int empresa, int revenda, int mecanico, int secaoOficina, DateTime dtaInicio, DateTime dtaEncerramento, string tipoServico, char situacao, ref InicioCdtContexto a)
        {
            // Seconds are cleared before the lookup so that the search by DtaInicio finds entries
            // stored with whole minutes.
            dtaInicio = dtaInicio.ZeraSegundos();
            dtaEncerramento = dtaEncerramento.ZeraSegundos();
            var existeCdt = ObterRegistroOfiCdt(new OfiCdtBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Mecanico = mecanico,
                Sequencia = 1,
                DtaInicio = dtaInicio
            }, a.transaction);
            // Only sequence 1 at the same start minute is checked. Any such entry for the mechanic
            // blocks a new one with 412.
            if (existeCdt != null)
            {
                throw new BeltaroException("Erro ao gravar CDT, já existe um apontamento de CDT em aberto para este mecânico. Finalize este apontamento para realizar um novo lançamento.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            OfiCdtModulo CdtModulo = this;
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
            CdtModulo.CriaRegistroOfiCdt(cdt, a.transaction);
        }
    }
}
