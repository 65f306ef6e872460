using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.BeltaroPromo;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Results.BeltaroPromo.Motor;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Serialization;

namespace MelveLin.Application.BeltaroPromo.Motor
{
    /// <summary>
    /// Client of the Beltaro Promo promotions engine. It builds the XML "message" of the current
    /// sale (parts from BeltaroPromoMotorPecasModulo, customer from BeltaroPromoMotorClienteModulo,
    /// coupon and loyalty card from the request), posts it to URL_MOTOR of
    /// GER_PARAMETRO_BELTARO_PROMO and reads the engine's reply.
    /// </summary>
    public class BeltaroPromoMotorModulo : BaseModulo, IBeltaroPromoMotorModulo
    {
        /// <summary>
        /// Message status while a sale is still being built; the parts query reads the open
        /// counter/service lines for it.
        /// </summary>
        public const string STATUS_VENDA = "sales";

        /// <summary>
        /// Message status of an invoiced sale; the parts query then reads the invoice items.
        /// </summary>
        public const string STATUS_FATURADO = "paid";

        /// <summary>
        /// NORVINO_PROMO_PECA/SERVICO status set when the sale goes to the cashier (see
        /// CompartilhadoPecasFaturamentoModulo), and the one set once the engine got the sale.
        /// </summary>
        private const string STATUS_FRENTE_CAIXA = "frentecaixa";
        private const string STATUS_ENVIADO = "enviado";

        private readonly BeltaroPromoMotorPecasModulo beltaroPromoMotorPecasModulo;
        private readonly BeltaroPromoMotorClienteModulo beltaroPromoMotorClienteModulo;

        public BeltaroPromoMotorModulo() : this(null) { }

        public BeltaroPromoMotorModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.beltaroPromoMotorPecasModulo = new BeltaroPromoMotorPecasModulo(this.DbContext);
            this.beltaroPromoMotorClienteModulo = new BeltaroPromoMotorClienteModulo(this.DbContext);
        }

        #region Motor

        /// <summary>
        /// Evaluates the sale in the engine and returns its reply as it came.
        /// </summary>
        public BeltaroPromoMessageResult Sales(BeltaroPromoBaseRequest request)
        {
            return this.EnviaMensagem(request, STATUS_VENDA, true, null).PromoMessageResult;
        }

        /// <summary>
        /// Sends the sale with the coupon of the request, so the reply says whether the engine
        /// accepts it (Loyalty.Coupons) or why not (Loyalty.Errors).
        /// </summary>
        public BeltaroPromoMotorResult ValidarRequisicao(BeltaroPromoBaseRequest request, IDbTransaction transaction = null)
        {
            return this.EnviaMensagem(request, STATUS_VENDA, false, transaction);
        }

        /// <summary>
        /// Asks the engine for the customer's loyalty card.
        /// </summary>
        public BeltaroPromoMotorResult ConsultaCartao(BeltaroPromoBaseRequest request, bool throwException)
        {
            return this.EnviaMensagemCartao(request, "query", throwException);
        }

        /// <summary>
        /// Creates the customer's loyalty card in the engine (used after ack 9500, card not found).
        /// </summary>
        public BeltaroPromoMotorResult CriaCartao(BeltaroPromoBaseRequest request, bool throwException)
        {
            return this.EnviaMensagemCartao(request, "new", throwException);
        }

