/*
 * Reads a contact's link to an Auto Busca order and that order's data for one company (Empresa)
 * and store (Revenda). VerificaIntegracaoAutoBuscaPendente, BuscaClienteAutoBusca and
 * GetInformacoesAutoBusca first call RevendaIntegraAutoBusca, which needs both the store's MARCA
 * setting from GerRevendaModulo to equal one fixed brand value and
 * FOR_PARAMETRO.INTEGRA_AUTO_BUSCA to be 'S'. Contact status and order number come from
 * CAC_CONTATO through GetInformacoesAutoBuscaDoContato, which throws when the contact row is
 * missing. The order number read there then selects the order row, or is handed to other modules,
 * to build the result. No state is kept between calls beyond the DbContext inherited from
 * BaseModulo.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Pecas.Modulos
{
    public class PecAutoBuscaModulo : BaseModulo
    {
        /// <summary>
        /// Verifica se determinado contato tem pedido aguardando integração do Auto Busca e retorna a observação
        /// </summary>
        public string VerificaIntegracaoAutoBuscaPendente(DadosIdentificacaoAtendimentoModel dadosIdentificacao)
        {
            // When the store does not integrate, this method returns an empty string instead of
            // throwing, unlike BuscaClienteAutoBusca and GetInformacoesAutoBusca.
            if (RevendaIntegraAutoBusca(dadosIdentificacao))
            {
                // Throws with code 412 if the contact does not exist, so a missing contact reaches
                // the caller as an error rather than as an empty observation.
                ConfiguracaoAutoBuscaModel configuracoesAutoBusca = GetInformacoesAutoBuscaDoContato(dadosIdentificacao);
                // The status is lowercased before comparison, so any casing of this value matches.
                // Null or empty status skips the check. A match stops romaneio emission with code
                // 412.
                if (!string.IsNullOrEmpty(configuracoesAutoBusca.StatusAutoBusca) && configuracoesAutoBusca.StatusAutoBusca.ToLower() == "integrado_aguardando_boleto")
                {
                    throw new BeltaroException("O pedido no Auto Busca encontra-se com status <INTEGRADO - AGUARDANDO BOLETO>.\r\nNão será possível emitir o romaneio.", "", null, 412);
                }

                // A contact with no linked order number gets the empty string returned at the end.
                if (configuracoesAutoBusca.NumeroDeOrdem != null)
                {
                    // ObservacaoAutoBusca substitutes an empty model when no order row matches, so
                    // this property read always has an object to read from.
                    return ObservacaoAutoBusca(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, (long)configuracoesAutoBusca.NumeroDeOrdem).ObservacaoAutoBusca;
                }
            }

            return "";
        }

        /// <summary>
        /// Looks up the order number stored on one contact row; the nullable type lets a contact
        /// with no linked order come back as null.
        /// </summary>
        public long? NumeroDeOrdemAutoBusca(int empresa, int revenda, long contato)
        {

            string query = @"SELECT ORDER_ID_AUTO_BUSCA FROM CAC_CONTATO 
            WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato";

            return DbContext.ObterScalar<long?>(query, new
            {
                empresa,
                revenda,
                contato
            });
        }

        /// <summary>
        /// Column aliases map the order row onto IdentificadorAutoBuscaModel properties; the row is
        /// chosen by company, store and order id.
        /// </summary>
        public IdentificadorAutoBuscaModel ObservacaoAutoBusca(int empresa, int revenda, long numeroDeOrdem)
        {
            string query =
                @"SELECT PUBLIC_ID IdPublico, SHIPMENT_CODE ModalidadeEntrega, ORDER_INSTRUCTIONS InstrucoesEntrega, PAYMENT_CODE FormaDePagamento,
						CUSTOMER_NAME NomeCliente FROM FOR_AUTO_BUSCA_PEDIDO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND ORDER_ID = :numeroDeOrdem ";

            IdentificadorAutoBuscaModel dadosAutoBusca = DbContext.Obter<IdentificadorAutoBuscaModel>(query, new { empresa, revenda, numeroDeOrdem });

            // A missing order row becomes an empty model, so callers can read its properties
            // without a null check.
            if(dadosAutoBusca == null)
            {
                dadosAutoBusca = new IdentificadorAutoBuscaModel();
            }

            return dadosAutoBusca;
        }

        /// <summary>
        /// The parameters :Empresa, :Revenda and :Contato are bound from the properties of
        /// dadosIdentificacao with the same names.
        /// </summary>
        public ConfiguracaoAutoBuscaModel GetInformacoesAutoBuscaDoContato(DadosIdentificacaoAtendimentoModel dadosIdentificacao)
        {

            string queryInformacoesAutoBusca = @"SELECT STATUS_AUTO_BUSCA StatusAutoBusca, 
						ORDER_ID_AUTO_BUSCA NumeroDeOrdem, DTA_STATUS_AUTO_BUSCA DataStatusAutoBusca    FROM CAC_CONTATO 
						WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";

            ConfiguracaoAutoBuscaModel configuracoesAutoBusca = DbContext.Obter<ConfiguracaoAutoBuscaModel>(queryInformacoesAutoBusca, dadosIdentificacao);
            // No matching contact row is reported with code 412 and a message naming contact,
            // company and store.
            if (configuracoesAutoBusca == null)
            {
                throw new BeltaroException(
                    $"Não foi localizado o contato {dadosIdentificacao.Contato} em {dadosIdentificacao.Empresa}.{dadosIdentificacao.Revenda}.", "", null, 412);
            }
            return configuracoesAutoBusca;
        }

        /// <summary>
        /// Unlike the other entry points, this method does not check RevendaIntegraAutoBusca first.
        /// </summary>
        public PecAutoBuscaModel GetDetalhesAutoBusca(DadosIdentificacaoAtendimentoModel dadosIdentificacao)
        {

            ConfiguracaoAutoBuscaModel configuracoesAutoBusca = GetInformacoesAutoBuscaDoContato(dadosIdentificacao);

            IdentificadorAutoBuscaModel dadosIdAutoBusca;
            // Without an order number the order lookup is skipped and an empty model is used, so
            // InformacoesAutoBusca is never null.
            if (configuracoesAutoBusca.NumeroDeOrdem != null)
            {
                dadosIdAutoBusca = ObservacaoAutoBusca(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, (long)configuracoesAutoBusca.NumeroDeOrdem);
            }
            else
            {
                dadosIdAutoBusca = new IdentificadorAutoBuscaModel();
            }


            return new PecAutoBuscaModel
            {
                NumeroDeOrdem = configuracoesAutoBusca.NumeroDeOrdem,
                StatusAutoBusca = configuracoesAutoBusca.StatusAutoBusca,
                DataStatusAutoBusca = configuracoesAutoBusca.DataStatusAutoBusca,
                InformacoesAutoBusca = dadosIdAutoBusca
            };

        }

        /// <summary>
        /// Busca cliente associado ao pedido do autobusca e traz informações Básicas do Contato.
        /// </summary>
        public BuscaClienteAtendimentoBalcaoAutoBuscaModel BuscaClienteAutoBusca(ForAutoBuscaPedidoBaseModel dadosIdentificacao)
        {
            // A store without the integration falls through to the exception at the end of the
            // method.
            if (RevendaIntegraAutoBusca(dadosIdentificacao))
            {
                // Zero here means no contact carries this order id.
                long contato = GetContatoParaAutoBusca(dadosIdentificacao);

                ConsultaClientesModulo modulo = new ConsultaClientesModulo();

                BuscaClienteAtendimentoBalcaoAutoBuscaModel dadosCliente = new BuscaClienteAtendimentoBalcaoAutoBuscaModel
                {
                    Contato = contato

                };

                // For contact 0 the client search is skipped and an empty list is returned
                // together with Contato = 0.
                if (contato == 0)
                {
                    dadosCliente.DadosClienteAtendimento = new List<BuscaClienteAtendimentoBalcaoModel>();

                    return dadosCliente;
                }

                // The client search is limited to the resolved contact and the request's company
                // and store.
                dadosCliente.DadosClienteAtendimento = modulo.BuscaClienteAtendimentoBalcao(new DadosPesquisaClienteAtendimentoBalcaoModel
                {
                    Contato = contato,
                    Empresa = dadosIdentificacao.Empresa,
                    Revenda = dadosIdentificacao.Revenda
                });
                return dadosCliente;
            }
            else
            {
                throw new BeltaroException($"Empresa.Revenda [{dadosIdentificacao.Empresa}.{dadosIdentificacao.Revenda}] não usa integração com Auto Busca.", null, 412);
            }
        }

        /// <summary>
        /// Finds the contact whose ORDER_ID_AUTO_BUSCA equals the request's OrderId; the parameters
        /// are bound from properties of the same name.
        /// </summary>
        private long GetContatoParaAutoBusca(ForAutoBuscaPedidoBaseModel dadosIdentificacao)
        {

            string queryObterContato = @"SELECT CONTATO FROM CAC_CONTATO 
						WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ORDER_ID_AUTO_BUSCA = :OrderId";

            // A null result is mapped to 0, which BuscaClienteAutoBusca treats as no contact
            // found.
            return DbContext.ObterScalar<long?>(queryObterContato, dadosIdentificacao) ?? 0;
        }

        /// <summary>
        /// Retorna informações pertinentes ao Auto Busca associados a um contato.
        /// </summary>
        public PecInformacoesAutoBuscaModel GetInformacoesAutoBusca(DadosIdentificacaoAtendimentoModel dadosIdentificacao)
        {
            // A store without the integration goes to the exception at the end of the method.
            if (RevendaIntegraAutoBusca(dadosIdentificacao))
            {
                ConfiguracaoAutoBuscaModel configuracoesAutoBusca = GetInformacoesAutoBuscaDoContato(dadosIdentificacao);

                ForAutoBuscaPedidoBaseModel identificadorPedido;

                // The order identifier is built only when the contact has an order number.
                // Otherwise null is passed to both order lookups below.
                if (configuracoesAutoBusca.NumeroDeOrdem != null)
                {
                    identificadorPedido = new ForAutoBuscaPedidoBaseModel
                    {
                        Empresa = dadosIdentificacao.Empresa,
                        Revenda = dadosIdentificacao.Revenda,
                        OrderId = (long)configuracoesAutoBusca.NumeroDeOrdem
                    };
                }
                else
                {
                    identificadorPedido = null;
                }

                // Status, date and order number come from the contact row; the order header and
                // item list come from ForAutoBuscaPedidoModulo and ForAutoBuscaPedidoItemModulo.
                PecInformacoesAutoBuscaModel retorno = new PecInformacoesAutoBuscaModel
                {
                    NumeroDeOrdem = configuracoesAutoBusca.NumeroDeOrdem,
                    StatusAutoBusca = configuracoesAutoBusca.StatusAutoBusca,
                    DataStatusAutoBusca = configuracoesAutoBusca.DataStatusAutoBusca,
                    DadosAutoBuscaPedido = new ForAutoBuscaPedidoModulo().ObterRegistroForAutoBuscaPedido(identificadorPedido),
                    DadosAutoBuscaPedidoItens = new ForAutoBuscaPedidoItemModulo().ObterListaForAutoBuscaPedidoItem(identificadorPedido),
                };
                return retorno;
            }
            else
            {
                throw new BeltaroException($"Empresa.Revenda [{dadosIdentificacao.Empresa}.{dadosIdentificacao.Revenda}] não usa integração com Auto Busca.", null, 412);
            }
        }

        /// <summary>
        /// Both overloads have the same body and differ only in parameter type; each binds :Empresa
        /// and :Revenda from the given model.
        /// </summary>
        public bool RevendaIntegraAutoBusca(IdentificadorBaseAtendimentoModel dadosIdentificacao)
        {
            string marca = GerRevendaModulo.BuscaGerRevenda(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, "MARCA");

            // Stores of any other brand return false without reading FOR_PARAMETRO.
            if (marca == "FORD")
            {
                string queryFor = @"SELECT INTEGRA_AUTO_BUSCA FROM FOR_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

                char? integraAutoBusca = DbContext.ExecuteScalar<char?>(queryFor, dadosIdentificacao);
                // A null parameter counts as 'N', and only an uppercase 'S' returns true: 'S'
                // gives true, while 's', 'N' or no value give false.
                return 'S' == (integraAutoBusca ?? 'N');
            }
            return false;
        }

        /// <summary>
        /// Overload for callers that hold an order identifier instead of a service identification.
        /// </summary>
        public bool RevendaIntegraAutoBusca(ForAutoBuscaPedidoBaseModel dadosIdentificacao)
        {
            string marca = GerRevendaModulo.BuscaGerRevenda(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, "MARCA");

            if (marca == "FORD")
            {
                string queryFor = @"SELECT INTEGRA_AUTO_BUSCA FROM FOR_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

                char? integraAutoBusca = DbContext.ExecuteScalar<char?>(queryFor, dadosIdentificacao);
                return 'S' == (integraAutoBusca ?? 'N');
            }
            return false;
        }
    }
}
