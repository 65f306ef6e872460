/*
 * Builds what a mobile client needs to open a check-in budget screen: negotiation permissions and
 * a validity date from workshop parameters, the contact's synced solicitations and existing
 * budgets, and flags for which service types the contact already has. The caller must supply a
 * contact or a check-in number. When only the check-in number is given, the contact is looked up
 * first and then drives every later query. Each call creates fresh module instances, so nothing is
 * kept between calls.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Enums;
using MelveLin.Application.Oficina.Modulo;
using System;
using System.Collections.Generic;
using MelveLin.Mobile.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Application.Mobile.Modulo
{
    public class MobCheckinModulo
    {
        /// <summary>
        /// The request object is changed in place: a missing Contato is filled in from the
        /// check-in, and the caller sees that value afterwards.
        /// </summary>
        public CarregaParametrosValoresOrcamentoResponseModel CarregaParametrosValoresOrcamento(
            CarregaParametrosValoresOrcamentoRequestModel parametros)
        {
            // Throws only when both Contato and NroCheckin are null or 0; either one alone is
            // enough to continue.
            if (parametros.Contato.GetValueOrDefault(0) == 0)
            {
                if (parametros.NroCheckin.GetValueOrDefault(0) == 0)
                {
                    throw new Exception("Necessário informar o número do contato ou do check-in para prosseguir.");
                }
            }

            // The full namespace is needed because the unqualified name MobCheckinModulo would
            // resolve to this class itself, not to the mobile module that supplies ObterContato
            // and SincronizaInformacoesCheckinOrcamento.
            var mobCheckinModulo = new MelveLin.Mobile.Modulo.MobCheckinModulo();
            var ofiOrcamentoServico = new OfiOrcamentoServico(null);
            var ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
            var ofiParametroModulo = new OfiParametroModulo();


            int diasValidadeOrcamento = ofiParametroModulo.ObterDiasValidadeOrcamento(parametros.Empresa, parametros.Revenda);

            var parametroCondicaoNegociacao = ofiParametroModulo.ObterPermiteNegociacaoParametros(parametros.Empresa, parametros.Revenda);
            CarregaParametrosValoresOrcamentoResponseModel carregaParametrosValoresOrcamento
                        = new CarregaParametrosValoresOrcamentoResponseModel()
                        {
                            PermiteNegociarExterna = parametroCondicaoNegociacao.PermiteNegociarExterna,
                            PermiteNegociarInterna = parametroCondicaoNegociacao.PermiteNegociarInterna,
                            PermiteNegociarGarantia = parametroCondicaoNegociacao.PermiteNegociarGarantia,
                            PermiteNegociarRevisao = parametroCondicaoNegociacao.PermiteNegociarRevisao
                        };

            // Rebuilding the value from the ticks of today's Date drops the time of day, so with
            // 10 days of validity the result is midnight ten days after today.
            carregaParametrosValoresOrcamento.DataValidade = new DateTime(DateTime.Now.Date.Ticks).AddDays(diasValidadeOrcamento);

            if (parametros.Contato.GetValueOrDefault(0) == 0)
            {
                // NroCheckin.Value cannot be null here, because the guard above throws when both
                // values are missing.
                parametros.Contato = mobCheckinModulo.ObterContato(parametros.Empresa, parametros.Revenda, parametros.NroCheckin.Value);
            }


            /******** Carrega Checkin(Solicitação com os serviços e pecas da agenda) ********/
            if (parametros.Checkin != null && parametros.Checkin.Checkin != null
                                           && parametros.Checkin.Checkin.Solicitacoes != null
                                           && parametros.Checkin.Checkin.Solicitacoes.Count > 0)
            {
                // Solicitations are synced only when the request carries a check-in with at least
                // one solicitation; otherwise Solicitacoes keeps the response model's default.
                carregaParametrosValoresOrcamento.Solicitacoes = mobCheckinModulo.SincronizaInformacoesCheckinOrcamento(parametros.Empresa, parametros.Revenda, parametros.Contato.Value, parametros.Checkin);
            }

            /*************** Carrega Orçamentos  ***************/
            carregaParametrosValoresOrcamento.Orcamentos = ofiOrcamentoServico.ObterDadosOrcamento(parametros.Empresa, parametros.Revenda, parametros.Contato.Value, false);

            /******** Carrega Habilitação CheckBox Serviços(Solicitacão de Serviço Ordem de Produção) ********/
            carregaParametrosValoresOrcamento.HabilitaCheckBoxInterna = ofiSolicitacaoModulo.ExisteTipoServico(parametros.Empresa, parametros.Revenda, parametros.Contato.Value, TipoServicoOficinaEnum.Interna.ObterDescricao());

            // Like the Interna flag above, each flag asks whether the contact already has a
            // service of one type, passing the enum's description text rather than its numeric
            // value.
            carregaParametrosValoresOrcamento.HabilitaCheckBoxExterna = ofiSolicitacaoModulo.ExisteTipoServico(parametros.Empresa, parametros.Revenda, parametros.Contato.Value, TipoServicoOficinaEnum.Externa.ObterDescricao());

            carregaParametrosValoresOrcamento.HabilitaCheckBoxGarantia = ofiSolicitacaoModulo.ExisteTipoServico(parametros.Empresa, parametros.Revenda, parametros.Contato.Value, TipoServicoOficinaEnum.Garantia.ObterDescricao());

            carregaParametrosValoresOrcamento.HabilitaCheckBoxRevisao = ofiSolicitacaoModulo.ExisteTipoServico(parametros.Empresa, parametros.Revenda, parametros.Contato.Value, TipoServicoOficinaEnum.Revisao.ObterDescricao());

            /**** Carrega Perguntas ****/
            carregaParametrosValoresOrcamento.Perguntas = CarregaPerguntas();

            /**** Carrega Mensagens ****/
            carregaParametrosValoresOrcamento.Mensagens = CarregaMensagens(parametros.Empresa, parametros.Revenda, parametros.Contato.Value);

            return carregaParametrosValoresOrcamento;
        }

        private Perguntas CarregaPerguntas()
        {
            Perguntas perguntas = new Perguntas();

            List<OpcaoResposta> opcaoResposta = new List<OpcaoResposta>();
            opcaoResposta.Add(new OpcaoResposta()
            {
                Opcao = "Sim",
                Valor = true
            });
            opcaoResposta.Add(new OpcaoResposta()
            {
                Opcao = "Não",
                Valor = false
            });

            return perguntas;
        }

        private MensagensMobile CarregaMensagens(int pEmpresa, int pRevenda, Int64 pContato)
        {
            MensagensMobile mensagensMobile = new MensagensMobile();

            return mensagensMobile;
        }
    }
}