        /// <summary>
        /// The options (groups of benefits) the engine offers for the sale, the suggestions, and
        /// the option chosen so far in the attendance. Empty when the engine is off for the company.
        /// </summary>
        public BeltaroPromoItemPromocaoModel ObterOpcoes(BeltaroPromoBaseRequest request, bool throwException = false, IDbTransaction transaction = null)
        {
            var retorno = new BeltaroPromoItemPromocaoModel
            {
                Sugestoes = new List<BeltaroPromoItemSugestaoModel>(),
                Opcoes = new List<BeltaroPromoItemOpcaoModel>(),
                OpcaoSelecionadaAtendimento = -1
            };

            if (!BeltaroPromoUtils.BeltaroPromoAtivo(request.Empresa))
            {
                return retorno;
            }

            BeltaroPromoMotorResult result = this.EnviaMensagem(request, STATUS_VENDA, throwException, transaction);
            BeltaroPromoMessageResult mensagem = result.PromoMessageResult;

            if (mensagem == null)
            {
                return retorno;
            }

            retorno.Sugestoes = mensagem.Suggestions?.Promo?
                .Select(x => new BeltaroPromoItemSugestaoModel { Sugestao = x.Descriptor })
                .ToList() ?? new List<BeltaroPromoItemSugestaoModel>();

            // Each "optional" element is one option, numbered in the order received. Promotions
            // sent straight under "message" apply without a choice and make option 0.
            List<List<BeltaroPromoPromoResult>> grupos = mensagem.Optional?.Count > 0
                ? mensagem.Optional.Select(x => x.Promo ?? new List<BeltaroPromoPromoResult>()).ToList()
                : (mensagem.Promo?.Count > 0 ? new List<List<BeltaroPromoPromoResult>> { mensagem.Promo } : new List<List<BeltaroPromoPromoResult>>());

            BeltaroPromoItemModel item = request.Peca ?? request.Servico;

            for (int opcao = 0; opcao < grupos.Count; opcao++)
            {
                retorno.Opcoes.Add(new BeltaroPromoItemOpcaoModel
                {
                    Opcao = opcao,
                    Sequencia = item != null ? 99999 : 0,
                    MapVersion = mensagem.Mapversion,
                    QuantidadeSolicitada = (decimal)(item?.Quantidade ?? 0),
                    ValUnitario = (decimal)(item?.ValorUnitario ?? 0),
                    IdLog = result.Log?.Id,
                    Beneficios = ObterBeneficios(grupos[opcao])
                });
            }

            retorno.OpcaoSelecionadaAtendimento = request.OpcaoSelecionada?.Opcao
                                                  ?? this.OterOpcaoAtendimento(request.Empresa, request.Revenda, request.Contato, transaction);
            retorno.OpcaoSelecionada = retorno.Opcoes.Find(x => x.Opcao == retorno.OpcaoSelecionadaAtendimento)
                                       ?? retorno.Opcoes.FirstOrDefault();

            return retorno;
        }

        /// <summary>
        /// Benefits of a group of promotions, one per item the benefit applies to (matched to the
        /// sale's items by Sequencia = item seq).
        /// </summary>
        public static List<BeltaroPromoBeneficioItemModel> ObterBeneficios(IEnumerable<BeltaroPromoPromoResult> promocoes)
        {
            var beneficios = new List<BeltaroPromoBeneficioItemModel>();

            foreach (BeltaroPromoPromoResult promo in promocoes ?? Enumerable.Empty<BeltaroPromoPromoResult>())
            {
                foreach (BeltaroPromoBenefitResult beneficio in promo.Benefit ?? new List<BeltaroPromoBenefitResult>())
                {
                    foreach (BeltaroPromoApplyItemResult aplicado in beneficio.Apply?.Item ?? new List<BeltaroPromoApplyItemResult>())
                    {
                        beneficios.Add(new BeltaroPromoBeneficioItemModel
                        {
                            Promocao = promo.Id,
                            TipoBeneficio = beneficio.BenefitType,
                            Mensagem = beneficio.DisplayMessage ?? beneficio.Name,
                            Beneficio = beneficio.Nro,
                            Quantidade = aplicado.Qty,
                            Percentual = beneficio.DiscountPercentage,
                            Valor = (double)aplicado.Value,
                            Sequencia = aplicado.Seq
                        });
                    }
                }
            }

            return beneficios;
        }

