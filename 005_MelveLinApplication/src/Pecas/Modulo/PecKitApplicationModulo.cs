/*
 * Builds workshop kit views listing parts and services with unit prices. For each kit from
 * PecKitModulo, the part and service lists are loaded. Unless the kit's flag says its prices are
 * calculated in SQL, each line's ValUnitario is replaced by a price from
 * FuncoesGeraisOficinaApplicationModulo, based on dealership parameters, the service type and a
 * customer price policy. ObterLista resolves that policy once and hands it to every kit;
 * ObterServicos fetches it when none is given.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;


namespace MelveLin.Application.Pecas.Modulo
{
    public class PecKitApplicationModulo : BaseModulo
    {
        #region Declaracoes
        private PecKitModulo pecKitModulo;
        private PecPecasKitModulo pecPecasKitModulo;
        private PecKitServicoModulo pecKitServicoModulo;
        private PecParametroModulo pecParametroModulo;
        private OfiParametroModulo ofiParametro;


        private FuncoesGeraisOficinaApplicationModulo funcoesGeraisOficina;

        #endregion

        #region BaseModulo

        public PecKitApplicationModulo() : this(null)
        {
        }

        public PecKitApplicationModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            pecKitModulo = new PecKitModulo(DbContext);
            pecPecasKitModulo = new PecPecasKitModulo(DbContext);
            pecKitServicoModulo = new PecKitServicoModulo(DbContext);
            pecParametroModulo = new PecParametroModulo(DbContext);
            ofiParametro = new OfiParametroModulo(DbContext);
            funcoesGeraisOficina = new FuncoesGeraisOficinaApplicationModulo(DbContext);
        }

        #endregion

        #region ObterLista
        /// <summary>
        /// pFiltro is cast to ConsultaKit for the company and the kit query, so it must be
        /// convertible to that type. Kit.Value is read for every returned kit, so a kit with a null
        /// Kit throws InvalidOperationException.
        /// </summary>
        public List<PecKitCompletoModel> ObterLista(PecKitFiltroModel pFiltro, int pRevenda, TipoServicoOficinaEnum pTipo, int pCliente, long pContato = 0)
        {
            // Resolved once for the customer and contact, then passed into each ObterServicos call
            // so it is not looked up per kit.
            var politica = funcoesGeraisOficina.ObterPoliticaPrecoServico(((ConsultaKit)pFiltro).Empresa, pRevenda, pCliente, pContato);

            var pecKits = pecKitModulo.GetPecKit((ConsultaKit)pFiltro, pFiltro.BuscaSimples, pFiltro.ExcecaoSemRetorno, pFiltro.ObrigaFiltro,
                pFiltro.ProcuraTodaDescricao, pFiltro.ProcuraModeloNull, pFiltro.ObrigaExistirRevenda);

            var retorno = new List<PecKitCompletoModel>();
            foreach (PecKitModel pecKit in pecKits)
            {
                var pecas = ObterPecas(((ConsultaKit)pFiltro).Empresa, pRevenda, pecKit.Kit.Value, pTipo);
                var servicos = ObterServicos(((ConsultaKit)pFiltro).Empresa, pRevenda, pecKit.Kit.Value, pTipo, pCliente, pContato, politica);
                var kitCompleto = new PecKitCompletoModel()
                {
                    Kit = pecKit.Kit.Value,
                    Descricao = pecKit.DesKit,
                    Pecas = pecas,
                    Servicos = servicos
                };
                retorno.Add(kitCompleto);
            }
            return retorno;
        }

        /// <summary>
        /// Prices one kit without fetching its header, so the result carries only Pecas and
        /// Servicos and leaves Kit and Descricao at their defaults. A null pPolitica makes
        /// ObterServicos fetch the policy.
        /// </summary>
        public PecKitCompletoModel Obter(int pEmpresa, int pRevenda, int pKit, TipoServicoOficinaEnum pTipo, int pCliente, int pContato = 0,
            OfiPoliticaPrecoModel pPolitica = null)
        {
            var pecas = ObterPecas(pEmpresa, pRevenda, pKit, pTipo);
            var servicos = ObterServicos(pEmpresa, pRevenda, pKit, pTipo, pCliente, pContato, pPolitica);

            var kit = new PecKitCompletoModel()
            {
                Pecas = pecas,
                Servicos = servicos
            };

            return kit;
        }
        #endregion

        #region Busca Item (Pecas/Servicos)

        /// <summary>
        /// Retorna Peças de um kit
        /// </summary>
        private List<PecPecasKitPecItemEstoqueRequest> ObterPecas(int pEmpresa, int pRevenda, int pKit, TipoServicoOficinaEnum pTipo)
        {
            // Both are filled by ObterPoliticaPreco through ref and passed on to BuscaPrecoPeca.
            bool? verificaPrecoPecaSemValor = null;
            int? tipoDocumento = null;

            // Every lookup below runs once per call, before the loop, even when
            // calculaPrecoPecaSql leaves them unused.
            var pecParametroPrecoMarkup = pecParametroModulo.ObterParametrosPrecoMarkup(pEmpresa, pRevenda);
            var pecas = pecPecasKitModulo.ListasPecasKit(pEmpresa, pKit);
            var pecParametroPctPolitica = pecParametroModulo.ObterPoliticaPreco(pEmpresa, pRevenda, ref verificaPrecoPecaSemValor, ref tipoDocumento);
            var calculaPrecoPecaSql = pecKitModulo.CalculaPrecoPeca(pEmpresa, pKit);
            var politicaAbc = pecParametroModulo.UtilizaPoliticaAbc(pEmpresa, pRevenda);
            var tipoTransacao = ofiParametro.ObterTipoTransacaoParametros(pEmpresa, pRevenda, pTipo);
            // The seller's department comes from the current context user converted to int and is
            // passed as both department arguments of BuscaPrecoPeca.
            int departamentoVendedor = new FatVendedorModulo().ObterDepartamento(pEmpresa, pRevenda,
                Convert.ToInt32(ContextRequest.ContextUser()), null);

            foreach (var peca in pecas)
            {
                // When CalculaPrecoPeca returns true, parts keep the ValUnitario from
                // ListasPecasKit. Otherwise each price is recomputed from the part's public,
                // warranty and markup prices.
                if (!calculaPrecoPecaSql)
                {
                    var precoPeca = new PrecoPecaModel()
                    {
                        PrecoPublicoAtual = peca.PrecoPublicoAtual,
                        PrecoGarantia = peca.PrecoGarantia,
                        PrecoMarkup = peca.PrecoMarkup
                    };

                    peca.ValUnitario = funcoesGeraisOficina.BuscaPrecoPeca(pEmpresa, pRevenda, peca.ItemEstoque, pTipo,
                          "", precoPeca, pecParametroPrecoMarkup, null, null, tipoTransacao,
                          0, departamentoVendedor, departamentoVendedor, false, politicaAbc,
                          verificaPrecoPecaSemValor, tipoDocumento, pecParametroPctPolitica);
                }
            }
            return pecas;
        }


        /// <summary>
        /// Retorna Serviços de um kit
        /// </summary>
        private List<PecServicosKitRequest> ObterServicos(int pEmpresa, int pRevenda, int pKit, TipoServicoOficinaEnum pTipo, int pCliente, 
            long pContato = 0, OfiPoliticaPrecoModel pPolitica = null)
        {
            var servicos = pecKitServicoModulo.GetServicosKit(pEmpresa, pKit);
            var calculaPrecoServicoSql = pecKitModulo.CalculaPrecoServico(pEmpresa, pKit);
            // Reuses the caller's policy when one is given, so ObterLista's single lookup applies
            // to all kits.
            pPolitica = pPolitica ?? funcoesGeraisOficina.ObterPoliticaPrecoServico(pEmpresa, pRevenda, pCliente, pContato);

            foreach (var servico in servicos)
            {
                // Without SQL pricing, the service's stored ValUnitario is passed to
                // BuscaPrecoServico as input and replaced by its result.
                if (!calculaPrecoServicoSql)
                {
                    servico.ValUnitario = funcoesGeraisOficina.BuscaPrecoServico(pEmpresa, pRevenda, servico.Servico,
                        pTipo, servico.ValUnitario, false, pPolitica);
                }
            }
            return servicos;
        }

        #endregion
    }
}
