/*
 * Builds the screen state for the cadastral-analysis step of a vehicle proposal and runs related
 * database lookups, all through DbContext with named parameters bound from a request object or an
 * anonymous object. InicializaAnaliseCadastral gets the integration code, turns it into captions
 * through the private text helpers, reads the first negotiation row, and then sets the send and
 * reset button flags from that code, the send date and the proposal situation. The other public
 * methods are separate lookups: whether a contact file exists, whether open internal service
 * orders block cancellation, the item series of a vehicle, and the negotiation data that sets the
 * grpDDXSinal caption. The two private sales-order readers share an operation code with it: 'B'
 * loads a row, 'L' clears. They write their results into instance fields (lblPedidoSales,
 * mmoSalesObservacao, EdtPedidoSalesForceChr) that the rest of the partial class reads, so the
 * order of calls decides what those fields show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class PropostaGeralModulo : BaseModulo
    {
        #region Métodos
        /// <summary>
        /// Fills a fresh InicializaAnaliseCadastralModel in a fixed order: captions first, then
        /// dates and approval text from the negotiation, then button flags. The flags depend on the
        /// send date read earlier, so the negotiation lookup must stay before the
        /// integration-specific block.
        /// </summary>
        public InicializaAnaliseCadastralModel InicializaAnaliseCadastral(AnaliseCadastralRequestModel request)
        {
            InicializaAnaliseCadastralModel retorno = new InicializaAnaliseCadastralModel();

            // A new ManutencaoPropostaModulo is created only to get the integration code for this
            // company and dealer. Every caption and flag below branches on this one integer.
            int integracaoFi = new VeiculoCompartilhado.Modulo.ManutencaoPropostaModulo().IntegracaoFi(request.Empresa, request.Revenda);

            retorno.GrpAnaliseCadastralTexto = RetornaTextoGrpAnaliseCadastra(integracaoFi);

            // RetornaTextoGrpAnaliseCadastra always starts from a fixed non-empty label and only
            // appends to it. That makes this test true for every integration code, including codes
            // with no matching case.
            retorno.GrpAnaliseCadastralVisivel = !string.IsNullOrWhiteSpace(retorno.GrpAnaliseCadastralTexto);

            // Code 5 gives "7 - Portal Credere"; any other code, including 0 or unknown values,
            // gives "7 - Enviar Análise".
            retorno.BtnEnvioAnaliseTexto = RetornaTextoBtnEnvioAnalise(integracaoFi);

            // MinValue stands for "no send date". It stays in place when no negotiation row is
            // found or when the row's send date is null, and the check below treats both cases the
            // same way.
            DateTime dtEnvioAnalise = DateTime.MinValue;
            // Only the first element of the returned list is used. A null or empty list leaves the
            // date fields and the approval text at the model's defaults.
            List<VeiNegociacaoModel> lstNegociacao = GetNegociacao(request.Empresa, request.Revenda, request.Proposta, request.Negociacao);
            if (lstNegociacao != null && lstNegociacao.Any())
            {
                retorno.DbedtDataEnvio = lstNegociacao[0].DtaEnvioAnalise;
                retorno.DbedtDataAprFin = lstNegociacao[0].DtaAprFinanciamento;
                // A null approval code becomes a space, which RetornaDescSitucacao does not map,
                // so the combo text becomes an empty string.
                retorno.CbbAprFinanciamento = RetornaDescSitucacao(lstNegociacao[0].AprFinanciamento.GetValueOrDefault(' '));
                dtEnvioAnalise = lstNegociacao[0].DtaEnvioAnalise.GetValueOrDefault(DateTime.MinValue);
            }

            // These defaults (send enabled, reset hidden) stand for every integration code outside
            // the range checked below.
            retorno.BtnEnvioAnaliseHabilitado = true;

            retorno.BtnResetFandiVisivel = false;
            //Integração F&I Avonale ou F&I Credere
            if (Enumerable.Range(4, 5).Contains(integracaoFi))
            {
                // Enumerable.Range(4, 5) yields 4, 5, 6, 7 and 8. For code 4, sending is allowed
                // only while no send date is recorded; for code 5, only after one exists. For
                // codes 6 to 8 neither side holds, so the send button is disabled. Example: code 4
                // with a stored send date evaluates to false || (true && false), which is false.
                retorno.BtnEnvioAnaliseHabilitado = (integracaoFi.Equals(5) && dtEnvioAnalise > DateTime.MinValue)
                                                    || (integracaoFi.Equals(4) && dtEnvioAnalise == DateTime.MinValue);

                // Reads the proposal situation with the request's Empresa, Revenda and Proposta as
                // parameters. A missing row or a null column is turned into an empty string, so
                // the Equals call below never runs on null.
                string situacao = DbContext.ObterScalar<string>(@"SELECT	SITUACAO
																	FROM	VEI_PROPOSTA
																	WHERE	EMPRESA = :Empresa
																		AND		REVENDA = :Revenda
																		AND		PROPOSTA = :Proposta", request) ?? "";
                // The reset button appears only when the proposal situation is exactly "0". Any
                // other value, or the empty fallback, hides it.
                retorno.BtnResetFandiVisivel = situacao.Equals("0");

                // && binds tighter than ||, so this reads as visible && (code 5 || (code 4 &&
                // permission 846 for the user)). The permission check runs only for code 4. Code 5
                // needs nothing beyond visibility, and codes 6 to 8 always leave reset disabled.
                retorno.BtnResetFandiHabilitado = retorno.BtnResetFandiVisivel && 
                                                  (integracaoFi.Equals(5) || integracaoFi.Equals(4) && new FuncoesGerais().PermissaoFuncao(request.Usuario, 846));
            }

            return retorno;
        }

        /// <summary>
        /// Maps the one-character approval code to its display text. The dictionary is rebuilt on
        /// every call. Any code not in it, including the space used for null, returns an empty
        /// string.
        /// </summary>
        private string RetornaDescSitucacao(char aprFinanciamento)
        {
            Dictionary<char, string> _situacoes = new Dictionary<char, string>
            {
                { 'N' , "Não Avaliada"},
                { 'E' , "Em Avaliação"},
                { 'A' , "Aprovada"},
                { 'R' , "Rejeitada"}
            };
            if (!_situacoes.TryGetValue(aprFinanciamento, out string descSituacao)) return "";
            return descSituacao;
        }

        /// <summary>
        /// Appends a suffix for integration codes 1 to 5. For 0 or any other value the bare label
        /// "Análise Cadastral" is returned, never null or empty.
        /// </summary>
        private string RetornaTextoGrpAnaliseCadastra(int integracaoFi)
        {
            string textoBtn = "Análise Cadastral";
            switch (integracaoFi)
            {
                case 1:
                    textoBtn += " - F&I Plus";
                    break;
                case 2:
                    textoBtn += " - F&I Brasil";
                    break;
                case 3:
                    textoBtn += " - 2Process";
                    break;
                case 4:
                    textoBtn += " - F&I Avonale";
                    break;
                case 5:
                    textoBtn += " - F&I Credere";
                    break;
            }
            return textoBtn;
        }

        private string RetornaTextoBtnEnvioAnalise(int integracaoFi)
        {
            string retorno = "7 - ";
            if (integracaoFi == 5)
            {
                retorno += "Portal Credere";
            }
            else
            {
                retorno += "Enviar Análise";
            }
            return retorno;
        }

        /// <summary>
        /// Returns true only when the contact file query yields a row whose EXISTE column is "S". A
        /// null row, meaning no match, gives false.
        /// </summary>
        public bool ExisteFichaProposta(int empresa, int revenda, int codProposta)
        {
            // The subquery takes MAX(CONTATO) from the proposal, so one contact value is compared
            // against CONTATO_PRINCIPAL even if several proposal rows match. The :empresa and
            // :revenda parameters are used in both the outer query and the subquery.
            IDictionary<string, object> row = DbContext.ToDictionary(@"select 'S' EXISTE from CAC_FICHA 
                                                where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and CONTATO_PRINCIPAL = (select MAX(CONTATO) from VEI_PROPOSTA
                                                                            where EMPRESA = :empresa
                                                                                and REVENDA = :revenda
                                                                                and PROPOSTA = :codProposta)",
                                                                                new { empresa = empresa, revenda = revenda, codProposta = codProposta });

            // Starts empty so that the final comparison gives false when no row came back.
            string existe = "";
            if (row != null)
            {
                existe = row["EXISTE"].ToString();
            }
            return existe.ToString() == "S";
        }

        /// <summary>
        /// Verifica se o veículo está relacionado em alguma  OS de Servico (interno, padrao ou standar) aberta, 
        /// quando isto ocorre a proposta não poderá ser cancelada.
        /// </summary>
        public string VerificaOSInterna(int empresa, int revenda, int codProposta, bool exception = true)
        {
            // Ties the proposal's vehicle to service orders through the chassis: proposal to
            // vehicle by VEICULO, vehicle to attendance by CHASSI, attendance to order by company,
            // dealer and contact. Proposals in situation '7' or '9' never match. Only orders with
            // SERVICO_INTERNO 1 or 8 whose SITUACAO_OS is not 7 or 9 count.
            string sql = @"SELECT VP.EMPRESA
                    FROM   VEI_VEICULO VV, 
                           OFI_ATENDIMENTO OA, 
                           OFI_ORDEM_SERVICO OOS, 
                           VEI_PROPOSTA VP 
                    WHERE VP.EMPRESA = :empresa
                      AND VP.REVENDA = :revenda
                      AND VP.PROPOSTA = :codProposta
                      AND VP.SITUACAO NOT IN ('7','9') 
                      AND VV.EMPRESA  = VP.EMPRESA 
                      AND VV.VEICULO  = VP.VEICULO 
                      AND OA.EMPRESA  = VP.EMPRESA 
                      AND OOS.SERVICO_INTERNO IN (1, 8) 
                      AND OA.CHASSI   = VV.CHASSI 
                      AND OOS.EMPRESA = OA.EMPRESA 
                      AND OOS.REVENDA = OA.REVENDA 
                      AND OOS.CONTATO = OA.CONTATO 
                      AND OOS.SITUACAO_OS NOT IN (7, 9)";

            // Any non-empty first column counts as a blocking order. The query selects VP.EMPRESA,
            // so the value itself is not used, only whether it exists.
            if (!string.IsNullOrEmpty(DbContext.ObterScalar<string>(sql, new
            {
                empresa,
                revenda,
                codProposta
            })))
            {
                // With exception left true the caller gets a BeltaroException. With false the same
                // message is returned as text so the caller can decide.
                if (exception) { throw new BeltaroException("Existe ordem de serviço interna para este veículo.", "", null); }
                return "Existe ordem de serviço interna para este veículo.";
            }
            // An empty string means no blocking order was found. Callers that pass exception =
            // false test for this value.
            return "";
        }

        /// <summary>
        /// Does nothing unless the instance flag bPvIntDDX is set and the operation is 'B'. In
        /// every other case grpDDXSinal keeps whatever value it had before.
        /// </summary>
        public void BuscaDadosDDX(char operacao, int empresa, int revenda, long proposta)
        {
            VwbDdxNegociacaoModel row = new VwbDdxNegociacaoModel();
            VwbDdxNegociacaoLinxpayModel beltaroPay = new VwbDdxNegociacaoLinxpayModel();
            // Both models are created up front, but row is replaced by the first query's result,
            // which can be null when no negotiation row matches.
            if (bPvIntDDX && operacao == 'B')
            {
                // Reads the negotiation view for the proposal. The CASE turns contact forms 3 and
                // 7 into labelled text and passes any other value through unchanged.
                row = DbContext.Obter<VwbDdxNegociacaoModel>(@"select  VDN.EMPRESA Empresa,
				                               VDN.REVENDA Revenda,
				                               VDN.ID_NEGOCIACAO IdNegociacao,
				                               VDN.PROPOSTA Proposta,
				                               VDN.CPF_VENDEDOR CpfVendedor,
				                               VDN.VIN Vin,
				                               VDN.ID_VEICULO IdVeiculo,
				                               VDN.CLIENTE_CPF ClienteCpf,
				                               VDN.DESCRICAO_PADRAO DescricaoPadrao,
				                               VDN.INICIATIVA Iniciativa,
				                               VDN.FORMA_CONTATO FormaContato,
				                               VDN.ORIGEM_TRAFEGO OrigemTrafego,
				                               VDN.SITUACAO Situacao,
				                               VDN.INTERESSE Interesse,
				                               VDN.VALOR_ENTRADA ValorEntrada,
				                               VDN.VALOR_BASICO ValorBasico,
				                               VDN.VALOR_COR ValorCor,
				                               VDN.VALOR_PACOTE ValorPacote,
				                               VDN.VALOR_OPCIONAIS ValorOpcionais,
				                               VDN.VALOR_BONUS ValorBonus,
				                               VDN.VALOR_DESCONTO ValorDesconto,
				                               VDN.VALOR_TOTAL ValorTotal,
				                               VDN.VALOR_FINANCIADO ValorFinanciado,
				                               VDN.VALOR_SINAL ValorSinal,
				                               VDN.NUM_PARCELAS NumParcelas,
				                               VDN.FINANCEIRA Financeira,
				                               VDN.FATOR Fator,
				                               VDN.VALOR_PARCELA ValorParcela,
				                               VDN.VALOR_RESIDUAL ValorResidual,
				                               VDN.TIPO_FINANCIAMENTO TipoFinanciamento,
				                               VDN.COND_PAGAMENTO CondPagamento,
				                               VDN.COMMENTS Comments,
				                               VDN.OBSERVACAO Observacao,
				                               VDN.VAL_USADO ValUsado,
				                                    case when VDN.FORMA_CONTATO = 3 then '3-Presencial'
				                                    when VDN.FORMA_CONTATO = 7 then '7-Feirão'
				                                    else VDN.FORMA_CONTATO end DES_FORMA_CONTATO 
				                                    from VWB_DDX_NEGOCIACAO VDN 
				                                    where VDN.EMPRESA  = :empresa 
				                                    and VDN.REVENDA  = :revenda
				                                    and VDN.PROPOSTA = :proposta ", 
									                                            new { empresa, revenda, proposta });

                // Uses the negotiation id from the first query as the key. row?.IdNegociacao sends
                // null when the first query found nothing. MODE_PAY 0 and 1 get labels in the
                // CASE; other values pass through.
                DbContext.Obter<VwbDdxNegociacaoLinxpayModel>(@"select VDNL.EMPRESA Empresa,
				                                                      VDNL.REVENDA Revenda,
				                                                      VDNL.ID_NEGOCIACAO IdNegociacao,
				                                                      VDNL.ID_LINXPAY IdLinxpay,
				                                                      VDNL.CREATED_AT CreatedAt,
				                                                      VDNL.INSTALLMENTS Installments,
				                                                      VDNL.AMOUNT Amount,
				                                                      VDNL.NSU Nsu,
				                                                      VDNL.AUTHORIZATION_CODE AuthorizationCode,
				                                                      VDNL.BRAND Brand,
				                                                      VDNL.MODE_PAY ModePay,
				                                                      case when VDNL.MODE_PAY = 0 then 'CRÉDITO'
				                                                      when VDNL.MODE_PAY = 1 then 'DÉBITO'
				                                                      else VDNL.MODE_PAY end DES_MODE_PAY 
				                                                      from VWB_DDX_NEGOCIACAO_LINXPAY VDNL
				                                                      where VDNL.EMPRESA  = :empresa
				                                                      and VDNL.REVENDA  = :revenda
				                                                      and VDNL.ID_NEGOCIACAO = :IdNegociacao ",
							    new { empresa,
						    revenda,
						    IdNegociacao = row?.IdNegociacao
					    });

                // The caption is set only when a negotiation row was found. Without one,
                // grpDDXSinal is left unchanged.
                if (row != null)
                {
                    // Only the empty string takes the plain caption. A null CondPagamento also
                    // differs from "", so it takes this branch and gets the prefix with nothing
                    // appended.
                    if (row.CondPagamento != "")
                    {
                        grpDDXSinal = "Sinal BeltaroPay - Condilão: " + row.CondPagamento;
                    }
                    else
                    {
                        grpDDXSinal = "Sinal BeltaroPay";
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the optional/series items of a vehicle by its model and by the edition recorded
        /// in OFI_FICHA_SEGUIMENTO for the same chassis. The vehicle code is passed as a string
        /// parameter.
        /// </summary>
        public string AtualizaItensSerie(int empresa, string veiculo)
        {
            // The query mixes a comma join of VEI_ITENS_SERIE with an explicit INNER JOIN. The
            // link between items and vehicle comes only from the EDICAO, MODELO and EMPRESA
            // conditions in the WHERE clause.
            string sql = @"SELECT VIS.OPCIONAL_SERIE 
                        FROM VEI_ITENS_SERIE VIS, VEI_VEICULO VV 
                        INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON VV.CHASSI = OFS.CHASSI 
                        WHERE VV.VEICULO = :veiculo 
                        AND VV.EMPRESA = :empresa
                        AND VIS.EDICAO = OFS.EDICAO 
                        AND VIS.MODELO = VV.MODELO 
                        AND VIS.EMPRESA = VV.EMPRESA";

            // Returns a single string, mapped from the OPCIONAL_SERIE column, rather than a list.
            return DbContext.Obter<string>(sql, new { empresa, veiculo });
        }

        #region Manipulacão SalesForce
        /// <summary>
        /// Metodo busca dados Sales Force
        /// </summary>
        /// <param name="request">Request SalesPedidoRequest</param>
        /// <returns>Retorna modelo RenSalesPedido</returns>
        private RenSalesPedidoModel BuscaDadosSalesForce(SalesPedidoRequest request)
        {

            // Stays empty unless the operation is 'B'. Only that branch builds the key used by the
            // order query.
            string numeroDN = "";
            // For an operation other than 'B' or 'L', neither branch assigns this, so the method
            // returns null.
            RenSalesPedidoModel row = null;

            if (request.Operacao.Equals('B'))
            {
                // NUMERO_DN is cast to numeric(8) before it is read as a string, so the digits
                // come back without the column's original text formatting.
                numeroDN = DbContext.Obter<string>(@"select cast(REN.NUMERO_DN as numeric(8)) 
                                                    from REN_PARAMETRO REN 
                                                    where REN.EMPRESA = :Empresa
                                                    and REN.REVENDA = :Revenda", request);

                // The order table keys on the parameter DN with "76" prepended. Example: a stored
                // 1234 becomes "761234". If the lookup returned null, concatenation leaves just
                // "76".
                numeroDN = "76" + numeroDN;


                // Finds the order whose NUMERO_DN equals the prefixed value and whose
                // NUMERO_PEDIDO_DMS equals the proposal number. The anonymous object supplies both
                // :numeroDN and :Proposta.
                row = DbContext.Obter<RenSalesPedidoModel>(@"SELECT METODO Metodo,
					                                                    NUMERO_DN NumeroDn,
					                                                    NUMERO_PEDIDO NumeroPedido,
					                                                    DATA_INCLUSAO DataInclusao,
					                                                    STATUS_ENVIO StatusEnvio,
					                                                    CPF_CNPJ CpfCnpj,
					                                                    CHASSI Chassi,
					                                                    STATUS Status,
					                                                    NUMERO_PEDIDO_DMS NumeroPedidoDms,
					                                                    DATA_CRIACAO DataCriacao,
					                                                    DATA_VALIDADE DataValidade,
					                                                    NOME_CLIENTE NomeCliente,
					                                                    LOGRADOURO Logradouro,
					                                                    BAIRRO Bairro,
					                                                    CIDADE Cidade,
					                                                    CEP Cep,
					                                                    ESTADO Estado,
					                                                    PAIS Pais,
					                                                    EMAIL_CLIENTE EmailCliente,
					                                                    PAIS_RESIDENCIA PaisResidencia,
					                                                    ESTADO_CIVIL EstadoCivil,
					                                                    SEXO Sexo,
					                                                    DATA_NASCIMENTO DataNascimento,
					                                                    RG_INSCRICAO_ESTADUAL RgInscricaoEstadual,
					                                                    OCUPACAO Ocupacao,
					                                                    FAIXA_SALARIAL FaixaSalarial,
					                                                    GRAU_INSTRUCAO GrauInstrucao,
					                                                    TELEFONE_RESIDENCIAL TelefoneResidencial,
					                                                    TELEFONE_COMERCIAL TelefoneComercial,
					                                                    TELEFONE_CELULAR TelefoneCelular,
					                                                    FAX Fax,
					                                                    NUMERO_FILHOS NumeroFilhos,
					                                                    IDENTIFICACAO_HOBBY IdentificacaoHobby,
					                                                    NOME_VENDEDOR NomeVendedor,
					                                                    EMAIL_VENDEDOR EmailVendedor,
					                                                    TELEFONE_VENDEDOR TelefoneVendedor,
					                                                    LISTA_ACESSORIOS ListaAcessorios,
					                                                    VALOR Valor,
					                                                    FORMA_PAGAMENTO FormaPagamento,
					                                                    ENTRADA Entrada,
					                                                    VEICULO_USADO VeiculoUsado,
					                                                    ANO_VEICULO_USADO AnoVeiculoUsado,
					                                                    VALOR_VEICULO_USADO ValorVeiculoUsado,
					                                                    AGENTE_FINANCIADOR AgenteFinanciador,
					                                                    TIPO_FINANCIAMENTO TipoFinanciamento,
					                                                    VALOR_FINANCIAMENTO ValorFinanciamento,
					                                                    NUMERO_PARCELAS NumeroParcelas,
					                                                    VALOR_PARCELAS ValorParcelas,
					                                                    COD_RETORNO CodRetorno,
					                                                    DES_RETORNO DesRetorno,
					                                                    CPF_VENDEDOR CpfVendedor,
					                                                    PLACA_USADO PlacaUsado,
					                                                    DATA_ULTIMA_ATUALIZACAO DataUltimaAtualizacao,
					                                                    OBSERVACOES Observacoes,
					                                                    RUA Rua,
					                                                    NUMERO Numero,
					                                                    COMPLEMENTO Complemento,
					                                                    BAIRRO_F BairroF,
					                                                    FASE_OPORTUNIDADE FaseOportunidade,
					                                                    SUB_ORIGEM_OPORTUNIDADE SubOrigemOportunidade FROM REN_SALES_PEDIDO
					                                                    where NUMERO_DN = :numeroDN
					                                                    and NUMERO_PEDIDO_DMS = :Proposta", new
				{
					request.Proposta,
					numeroDN
				});

                // When an order is found, the label and observation fields shared with the rest of
                // the class are filled from it. When none is found, they keep their previous
                // values.
                if (row != null)
                {
                    lblPedidoSales = "Pedido Sales: " + row.NumeroPedido;
                    mmoSalesObservacao = row.Observacoes;
                }
                else
                {
                    // An empty model is returned instead of null, so callers of the 'B' path
                    // always get an object.
                    row = new RenSalesPedidoModel();
                }
            }

            // 'L' clears the shared label and observation fields and returns an empty model. It
            // never touches the database.
            if (request.Operacao.Equals('L'))
            {
                lblPedidoSales = "";
                mmoSalesObservacao = "";
                row = new RenSalesPedidoModel();
            }

            return row;
        }

        /// <summary>
        /// Metodo busca dados Sales Force para CHRYSLER
        /// </summary>
        /// <param name="request">Request SalesPedidoRequest</param>
        /// <returns>Retorna modelo chrSalesAtendimento</returns>
        private ChrSalesAtendimentoModel BuscaDadosSalesForceChr(SalesPedidoRequest request)
        {
            // Unlike the other sales-order reader, no prefix is added to this DN. The value from
            // CHR_PARAMETROS is used as stored.
            string numeroDN = "";
            ChrSalesAtendimentoModel row = null;
            // With UtilizaSalesForceChr off, nothing is read or cleared: the method returns null
            // and EdtPedidoSalesForceChr keeps its value.
            if (UtilizaSalesForceChr)
            {

                if (request.Operacao == 'B')
                {
                    // The request object itself supplies :Empresa and :Revenda for this lookup.
                    numeroDN = DbContext.Obter<string>(@"select CHR.NUMERO_DN 
                                                        from CHR_PARAMETROS CHR 
                                                        where CHR.EMPRESA = :Empresa
                                                        and CHR.REVENDA = :Revenda", request);

                    // Matches the dealer code COD_CONCESSIONARIA to the DN read above and
                    // NUMERO_PROPOSTA to the proposal number.
                    row = DbContext.Obter<ChrSalesAtendimentoModel>(@"SELECT COD_CONCESSIONARIA CodConcessionaria,
					                                                                METODO Metodo,
					                                                                ID_ATENDIMENTO IdAtendimento,
					                                                                DTA_INCLUSAO DtaInclusao,
					                                                                STATUS_ENVIO StatusEnvio,
					                                                                DTA_ATENDIMENTO DtaAtendimento,
					                                                                TIPO_ATENDIMENTO TipoAtendimento,
					                                                                VEICULO_INTERESSE VeiculoInteresse,
					                                                                MIDIA_ORIGEM MidiaOrigem,
					                                                                NOME Nome,
					                                                                SOBRENOME Sobrenome,
					                                                                NOME_EMPRESA NomeEmpresa,
					                                                                INSCRICAO_MUNICIPAL InscricaoMunicipal,
					                                                                CPF_CNPJ CpfCnpj,
					                                                                EMAIL Email,
					                                                                RUA Rua,
					                                                                NUMERO Numero,
					                                                                COMPLEMENTO Complemento,
					                                                                BAIRRO Bairro,
					                                                                CIDADE Cidade,
					                                                                UF Uf,
					                                                                CEP Cep,
					                                                                TELEFONE_RESIDENCIAL TelefoneResidencial,
					                                                                TELEFONE_COMERCIAL TelefoneComercial,
					                                                                TELEFONE_CELULAR TelefoneCelular,
					                                                                FAX Fax,
					                                                                SEXO Sexo,
					                                                                ESTADO_CIVIL EstadoCivil,
					                                                                DTA_NASCIMENTO DtaNascimento,
					                                                                RECEBER_CONTATO ReceberContato,
					                                                                DTA_FUNDACAO DtaFundacao,
					                                                                CHASSI Chassi,
					                                                                CODIGO_VENDEDOR CodigoVendedor,
					                                                                SINAL Sinal,
					                                                                TIPO_PEDIDO TipoPedido,
					                                                                STATUS Status,
					                                                                COD_PEDIDO_FUTURO CodPedidoFuturo,
					                                                                NUMERO_PEDIDO_COMERCIAL NumeroPedidoComercial,
					                                                                NUMERO_PEDIDO NumeroPedido,
					                                                                NUMERO_PROPOSTA NumeroProposta,
					                                                                OBSERVACAO Observacao,
					                                                                DTA_PROPOSTA DtaProposta,
					                                                                DTA_PEDIDO DtaPedido,
					                                                                NUMERO_NOTA_FISCAL NumeroNotaFiscal,
					                                                                VALOR_NOTA_FISCAL ValorNotaFiscal,
					                                                                SERIE_NOTA_FISCAL SerieNotaFiscal,
					                                                                DATA_NOTA_FISCAL DataNotaFiscal,
					                                                                DATA_ENTREGA DataEntrega,
					                                                                MENSAGEM Mensagem,
					                                                                COD_ERROR CodError,
					                                                                COD_RETORNO CodRetorno,
					                                                                DES_RETORNO DesRetorno FROM CHR_SALES_ATENDIMENTO CHR
					                                                                where CHR.COD_CONCESSIONARIA = :numeroDN
					                                                                 and CHR.NUMERO_PROPOSTA    = :Proposta", new
				{
					request.Proposta,
					numeroDN
				});
                    if (row != null)
                    {
                        // Only an order of type "Fu" publishes its commercial order number. For
                        // any other type the field keeps its previous value, even though a row was
                        // found.
                        if (row.TipoPedido == "Fu")
                        {
                            EdtPedidoSalesForceChr = row.NumeroPedidoComercial;
                        }
                    }
                    else
                    {
                        // When no row is found, an empty model is returned and the shared field is
                        // cleared, so a stale number from an earlier proposal is not shown.
                        row = new ChrSalesAtendimentoModel();
                        EdtPedidoSalesForceChr = "";
                    }
                }
                else if (request.Operacao.Equals('L'))
                {
                    // 'L' clears the field and returns an empty model without querying. Any other
                    // operation code leaves row null.
                    row = new ChrSalesAtendimentoModel();
                    EdtPedidoSalesForceChr = "";
                }
            }
            // Returns null when the flag is off or the operation is neither 'B' nor 'L'; otherwise
            // returns a loaded or empty model.
            return row;
        }
        #endregion
        #endregion
    }
}