        /// <summary>
        /// Raises the engine's errors for the sale (412 with the engine's message), so the sale is
        /// not closed with promotions the engine refuses.
        /// </summary>
        public void ValidaBeltaroPromo(BeltaroPromoBaseRequest request, IDbTransaction transaction = null)
        {
            if (!BeltaroPromoUtils.BeltaroPromoAtivo(request.Empresa))
            {
                return;
            }

            this.ObterOpcoes(request, true, transaction);
        }

        /// <summary>
        /// Marks the attendance's promotion rows as sent to the cashier; the integration job sends
        /// them to the engine once invoiced.
        /// </summary>
        public void AtualizaStatusBeltaroPromo(int empresa, int revenda, long Contato, IDbTransaction transaction = null)
        {
            foreach (string tabela in new[] { "NORVINO_PROMO_PECA", "NORVINO_PROMO_SERVICO" })
            {
                string sql = $@"UPDATE {tabela} SET
                                       DTA_ATUALIZACAO = :dtaAtualizacao,
                                       STATUS = :status
                                 WHERE EMPRESA = :empresa
                                   AND REVENDA = :revenda
                                   AND CONTATO = :contato";

                this.DbContext.Execute(sql, new
                {
                    dtaAtualizacao = DateTime.Now,
                    status = STATUS_FRENTE_CAIXA,
                    empresa,
                    revenda,
                    contato = Contato
                }, transaction);
            }
        }

        /// <summary>
        /// Option stored for the attendance (parts first, then services), or -1 when none.
        /// </summary>
        public int OterOpcaoAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sql = @"SELECT COALESCE(MAX(LPPP.OPCAO_SELECIONADA),-1)
                             FROM NORVINO_PROMO_PEC_PROMOCAO LPPP
                            INNER JOIN NORVINO_PROMO_PECA LPP ON (LPP.ID = LPPP.ID_NORVINO_PROMO_PECA)
                            WHERE LPP.EMPRESA = :empresa
                              AND LPP.REVENDA = :revenda
                              AND LPP.CONTATO = :contato";

