/*
 * Manages the service lines of a workshop service order: it adds a requested service from a
 * solicitation, removes service lines together with their schedule and mechanic records, and
 * changes a line's description and quantity. Each public operation first loads the order's data
 * and, where needed, the solicitation's data. It then runs the same gatekeeping: LiberaManutencao
 * decides whether the order and the solicitation's service type are still open for changes, and
 * further checks cover closed launches, user permissions and specific situation codes. Writes are
 * delegated to the table-level modules built in the constructor, which share the instance's
 * DbContext. The optional transaction is handed down to most of those calls so the caller can
 * group them.
 */
using AutoMapper;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Application.Faturamento.Modulo;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Fabrica;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.DTO.Results.Oficina.ProgramacaoOficina;
using MelveLin.DTO.Results.Pecas;
using MelveLin.Financeiro.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.VeiculoCompartilhado;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.CRM;
using MelveLin.Faturamento.Modulo;
using System.Linq.Expressions;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Fabrica.Scania;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OrdemServicoModulo : BaseModulo, IOrdemServicoModulo
    {
        /// <summary>
        /// Helper modules are created once per instance in the constructor; most receive DbContext
        /// so their queries run against the same context, while some are built without one.
        /// </summary>
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo;
        private readonly OfiServicoOSModulo ofiServicoOSModulo;
        private readonly OfiSolicitacaoModulo ofiSolicitacaoModulo;
        private readonly CompartilhadoPecasFaturamentoModulo compartilhadoPecasFaturamentoModulo;
        private readonly MovimentaItemModulo movimentaItemModulo;
        private readonly SelPecaPaiModulo selPecaPaiModulo;
        private readonly SelPecaPaiSelectionModulo selPecaPaiSelectionModulo;
        private readonly OfiPecaOSModulo ofiPecaOSModulo;
        private readonly FatVendedorModulo fatVendedorModulo;
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo;
        private readonly PecRomaneioModulo pecRomaneioModulo;
        private readonly OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo;
        private readonly FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly OfiCdtModulo OfiCdtModulo;
        private readonly FatClienteModulo fatClienteModulo;
        private readonly OfiVendedorAgregadoModulo ofiVendedorAgregado;
        private readonly OfiAcessorioVeiculoModulo ofiAcessorioVeiculoModulo;
        private readonly OfiCheckVeiculoModulo ofiCheckVeiculoModulo;
        private readonly CacContatoModulo cacContatoModulo;
        private readonly CacRespostaModulo cacRespostaModulo;
        private readonly OfiFerramentaModulo ofiFerramentaModulo;
        private readonly OfiMovimentoFerramentaModulo ofiMovimentoFerramentaModulo;
        private readonly GravaContatoPosVenda gravaContatoPosVenda;
        private readonly GerRevendaModulo gerRevendaModulo;
        private readonly GerUsuarioModulo gerUsuarioModulo;
        private readonly ScaDadosGarantiaModulo scaDadosGarantiaModulo;
        private readonly PecParametroModulo pecParametroModulo;
        private readonly PecPecaDuasTributacoesRepositoryModulo pecPecaDuasTributacoes;
        private readonly OfiServicoModulo ofiServicoModulo;
        private readonly OfiCategoriaOSModulo ofiCategoriaOSModulo;
        private readonly OfiIndustrializacaoModulo ofiIndustrializacaoModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly BeltaroPromoMotorModulo beltaroPromoMotor;
        private readonly OfiPecaPendenteModulo ofiPecaPendenteModulo;
        private readonly ScaOrdemServicoMotoristaService scaOrdemServicoMotoristaService;

        /// <summary>
        /// Delegates to the context constructor with a null context, so the helper modules receive
        /// whatever DbContext the base class exposes for that case.
        /// </summary>
        public OrdemServicoModulo() : this(null) { }

        /// <summary>
        /// The base constructor runs first, so DbContext is already set when the helper modules
        /// below are built from it.
        /// </summary>
        public OrdemServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            movimentaItemModulo = new MovimentaItemModulo(DbContext);
            compartilhadoPecasFaturamentoModulo = new CompartilhadoPecasFaturamentoModulo();
            selPecaPaiModulo = new SelPecaPaiModulo();
            selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo();
            ofiPecaOSModulo = new OfiPecaOSModulo(DbContext);
            fatVendedorModulo = new FatVendedorModulo();
            pecItemEstoqueModulo = new PecItemEstoqueModulo();
            pecRomaneioModulo = new PecRomaneioModulo(DbContext);
            ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(DbContext);
            funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo(DbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            OfiCdtModulo = new OfiCdtModulo(DbContext);
            fatClienteModulo = new FatClienteModulo(dbContext);
            ofiVendedorAgregado = new OfiVendedorAgregadoModulo(DbContext);
            ofiAcessorioVeiculoModulo = new OfiAcessorioVeiculoModulo(DbContext);
            ofiCheckVeiculoModulo = new OfiCheckVeiculoModulo(DbContext);
            cacContatoModulo = new CacContatoModulo(DbContext);
            cacRespostaModulo = new CacRespostaModulo();
            ofiFerramentaModulo = new OfiFerramentaModulo(DbContext);
            ofiMovimentoFerramentaModulo = new OfiMovimentoFerramentaModulo(DbContext);
            gravaContatoPosVenda = new GravaContatoPosVenda(DbContext);
            gerRevendaModulo = new GerRevendaModulo(DbContext);
            gerUsuarioModulo = new GerUsuarioModulo();
            scaDadosGarantiaModulo = new ScaDadosGarantiaModulo();
            pecParametroModulo = new PecParametroModulo();
            pecPecaDuasTributacoes = new PecPecaDuasTributacoesRepositoryModulo(DbContext);
            ofiServicoModulo = new OfiServicoModulo(DbContext);
            funcoesGerais = new FuncoesGerais();
            ofiCategoriaOSModulo = new OfiCategoriaOSModulo();
            ofiIndustrializacaoModulo = new OfiIndustrializacaoModulo();
            beltaroPromoMotor = new BeltaroPromoMotorModulo(DbContext);
            ofiPecaPendenteModulo = new OfiPecaPendenteModulo(DbContext);
            scaOrdemServicoMotoristaService = new ScaOrdemServicoMotoristaService(DbContext);
        }

        /// <summary>
        /// Turns one requested service of a solicitation into a service line on the order. All
        /// validations run before any write, and a failed check throws a BeltaroException, mostly
        /// with status 412. A line is inserted only when the solicitation is in situation 6.
        /// </summary>
        public void IncluirServico(OrdemServicoIncluirServicoRequest request, IDbTransaction transaction = null)
        {
            OfiParametroModulo ofiParametroModulo = new OfiParametroModulo(DbContext);
            CacProvidenciaModulo cacProvidenciaModulo = new CacProvidenciaModulo(DbContext);
            OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);

            OfiRevisaoServicoModulo ofiRevisaoServicoModulo = new OfiRevisaoServicoModulo(DbContext);
            OfiFichaPeriodicosModulo ofiFichaPeriodicosModulo = new OfiFichaPeriodicosModulo(DbContext);

            string chassi = string.Empty;
            string strMarca = string.Empty;
            int tipoRevisao = -1;
            OrdemServicoDataResult dadosOs = ofiOrdemServicoModulo.ObterDadosOrdemServico(request.Empresa, request.Revenda, request.Contato, request.NroOs, transaction);

            // A missing order is an error here, whereas ExcluirServico and AlterarDescricao simply
            // return in that case.
            if (dadosOs == null)
            {
                throw new BeltaroException("Não há solicitações cadastradas.", null, 412);
            }

            SolicitacaoDataResult dadosSolicitacao = ofiSolicitacaoModulo.ObterDadosSolicitacaoOrdemServicoInclusaoServico(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);

            if (dadosSolicitacao == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Solicitação não existe!");
            }

            // LiberaManutencao rejects orders in situation above 6, closed launches, and service
            // types whose counter on the order is above 1.
            if (!LiberaManutencao(dadosOs, dadosSolicitacao.TipoServicoOs))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", null, 412);
            }

            if (dadosOs.SituacaoLancamento == 'F')
            {
                throw new BeltaroException("Ordem de Serviço fechada para lançamentos.", null, 412);
            }

            // A solicitation that already has a budget number (NroOrcamento) can only receive new
            // items when the user holds permission function 97.
            if (dadosSolicitacao.NroOrcamento != null && !funcoesGerais.PermissaoFuncao(request.Usuario, 97))
            {
                throw new BeltaroException("Usuário não possui permissão para incluir itens em uma solicitação já orçada. Função (97).", null, 412);
            }

            ParametrosOrdemServicoInclusaoServicoResult parametrosOrdemServicoInclusaoServico = ofiParametroModulo.ObterParametrosOrdemServicoInclusaoServico(request.Empresa, request.Revenda, transaction);

            // Situation 8 is treated as cancelled, so the request fails even though the order
            // itself is still open.
            if (dadosSolicitacao.Situacao == 8)
            {
                throw new BeltaroException("Solicitação cancelada por outro usuário.", null, 412);
            }

            // The dealer's brand changes the rules: "GM" requires a full chassis number below, and
            // ExcluirServico checks for "TOYO".
            strMarca = gerRevendaModulo.ObterMarca(request.Empresa, request.Revenda, transaction);

            AtendimentoChassiPoliticaPrecoResult dadosChassi = ofiAtendimentoModulo.ObterAtendimentoChassiPoliticaPreco(request.Empresa, request.Revenda, request.Contato, transaction);

            string strObjeto = string.Empty;

            // strObjeto becomes the vehicle text appended to the CRM note. For example, plate
            // ABC1234 and chassis X give "Placa: ABC1234.Chassi:  X.". Without attendance data it
            // stays empty and chassi stays empty.
            if (dadosChassi != null)
            {
                chassi = dadosChassi.Chassi;
                if (!string.IsNullOrEmpty(dadosChassi.Placa)) { strObjeto = "Placa: " + dadosChassi.Placa + "."; }
                if (!string.IsNullOrEmpty(dadosChassi.Chassi)) { strObjeto = strObjeto + "Chassi:  " + dadosChassi.Chassi + "."; }
            }

            //VERIFICA CHASSI
            if (strMarca == "GM")
            {
                // For GM the chassis must have exactly 17 characters. When no attendance data was
                // found, chassi is the empty string, length 0, so the request fails.
                if (chassi.Length != 17)
                {
                    throw new BeltaroException("Número do Chassi incorreto.", null, 412);
                }
            }

            // Only a periodic service with a labour code writes a CRM action and updates the
            // periodic-service sheet. These writes happen before the requested-service lookup
            // below, so a later failure in that lookup comes after them.
            if (!string.IsNullOrEmpty(request.MaoDeObra) && request.Periodico)
            {
                string tipoRevisaoDescricao = ofiRevisaoServicoModulo.BuscaDescricaoTipoRevisao(tipoRevisao, transaction);

                // The contact form from the inclusion parameters is used both as the source and as
                // the target of the new action. This call is not given the transaction.
                cacProvidenciaModulo.NovaProvidencia(request.Empresa, request.Revenda, request.Contato, request.Usuario, request.Usuario, parametrosOrdemServicoInclusaoServico.FormaContato, parametrosOrdemServicoInclusaoServico.FormaContato, "Serviço periódico (" + tipoRevisaoDescricao + ") incluído em ordem de serviço." + strObjeto, null, -1, "S", "N", "R", "M", "N", "");

                ofiFichaPeriodicosModulo.AtualizarContatoFichaPeriodicos(request.Empresa, request.Revenda, request.Contato, chassi, tipoRevisao, transaction);
            }

            // The requested service is found by the solicitation's number and the line number sent
            // in the request, so request.NroLancamento refers to the solicitation's line, not to
            // an order line.
            OfiServicoSolicitadoModel servicoSolicitado = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorNroSolicitacaoESituacao(request.Empresa, request.Revenda, request.Contato, dadosSolicitacao.NroSolicitacao, request.NroLancamento, transaction);

            if (servicoSolicitado == null)
            {
                throw new BeltaroException("Serviço solicitado não existe!", (int?)null, null);
            }

            // The new order line gets the next free item number on the order. That number becomes
            // NroLancamento, while the solicitation's own line number is kept in NroLancamentoSOL.
            int nroLancamento = funcoesGeraisOficinaModulo.BuscaProximoItemOs(request.Empresa, request.Revenda, request.NroOs, false, transaction);

            // Quantity is converted directly. Discount value and percent stay null when absent,
            // and the unit value falls back to 0, so a line without a price is inserted with
            // ValServico 0.
            decimal quantidade = Convert.ToDecimal(servicoSolicitado.Quantidade);

            decimal? valDesconto = null;
            if (servicoSolicitado.ValDesconto != null)
                valDesconto = (Convert.ToDecimal(servicoSolicitado.ValDesconto));
            decimal? perDesconto = null;
            if (servicoSolicitado.PerDesconto != null)
                perDesconto = (Convert.ToDecimal(servicoSolicitado.PerDesconto));
            decimal valUnitario = 0;
            if (servicoSolicitado.ValUnitario != null)
                valUnitario = (Convert.ToDecimal(servicoSolicitado.ValUnitario));
            int? tipoRequisicao = ofiServicoModulo.ObterTipoRequisicaoPorEmpresaEServico(request.Empresa, servicoSolicitado.Servico, transaction);

            // Only solicitations in situation 6 produce an order line. In any other situation the
            // method ends here without writing a line and without an error.
            if (dadosSolicitacao.Situacao == 6)
            {
                // The line starts in situation "O", with the request timestamp taken from the
                // server clock and the mechanic copied from the requested service.
                OfiServicoOSModel servicosOS = new OfiServicoOSModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOS = request.NroOs,
                    NroLancamento = nroLancamento,
                    Contato = request.Contato,
                    NroSolicitacao = dadosSolicitacao.NroSolicitacao,
                    NroLancamentoSOL = servicoSolicitado.NroLancamento,
                    Descricao = servicoSolicitado.Descricao,
                    Servico = servicoSolicitado.Servico,
                    Kit = servicoSolicitado.Kit,
                    TipoServico = dadosSolicitacao.TipoServico,
                    Quantidade = quantidade,
                    ValDesconto = valDesconto,
                    PerDesconto = perDesconto,
                    ValServico = valUnitario,
                    TipoDesconto = servicoSolicitado.TipoDesconto,
                    MaoDeObraPAF = servicoSolicitado.MaodeobraPaf,
                    DtaRequisicao = DateTime.Now,
                    TipoRequisicao = tipoRequisicao,
                    Situacao = "O",
                    Mecanico = servicoSolicitado.Mecanico
                };

                ofiServicoOSModulo.PostOfiServicoOS(servicosOS, transaction);

                // The promotion record is adjusted after the insert, using the same model, so it
                // sees the line number assigned above.
                var ofiNorvinoPromoModulo = new NorvinoPromoServicoModulo(DbContext);

                ofiNorvinoPromoModulo.AlteraRegistroNorvinoPromoServico(servicosOS, transaction);
            }
        }

        /// <summary>
        /// Removes the order lines that match the solicitation and line number, along with their
        /// workshop schedule and mechanic assignments, and then touches the order's alteration
        /// date. Every line is validated before any of them is deleted.
        /// </summary>
        public void ExcluirServico(OrdemServicoExcluirServicoRequest request, System.Data.Common.DbTransaction transaction = null)
        {
            OfiProgramacaoOficinaModulo ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);
            OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);

            var compareOS = ofiOrdemServicoModulo.ObterDadosOrdemServico(request.Empresa, request.Revenda, request.Contato, request.NroOs, transaction);

            // An unknown order is ignored silently instead of raising an error.
            if (compareOS == null)
            {
                return;
            }

            List<OfiServicoOSModel> ofiServicosOs = ofiServicoOSModulo.ObterListOfiServicoOs(request.Empresa, request.Revenda, request.NroOs, request.NroSolicitacao, request.NroLancamento, transaction);

            SolicitacaoDataResult dadosSolicitacao = ofiSolicitacaoModulo.ObterDadosSolicitacaoOrdemServicoInclusaoServico(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);

            if (dadosSolicitacao == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Solicitação não existe!");
            }

            if (ofiServicosOs == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Serviço não existe!");
            }

            // The first CDT check uses the line number from the request. The loop below repeats a
            // CDT check per line for closed lines.
            if (OfiCdtModulo.ServicoOsPossuiLancamentoCDT(request.Empresa, request.Revenda, request.NroOs, request.NroLancamento, transaction))
            {
                throw new BeltaroParametrosRequestInvalidos("Serviço com lançamento no CDT não pode ser removido!");
            }

            if (!LiberaManutencao(compareOS, dadosSolicitacao.TipoServicoOs))
            {

                throw new BeltaroParametrosRequestInvalidos("Tipo de serviço já encerrado ou O.S. fechada para lançamento.");
            }

            if (compareOS.SituacaoLancamento == 'F')
            {
                throw new BeltaroException("Ordem de Serviço fechada para lançamentos.", null, 412);
            }

            // Validation pass: lines in situation "O" are accepted. A line in "F" is accepted only
            // while the order is in situation 0 or 1 and it has no CDT entry. Any other
            // combination throws, for example a line in "F" on an order in situation 3. Because
            // this pass completes before the deletes, a rejected line stops the whole removal.
            ofiServicosOs.ForEach(ofiServicoOs =>
            {
                if (ofiServicoOs.Situacao != "O")
                {
                    if (new[] { 0, 1 }.Contains(compareOS.SituacaoOs) && ofiServicoOs.Situacao == "F")
                    {
                        if (new OfiCdtModulo(DbContext).VerificaLancamentoServico(ofiServicoOs.Empresa, ofiServicoOs.Revenda, ofiServicoOs.NroOS, ofiServicoOs.NroLancamento, transaction))
                            throw new BeltaroException("Atenção! Os lançamentos no CDT precisam ser excluídos!", null, 412);
                    }
                    else
                    {
                        throw new BeltaroException("Serviço não pode ser excluído, devido sua situação estar como encerrado. Deve-se alterar a situação em: \r\n[Oficina - Ordem de Serviço - Manutenção - Aba Serviços - Clique com botão direito no serviço - Detalhes].", null, 412);
                    }
                }
            });

            string marca = gerRevendaModulo.ObterMarca(request.Empresa, request.Revenda, transaction);
            
            // For "TOYO" dealers the schedule entry is removed by its order, contact, line and
            // solicitation key, in addition to the per-line removal below.
            if (marca == "TOYO")
            {
                ofiProgramacaoOficinaModulo.ExcluirOfiProgramacaoOficina(request.Empresa, request.Revenda, request.NroOs, request.Contato, request.NroLancamento, request.NroSolicitacao, transaction);
            }

            // Requested services that were rejected are updated before the order lines disappear,
            // using the request's solicitation and line numbers.
            funcoesGeraisOficinaModulo.AtualizaServicosRejeitados(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, request.NroLancamento, transaction);

            // For each line, the dependent records are removed first (schedule by its date, then
            // mechanic assignments), and the service line itself is removed last.
            ofiServicosOs.ForEach(ofiServicoOs =>
            {
                OfiProgramacaoOficinaDataResult programacaoOficina = ofiProgramacaoOficinaModulo.ObterProgramacaoOficinaData(ofiServicoOs.Empresa, ofiServicoOs.Revenda, ofiServicoOs.NroOS, ofiServicoOs.NroLancamento, transaction);

                if (programacaoOficina != null)
                {
                    // The schedule entry is deleted by company, dealer and scheduling date, as
                    // returned by the lookup for this line.
                    ofiProgramacaoOficinaModulo.ExcluirOfiProgramacaoOficina(programacaoOficina.Empresa, programacaoOficina.Revenda, programacaoOficina.DtaAgendamento, transaction);
                }

                var ofiMecanicoServicoOsModulo = new MelveLin.Oficina.Modulo.OfiMecanicoServicoOsModulo(DbContext);
                ofiMecanicoServicoOsModulo.ExcluirOfiMecanicoServicoOs(ofiServicoOs.Empresa, ofiServicoOs.Revenda, ofiServicoOs.NroOS, ofiServicoOs.NroLancamento, transaction);

                ofiServicoOSModulo.ExcluiOfiServicoOs(ofiServicoOs, transaction);
            });

            // The alteration-date helper takes its keys as strings, so the numeric request values
            // are converted here.
            funcoesGeraisOficinaModulo.AtualizaDataAlteracaoOS(request.Empresa.ToString(), request.Revenda.ToString(), request.NroOs.ToString(), transaction);
        }

        /// <summary>
        /// Rewrites the description and quantity on the order lines linked to the given contact and
        /// line number. The call does nothing without an error when the order is not found or the
        /// user lacks permission function 557. A missing solicitation, or a service type that is
        /// closed for maintenance, throws instead.
        /// </summary>
        public void AlterarDescricao(OrdemServicoAlterarDescricaoServicoRequest request, IDbTransaction transaction = null)
        {
            SolicitacaoDataResult dadosSolicitacao = ofiSolicitacaoModulo.ObterDadosSolicitacaoOrdemServicoInclusaoServico(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);
            OrdemServicoDataResult dadosOS = ofiOrdemServicoModulo.ObterDadosOrdemServico(request.Empresa, request.Revenda, request.Contato, request.NroOs, transaction);

            if (dadosOS == null)
            {
                return;
            }

            if (dadosSolicitacao == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Não há solicitações cadastradas.");
            }

            // Missing permission 557 is not reported to the caller. The method just returns
            // without changes.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 557))
            {
                return;
            }

            if (!LiberaManutencao(dadosOS, dadosSolicitacao.TipoServicoOs))
            {
                throw new BeltaroParametrosRequestInvalidos("Tipo de serviço já encerrado ou O.S. fechada para lançamento.");
            }

            // The same description and quantity are written to every matching line, so several
            // order lines created from one requested service change together.
            List<OfiServicoOSModel> listOfiServicosOS = ofiServicoOSModulo.ObterListOfiServicoOsSol(request.Empresa, request.Revenda, request.NroOs, request.Contato, request.NroLancamento, transaction);
            foreach (OfiServicoOSModel ofiServicoOS in listOfiServicosOS)
            {
                ofiServicoOSModulo.AlterarDescricao(ofiServicoOS.Empresa, ofiServicoOS.Revenda, ofiServicoOS.NroOS, ofiServicoOS.NroLancamento, request.Descricao, request.Quantidade, transaction);
            }
        }

        /// <summary>
        /// Decides whether an order still accepts changes for a service type. Order situations
        /// above 6, or a closed launch ('F'), block everything. Types E, I, R and G are blocked
        /// when the order's matching counter exceeds 1; for example, 'G' with ServicoGarantia 2
        /// returns false and with 1 returns true. Types F and H, other letters and null always pass
        /// once the first check is cleared.
        /// </summary>
        public bool LiberaManutencao(OrdemServicoDataResult compareOs, char? tipoServicoOS)
        {
            if (compareOs.SituacaoOs > 6 || compareOs.SituacaoLancamento == 'F')
            {
                return false;
            }

            switch (tipoServicoOS)
            {
                case 'F':
                    break;
                case 'H':
                    break;
                case 'E':
                    if (compareOs.ServicoExterno > 1)
                        return false;
                    break;
                case 'I':
                    if (compareOs.ServicoInterno > 1)
                        return false;
                    break;
                case 'R':
                    if (compareOs.ServicoRevisao > 1)
                        return false;
                    break;
                case 'G':
                    if (compareOs.ServicoGarantia > 1)
                        return false;
                    break;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Pass-through to the order module, which finds the order number for a contact; the result
        /// is nullable.
        /// </summary>
        public int? ObterNroOs(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return ofiOrdemServicoModulo.ObterNroOs(empresa, revenda, contato, transaction);
        }
    }
}
