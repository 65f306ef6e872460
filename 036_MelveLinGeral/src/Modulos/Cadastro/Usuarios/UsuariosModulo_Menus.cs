/*
 * Builds the lists of MenuUsuario entries that a user is offered in two applications, based on
 * licence and brand flags held by the enclosing class. MenusAutoShopCentralizados returns nothing
 * unless chaveAutoShop is set. Otherwise it builds a fixed list for MelveLinPrincipal, appends
 * entries controlled by feature flags and by the current clock, and can merge in the results of
 * MenusAutoShop2 and MenusLiberadosWEB. MenusFabrica builds the MelveLinFabrica list from helpers
 * that append in place to one shared list, so call order decides both the entry order and which
 * later branches run. Project checks through gerProjetosModulo decide whether a few extra entries
 * are added.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo
    {
        #region Carregar Menus

        #region MENUS AUTOSHOP CENTRALIZADOS
        /// <summary>
        /// The list grows in stages: the fixed entries, then the entries for each feature flag,
        /// then one 70280 entry, and finally the two merged sources. When carregarMenusPrincipal is
        /// false, the caller gets only the stages built in this method. The usuario argument is
        /// used only on the full path, where it is passed on to MenusLiberadosWEB as received,
        /// including null.
        /// </summary>
        private List<MenuUsuario> MenusAutoShopCentralizados(bool carregarMenusPrincipal = true, int? usuario = null)
        {
            // With chaveAutoShop off, nothing below runs. No flag is checked and no merged source
            // is called, so both arguments are ignored.
            if (!chaveAutoShop)
            {
                // A new list is created on every call, so the caller can modify the result without
                // affecting later calls.
                return new List<MenuUsuario>();
            }

            #region Menus autoshop que utilizam somente o projeto
            // Every entry here points at the MelveLinPrincipal application. The first argument is
            // the screen code, so keep codes unique when adding entries.
            var menusAutoshop = new List<MenuUsuario>()
            {
                new MenuUsuario("70150", "", "", "oficina/pesquisar-cliente", "MelveLinPrincipal"),
                new MenuUsuario("70290", "", "", "ficha-seguimento-consulta", "MelveLinPrincipal"),
                new MenuUsuario("11500", "", "", "parametros-autoshop", "MelveLinPrincipal"),
                new MenuUsuario("70450", "", "", "lancamento-cdt", "MelveLinPrincipal"),
                new MenuUsuario("70110", "", "", "oficina/agenda-vendedor", "MelveLinPrincipal"),
                new MenuUsuario("89001", "", "", "item-simplificado", "MelveLinPrincipal"),
                new MenuUsuario("114001", "", "", "apoio-compras-consolidado", "MelveLinPrincipal"),
                new MenuUsuario("970001", "", "", "autoshop-dashboard", "MelveLinPrincipal"),
                new MenuUsuario("970002", "", "", "autoshop-parametros-dashboard", "MelveLinPrincipal"),
                new MenuUsuario("71801", "", "", "cadastro-categoria-checklist", "MelveLinPrincipal"),
                new MenuUsuario("71802", "", "", "cadastro-item-checklist", "MelveLinPrincipal"),
                new MenuUsuario("71803", "", "", "cadastro-checklist", "MelveLinPrincipal"),
                new MenuUsuario("83201", "", "", "cadastro-layout", "MelveLinPrincipal"),
                new MenuUsuario("83202", "", "", "importacao-generica", "MelveLinPrincipal"),
                new MenuUsuario("71700", "", "", "promocao-servicos", "MelveLinPrincipal"),
                new MenuUsuario("71901", "", "", "cadastro-ciclo-vida-oficina", "MelveLinPrincipal"),
                new MenuUsuario("71902", "", "", "processar-ciclo-vida-oficina", "MelveLinPrincipal"),
                new MenuUsuario("71903", "", "", "contato-ciclo-vida-oficina", "MelveLinPrincipal"),
                new MenuUsuario("114002", "", "", "item-estoque-precificacao", "MelveLinPrincipal"),
                new MenuUsuario("86300", "", "", "pecas/transferencia-simplificada", "MelveLinPrincipal"),
                new MenuUsuario("81100", "", "", "pecas/vendas-atacado", "MelveLinPrincipal")
            };
            #endregion

            #region Catalogo Topmotive
            // This check is independent of the Comlink check below. A user with both flags gets
            // 81600 before the two Comlink entries, because the order of Add calls is the order of
            // the returned list.
            if (this.chaveCatalogoTopmotive)
            {
                // The entry is added after the whole fixed list, so its position does not depend
                // on how many fixed entries there are.
                menusAutoshop.Add(new MenuUsuario("81600", "", "", "topmotive", "MelveLinPrincipal"));
            }
            #endregion

            #region Comlink
            // Both entries depend on this one flag, so they are always added together or not at
            // all.
            if (this.chaveComlink)
            {
                // 81701 is added before 81700, so in the returned list they appear in this order,
                // not in numeric order.
                menusAutoshop.Add(new MenuUsuario("81701", "", "", "comlink-b2b", "MelveLinPrincipal"));
                menusAutoshop.Add(new MenuUsuario("81700", "", "", "comlink-corporativo", "MelveLinPrincipal"));
            }
            #endregion

            #region Liberar os menus Menu

            //No dia 15/01/2025 substituição da nova tela de pesquisa do atendimento recepção
            if (DateTime.Now < new DateTime(2025, 1, 15))
            {
                //Recepção de Atendimento - Anterior
                menusAutoshop.Add(new MenuUsuario("70280", "", "", "recepcao-atendimento", "MelveLinPrincipal"));
            }
            else
            {
                // Exactly one 70280 entry is added on each call. Which one depends on DateTime.Now
                // compared with the fixed cutoff in the condition above, so the same code keeps
                // its number but opens this route once the cutoff has passed.
                menusAutoshop.Add(new MenuUsuario("70280", "", "", "oficina/consulta-atendimento", "MelveLinPrincipal"));
            }

            // The early return comes after the flag entries and the 70280 entry, so the short list
            // still includes them. Only the two merged sources below depend on this parameter.
            if (!carregarMenusPrincipal)
            {
                // This list holds only entries created in this method, all tagged
                // MelveLinPrincipal.
                return menusAutoshop;
            }

            // The merged entries are appended after the local ones, so local entries always come
            // first. No duplicates are removed here, so a code produced both locally and by a
            // merged source appears twice.
            menusAutoshop.AddRange(MenusAutoShop2());
            // The class fields empresa and revenda are passed along with usuario, null and true.
            // This call comes after MenusAutoShop2, so its entries end up last.
            menusAutoshop.AddRange(MenusLiberadosWEB(empresa, revenda, usuario, null, true));
            #endregion

            // On this path the list contains the local entries, then the MenusAutoShop2 entries,
            // then the MenusLiberadosWEB entries.
            return menusAutoshop;
        }

        #endregion

        #region MenusFabrica

        /// <summary>
        /// Adiciona os menus de configuração para a VW
        /// </summary>
        /// <param name="menus"></param>
        /// <param name="aplicacao"></param>
        private void AddMenusLiberadosFabricaVw(List<MenuUsuario> menus, string aplicacao)
        {
            // When MarcaVw is false, the caller's list is left exactly as it was, so its Count in
            // MenusFabrica is not changed by this method.
            if (!MarcaVw)
            {
                return;
            }

            // Both entries are appended to the end of the caller's list. The method returns
            // nothing, so the caller sees the change only through the shared list it passed in.
            menus.AddRange(new[]
            {
                new MenuUsuario("45870", "", "", "vw/sis-log-detalhado", aplicacao),
                new MenuUsuario("45953", "", "", "vw/categoria-cliente-autoservice", aplicacao),
            });
        }

        /// <summary>
        /// Adiciona os menus de configuração para o RENNOTIA
        /// </summary>
        /// <param name="menus"></param>
        /// <param name="aplicacao"></param>
        private void AddMenusLiberadosFabricaRennotia(List<MenuUsuario> menus, string aplicacao)
        {
            // Dealers that are not RENNOTIA get nothing from this method, not even the project-flag
            // screens below.
            if (!MarcaRennotia)
            {
                return;
            }

            // The list is built locally and appended once at the end, so the project-flag entries
            // always follow the base RENNOTIA screens.
            List<MenuUsuario> menusLiberadosRennotia = new List<MenuUsuario>
            {
                new MenuUsuario("230215", "", "", "rennotia/cupom-revisao", aplicacao),
                new MenuUsuario("234000", "", "", "rennotia/manutencao-parametros", aplicacao),
                new MenuUsuario("230706", "", "", "rennotia/consulta-pecas-garantia", aplicacao),
                new MenuUsuario("230555", "", "", "rennotia/montagem-arquivo-start-class", aplicacao),
                new MenuUsuario("230200", "", "", "rennotia/cig-manutencao", aplicacao),
                new MenuUsuario("230510", "", "", "rennotia/importacao-itens-alternativos", aplicacao),
                new MenuUsuario("230523", "", "", "rennotia/itens-menor-preco-markup", aplicacao),
                new MenuUsuario("230505", "", "", "rennotia/importacao-cadastro-precos", aplicacao),
                new MenuUsuario("230711", "", "", "rennotia/manutencao-sg", aplicacao),
                new MenuUsuario("230478", "", "", "rennotia/ckeck-list-star-class", aplicacao),
                new MenuUsuario("233982", "", "", "rennotia/vendas-produtos-michelin", aplicacao),
                new MenuUsuario("233983", "", "", "rennotia/importacao-dealer-prime", aplicacao),
                new MenuUsuario("230205", "", "", "rennotia/relatorio-certificado-inicio-garantia", aplicacao),
                new MenuUsuario("230480", "", "", "rennotia/mapa-diario-oficina", aplicacao),
                new MenuUsuario("232900", "", "", "rennotia/montagem-arquivos-transmissao", aplicacao),
                new MenuUsuario("230723", "", "", "rennotia/remessas-pecas-defeituosas", aplicacao),
            };

            // The five extra screens are offered only while project P716 is active. Their routes
            // start with a slash, unlike the base RENNOTIA routes.
            if (gerProjetosModulo.ProjetoAtivoGerProjetos(new() { Projeto = "P716", Descricao = "(RENNOTIA) P716 - Garantia RENNOTIA - CLARA" }, null))
            {
                // These go into the local list, not into menus. A dealer with MarcaRennotia set
                // therefore gets the 16 base entries plus these 5 when the P716 check passes, 21
                // in all, or 16 when it fails.
                menusLiberadosRennotia.Add(new MenuUsuario("230820", "", "", "/rennotia/manutencao-sg-clara", aplicacao));
                // Like the other project entries, this one has the same aplicacao tag as the base
                // entries, so only the route format distinguishes them.
                menusLiberadosRennotia.Add(new MenuUsuario("230825", "", "", "/rennotia/consulta-sg-clara", aplicacao));
                menusLiberadosRennotia.Add(new MenuUsuario("230830", "", "", "/rennotia/registro-veiculo-inventario-clara", aplicacao));
                menusLiberadosRennotia.Add(new MenuUsuario("230835", "", "", "/rennotia/consulta-informacoes-veiculos-clara", aplicacao));
                // This is the last of the five project entries. The order of these Add calls is
                // the order in which the caller sees them.
                menusLiberadosRennotia.Add(new MenuUsuario("230840", "", "", "/rennotia/consulta-informacoes-financeiras-clara", aplicacao));
            }

            // This is the only point where menus is changed. The caller's list receives either
            // nothing (the early return above) or all 16 or 21 entries in one step.
            menus.AddRange(menusLiberadosRennotia);
        }

        /// <summary>
        /// Adiciona os menus de configuração para as fábricas
        /// </summary>
        /// <param name="menus"></param>
        /// <param name="aplicacao"></param>
        private void AddMenusLiberadosFabrica(List<MenuUsuario> menus, string aplicacao)
        {
            // Each call appends the whole block with no condition. Whether this method runs at all
            // is decided only at its call site in MenusFabrica. The entries keep the order written
            // here, which mixes five- and six-digit codes and is not sorted.
            menus.AddRange(new[]{
                new MenuUsuario("44803", "", "", "dms/processos-rr/falhas/cadastro", aplicacao),
                new MenuUsuario("44804", "", "", "dms/processos-rr/grupo-defeito/cadastro", aplicacao),
                new MenuUsuario("44805", "", "", "dms/processos-rr/natureza-garantia/cadastro", aplicacao),
                new MenuUsuario("44806", "", "", "dms/processos-rr/tipo-garantia/cadastro", aplicacao),
                new MenuUsuario("44807", "", "", "dms/processos-rr/conjunto-garantia/cadastro", aplicacao),
                new MenuUsuario("44808", "", "", "dms/processos-rr/modulo-manutencao-flexible/cadastro", aplicacao),
                new MenuUsuario("44809", "", "", "dms/processos-rr/fabricante/cadastro", aplicacao),
                new MenuUsuario("44861", "", "", "dms/processos-rr/pesquisa-negociacao", aplicacao),
                new MenuUsuario("44862", "", "", "dms/processos-rr/fechamento-garantia", aplicacao),
                new MenuUsuario("44811", "", "", "dms/os/grupo-aplicacao/cadastro", aplicacao),
                new MenuUsuario("44812", "", "", "dms/os/tipo-os/cadastro", aplicacao),
                new MenuUsuario("44814", "", "", "dms/relatorios-bi/skill-code/cadastro", aplicacao),
                new MenuUsuario("44817", "", "", "claw/usuario", aplicacao),
                new MenuUsuario("44831", "", "", "cores/parametros-arquivos", aplicacao),
                new MenuUsuario("44832", "", "", "cores/integracao-manual-arquivos", aplicacao),
                new MenuUsuario("44835", "", "", "digital-dealer/ordem-servico", aplicacao),
                new MenuUsuario("44836", "", "", "digital-dealer/fila-processamento", aplicacao),
                new MenuUsuario("44839", "", "", "whi/ordem-servico-transito", aplicacao),
                new MenuUsuario("44841", "", "", "geral/parametros", aplicacao),
                new MenuUsuario("44850", "", "", "saint/manutencao", aplicacao),
                new MenuUsuario("44852", "", "", "whi/falhas-atualizacao-dados", aplicacao),
                new MenuUsuario("44855", "", "", "claw/consulta-campanhas", aplicacao),
                new MenuUsuario("44856", "", "", "claw/status-garantia", aplicacao),
                new MenuUsuario("44881", "", "", "dsm-global/envio-dsm-global", aplicacao),
                new MenuUsuario("44882", "", "", "dsm-global/recebe-tsl", aplicacao),
                new MenuUsuario("448331", "", "", "cores/arquivos/volume-venda-pecas", aplicacao),

                new MenuUsuario("44843", "", "", "oficina/pesquisa-checklist", aplicacao),
                new MenuUsuario("448773", "", "", "cores/arquivos/envio-pedido-pendentes", aplicacao),
                new MenuUsuario("448741", "", "", "cores/arquivos/aviso-atendimento-campanha", aplicacao),
                new MenuUsuario("448713", "", "", "cores/arquivos/envio-plano-contas", aplicacao),
                new MenuUsuario("448714", "", "", "cores/arquivos/envio-rentabilidade-clientes", aplicacao),
                new MenuUsuario("448721", "", "", "cores/arquivos/nivel-servico-dsm", aplicacao),
                new MenuUsuario("448711", "", "", "cores/arquivos/envio-dados-extra-contabeis", aplicacao),
                new MenuUsuario("448771", "", "", "cores/arquivos/nf-devolucao-peca-dsm", aplicacao),
                new MenuUsuario("448775", "", "", "cores/arquivos/recebe-cancelamento-bo", aplicacao),
                new MenuUsuario("448731", "", "", "cores/arquivos/recebe-area-atuacao", aplicacao),
                new MenuUsuario("448742", "", "", "cores/arquivos/recebe-reclamacao-garantia", aplicacao),
                new MenuUsuario("448774", "", "", "cores/arquivos/recebe-recompra-pecas", aplicacao),
                new MenuUsuario("448776", "", "", "cores/arquivos/recebe-classificacao-ideal-peca", aplicacao),
                new MenuUsuario("448778", "", "", "cores/arquivos/recebe-critica-pedido-pecas-reposicao", aplicacao),
                new MenuUsuario("448743", "", "", "cores/arquivos/recebe-critica-reclamacao-garantia", aplicacao),
                new MenuUsuario("448761", "", "", "cores/arquivos/recebe-desconto-cliente", aplicacao),
                new MenuUsuario("448762", "", "", "cores/arquivos/recebe-desconto-cliente-eya", aplicacao),
                new MenuUsuario("448763", "", "", "cores/arquivos/recebe-desconto-cliente-eyb", aplicacao),
                new MenuUsuario("448779", "", "", "cores/arquivos/recebe-critica-item-pedido-pecas-reposicao", aplicacao),
                new MenuUsuario("448724", "", "", "cores/arquivos/recebe-pedido-pecas-reposicao", aplicacao),
                new MenuUsuario("448712", "", "", "cores/arquivos/envio-movimento-mensal-gerencial", aplicacao),
                new MenuUsuario("448772", "", "", "cores/arquivos/envio-pedido-pecas-reposicao", aplicacao),
                new MenuUsuario("448753", "", "", "cores/arquivos/nfs-veiculos-faturados", aplicacao),
                new MenuUsuario("448751", "", "", "cores/arquivos/envio-cadastro-modelos", aplicacao),
                new MenuUsuario("448332", "", "", "cores/arquivos/envio-saldo-estoque-dsm", aplicacao),
                new MenuUsuario("448747", "", "", "cores/arquivos/retorno-garantia", aplicacao),
                new MenuUsuario("448726", "", "", "cores/arquivos/envio-previa-valor-atendimento", aplicacao),
                new MenuUsuario("448745", "", "", "cores/arquivos/envio-reclamacao-garantia", aplicacao),
                new MenuUsuario("448746", "", "", "cores/arquivos/nf-rem-garantia-nf-serv-pecas-comissoes", aplicacao),
                new MenuUsuario("448777", "", "", "cores/arquivos/recebe-critica-itens-dsm", aplicacao),
                new MenuUsuario("448727", "", "", "cores/arquivos/sortimento-pecas", aplicacao),
                new MenuUsuario("448744", "", "", "cores/arquivos/natureza-campanha-garantia", aplicacao),
                new MenuUsuario("448722", "", "", "cores/arquivos/atualiza-tmo", aplicacao),
                new MenuUsuario("448333", "", "", "cores/arquivos/envio-transacoes-dsm", aplicacao),
                new MenuUsuario("44901", "", "", "bi/kpis-oficina", aplicacao),
                new MenuUsuario("44902", "", "", "relatorio-consignacao-pecas", aplicacao),
                new MenuUsuario("49500", "", "", "fulfilment/consulta-log", aplicacao),
                new MenuUsuario("449031", "", "", "pesquisa/owner-feedback-vendas", aplicacao),
                new MenuUsuario("449032", "", "", "pesquisa/owner-feedback-servicos", aplicacao),
                new MenuUsuario("449033", "", "", "pesquisa/driver-feedback", aplicacao),
                new MenuUsuario("49555", "", "", "priralor/parametros-dealer", aplicacao),
                new MenuUsuario("41430", "", "", "gm/pos-vendas-reprocessamento-arquivos", aplicacao),
                new MenuUsuario("41120", "", "", "gm/administrativo-relatorios", aplicacao),
                new MenuUsuario("41240", "", "", "gm/oficina-montagem-arquivos-transmissao", aplicacao),
                new MenuUsuario("41540", "", "", "gm/veiculos-montagem-arquivos-transmissao", aplicacao),
                new MenuUsuario("41284", "", "", "gm/st2-movimento-diario", aplicacao),
                new MenuUsuario("41380", "", "", "gm/pecas-kpi", aplicacao),
                new MenuUsuario("41410", "", "", "gm/pos-vendas-processamento-arquivos", aplicacao),
                new MenuUsuario("41420", "", "", "gm/pos-vendas-relatorios", aplicacao),
                new MenuUsuario("41440", "", "", "gm/pos-vendas-montagem-arquivos-transmissao", aplicacao),
            });

            // This check uses ValidaGerProjeto with Marca set to MarcaRevenda, not
            // ProjetoAtivoGerProjetos with a Descricao as in the MarcaRennotia helper. The two
            // entries therefore depend on the P680 result for that brand value.
            if (gerProjetosModulo.ValidaGerProjeto(new() { Projeto = "P680", Marca = MarcaRevenda }, null))
            {
                // Both entries are added after the unconditional block, so when P680 validates
                // they are the last two entries in the list. Their routes begin with a slash, like
                // the P716 routes.
                menus.Add(new MenuUsuario("44704", "", "", "/renault/plr/gera-arquivo", aplicacao));
                // This entry follows 44704, so the two appear in the list as 44704, then 44702.
                menus.Add(new MenuUsuario("44702", "", "", "/renault/plr/importa-arquivo", aplicacao));
            }
        }

        /// <summary>
        /// Retorna os menus baseado nos critérios de travamento de licença
        /// </summary>
        /// <returns></returns>
        private List<MenuUsuario> MenusFabrica()
        {
            #region Menus aplicação MelveLinFabrica

            // Every entry the helpers create is tagged with this name through their aplicacao
            // parameter. Changing it here retags every entry in the returned list.
            var aplicacao = "MelveLinFabrica";
            // This is the shared list that the helpers append to in place. Its Count after the two
            // brand helpers is the only thing that decides whether the general block is added.
            var ret = new List<MenuUsuario>();

            #region Liberar Menus de Marcas específicas

            // The order matters here. The VW and RENNOTIA screens must be added before the count below
            // is taken.
            AddMenusLiberadosFabricaVw(ret, aplicacao);
            // The brand checks do not exclude each other. If both MarcaVw and MarcaRennotia were
            // set, both helpers would append, with the MarcaVw entries first.
            AddMenusLiberadosFabricaRennotia(ret, aplicacao);

            #endregion

            #region Liberar os menus obrigatórios
            // This is true when the dealer is VW or RENNOTIA, since each brand method always adds at
            // least two screens.
            var liberouMenusEspecíficos = ret.Count > 0;

            // The general list is offered only to dealers that are not VW, RENNOTIA, GM, HD, Ford, Ralretor
            // or Selrozo. Those brands therefore never see it, even though it contains GM-prefixed
            // routes.
            if (!liberouMenusEspecíficos &&
                !MarcaGm && !MarcaHd && !MarcaFord && !MarcaRalretor && !marcaSelrozo)
            {
                // Worked case: a dealer with none of the brand flags set arrives here with ret
                // empty. The result is then the general block, plus 44704 and 44702 when P680
                // validates for MarcaRevenda.
                AddMenusLiberadosFabrica(ret, aplicacao);
            }
            #endregion

            #endregion

            // This may be empty, for example for GM, HD, Ford, Ralretor or Selrozo dealers, which fail
            // every branch above.
            return ret;
        }

        #endregion

        #endregion
    }
}