            int opcao = this.DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, contato }, transaction);

            if (opcao == -1)
            {
                sql = @"SELECT COALESCE(MAX(LPSP.OPCAO_SELECIONADA),-1)
                          FROM NORVINO_PROMO_SER_PROMOCAO LPSP
                         INNER JOIN NORVINO_PROMO_SERVICO LPS ON (LPS.ID = LPSP.ID_NORVINO_PROMO_SERVICO)
                         WHERE LPS.EMPRESA = :empresa
                           AND LPS.REVENDA = :revenda
                           AND LPS.CONTATO = :contato";

                opcao = this.DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, contato }, transaction);
            }

            return opcao;
        }

        /// <summary>
        /// Service type the engine works with for the attendance: 'B' for a counter sale (origin
        /// P), otherwise the TIPO_SERVICO_OS of its first service request.
        /// </summary>
        public string RetornarTipoServicoOS(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sql = @"SELECT CASE
                                      WHEN OA.ORIGEM = 'P' THEN 'B'
                                      ELSE OS.TIPO_SERVICO_OS
                                  END
                             FROM OFI_ATENDIMENTO OA
                             LEFT JOIN OFI_SOLICITACAO OS ON (OS.EMPRESA = OA.EMPRESA AND OS.REVENDA = OA.REVENDA AND OS.CONTATO = OA.CONTATO AND OS.NRO_SOLICITACAO = 1)
                            WHERE OA.EMPRESA = :empresa
                              AND OA.REVENDA = :revenda
                              AND OA.CONTATO = :contato";

            return this.DbContext.ExecuteScalar<string>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Promotion discount stored on a requested part (NORVINO_PROMO_PECA of that request line),
        /// 0 when it has none.
        /// </summary>
        public decimal ObterValDescontoPromoPeca(OfiPecaSolicitadaModel ofiPecaSolicitada, IDbTransaction transaction = null)
        {
            string sql = @"SELECT COALESCE(SUM(LPP.VAL_DESCONTO),0)
                             FROM NORVINO_PROMO_PECA LPP
                            WHERE LPP.EMPRESA = :Empresa
                              AND LPP.REVENDA = :Revenda
                              AND LPP.CONTATO = :Contato
                              AND LPP.NRO_SOLICITACAO = :NroSolicitacao
                              AND LPP.NRO_LANCAMENTO_SOL = :NroLancamento
                              AND LPP.ITEM_ESTOQUE = :ItemEstoque";

            return this.DbContext.ExecuteScalar<decimal>(sql, new
            {
                ofiPecaSolicitada.Empresa,
                ofiPecaSolicitada.Revenda,
                ofiPecaSolicitada.Contato,
                ofiPecaSolicitada.NroSolicitacao,
                ofiPecaSolicitada.NroLancamento,
                ofiPecaSolicitada.ItemEstoque
            }, transaction);
        }

        #endregion

        #region Integracao

        /// <summary>
        /// Sends to the engine the invoiced sales whose promotions went to the cashier and were not
        /// sent yet, then stamps their rows with the send date and the engine's transaction.
        /// </summary>
        public void ProcessarIntegracaoBeltaroPromo()
        {
            string sql = @"SELECT DISTINCT EMPRESA Empresa, REVENDA Revenda, CONTATO Contato
                             FROM NORVINO_PROMO_PECA
                            WHERE STATUS = :status
                              AND DTA_ENVIO IS NULL
                            UNION
                           SELECT DISTINCT EMPRESA Empresa, REVENDA Revenda, CONTATO Contato
                             FROM NORVINO_PROMO_SERVICO
                            WHERE STATUS = :status
                              AND DTA_ENVIO IS NULL";

            List<BeltaroPromoAtendimentoModel> pendentes = this.DbContext.ObterLista<BeltaroPromoAtendimentoModel>(sql, new { status = STATUS_FRENTE_CAIXA });
            var erros = new List<string>();

            foreach (BeltaroPromoAtendimentoModel atendimento in pendentes)
            {
                try
                {
                    if (!BeltaroPromoUtils.BeltaroPromoAtivo(atendimento.Empresa))
                    {
                        continue;
                    }

                    var request = new BeltaroPromoBaseRequest
                    {
                        Empresa = atendimento.Empresa,
                        Revenda = atendimento.Revenda,
                        Contato = atendimento.Contato,
                        Devolucao = false,
                        InitTck = false
                    };

                    // Nothing invoiced yet for the attendance: it is tried again on the next run.
                    if (this.beltaroPromoMotorPecasModulo.ObterPecasParaConsultaNoMotorBeltaroPromo(request, STATUS_FATURADO).Count == 0)
                    {
                        continue;
                    }

                    BeltaroPromoMotorResult result = this.EnviaMensagem(request, STATUS_FATURADO, true, null);

                    foreach (string tabela in new[] { "NORVINO_PROMO_PECA", "NORVINO_PROMO_SERVICO" })
                    {
                        string sqlEnvio = $@"UPDATE {tabela} SET
                                                    DTA_ENVIO = :dtaEnvio,
                                                    STATUS = :status,
                                                    TRANSACAO = :transacao
                                              WHERE EMPRESA = :empresa
                                                AND REVENDA = :revenda
                                                AND CONTATO = :contato
                                                AND DTA_ENVIO IS NULL";

                        this.DbContext.Execute(sqlEnvio, new
                        {
                            dtaEnvio = DateTime.Now,
                            status = STATUS_ENVIADO,
                            transacao = result.PromoMessageResult?.Transaction,
                            empresa = atendimento.Empresa,
                            revenda = atendimento.Revenda,
                            contato = atendimento.Contato
                        });
                    }
                }
                catch (Exception ex)
                {
                    // One attendance the engine refuses does not hold back the others.
                    erros.Add($"Empresa {atendimento.Empresa} Revenda {atendimento.Revenda} Contato {atendimento.Contato}: {ex.Message}");
                }
            }

            if (erros.Count > 0)
            {
                throw new BeltaroException(string.Join(Environment.NewLine, erros), null, 412);
            }
        }

        #endregion

        #region Mensagem

        private GerParametroBeltaroPromoModel ObterParametros(int empresa, IDbTransaction transaction = null)
        {
            string sql = @"SELECT EMPRESA Empresa,
                                  COMPANY_ID CompanyId,
                                  URL_MOTOR UrlMotor,
                                  CARTAO_FIDELIDADE CartaoFidelidade,
                                  TIPO_CARTAO_FIDELIDADE TipoCartaoFidelidade
                             FROM GER_PARAMETRO_BELTARO_PROMO
                            WHERE EMPRESA = :empresa";

            GerParametroBeltaroPromoModel parametros = this.DbContext.Obter<GerParametroBeltaroPromoModel>(sql, new { empresa }, transaction);

            if (string.IsNullOrWhiteSpace(parametros?.UrlMotor) || string.IsNullOrWhiteSpace(parametros?.CompanyId))
            {
                throw new BeltaroException("Parâmetros do Beltaro Promo (URL do motor e Company Id) não informados para a empresa " + empresa + ".", null, 412);
            }

            return parametros;
        }

        /// <summary>
        /// Header of every message: company, store (revenda), terminal (user), time and id.
        /// </summary>
        private BeltaroPromoMessageRequest MontaCabecalho(BeltaroPromoBaseRequest request, GerParametroBeltaroPromoModel parametros, string status)
        {
            return new BeltaroPromoMessageRequest
            {
                CompanyId = parametros.CompanyId,
                Store = request.Revenda.ToString(),
                Terminal = request.Usuario.ToString(),
                Datetime = (request.DataOperacao ?? DateTime.Now).ToString("yyyy-MM-ddTHH:mm:ss"),
                MessageId = Guid.NewGuid().ToString(),
                Status = status,
                Response = true,
                Evaluate = true,
                InitTck = request.InitTck,
                VoidTrx = request.Devolucao,
                MapVersion = request.MapVersion
            };
        }

        private BeltaroPromoMotorResult EnviaMensagem(BeltaroPromoBaseRequest request, string status, bool throwException, IDbTransaction transaction)
        {
            GerParametroBeltaroPromoModel parametros = this.ObterParametros(request.Empresa, transaction);
            BeltaroPromoMessageRequest mensagem = this.MontaCabecalho(request, parametros, status);

            mensagem.ItemAdd = this.beltaroPromoMotorPecasModulo.ObterPecasParaConsultaNoMotorBeltaroPromo(request, status, transaction).ToList();

            BeltaroPromoMessageCustomerAdd cliente = this.beltaroPromoMotorClienteModulo.ObterClienteParaConsultaNoMotorBeltaroPromo(request.Empresa, request.Revenda, request.Contato, request.Cliente, transaction);
            if (cliente != null)
            {
                mensagem.CustomerAdd = cliente;
            }

            if (request.Cupom != null && !request.Cupom.RemoverCupom && !string.IsNullOrEmpty(request.Cupom.Cupom))
            {
                mensagem.CouponAdd = new BeltaroPromoMessageCouponAdd
                {
                    Seq = 1,
                    Id = request.Cupom.Cupom,
                    Type = request.Cupom.Tipo,
                    Amount = request.Cupom.Valor,
                    Qty = 1
                };
            }

            if (request.Cartao != null && !request.Cartao.RemoverCartao && !string.IsNullOrEmpty(request.Cartao.Cartao))
            {
                mensagem.LoyaltycardAdd = new List<BeltaroPromoMessageLoyaltycardAdd>
                {
                    new BeltaroPromoMessageLoyaltycardAdd
                    {
                        Seq = 1,
                        Id = request.Cartao.Cartao,
                        Type = request.Cartao.Tipo ?? parametros.TipoCartaoFidelidade,
                        Amount = request.Cartao.Saldo,
                        ConsumeAmount = request.Cartao.Valor
                    }
                };
            }

            if (request.OpcaoSelecionada != null)
            {
                mensagem.ChosenOption = request.OpcaoSelecionada.Opcao;
            }

            return this.Envia(parametros.UrlMotor, mensagem, throwException);
        }

        private BeltaroPromoMotorResult EnviaMensagemCartao(BeltaroPromoBaseRequest request, string statusCartao, bool throwException)
        {
            GerParametroBeltaroPromoModel parametros = this.ObterParametros(request.Empresa);
            BeltaroPromoMessageRequest mensagem = this.MontaCabecalho(request, parametros, STATUS_VENDA);

            BeltaroPromoMessageCustomerAdd cliente = this.beltaroPromoMotorClienteModulo.ObterClienteParaConsultaNoMotorBeltaroPromo(request.Empresa, request.Revenda, request.Contato, request.Cliente);
            if (cliente == null)
            {
                throw new BeltaroException("Cliente do atendimento não encontrado para consulta do cartão fidelidade.", null, 412);
            }

            mensagem.CustomerAdd = cliente;
            mensagem.LoyaltycardAdd = new List<BeltaroPromoMessageLoyaltycardAdd>
            {
                new BeltaroPromoMessageLoyaltycardAdd
                {
                    Seq = 1,
                    // The card is the customer's: its id is the customer code sent in customer-add.
                    Id = request.Cartao?.Cartao ?? request.Cliente?.ToString() ?? cliente.Id,
                    Type = request.Cartao?.Tipo ?? parametros.TipoCartaoFidelidade,
                    Status = statusCartao
                }
            };

            return this.Envia(parametros.UrlMotor, mensagem, throwException);
        }

        /// <summary>
        /// Posts the message as XML to the engine and reads its XML reply. With throwException,
        /// the engine's ack and loyalty errors are raised as 412.
        /// </summary>
        private BeltaroPromoMotorResult Envia(string urlMotor, BeltaroPromoMessageRequest mensagem, bool throwException)
        {
            string xmlEnvio = SerializaMensagem(mensagem);
            string xmlRetorno;

            using (var httpClient = new HttpClient())
            using (var conteudo = new StringContent(xmlEnvio, Encoding.UTF8, "application/xml"))
            {
                HttpResponseMessage resposta = httpClient.PostAsync(urlMotor, conteudo).GetAwaiter().GetResult();
                xmlRetorno = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                if (!resposta.IsSuccessStatusCode)
                {
                    throw new BeltaroException($"Motor Beltaro Promo respondeu {(int)resposta.StatusCode}: {xmlRetorno}", null, 503);
                }
            }

            var result = new BeltaroPromoMotorResult
            {
                PromoMessageResult = DeserializaRetorno(xmlRetorno)
            };

            if (throwException)
            {
                VerificaErros(result.PromoMessageResult);
            }

            return result;
        }

        public static string SerializaMensagem(BeltaroPromoMessageRequest mensagem)
        {
            var serializer = new XmlSerializer(typeof(BeltaroPromoMessageRequest));
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");

            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, mensagem, namespaces);
                return writer.ToString();
            }
        }

        public static BeltaroPromoMessageResult DeserializaRetorno(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }

            var serializer = new XmlSerializer(typeof(BeltaroPromoMessageResult));
            using (var reader = new StringReader(xml))
            {
                return (BeltaroPromoMessageResult)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Raises the message's ack, then its loyalty errors (one line per error), as 412.
        /// </summary>
        public static void VerificaErros(BeltaroPromoMessageResult mensagem)
        {
            if (mensagem == null)
            {
                return;
            }

            BeltaroPromoAckModulo.AckException(mensagem.Ack);

            List<BeltaroPromoErrorResult> erros = mensagem.Loyalty?.Errors?.Error;
            if (erros?.Count > 0)
            {
                string texto = string.Join(Environment.NewLine, erros.Select(x => BeltaroPromoAckModulo.AckMessageException(x.Ack)));
                throw new BeltaroException(texto, null, 412);
            }
        }

        #endregion
    }
}
