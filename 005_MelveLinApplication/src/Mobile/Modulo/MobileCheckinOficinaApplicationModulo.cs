/*
 * Assembles the workshop check-in data used by the mobile flow: periodic service requests for a
 * vehicle contact, priced kit listings, and direct pass-through queries for parts and service
 * orders. The constructor builds one helper module per concern and hands each the base class
 * DbContext, except the vehicle model module, which is created without one.
 * ObterSolicitacaoPeriodico resolves a chassis and client from the contact, reads the periodic
 * schedule for that chassis, and turns each entry into a request with kit parts, kit services and
 * an extra labor service, all priced under the client's price policy. ObterListaKit resolves the
 * client first, queries active kits, and sums a total for each kit.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Mobile;
using MelveLin.Mobile.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Results.Pecas;
using MelveLin.DTO.Models.Fabrica.DRARORO;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Application.Mobile.Modulo
{
    public partial class MobileCheckinOficinaApplicationModulo : BaseModulo
    {
        /// <summary>
        /// Helpers are created once per instance in the constructor and reused by every method
        /// below.
        /// </summary>
        private MobileCheckinOficinaModulo mobileCheckinOficinaModulo;
        private OfiFichaPeriodicosModulo ofiFichaPeriodicosModulo;
        private OfiTipoServicoModulo ofiTipoServicoModulo;
        private OfiAtendimentoModulo ofiAtendimentoModulo;
        private PecKitApplicationModulo pecKitModulo;
        private FuncoesGeraisOficinaApplicationModulo funcoesGeraisOficinaModulo;
        private OfiServicoModulo ofiServicoModulo;
        private VeiModeloModulo veiModeloModulo;
        private OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo;

        /// <summary>
        /// Chains to the main constructor with a null context, so whatever the base class does with
        /// null decides which context the helpers receive.
        /// </summary>
        public MobileCheckinOficinaApplicationModulo() : this(null)
        {
        }

        public MobileCheckinOficinaApplicationModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.mobileCheckinOficinaModulo = new MobileCheckinOficinaModulo(DbContext);
            this.ofiFichaPeriodicosModulo = new OfiFichaPeriodicosModulo(DbContext);
            this.ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
            this.ofiTipoServicoModulo = new OfiTipoServicoModulo(DbContext);
            this.ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            this.pecKitModulo = new PecKitApplicationModulo(DbContext);
            this.funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaApplicationModulo(DbContext);
            this.ofiServicoModulo = new OfiServicoModulo(DbContext);
            this.veiModeloModulo = new VeiModeloModulo();
        }

        public List<SolicitacaoPeriodicoModel> ObterSolicitacaoPeriodico(int pEmpresa, int pRevenda, int pContato)
        { 
            // Both lookups run before the chassis check. The client is needed later for the price
            // policy and for kit pricing.
            var chassi = ofiAtendimentoModulo.ObterChassi(pEmpresa, pRevenda, pContato);
            var cliente = ofiAtendimentoModulo.ObterClienteContato(pEmpresa, pRevenda, pContato);

            // Every later lookup is keyed on the chassis, so a null or empty value stops the whole
            // request with error 2077.
            if (string.IsNullOrEmpty(chassi))
            {
                throw new BeltaroException("[Erro 2077] Não foi encontrado chassi para este contato. Não será possível realizar a integração da oficina.");
            }

            // The follow-up record is used only for its Modelo, which picks the service model when
            // a labor code is looked up further down.
            var fichaSeguimento = ofiFichaSeguimentoModulo.ObterModelo(chassi);

            var periodicos = new List<SolicitacaoPeriodicoModel>();

            var ficha = ofiFichaPeriodicosModulo.ObterListaCompleta(chassi, true);
            // The price policy is computed once and reused for every kit and labor price in the
            // loop.
            var politicaPreco = funcoesGeraisOficinaModulo.ObterPoliticaPrecoServico(pEmpresa, pRevenda, cliente, pContato);
            // The default revision service type is loaded once. The emptiness flag lets the loop
            // fail only when an entry actually needs the default.
            var tipoServico = ofiTipoServicoModulo.ObterTipoServicoPadraoRevisao(pEmpresa, pRevenda);
            var tipoServicoIsEmpty = string.IsNullOrEmpty(tipoServico);

            foreach (var p in ficha)
            {
                // An entry without its own service type takes the default, and the loaded entry is
                // changed in place. Error 2705 is raised only if such an entry exists and no
                // default is registered. A schedule where every entry has a type works even
                // without a default.
                if (string.IsNullOrEmpty(p.TipoServico))
                {
                    if (tipoServicoIsEmpty)
                    {
                        throw new BeltaroException("[Erro 2705] Tipo de Serviço padrão para revisões não cadastrado. Acesse o menu 'Oficina > Cadastros > Tipos de Serviço' e marque o padrão para revisões.");
                    }

                    p.TipoServico = tipoServico;
                }

                var periodico = new SolicitacaoPeriodicoModel
                {
                    Descricao = p.DescricaoRevisaoServico,
                    TipoServico = p.TipoServico,
                    Kit = p.Kit
                };

                // An entry counts as a kit only when both the kit number and the kit company are
                // set. The company is needed for the duplicate check below.
                var isKit = p.Kit != null && p.EmpresaKit != null;
                // The OS type is looked up per entry because each entry can carry a different
                // service type. It feeds both the kit pricing and the labor price.
                var tipoOS = ofiTipoServicoModulo.GetOfiTipoServicoOs(pEmpresa, pRevenda, p.TipoServico);

                if (isKit)
                {
                    var kit = pecKitModulo.Obter(pEmpresa, pRevenda, p.Kit.Value, tipoOS, cliente, pContato, politicaPreco);

                    foreach (var piKit in kit.Pecas)
                    {
                        var itemEstoque = new PecaPeriodicoModel
                        {
                            ItemEstoque = piKit.ItemEstoque,
                            ItemEstoquePublico = piKit.ItemEstoquePub,
                            Quantidade = piKit.Quantidade,
                            ValorUnitario = piKit.ValUnitario,
                            Descricao = piKit.DesItemEstoque
                        };

                        periodico.Pecas.Add(itemEstoque);
                    }

                    foreach (var piKit in kit.Servicos)
                    {
                        var itemServico = new ServicoPeriodicoModel
                        {
                            Servico = piKit.Servico,
                            MaoDeObra = piKit.Maodeobra,
                            UnidadeTempo = piKit.UnidadeTempo,
                            ValorUnitario = piKit.ValUnitario ?? 0,
                            Descricao = piKit.DesResumida
                        };

                        periodico.Servicos.Add(itemServico);
                    }
                }

                // The entry's labor code is added as a separate service only when there is no kit,
                // or when the kit (checked under the kit's own company) has no record for that
                // code. This keeps a labor code that the kit already covers from being listed
                // twice.
                if (!string.IsNullOrEmpty(p.MaoDeObra))
                {
                    if (!(isKit && ofiServicoModulo.ExisteRegistroKit(p.EmpresaKit.Value, p.Kit.Value, p.MaoDeObra)))
                    {
                        // The service is resolved by company, labor code and the service model
                        // derived from the vehicle model. When nothing is found, the labor code is
                        // silently left out.
                        var servico = ofiServicoModulo.Obter(pEmpresa, p.MaoDeObra, veiModeloModulo.ObterModeloServico(pEmpresa, fichaSeguimento.Modelo));
                        if (servico != null)
                        {
                            var itemServico = new ServicoPeriodicoModel
                            {
                                Servico = servico.Servico,
                                MaoDeObra = servico.MaoDeObra,
                                UnidadeTempo = servico.UnidadeTempo,
                                ValorUnitario = funcoesGeraisOficinaModulo.BuscaPrecoServico(pEmpresa, pRevenda, servico.Servico, tipoOS, (decimal)servico.ValorUnitario, false, politicaPreco),
                                Descricao = ofiServicoModulo.BuscaDescricaoMO(pEmpresa, servico.Servico)
                            };

                            periodico.Servicos.Add(itemServico);
                        }
                    }
                }

                // Each schedule entry yields exactly one request, even one with no parts or
                // services.
                periodicos.Add(periodico);
            }

            return periodicos;
        }

        public List<ObterKitsResponseModel> ObterListaKit(ObterKitsFiltroModel pFiltro)
        {
            // Null and 0 both count as missing, so at least one of client or contact must be a
            // positive value.
            if (pFiltro.Cliente.GetValueOrDefault(0) == 0 && pFiltro.Contato.GetValueOrDefault(0) == 0)
            {
                throw new BeltaroException("Necessário informar o cliente ou o contato.");
            }

            // A contact takes precedence. For example, with Cliente 15 and Contato 8, Cliente is
            // replaced by contact 8's client, which is written back onto the caller's filter.
            if (pFiltro.Contato.GetValueOrDefault(0) > 0)
            {
                pFiltro.Cliente = ofiAtendimentoModulo.ObterClienteContato(pFiltro.Empresa, pFiltro.Revenda, (long)pFiltro.Contato.Value);
            }

            // Reached with 0 when the contact lookup finds no client, which is reported as error
            // 2323.
            if (pFiltro.Cliente.GetValueOrDefault(0) == 0)
            {
                throw new BeltaroException("[Erro 2323] Contato não encontrado.");
            }

            // The kit filter takes the store as a string and the description in upper case. It is
            // limited to active kits, searches the whole description, and also matches kits with
            // no model.
            var filtroKit = new PecKitFiltroModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = Convert.ToString(pFiltro.Revenda),
                kitAtivo = true,
                Descricao = pFiltro.Descricao.ToUpper(),
                Modelo = pFiltro.Modelo,
                BuscaSimples = true,
                ExcecaoSemRetorno = false,
                ObrigaFiltro = false,
                ProcuraTodaDescricao = true,
                ProcuraModeloNull = true,
                ObrigaExistirRevenda = false
            };

            var tipoOS = ofiTipoServicoModulo.GetOfiTipoServicoOs(pFiltro.Empresa, pFiltro.Revenda, pFiltro.TipoServico);
            // Cliente is known to be non-zero here. The contact is passed as 0 when it was not
            // given.
            var dados = pecKitModulo.ObterLista(filtroKit, pFiltro.Revenda, tipoOS, pFiltro.Cliente.Value, pFiltro.Contato.GetValueOrDefault(0));

            var result = new List<ObterKitsResponseModel>();

            foreach (var item in dados)
            {
                var kit = new ObterKitsResponseModel
                {
                    Kit = item.Kit,
                    Descricao = item.Descricao,
                    ValorTotal = 0
                };

                foreach (var piKit in item.Pecas)
                {
                    var itemEstoque = new PecaMobileModel
                    {
                        ItemEstoque = piKit.ItemEstoque,
                        ItemEstoquePublico = piKit.ItemEstoquePub,
                        Quantidade = piKit.Quantidade,
                        ValorUnitario = piKit.ValUnitario,
                        Descricao = piKit.DesItemEstoque
                    };

                    kit.Pecas.Add(itemEstoque);
                    kit.ValorTotal += itemEstoque.ValorTotal;
                }

                foreach (var piKit in item.Servicos)
                {
                    var itemServico = new ServicoMobileModel
                    {
                        Servico = piKit.Servico,
                        MaoDeObra = piKit.Maodeobra,
                        UnidadeTempo = piKit.UnidadeTempo,
                        ValorUnitario = piKit.ValUnitario ?? 0,
                        Descricao = piKit.DesResumida
                    };

                    kit.Servicos.Add(itemServico);
                    kit.ValorTotal += itemServico.ValorTotal;
                }

                result.Add(kit);
            }

            return result;
        }

        public List<PecItemEstoqueSimplesModel> ObterListaPecas(MobileCheckinOficinaPecasFiltroModel filtro)
        {
            // Delegates directly to the data module without further checks.
            return mobileCheckinOficinaModulo.ObterListaPecas(filtro);
        }

        public List<int> ObterOrdensServico(int pEmpresa, int pRevenda, long pNroCheckin)
        {
            // Returns the service order numbers linked to the check-in, delegated unchanged to the
            // data module.
            return mobileCheckinOficinaModulo.ObterOrdensServico(pEmpresa, pRevenda, pNroCheckin);
        }
    }
}
