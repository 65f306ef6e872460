using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.CDT;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo
    {
        /// <summary>
        /// Starts the mechanic's clock entry on one service of the order (OS + lançamento), as one
        /// item of LancaCdtSimples: normal hours, with the service's quantity. An empty answer
        /// means success.
        /// </summary>
        public string IniciaCDT(IniciaCDTBeltaroModel request)
        {
            var item = NovoItemLancamento(request.Filial.Empresa, request.Filial.Revenda, request.CodigoMecanico, request.NroOs, request.NroLancamento);
            item.HoraInicio = request.DataInicioCDT;

            LancaCdtSimples(new LancaCdtSimplesRequestModel
            {
                Empresa = request.Filial.Empresa,
                Revenda = request.Filial.Revenda,
                Lancamentos = new List<LancaCdtSimplesItemModel> { item }
            });

            return string.Empty;
        }

        /// <summary>
        /// Closes the mechanic's open clock entry on one service of the order at DataFimCDT;
        /// ManterAberto "S" keeps the service open (paused) with the given motive. An empty answer
        /// means success.
        /// </summary>
        public string EncerraCDT(EncerraCDTBeltaroModel request)
        {
            var item = NovoItemLancamento(request.Filial.Empresa, request.Filial.Revenda, request.CodigoMecanico, request.NroOs, request.NroLancamento);

            // The close needs the start of the entry it ends: the mechanic's entry still open
            // (SITUACAO 'A') on this service of the order.
            item.HoraInicio = DbContext.ObterScalar<DateTime?>(@"SELECT MAX(DTA_INICIO)
                                                                  FROM OFI_CDT
                                                                 WHERE EMPRESA = :empresa
                                                                   AND REVENDA = :revenda
                                                                   AND MECANICO = :mecanico
                                                                   AND NRO_OS = :nroOs
                                                                   AND NRO_LANCAMENTO = :nroLancamento
                                                                   AND SITUACAO = 'A'",
                new { empresa = request.Filial.Empresa, revenda = request.Filial.Revenda, mecanico = request.CodigoMecanico, nroOs = request.NroOs, nroLancamento = request.NroLancamento });
            item.HoraFim = request.DataFimCDT;
            item.ManterAberto = request.ManterAberto == "S" ? 'S' : 'N';
            item.Motivo = int.TryParse(request.Motivo, out int motivo) ? motivo : (int?)null;

            if (item.HoraInicio == null)
            {
                throw new ExceptionManager.BeltaroException($"Não há CDT em aberto para o mecânico {request.CodigoMecanico}.", null, 412);
            }

            EncerraLancamento(request.Filial.Empresa, request.Filial.Revenda, item);
            return string.Empty;
        }

        /// <summary>
        /// Posts a whole entry (start and end) of the mechanic on one service of the order, for
        /// the company and branch this module was created for.
        /// </summary>
        public string LancaCDT(LancamentoCDTModel lancamento)
        {
            var item = NovoItemLancamento(Empresa, Revenda, lancamento.CodigoMecanico, lancamento.NroOs, lancamento.NroLancamento);
            item.HoraInicio = lancamento.DataInicioCDT;
            item.HoraFim = lancamento.DataFimCDT;
            item.ManterAberto = lancamento.ManterAberto ? 'S' : 'N';
            item.Motivo = int.TryParse(lancamento.Motivo, out int motivo) ? motivo : (int?)null;

            return LancaCdtSimples(new LancaCdtSimplesRequestModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Lancamentos = new List<LancaCdtSimplesItemModel> { item }
            });
        }

        private void EncerraLancamento(int empresa, int revenda, LancaCdtSimplesItemModel item)
        {
            // LancaCdtSimples starts an entry whenever HoraInicio is given, so the close alone goes
            // straight to the close of the dialog, as LancaCdtSimples does for its end part.
            var transaction = this.DbContext.BeginTrasaction();
            try
            {
                var tipoServico = new OfiServicoOSModulo(DbContext).ObterTipoServico(empresa, revenda, item.NroOs, item.NroLancamento, transaction);

                BotaoEncerrarModalCdt(new BotaoEncerrarModalCdt
                {
                    CodigoMecanico = item.Mecanico,
                    DataInicioCdt = item.HoraInicio,
                    HoraFinal = item.HoraFim.Value,
                    Empresa = empresa,
                    Revenda = revenda,
                    NroLancamento = item.NroLancamento,
                    NroOs = item.NroOs,
                    PerguntaPararTodosServicos = "N",
                    PerguntaPecasNaoUtilizadas = "S",
                    ParametroCdt = new OfiParametroCDTModel(),
                    ServicosEmAndamento = new List<RetornaSqlOutrosServicosAnd>
                    {
                        new RetornaSqlOutrosServicosAnd
                        {
                            DtaInicioServico = item.HoraInicio.Value,
                            DtaEncerramento = item.HoraFim,
                            ManterAberto = item.ManterAberto,
                            NroOs = item.NroOs,
                            NroLancamento = item.NroLancamento,
                            Encerrar = 'S',
                            Mecanico = item.Mecanico,
                            TipoServico = tipoServico,
                            Motivo = item.Motivo
                        }
                    }
                }, transaction);

                DbContext.CommitTransaction(transaction);
            }
            catch
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// One entry of the mechanic on the order's service: normal hours ('N'), with the quantity
        /// of the service on the order.
        /// </summary>
        private LancaCdtSimplesItemModel NovoItemLancamento(int empresa, int revenda, int mecanico, int nroOs, int nroLancamento)
        {
            var servicoOs = AbreDataSetAltServicoOs(empresa, revenda, nroOs, nroLancamento);

            return new LancaCdtSimplesItemModel
            {
                Mecanico = mecanico,
                NroOs = nroOs,
                NroLancamento = nroLancamento,
                Quantidade = (double)(servicoOs?.Quantidade ?? 0),
                TipoHora = 'N',
                ManterAberto = 'N'
            };
        }
    }
}
