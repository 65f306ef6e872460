/*
 * Updates vehicle rows and their photos in VEI_VEICULO, and works out the stock status sent to the
 * external sales system. AlteraRegistroVeiVeiculo reads the current row before a full-row UPDATE
 * on the original company and vehicle key, so the change log can hold both the old and new values.
 * btnIntegraSalesClick gathers parameters, the reservation end date and the last proposal, lets
 * MontaStatusVeiculo pick a status, and adjusts it before sending. SalvaFotosVeiculo has
 * AtualizaIdsFotosWeb compare the new photos with the stored ones before overwriting them, because
 * the per-photo web statuses depend on that comparison.
 */
using Dapper;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using System;
using System.Data;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : Infra.Modulos.BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Returns a success text or throws BeltaroException with code 412. The caller's
        /// transaction is passed to the read, the update and the log, so all three share it.
        /// </summary>
        public string AlteraRegistroVeiVeiculo(VeiVeiculoModel registro, VeiVeiculoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The row is read before the UPDATE runs. After the update the old values would be
            // gone, and GravaLogAlteracao could not record what changed.
            VeiVeiculoModel veiVeiculo = ObterVeiculo(identificadorRegistro.Empresa, identificadorRegistro.Veiculo, transaction);
            // Dapper binds each ':Name' placeholder to a property of the same name on
            // VeiVeiculoUpdateModel. A renamed or removed property makes the statement fail.
            // EMPRESA and VEICULO are in the SET list while the WHERE clause uses the Original
            // values, so the key itself can be changed.
            string sql = $@"UPDATE VEI_VEICULO SET 
						EMPRESA = :Empresa,
						VEICULO = :Veiculo,
						COR = :Cor,
						CHASSI = :Chassi,
						TRIBUTA_FRETE = :TributaFrete,
						TRIBUTA_SEGURO = :TributaSeguro,
						TRIBUTA_VEICULO = :TributaVeiculo,
						TRIBUTA_OPCIONAIS = :TributaOpcionais,
						DEPARTAMENTO = :Departamento,
						REVENDA_ORIGEM = :RevendaOrigem,
						FORMULA = :Formula,
						CLIENTE_RESERVA = :ClienteReserva,
						PEDIDO = :Pedido,
						SITUACAO = :Situacao,
						MODELO = :Modelo,
						TIPO_COMERCIALIZACAO = :TipoComercializacao,
						DES_VEICULO = :DesVeiculo,
						NOVO_USADO = :NovoUsado,
						DTA_ENTRADA = :DtaEntrada,
						DTA_FAT_FABRICA = :DtaFatFabrica,
						DTA_INICIO_CORRECAO = :DtaInicioCorrecao,
						VAL_COMPRA = :ValCompra,
						VAL_CUSTO_CONTABIL = :ValCustoContabil,
                        VAL_MULTA = :ValMulta,
                        VAL_MORA = :ValMora,
                        VAL_IOF = :ValIOF,
						ALIQUOTA_IPI = :AliquotaIpi,
						RESERVADO = :Reservado,
						TIPO_VEICULO = :TipoVeiculo,
						DTA_VENDA = :DtaVenda,
						DTA_FIM_CORRECAO = :DtaFimCorrecao,
						DTA_COMPRA_FABRICA = :DtaCompraFabrica,
						PRECO_CONCESSIONARIA = :PrecoConcessionaria,
						NOTIFICACAO_CREDITO = :NotificacaoCredito,
						DTA_NOTIFICACAO_CREDITO = :DtaNotificacaoCredito,
						VAL_COMISSAO_CONCESSIONARIA = :ValComissaoConcessionaria,
						VAL_COMISSAO_VENDEDOR = :ValComissaoVendedor,
						FOTO_FRENTE = :FotoFrente,
						FOTO_TRASEIRA = :FotoTraseira,
						FOTO_LATERAL = :FotoLateral,
						FOTO_INTERNA = :FotoInterna,
						DTA_RECOMPRA = :DtaRecompra,
						PLANO_CAPITALIZACAO = :PlanoCapitalizacao,
						POSICAO_FISCAL = :PosicaoFiscal,
						DTA_RESERVA = :DtaReserva,
						EMPRESA_VENDEDOR_RESERVA = :EmpresaVendedorReserva,
						REVENDA_VENDEDOR_RESERVA = :RevendaVendedorReserva,
						VENDEDOR_RESERVA = :VendedorReserva,
						DTA_FIM_RESERVA = :DtaFimReserva,
						OBSERVACAO_RESERVA = :ObservacaoReserva,
						EMPRESA_VENDEDOR_VEICULO = :EmpresaVendedorVeiculo,
						REVENDA_VENDEDOR_VEICULO = :RevendaVendedorVeiculo,
						VENDEDOR_VEICULO = :VendedorVeiculo,
						EMPRESA_VENDEDOR_VD = :EmpresaVendedorVd,
						REVENDA_VENDEDOR_VD = :RevendaVendedorVd,
						VENDEDOR_VD = :VendedorVd,
						EMPRESA_NFFRETE = :EmpresaNffrete,
						REVENDA_NFFRETE = :RevendaNffrete,
						NUMERO_NOTA_FISCAL_NFFRETE = :NumeroNotaFiscalNffrete,
						SERIE_NOTA_FISCAL_NFFRETE = :SerieNotaFiscalNffrete,
						TIPO_TRANSACAO_NFFRETE = :TipoTransacaoNffrete,
						CONTADOR_NFFRETE = :ContadorNffrete,
						EMPRESA_NFSAIDA = :EmpresaNfsaida,
						REVENDA_NFSAIDA = :RevendaNfsaida,
						NUMERO_NOTA_NFSAIDA = :NumeroNotaNfsaida,
						SERIE_NOTA_FISCAL_NFSAIDA = :SerieNotaFiscalNfsaida,
						TIPO_TRANSACAO_NFSAIDA = :TipoTransacaoNfsaida,
						CONTADOR_NFSAIDA = :ContadorNfsaida,
						NUMERO_PORTAS = :NumeroPortas,
						NUMERO_NOTA_VENDA_DIRETA = :NumeroNotaVendaDireta,
						SERIE_NOTA_FISCAL_VENDA_DIRETA = :SerieNotaFiscalVendaDireta,
						TIPO_TRANSACAO_VENDA_DIRETA = :TipoTransacaoVendaDireta,
						CONTADOR_VENDA_DIRETA = :ContadorVendaDireta,
						EMPRESA_NFENTRADA = :EmpresaNfentrada,
						REVENDA_NFENTRADA = :RevendaNfentrada,
						NUMERO_NOTA_NFENTRADA = :NumeroNotaNfentrada,
						SERIE_NOTA_NFENTRADA = :SerieNotaNfentrada,
						TIPO_TRANSACAO_NFENTRADA = :TipoTransacaoNfentrada,
						CONTADOR_NFENTRADA = :ContadorNfentrada,
						VAL_PRESENTE_VENDA = :ValPresenteVenda,
						QUILOMETRAGEM = :Quilometragem,
						OPCIONAIS = :Opcionais,
						REVENDA_BANCO = :RevendaBanco,
						BANCO = :Banco,
						VALOR_GARANTIA = :ValorGarantia,
						DTA_INCLUSAO_GARANTIA = :DtaInclusaoGarantia,
						DTA_BAIXA_GARANTIA = :DtaBaixaGarantia,
						NUMERO_NOTA_GARANTIA = :NumeroNotaGarantia,
						SITUACAO_AUXILIAR = :SituacaoAuxiliar,
						LOCALIZACAO = :Localizacao,
						FORNECEDOR_VENDADIRETA = :FornecedorVendadireta,
						MODALIDADE_VENDA_LORNEREN = :ModalidadeVendaLorneren,
						IPI_VENDA = :IpiVenda,
						PRECO_MINIMO_COMERCIALIZACAO = :PrecoMinimoComercializacao,
						TIPO_VENDA = :TipoVenda,
						CATEGORIA_VEICULO = :CategoriaVeiculo,
						VAL_HOLDBACK = :ValHoldback,
						VAL_BONUS = :ValBonus,
						VAL_FLOOR_PLAN = :ValFloorPlan,
						VAL_CONTRIBUICAO = :ValContribuicao,
						FORMA_AQUISICAO = :FormaAquisicao,
						FOTO_DOCUMENTO = :FotoDocumento,
						ENVIA_FOTO_FRENTE = :EnviaFotoFrente,
						ENVIA_FOTO_TRASEIRA = :EnviaFotoTraseira,
						ENVIA_FOTO_LATERAL = :EnviaFotoLateral,
						ENVIA_FOTO_INTERNA = :EnviaFotoInterna,
						ENVIA_FOTO_DOCUMENTO = :EnviaFotoDocumento,
						PAGO_FABRICA = :PagoFabrica,
						VD_PAGA_FABRICA = :VdPagaFabrica,
						EMPRESA_AFX = :EmpresaAfx,
						REVENDA_AFX = :RevendaAfx,
						BEM_AFX = :BemAfx,
						AGREGADO_AFX = :AgregadoAfx,
						LOCADO_CONTROLE_LOCACOES = :LocadoControleLocacoes,
						LOC_PROPOSTA_RESERVA = :LocPropostaReserva,
						LOC_CONTRATO_RESERVA = :LocContratoReserva,
						ALIENADO = :Alienado,
						FP_JUROS1 = :FpJuros1,
						FP_DIAS1 = :FpDias1,
						FP_JUROS2 = :FpJuros2,
						FP_DIAS2 = :FpDias2,
						FP_JUROS3 = :FpJuros3,
						FP_DIAS3 = :FpDias3,
						FP_JUROS4 = :FpJuros4,
						FP_DIAS4 = :FpDias4,
						FP_JUROS5 = :FpJuros5,
						FP_DIAS5 = :FpDias5,
						DTA_REVISAO_ENTREGA = :DtaRevisaoEntrega,
						USU_REVISAO_ENTREGA = :UsuRevisaoEntrega,
						ENVIADO_H3S = :EnviadoH3s,
						EXIBE_ESTOQUEVEIC_MMC = :ExibeEstoqueveicMmc,
						PCT_PIS_IMPORTA = :PctPisImporta,
						PCT_COFINS_IMPORTA = :PctCofinsImporta,
						PCT_BASE_PIS = :PctBasePis,
						PCT_BASE_COFINS = :PctBaseCofins,
						DTA_INICIO_CORRECAO_POSVENDA = :DtaInicioCorrecaoPosvenda,
						DTA_FIM_CORRECAO_POSVENDA = :DtaFimCorrecaoPosvenda,
						VERSAO_RENAULT = :VersaoRenault,
						EXIBE_SITE_CARCLICK = :ExibeSiteCarclick,
						QTD_PARCELAS = :QtdParcelas,
						CODIGO_FCI = :CodigoFci,
						PRC_IMPORTACAO_CI = :PrcImportacaoCi,
						ORIGEM_VEICULO = :OrigemVeiculo,
						PCT_IMPOSTO_IMPORTACAO = :PctImpostoImportacao,
						ALIQ_MAJORACAO_COFINS = :AliqMajoracaoCofins,
						VEI_OBS = :VeiObs,
						DTA_ENTRADA_ESTOQUE = :DtaEntradaEstoque,
						COM_AVALIAS = :ComAvalias,
						DES_AVALIAS = :DesAvalias,
						USU_RESP_COMUNICADO = :UsuRespComunicado,
						DTA_COMUNICADO = :DtaComunicado,
						USU_RESP_TRANSFERENCIA = :UsuRespTransferencia,
						DTA_TRANSFERENCIA = :DtaTransferencia,
						CFOP_VENDA_DIRETA = :CfopVendaDireta,
						CEST = :Cest,
						CODIGO_EXTARIFARIO = :CodigoExtarifario,
						TIPO_RESERVA = :TipoReserva,
						SITUACAO_DESBLOQUEIO = :SituacaoDesbloqueio,
						MOTIVO_BLOQUEIO = :MotivoBloqueio,
						PRECO_TEMP = :PrecoTemp,
						COD_EAN_GTIN = :CodEanGtin,
						COD_EAN_TRIB_GTIN = :CodEanTribGtin,
						ID_VERSAO = :IdVersao,
						ENVIADO_DATALAKE = :EnviadoDatalake,
						DTA_ENVIADO_DATALAKE = :DtaEnviadoDatalake,
						COD_SEGMENTO_NCM = :CodSegmentoNcm,
						COD_FIPE = :CodFipe,
						DTA_CANC_NOTA_VENDA_DIRETA = :DtaCancNotaVendaDireta,
						REVENDA_TRANSF_SELROZO = :RevendaTransfSelrozo,
						COR_INTERNA = :CorInterna,
						FOTO_EXTRA_1 = :FotoExtra1,
						FOTO_EXTRA_2 = :FotoExtra2,
						FOTO_CHASSI = :FotoChassi,
						DESPACHANTE_RESTRICAO = :DespachanteRestricao,
						DESPACHANTE_COMENTARIO = :DespachanteComentario,
						M_ORDEM = :MOrdem,
						PER_COMISSAO_CONCESSIONARIA = :PerComissaoConcessionaria,
						DISPONIVEL_ECOMMERCE = :DisponivelEcommerce,
						PRECO_ECOMMERCE = :PrecoEcommerce,
                        COD_MODELO_NF_VENDA_DIRETA = :ModeloNFVendaDireta,
                        NFE_CHAVE_ACESSO_VENDA_DIRETA = :ChaveNFVendaDireta
					WHERE
						EMPRESA = :OriginalEmpresa
					AND VEICULO = :OriginalVeiculo";
            // The catch below also wraps the "Nenhum registro" exception thrown in this block.
            // Callers then get the generic table message with the inner exception's text appended.
            try
            {
                // Execute returns the number of affected rows. Zero means no row matched the
                // original company and vehicle.
                int executadoRetorno = this.DbContext.Execute(sql, new VeiVeiculoUpdateModel(registro, identificadorRegistro), transaction);
                if (executadoRetorno > 0)
                {
                    // The log key is built from the new values, not the original key. For example,
                    // company 3 and vehicle "123" give "3-123". Both the old snapshot and the new
                    // record are passed for comparison.
                    new FuncoesGerais().GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_VEICULO", Convert.ToString($@"{registro.Empresa}-{registro.Veiculo}"), veiVeiculo, registro, transaction);
                    return "Registro atualizado com sucesso";
                }
                else
                    throw new BeltaroException("Nenhum registro foi atualizado", null, 412, "", null);
            }
            catch (Exception e)
            {
                // e.ToString() adds the inner exception's type, message and stack trace to the
                // text shown to the caller.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_VEICULO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Later checks override earlier ones, so the order sets precedence. For example, a vehicle
        /// whose situation equals the factory situation, with a reservation and proposal 5, ends as
        /// "Alocado". If its situation row then has location "V", it becomes "Faturado". When
        /// nothing matches, the result is an empty string.
        /// </summary>
        public string MontaStatusVeiculo(int empresa, DateTime? validadeReserva, string statusVeiculo, string statusMontadora, string statusBloqQuali, string statusBloqueioComerc, int proposta)
        {
            // An empty result is what btnIntegraSalesClick treats as "do not send".
            string statusSales = "";

            // This is an exact match against the factory situation from the vehicle parameters.
            if (statusVeiculo == statusMontadora)
                statusSales = "Transito";

            // IndexOf is a substring test, not an equality test. A situation containing the
            // quality-block code anywhere in it matches. An empty or null block code skips the
            // check.
            if (!String.IsNullOrEmpty(statusBloqQuali) && statusVeiculo.IndexOf(statusBloqQuali) > -1)
                statusSales = "BloqQualidade";

            if (!String.IsNullOrEmpty(statusBloqueioComerc) && statusVeiculo.IndexOf(statusBloqueioComerc) > -1)
                statusSales = "BloqComercial";

            // The caller passes a date only when the reservation ends after today. Any value at
            // all therefore counts as a live reservation here.
            if (validadeReserva.HasValue)
                statusSales = "Reservado";

            // A zero proposal means none; the caller maps a null last proposal to 0.
            if (proposta > 0)
                statusSales = "Alocado";

            // The situation table has the final say. Location and sale availability can override
            // every status set above.
            VeiSituacaoModel veiSituacao = new VeiSituacaoModulo().ObterRegistroVeiSituacao(empresa, statusVeiculo);

            string localizacao = veiSituacao.Localizacao;
            string dispVenda = veiSituacao.DispVenda;

            // Location "E" becomes "Estoque" only when DispVenda is "S". Otherwise the earlier
            // status is kept.
            if (localizacao == "V")
                statusSales = "Faturado";
            else if (localizacao == "E" && dispVenda == "S")
                statusSales = "Estoque";

            return statusSales;
        }

        /// <summary>
        /// The returned text reports either success or the reason nothing was sent. Both go through
        /// the variable named erro. Only one path calls SalesAtualizaEstoque.
        /// </summary>
        public string btnIntegraSalesClick(VeiVeiculoModel registro, int empresa, int revenda, int usuario, bool alterouDados = false)
        {
            VeiParametroModulo veiParModulo = new VeiParametroModulo();
            VeiParametroGeralModel veiParametro = veiParModulo.ObterVeiParametro(empresa, revenda);
            // A null result means the vehicle has no proposal. It is passed on as 0.
            int? proposta = new VeiPropostaModulo().RetornaUltimaProposta(registro.Empresa, registro.Veiculo);

            var renParModulo = new RenParametroModulo();
            RenParametroModel renPar = renParModulo.ObterRenParametro(empresa, revenda);
            string erro = "";
            DateTime? dtaValidade = null;

            // The comparison is strict against today's date. A reservation ending today leaves
            // dtaValidade null, so the vehicle is no longer treated as reserved.
            if (registro.DtaFimReserva > DateTime.Now.Date)
                dtaValidade = registro.DtaFimReserva;

            // The situation and block codes come from two different parameter sets: vehicle
            // parameters for the factory situation, and factory parameters for the quality and
            // commercial block codes.
            var statusSales = MontaStatusVeiculo(empresa, dtaValidade, registro.Situacao, veiParametro.Situacao, renPar.BloqQualidadeSales, renPar.BloqComercialSales, proposta ?? 0);

            // An empty DN number stops the whole integration and produces the error message in the
            // else branch.
            var DN = new RenParametroModulo().BuscaNumeroDN(empresa, revenda);
            string msgCustomizada = "";

            if (!String.IsNullOrEmpty(DN))
            {
                // When the origin dealership does not use the integration, a reserved vehicle is
                // sent as commercially blocked instead. That way it still reaches the sending
                // branch below.
                if (!renParModulo.UtilizaSalesForce(registro.Empresa, registro.RevendaOrigem) && statusSales == "Reservado")
                    statusSales = "BloqComercial";

                if (alterouDados) // Sempre envia como imobilizado pois como não houve integração com o Sales anteriormente, o Sales não pode atualizar o registro.
                    statusSales = "Imobilizado";

                // A status still "Reservado" at this point is never sent. Its reservation end date
                // is reported instead.
                if (statusSales != "Reservado")
                {
                    // Any non-empty status is sent, keyed on the vehicle's company and origin
                    // dealership rather than the empresa and revenda arguments.
                    if (!String.IsNullOrEmpty(statusSales))
                        (new SalesForce()).SalesAtualizaEstoque(registro.Empresa, registro.RevendaOrigem, registro.Veiculo, statusSales);
                    else
                        msgCustomizada = "Esta situação não deve ser enviada para o Salesforce.";
                }
                else
                    msgCustomizada = $@"Veículo Reservado não deve ser enviado. \r\n
                              Data final da reserva: {dtaValidade} ";
            }
            else
            {
                // The message reports the vehicle's company and origin dealership, although the DN
                // lookup used the empresa and revenda arguments.
                msgCustomizada = $@"Número DN não informado nos parâmetros do Fábrica. \r\n
                   Empresa/Revenda Origem: {registro.Empresa}'.'{registro.RevendaOrigem}";
            }

            // Success depends only on whether a custom message was set. Any exception from the
            // send call propagates instead of producing a message.
            if (string.IsNullOrEmpty(msgCustomizada))
                erro = "Integração realizada com sucesso!";
            else
                erro = $@"Integração não realizada! {msgCustomizada}";

            return erro;
        }

        /// <summary>
        /// The left join keeps vehicles that have no integration row. In that case every VVI
        /// column, including the status columns, comes back null.
        /// </summary>
        public FotosVeiculoModel RetornaFotosVeiculo(int empresa, string veiculo)
        {
            string sql = $@"select VEI.EMPRESA Empresa, 
                                VEI.VEICULO Veiculo, 
                                VEI.ENVIA_FOTO_DOCUMENTO EnviaFotoDocumento, 
                                VEI.ENVIA_FOTO_FRENTE EnviaFotoFrente, 
                                VEI.ENVIA_FOTO_LATERAL EnviaFotoLateral, 
                                VEI.ENVIA_FOTO_INTERNA EnviaFotoInterna, 
                                VEI.ENVIA_FOTO_TRASEIRA EnviaFotoTraseira, 
                                VEI.FOTO_FRENTE FotoFrente, 
                                VEI.FOTO_TRASEIRA FotoTraseira, 
                                VEI.FOTO_LATERAL FotoLateral, 
                                VEI.FOTO_INTERNA FotoInterna, 
                                VEI.FOTO_DOCUMENTO FotoDocumento,                                
                                VVI.ID_INTEGRACAO_WEB AS IdIntegracaoWeb,
                                VVI.DTA_ULTIMA_INTEGRACAO_WEB AS DtaUltimaIntegracaoWeb, 
                                VVI.ID_FOTO_FRENTE AS IdFotoFrente,
                                VVI.ID_FOTO_TRASEIRA AS IdFotoTraseira,
                                VVI.ID_FOTO_LATERAL AS IdFotoLateral,
                                VVI.ID_FOTO_INTERNA AS IdFotoInterna,
                                VVI.STATUS_FOTO_FRENTE AS StatusFotoFrente,
                                VVI.STATUS_FOTO_TRASEIRA AS StatusFotoTraseira,
                                VVI.STATUS_FOTO_LATERAL AS StatusFotoLateral,
                                VVI.STATUS_FOTO_INTERNA AS StatusFotoInterna,
                                {BuscaFieldPossuiRegistroWeb()}
                           from VEI_VEICULO VEI
                           left join VEI_VEICULO_INTEGRACAO VVI ON VEI.EMPRESA = VVI.EMPRESA AND VEI.VEICULO = VVI.VEICULO
                           where VEI.EMPRESA = :empresa
                            and VEI.VEICULO  = :veiculo ";

            // The anonymous object's property names match the :empresa and :veiculo placeholders,
            // which is how Dapper binds them.
            return this.DbContext.Obter<FotosVeiculoModel>(sql, new { empresa, veiculo });
        }

        /// <summary>
        /// Builds a SQL CASE expression, aliased PossuiRegistroWebParaAtualizar, that is 'S' when
        /// any of the front, rear, side or interior photos needs web work. It assumes the VEI and
        /// VVI aliases used in RetornaFotosVeiculo.
        /// </summary>
        public string BuscaFieldPossuiRegistroWeb()
        {
            // A photo counts when it has stored bytes and its status is 'A' or null. It also
            // counts when its status is 'E' and it still has a web id. Because of the left join,
            // any stored photo without an integration row yields 'S'. The document photo is not
            // part of this test.
            return $@" CASE when
	                        (({lengthDb}(VEI.FOTO_FRENTE)   > 0) AND ((VVI.STATUS_FOTO_FRENTE    in ('A')  OR VVI.STATUS_FOTO_FRENTE   IS  NULL)))  OR
      						(( VVI.STATUS_FOTO_FRENTE       IN ('E') AND VVI.ID_FOTO_FRENTE IS NOT NULL  ))   OR
       						(({lengthDb}(VEI.FOTO_TRASEIRA) > 0) AND ((VVI.STATUS_FOTO_TRASEIRA  in ('A')  OR VVI.STATUS_FOTO_TRASEIRA IS  NULL)))  OR
       						(( VVI.STATUS_FOTO_TRASEIRA IN ('E') AND VVI.ID_FOTO_TRASEIRA  IS NOT NULL  ))     OR
        					(({lengthDb}(VEI.FOTO_LATERAL)  > 0) AND ((VVI.STATUS_FOTO_LATERAL     in ('A')  OR VVI.STATUS_FOTO_LATERAL  IS  NULL)))  OR
        					(( VVI.STATUS_FOTO_LATERAL  IN ('E') AND VVI.ID_FOTO_LATERAL  IS NOT NULL  ))       OR
        					(({lengthDb}(VEI.FOTO_INTERNA)  > 0) AND ((VVI.STATUS_FOTO_INTERNA     in ('A')  OR VVI.STATUS_FOTO_INTERNA  IS  NULL))) OR
        					(( VVI.STATUS_FOTO_INTERNA  IN ('E') AND VVI.ID_FOTO_INTERNA  IS NOT NULL  ))  THEN 'S'	 
                       ELSE 
                          'N'
                       END PossuiRegistroWebParaAtualizar ";
        }

        /// <summary>
        /// The new photos are written without a transaction. The status updates made by
        /// AtualizaIdsFotosWeb run as separate statements before this one.
        /// </summary>
        public void SalvaFotosVeiculo(FotosVeiculoModel model)
        {
            // This must run before the UPDATE below. It reads the stored photos to compare
            // against, and after the write they would already equal the new ones.
            AtualizaIdsFotosWeb(model);

            string sql = $@"UPDATE VEI_VEICULO SET 
                                ENVIA_FOTO_DOCUMENTO = :EnviaFotoDocumento, 
                                ENVIA_FOTO_FRENTE = :EnviaFotoFrente, 
                                ENVIA_FOTO_LATERAL = :EnviaFotoLateral, 
                                ENVIA_FOTO_INTERNA = :EnviaFotoInterna, 
                                ENVIA_FOTO_TRASEIRA = :EnviaFotoTraseira, 
                                FOTO_FRENTE = :FotoFrente, 
                                FOTO_TRASEIRA = :FotoTraseira, 
                                FOTO_LATERAL = :FotoLateral, 
                                FOTO_INTERNA = :FotoInterna, 
                                FOTO_DOCUMENTO = :FotoDocumento
                        WHERE EMPRESA = :Empresa and VEICULO = :Veiculo ";

            // The model's Empresa and Veiculo feed the WHERE clause. Every photo column is
            // overwritten, including those the model leaves null.
            DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Reads the stored row once and hands the same snapshot to each per-photo comparison.
        /// </summary>
        private void AtualizaIdsFotosWeb(FotosVeiculoModel model)
        {
            FotosVeiculoModel fotosAtuais = RetornaFotosVeiculo(model.Empresa, model.Veiculo);

            AtualizarFotosFrente(model, fotosAtuais);

            AtualizarFotosTraseira(model, fotosAtuais);

            AtualizarFotosLateral(model, fotosAtuais);

            AtualizarFotosInternas(model, fotosAtuais);

            AtualizarFotosDocumento(model, fotosAtuais);
        }

        /// <summary>
        /// The branches are checked in order: a new photo clears the status, a removed one marks
        /// 'E', and changed bytes mark 'A'. Identical bytes, or null on both sides, change nothing.
        /// An empty array where nothing was stored takes the first branch and sets the status to
        /// NULL.
        /// </summary>
        private void AtualizarFotosDocumento(FotosVeiculoModel model, FotosVeiculoModel fotosAtuais)
        {
            if (fotosAtuais.FotoDocumento == null && model.FotoDocumento != null)
            {
                AtualizaStatus(model, ", STATUS_FOTO_DOCUMENTO = NULL");
            }
            else if (fotosAtuais.FotoDocumento != null && (model.FotoDocumento == null || model.FotoDocumento.Length == 0))
            {
                // An empty array over a stored photo marks it 'E'; BuscaFieldPossuiRegistroWeb
                // flags 'E' for re-sending only while the matching web id is not null. A null
                // model photo is treated the same way.
                AtualizaStatus(model, ", STATUS_FOTO_DOCUMENTO = 'E' ");
            }
            else if (fotosAtuais.FotoDocumento != null && !fotosAtuais.FotoDocumento.SequenceEqual(model.FotoDocumento))
            {
                // SequenceEqual compares the two arrays byte by byte. Here the model photo is
                // known to be non-null and non-empty, because the previous branch caught those
                // cases.
                AtualizaStatus(model, ", STATUS_FOTO_DOCUMENTO = 'A' ");
            }
        }

        /// <summary>
        /// Follows the same order as the document photo. Null or empty means removed, and a stored
        /// photo replaced by different bytes becomes 'A'.
        /// </summary>
        private void AtualizarFotosInternas(FotosVeiculoModel model, FotosVeiculoModel fotosAtuais)
        {
            if (fotosAtuais.FotoInterna == null && model.FotoInterna != null)
            {
                // NULL is set even when the new array is empty, because only non-null is checked
                // when nothing was stored.
                AtualizaStatus(model, ", STATUS_FOTO_INTERNA = NULL");
            }
            else if (fotosAtuais.FotoInterna != null && (model.FotoInterna == null || model.FotoInterna.Length == 0))
            {
                // BuscaFieldPossuiRegistroWeb flags an 'E' interior photo for web work only while
                // ID_FOTO_INTERNA is still set.
                AtualizaStatus(model, ", STATUS_FOTO_INTERNA = 'E' ");
            }
            else if (fotosAtuais.FotoInterna != null && !fotosAtuais.FotoInterna.SequenceEqual(model.FotoInterna))
            {
                // A stored interior photo replaced by different bytes is marked 'A'. It then
                // qualifies in BuscaFieldPossuiRegistroWeb once the new bytes are saved.
                AtualizaStatus(model, ", STATUS_FOTO_INTERNA = 'A' ");
            }
        }
    }
}
