/*
 * Reads and writes rows of the VEI_VEICULO vehicle table for the VeiVeiculoModulo partial class.
 * It covers one wide insert, several single-value lookups keyed by company, vehicle code, chassis
 * or direct-sale invoice, and an update that detaches the entry invoice. It also covers two value
 * updates and the building of the next vehicle code from counters kept through VeiParametroModulo.
 * Every SQL statement runs through the inherited DbContext with named colon parameters. Most
 * methods accept an optional IDbTransaction and hand it on, so a caller can group several of these
 * calls in one unit of work. The insert and the two value updates check the affected-row count,
 * record the change through FuncoesGerais.GravaLogAlteracao, and turn any failure into a
 * BeltaroException.
 */
using System;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Interfaces.Veiculos;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.DTO.Models.Veiculos;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Inserts one vehicle row whose values come from the properties of registro and returns a
        /// status message. The row count from DbContext.Execute decides success. On success the
        /// insert is logged under the key empresa-veiculo. Any exception raised along the way,
        /// including the zero-row case, leaves the method as a BeltaroException.
        /// </summary>
        public string InsereRegistroVeiVeiculo(VeiVeiculoModel registro, IDbTransaction conexao = null)
        {
            // Columns and :parameters are listed in the same order, and each placeholder is filled
            // by name from registro. Adding or removing a column means editing both lists and
            // keeping VeiVeiculoModel in step. The $ prefix interpolates nothing here because the
            // text contains no braces, so the statement is the same constant text on every call.
            var sql = $@"INSERT INTO VEI_VEICULO (
                                            EMPRESA, 
                                            VEICULO, 
                                            COR, 
                                            CHASSI, 
                                            TRIBUTA_FRETE, 
                                            TRIBUTA_SEGURO, 
                                            TRIBUTA_VEICULO, 
                                            TRIBUTA_OPCIONAIS,
                                            DEPARTAMENTO, 
                                            REVENDA_ORIGEM, 
                                            FORMULA, 
                                            CLIENTE_RESERVA, 
                                            PEDIDO, 
                                            SITUACAO, 
                                            MODELO, 
                                            TIPO_COMERCIALIZACAO,
                                            DES_VEICULO, 
                                            NOVO_USADO, 
                                            DTA_ENTRADA, 
                                            DTA_FAT_FABRICA, 
                                            DTA_INICIO_CORRECAO, 
                                            VAL_COMPRA, 
                                            VAL_CUSTO_CONTABIL,
                                            ALIQUOTA_IPI, 
                                            RESERVADO, 
                                            TIPO_VEICULO, 
                                            DTA_VENDA, 
                                            DTA_FIM_CORRECAO, 
                                            DTA_COMPRA_FABRICA, 
                                            PRECO_CONCESSIONARIA,
                                            NOTIFICACAO_CREDITO, 
                                            DTA_NOTIFICACAO_CREDITO, 
                                            VAL_COMISSAO_CONCESSIONARIA, 
                                            VAL_COMISSAO_VENDEDOR, 
                                            FOTO_FRENTE,
                                            FOTO_TRASEIRA, 
                                            FOTO_LATERAL, 
                                            FOTO_INTERNA, 
                                            DTA_RECOMPRA, 
                                            PLANO_CAPITALIZACAO, 
                                            POSICAO_FISCAL, 
                                            DTA_RESERVA,
                                            EMPRESA_VENDEDOR_RESERVA, 
                                            REVENDA_VENDEDOR_RESERVA, 
                                            VENDEDOR_RESERVA, 
                                            DTA_FIM_RESERVA, 
                                            OBSERVACAO_RESERVA,
                                            EMPRESA_VENDEDOR_VEICULO, 
                                            REVENDA_VENDEDOR_VEICULO, 
                                            VENDEDOR_VEICULO, 
                                            EMPRESA_VENDEDOR_VD, 
                                            REVENDA_VENDEDOR_VD,
                                            VENDEDOR_VD, 
                                            EMPRESA_NFFRETE, 
                                            REVENDA_NFFRETE, 
                                            NUMERO_NOTA_FISCAL_NFFRETE, 
                                            SERIE_NOTA_FISCAL_NFFRETE,
                                            TIPO_TRANSACAO_NFFRETE, 
                                            CONTADOR_NFFRETE, 
                                            EMPRESA_NFSAIDA, 
                                            REVENDA_NFSAIDA, 
                                            NUMERO_NOTA_NFSAIDA,
                                            SERIE_NOTA_FISCAL_NFSAIDA, 
                                            TIPO_TRANSACAO_NFSAIDA, 
                                            CONTADOR_NFSAIDA, 
                                            NUMERO_PORTAS, 
                                            NUMERO_NOTA_VENDA_DIRETA,
                                            SERIE_NOTA_FISCAL_VENDA_DIRETA, 
                                            TIPO_TRANSACAO_VENDA_DIRETA, 
                                            CONTADOR_VENDA_DIRETA, 
                                            EMPRESA_NFENTRADA,
                                            REVENDA_NFENTRADA, 
                                            NUMERO_NOTA_NFENTRADA, 
                                            SERIE_NOTA_NFENTRADA, 
                                            TIPO_TRANSACAO_NFENTRADA, 
                                            CONTADOR_NFENTRADA,
                                            VAL_PRESENTE_VENDA, 
                                            QUILOMETRAGEM, 
                                            OPCIONAIS, 
                                            REVENDA_BANCO, 
                                            BANCO, 
                                            VALOR_GARANTIA, 
                                            DTA_INCLUSAO_GARANTIA,
                                            DTA_BAIXA_GARANTIA, 
                                            NUMERO_NOTA_GARANTIA, 
                                            SITUACAO_AUXILIAR, 
                                            LOCALIZACAO, 
                                            FORNECEDOR_VENDADIRETA,
                                            MODALIDADE_VENDA_LORNEREN, 
                                            IPI_VENDA, 
                                            PRECO_MINIMO_COMERCIALIZACAO, 
                                            TIPO_VENDA, 
                                            CATEGORIA_VEICULO, 
                                            VAL_HOLDBACK,
                                            VAL_BONUS, 
                                            VAL_FLOOR_PLAN, 
                                            VAL_CONTRIBUICAO, 
                                            FORMA_AQUISICAO, 
                                            FOTO_DOCUMENTO, 
                                            ENVIA_FOTO_FRENTE, 
                                            ENVIA_FOTO_TRASEIRA,
                                            ENVIA_FOTO_LATERAL, 
                                            ENVIA_FOTO_INTERNA, 
                                            ENVIA_FOTO_DOCUMENTO, 
                                            PAGO_FABRICA, 
                                            VD_PAGA_FABRICA, 
                                            EMPRESA_AFX,
                                            REVENDA_AFX, 
                                            BEM_AFX, 
                                            AGREGADO_AFX, 
                                            LOCADO_CONTROLE_LOCACOES, 
                                            LOC_PROPOSTA_RESERVA, 
                                            LOC_CONTRATO_RESERVA,
                                            ALIENADO, 
                                            FP_JUROS1, 
                                            FP_DIAS1, 
                                            FP_JUROS2, 
                                            FP_DIAS2, 
                                            FP_JUROS3, 
                                            FP_DIAS3, 
                                            FP_JUROS4, 
                                            FP_DIAS4, 
                                            FP_JUROS5, 
                                            FP_DIAS5,
                                            DTA_REVISAO_ENTREGA, 
                                            USU_REVISAO_ENTREGA, 
                                            ENVIADO_H3S, 
                                            EXIBE_ESTOQUEVEIC_MMC, 
                                            PCT_PIS_IMPORTA, 
                                            PCT_COFINS_IMPORTA,
                                            PCT_BASE_PIS, 
                                            PCT_BASE_COFINS, 
                                            DTA_INICIO_CORRECAO_POSVENDA, 
                                            DTA_FIM_CORRECAO_POSVENDA, 
                                            VERSAO_RENAULT,
                                            EXIBE_SITE_CARCLICK, 
                                            QTD_PARCELAS, 
                                            CODIGO_FCI, 
                                            PRC_IMPORTACAO_CI, 
                                            ORIGEM_VEICULO, 
                                            PCT_IMPOSTO_IMPORTACAO,
                                            ALIQ_MAJORACAO_COFINS, 
                                            VEI_OBS, 
                                            DTA_ENTRADA_ESTOQUE, 
                                            COM_AVALIAS, 
                                            DES_AVALIAS, 
                                            USU_RESP_COMUNICADO, 
                                            DTA_COMUNICADO,
                                            USU_RESP_TRANSFERENCIA, 
                                            DTA_TRANSFERENCIA, 
                                            CFOP_VENDA_DIRETA, 
                                            CEST, 
                                            CODIGO_EXTARIFARIO, 
                                            TIPO_RESERVA, 
                                            SITUACAO_DESBLOQUEIO,
                                            MOTIVO_BLOQUEIO, 
                                            PRECO_TEMP, 
                                            COD_EAN_GTIN, 
                                            COD_EAN_TRIB_GTIN, 
                                            ID_VERSAO, 
                                            ENVIADO_DATALAKE, 
                                            DTA_ENVIADO_DATALAKE,
                                            COD_SEGMENTO_NCM, 
                                            COD_FIPE, 
                                            DTA_CANC_NOTA_VENDA_DIRETA, 
                                            REVENDA_TRANSF_SELROZO, 
                                            COR_INTERNA, 
                                            FOTO_EXTRA_1,
                                            FOTO_EXTRA_2, 
                                            FOTO_CHASSI, 
                                            DESPACHANTE_RESTRICAO, 
                                            DESPACHANTE_COMENTARIO, 
                                            M_ORDEM, 
                                            PER_COMISSAO_CONCESSIONARIA,
                                            DISPONIVEL_ECOMMERCE, 
                                            PRECO_ECOMMERCE,
                                            COD_MODELO_NF_VENDA_DIRETA,
                                            NFE_CHAVE_ACESSO_VENDA_DIRETA
                                        ) VALUES (
                                            :Empresa, 
                                            :Veiculo, 
                                            :Cor, 
                                            :Chassi, 
                                            :TributaFrete, 
                                            :TributaSeguro, 
                                            :TributaVeiculo, 
                                            :TributaOpcionais, 
                                            :Departamento, 
                                            :RevendaOrigem, 
                                            :Formula, 
                                            :ClienteReserva, 
                                            :Pedido, 
                                            :Situacao, 
                                            :Modelo, 
                                            :TipoComercializacao, 
                                            :DesVeiculo, 
                                            :NovoUsado, 
                                            :DtaEntrada, 
                                            :DtaFatFabrica, 
                                            :DtaInicioCorrecao, 
                                            :ValCompra, 
                                            :ValCustoContabil, 
                                            :AliquotaIpi, 
                                            :Reservado, 
                                            :TipoVeiculo, 
                                            :DtaVenda, 
                                            :DtaFimCorrecao, 
                                            :DtaCompraFabrica, 
                                            :PrecoConcessionaria, 
                                            :NotificacaoCredito, 
                                            :DtaNotificacaoCredito, 
                                            :ValComissaoConcessionaria, 
                                            :ValComissaoVendedor, 
                                            :FotoFrente, 
                                            :FotoTraseira, 
                                            :FotoLateral, 
                                            :FotoInterna, 
                                            :DtaRecompra, 
                                            :PlanoCapitalizacao, 
                                            :PosicaoFiscal, 
                                            :DtaReserva, 
                                            :EmpresaVendedorReserva, 
                                            :RevendaVendedorReserva, 
                                            :VendedorReserva, 
                                            :DtaFimReserva, 
                                            :ObservacaoReserva, 
                                            :EmpresaVendedorVeiculo, 
                                            :RevendaVendedorVeiculo, 
                                            :VendedorVeiculo, 
                                            :EmpresaVendedorVd, 
                                            :RevendaVendedorVd, 
                                            :VendedorVd, 
                                            :EmpresaNffrete, 
                                            :RevendaNffrete, 
                                            :NumeroNotaFiscalNffrete, 
                                            :SerieNotaFiscalNffrete, 
                                            :TipoTransacaoNffrete, 
                                            :ContadorNffrete, 
                                            :EmpresaNfsaida, 
                                            :RevendaNfsaida, 
                                            :NumeroNotaNfsaida, 
                                            :SerieNotaFiscalNfsaida, 
                                            :TipoTransacaoNfsaida, 
                                            :ContadorNfsaida, 
                                            :NumeroPortas, 
                                            :NumeroNotaVendaDireta,
                                            :SerieNotaFiscalVendaDireta, 
                                            :TipoTransacaoVendaDireta, 
                                            :ContadorVendaDireta, 
                                            :EmpresaNfentrada, 
                                            :RevendaNfentrada, 
                                            :NumeroNotaNfentrada, 
                                            :SerieNotaNfentrada, 
                                            :TipoTransacaoNfentrada, 
                                            :ContadorNfentrada, 
                                            :ValPresenteVenda, 
                                            :Quilometragem, 
                                            :Opcionais, 
                                            :RevendaBanco, 
                                            :Banco, 
                                            :ValorGarantia, 
                                            :DtaInclusaoGarantia, 
                                            :DtaBaixaGarantia, 
                                            :NumeroNotaGarantia, 
                                            :SituacaoAuxiliar, 
                                            :Localizacao, 
                                            :FornecedorVendadireta, 
                                            :ModalidadeVendaLorneren, 
                                            :IpiVenda, 
                                            :PrecoMinimoComercializacao, 
                                            :TipoVenda, 
                                            :CategoriaVeiculo, 
                                            :ValHoldback, 
                                            :ValBonus, 
                                            :ValFloorPlan, 
                                            :ValContribuicao, 
                                            :FormaAquisicao, 
                                            :FotoDocumento, 
                                            :EnviaFotoFrente, 
                                            :EnviaFotoTraseira, 
                                            :EnviaFotoLateral, 
                                            :EnviaFotoInterna, 
                                            :EnviaFotoDocumento, 
                                            :PagoFabrica, 
                                            :VdPagaFabrica, 
                                            :EmpresaAfx, 
                                            :RevendaAfx, 
                                            :BemAfx, 
                                            :AgregadoAfx, 
                                            :LocadoControleLocacoes, 
                                            :LocPropostaReserva, 
                                            :LocContratoReserva, 
                                            :Alienado, 
                                            :FpJuros1, 
                                            :FpDias1, 
                                            :FpJuros2, 
                                            :FpDias2, 
                                            :FpJuros3, 
                                            :FpDias3, 
                                            :FpJuros4, 
                                            :FpDias4, 
                                            :FpJuros5, 
                                            :FpDias5, 
                                            :DtaRevisaoEntrega, 
                                            :UsuRevisaoEntrega, 
                                            :EnviadoH3s, 
                                            :ExibeEstoqueveicMmc, 
                                            :PctPisImporta, 
                                            :PctCofinsImporta, 
                                            :PctBasePis, 
                                            :PctBaseCofins, 
                                            :DtaInicioCorrecaoPosvenda, 
                                            :DtaFimCorrecaoPosvenda, 
                                            :VersaoRenault, 
                                            :ExibeSiteCarclick, 
                                            :QtdParcelas, 
                                            :CodigoFci, 
                                            :PrcImportacaoCi, 
                                            :OrigemVeiculo, 
                                            :PctImpostoImportacao, 
                                            :AliqMajoracaoCofins, 
                                            :VeiObs, 
                                            :DtaEntradaEstoque, 
                                            :ComAvalias, 
                                            :DesAvalias, 
                                            :UsuRespComunicado, 
                                            :DtaComunicado, 
                                            :UsuRespTransferencia, 
                                            :DtaTransferencia, 
                                            :CfopVendaDireta, 
                                            :Cest, 
                                            :CodigoExtarifario, 
                                            :TipoReserva, 
                                            :SituacaoDesbloqueio, 
                                            :MotivoBloqueio, 
                                            :PrecoTemp, 
                                            :CodEanGtin, 
                                            :CodEanTribGtin, 
                                            :IdVersao, 
                                            :EnviadoDatalake, 
                                            :DtaEnviadoDatalake, 
                                            :CodSegmentoNcm, 
                                            :CodFipe, 
                                            :DtaCancNotaVendaDireta, 
                                            :RevendaTransfSelrozo, 
                                            :CorInterna, 
                                            :FotoExtra1, 
                                            :FotoExtra2, 
                                            :FotoChassi, 
                                            :DespachanteRestricao, 
                                            :DespachanteComentario, 
                                            :MOrdem, 
                                            :PerComissaoConcessionaria, 
                                            :DisponivelEcommerce, 
                                            :PrecoEcommerce,
                                            :ModeloNFVendaDireta,
                                            :ChaveNFVendaDireta)";

            // The try covers the insert and the log write together, so a failure in either one
            // reaches the caller through the same catch below.
            try
            {
                // Execute reports the number of affected rows. A plain INSERT ... VALUES adds one
                // row when it succeeds, so any count above zero is treated as success and zero
                // goes to the 412 branch.
                if (DbContext.Execute(sql, registro, conexao) > 0)
                {
                    // The log receives registro as both the before and the after image because no
                    // earlier row exists. The key text joins company and vehicle code, so Empresa
                    // 3 with Veiculo "AB00041" gives "3-AB00041". The log call is handed the same
                    // conexao as the insert, and the "I" code marks this entry as an insert.
                    new FuncoesGerais().GravaLogAlteracao(registro.Empresa, 1,
                                                          "I", "VEI_VEICULO",
                                                          $"{registro.Empresa}-{registro.Veiculo}",
                                                          registro, registro, conexao);
                    // Callers receive this fixed message text on success. The returned string
                    // carries no generated key or row data, so the vehicle code must already be
                    // set in registro before the call.
                    return ("Registro atualizado com sucesso");
                }
                else
                    throw new BeltaroException("Nenhum registro foi inserido", null, 412);
            }
            catch (Exception error)
            {
                // Every exception raised inside the try, including the zero-row BeltaroException
                // built with 412, is caught here. It is replaced by a new BeltaroException built
                // from message text alone, with the original exception kept only as its appended
                // ToString text.
                throw new BeltaroException("Erro ao realizar o registro na tabela 'VEI_VEICULO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + error.ToString());
            }
        }

        /// <summary>
        /// Finds the chassis of the vehicle whose direct-sale invoice number, series and supplier
        /// all match the three arguments, returning it as a single string.
        /// </summary>
        public string ObterChassiPorNotaFiscalEFornecedor(int notaFiscal, string serie, int fornecedor, IDbTransaction? transaction = null)
        {
            // All three filters must match. The series is compared as text, while the invoice
            // number and supplier are bound as integers against NUMERO_NOTA_VENDA_DIRETA and
            // FORNECEDOR_VENDADIRETA.
            var sql = @"Select V.CHASSI from  VEI_VEICULO V 
					        where V.NUMERO_NOTA_VENDA_DIRETA = :notaFiscal 
					        and V.SERIE_NOTA_FISCAL_VENDA_DIRETA = :serie 
					        and V.FORNECEDOR_VENDADIRETA = :fornecedor ";

            // The anonymous object's member names (notaFiscal, serie, fornecedor) come from the
            // argument names and fill the identically named placeholders. Renaming an argument
            // therefore means renaming its placeholder as well.
            return DbContext.ObterScalar<string>(sql, new { notaFiscal,serie,fornecedor}, transaction);
        }

        /// <summary>
        /// Looks up a chassis across every company with no other filter. A returned chassis
        /// therefore means at least one VEI_VEICULO row already carries that exact value.
        /// </summary>
        public string VerificarVeiculoChassi(string chassi, IDbTransaction conexao = null)
        {
            // The match is plain equality on CHASSI, and the code applies no trimming or case
            // folding to the argument before binding it.
            var sql = @"SELECT V.CHASSI FROM VEI_VEICULO V  WHERE V.CHASSI  = :chassi";
            return DbContext.ObterScalar<string>(sql, new { chassi }, conexao);
        }

        /// <summary>
        /// Returns the situation code of a new vehicle with the given chassis, within one company
        /// and one originating revenda.
        /// </summary>
        public string ObterSituacaoVeiculoNovoPorChassi(int empresa, int revenda, string chassi)
        {
            // NOVO_USADO = 'N' is fixed in the query, so a vehicle with any other NOVO_USADO value
            // is never returned, even when its chassis matches. The revenda argument is compared
            // with REVENDA_ORIGEM, not with any other revenda column.
            var sql = @" SELECT V.Situacao
                      FROM VEI_VEICULO V 
                     WHERE V.EMPRESA = :empresa
                       AND V.REVENDA_ORIGEM = :revenda
                       AND V.NOVO_USADO = 'N'
                       AND V.CHASSI = :chassi";

            // Unlike most methods here, no transaction argument is accepted, so none is passed to
            // ObterScalar.
            return DbContext.ObterScalar<string>(sql, new { empresa, revenda, chassi });
        }

        /// <summary>
        /// Works as a check that a new vehicle with the given chassis has an entry invoice whose
        /// header row in FAT_MOVIMENTO_CAPA has STATUS 'F'.
        /// </summary>
        public string ObterInformacoesVeiculoNovoEntradaPorChassi(string chassi)
        {
            // The comma-separated FROM with equality conditions is an inner join. It matches the
            // vehicle's six entry-invoice columns (company, revenda, number, series, transaction
            // type, counter) against the header key. A vehicle whose entry-invoice columns are
            // NULL, as AtualizarDadosNotaVeiculo leaves them, never joins and so is not found
            // here.
            var sql = @" SELECT V.CHASSI, V.NOVO_USADO, M.STATUS 
                      FROM VEI_VEICULO V, FAT_MOVIMENTO_CAPA M 
                     WHERE V.EMPRESA_NFENTRADA = M.EMPRESA 
                       AND V.REVENDA_NFENTRADA = M.REVENDA 
                       AND V.NUMERO_NOTA_NFENTRADA = M.NUMERO_NOTA_FISCAL
                       AND V.SERIE_NOTA_NFENTRADA = M.SERIE_NOTA_FISCAL
                       AND V.TIPO_TRANSACAO_NFENTRADA = M.TIPO_TRANSACAO
                       AND V.CONTADOR_NFENTRADA = M.CONTADOR
                       AND V.CHASSI = :chassi
                       AND V.NOVO_USADO = 'N'
                       AND M.STATUS = 'F' ";

            return DbContext.ObterScalar<string>(sql, new { chassi });
        }

        /// <summary>
        /// Returns the chassis only when the vehicle in that company sits in a situation that
        /// VEI_SITUACAO, for the same company, marks with DISP_ENTRADA = 'N'.
        /// </summary>
        public string ObterChassiPorSituacao(int empresa, string chassi)
        {
            // :empresa appears twice and binds the same value both times, so situations are read
            // only for the vehicle's own company. If that company has no situation with
            // DISP_ENTRADA = 'N', the IN list is empty and no row is returned.
            var sql = @" Select CHASSI 
                       from VEI_VEICULO 
                       where EMPRESA = :empresa
                         and CHASSI = :chassi
                       and   SITUACAO in (select SITUACAO from VEI_SITUACAO 
                                           where  EMPRESA = :empresa
                                           and    DISP_ENTRADA = 'N')";

            return DbContext.ObterScalar<string>(sql, new { empresa, chassi });
        }

        /// <summary>
        /// Detaches a vehicle from its entry invoice by setting all six entry-invoice columns to
        /// NULL. These are the same columns that ObterInformacoesVeiculoNovoEntradaPorChassi joins
        /// on.
        /// </summary>
        public void AtualizarDadosNotaVeiculo(int empresa, string veiculo, IDbTransaction? transaction = null)
        {
            var sql = @"UPDATE VEI_VEICULO
                    SET EMPRESA_NFENTRADA = NULL,
                        REVENDA_NFENTRADA = NULL,
                        NUMERO_NOTA_NFENTRADA = NULL,
                        SERIE_NOTA_NFENTRADA = NULL,
                        TIPO_TRANSACAO_NFENTRADA = NULL,
                        CONTADOR_NFENTRADA = NULL
                 WHERE EMPRESA = :empresa
                   AND VEICULO = :veiculo";

            // The affected-row count is discarded, so a company and vehicle pair that matches no
            // row finishes without an exception. No change log is written for this update.
            DbContext.Execute(sql, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// Reads only the situation and the origin revenda of one vehicle into a VeiVeiculoModel.
        /// </summary>
        public VeiVeiculoModel BuscarSituacaoRevendaOrigemVeiculo(int empresa, string veiculo, IDbTransaction? transaction = null)
        {
            // The aliases Situacao and RevendaOrigem name the model properties to fill. No other
            // column is selected, so every other property of the returned model is left unset by
            // this query.
            var sql = @"SELECT SITUACAO Situacao, REVENDA_ORIGEM RevendaOrigem
                 FROM VEI_VEICULO 
                 WHERE EMPRESA = :empresa 
                   AND VEICULO = :veiculo";

            // Obter maps the single matching row by alias. The company and vehicle pair is the
            // filter used across this class to identify one vehicle.
            return DbContext.Obter<VeiVeiculoModel>(sql, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// Claims the next vehicle code for a company and revenda and returns it as the trimmed
        /// prefix followed by a zero-padded number. Any novoUsado other than 'N' takes the
        /// used-vehicle counter and prefix.
        /// </summary>
        public string BuscaCodigoVeiculo(int empresa, int revenda, char novoUsado, IDbTransaction transaction = null)
        {
            // The counters and prefixes are read and written through this helper, keyed by empresa
            // and revenda.
            VeiParametroModulo _vVeiParametroModulo = new VeiParametroModulo();
            int numeroAtual;
            string prefixo;

            // Only the exact char 'N' selects the new-vehicle branch. Lowercase 'n' or any other
            // value goes to the else branch.
            if (novoUsado == 'N')
            {
                // The counter is advanced before it is read, and both calls receive the same
                // transaction, so the read returns the value left by the increment.
                _vVeiParametroModulo.IncrementarNumeroNovo(empresa, revenda, transaction);
                VeiParametroGeralModel veiParametroModel = _vVeiParametroModulo.ObterVeiParametro(empresa, revenda, transaction);
                // One is subtracted from the value read after the increment to give the number
                // this call uses. If NumeroNovo reads 42 after IncrementarNumeroNovo, the code is
                // built from 41.
                numeroAtual = veiParametroModel.NumeroNovo - 1;
                prefixo = veiParametroModel.PrefixoNovo;

                // Trim drops surrounding spaces from the prefix, and the 00000 format pads with
                // leading zeros to at least five digits. Prefix "AB " with 41 gives "AB00041",
                // while 123456 keeps all six digits and gives "AB123456".
                return $"{prefixo.Trim()}{numeroAtual:00000}";
            }
            else
            {
                // The used branch repeats the same increment-then-read order against NumeroUsado
                // and PrefixoUsado, so the same worked numbers apply.
                _vVeiParametroModulo.IncrementarNumeroUsado(empresa, revenda, transaction);
                VeiParametroGeralModel veiParametroModel = _vVeiParametroModulo.ObterVeiParametro(empresa, revenda, transaction);
                numeroAtual = veiParametroModel.NumeroUsado - 1;
                prefixo = veiParametroModel.PrefixoUsado;

                return $"{prefixo.Trim()}{numeroAtual:00000}";
            }
        }

        /// <summary>
        /// Returns the stored accounting cost of one vehicle. The nullable decimal lets a NULL
        /// column value be carried back as null.
        /// </summary>
        public decimal? ObterValCustoContabilVeiculo(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            var sql = @" select VAL_CUSTO_CONTABIL 
                                   from VEI_VEICULO
                            WHERE EMPRESA = :empresa
                            AND   VEICULO = :veiculo ";

            return DbContext.ObterScalar<decimal?>(sql, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// Replaces the accounting cost of one vehicle with registro.ValCustoContabil and logs the
        /// change, using the row as it stood before the update as the old image.
        /// </summary>
        public void AlteraValCustoContabilVeiVeiculo(AlteraValCustoContabilVeiVeiculoModel registro, int empresa, string veiculo, IDbTransaction transaction = null)
        {
            // The original row is read before the UPDATE and inside the same transaction. Reading
            // it afterwards would record the new cost as the old one.
            var veiVeiculoOriginal = ObterVeiculo(empresa, veiculo, transaction);
            var sql = @"UPDATE VEI_VEICULO
                      SET VAL_CUSTO_CONTABIL= :valCustoContabil
                       WHERE EMPRESA = :empresa
                         AND VEICULO = :veiculo ";
            try
            {
                // The value comes from registro.ValCustoContabil, and the anonymous object takes
                // that property's name as its member name. Zero affected rows means no vehicle
                // matched, which raises the 412 exception below.
                if (DbContext.Execute(sql, new { empresa, veiculo, registro.ValCustoContabil }, transaction) > 0)
                {
                    // The "A" code and the separate before and after images set this entry apart
                    // from the insert's "I" entry, which passes the same object twice.
                    new FuncoesGerais().GravaLogAlteracao(empresa, 1, "A", "VEI_VEICULO", $"{empresa}-{veiculo}", veiVeiculoOriginal, registro, transaction);
                }
                else
                    throw new BeltaroException("Nenhum registro foi atualizado", null, 412);
            }
            catch (Exception error)
            {
                // As in the insert, any failure in the try, including zero affected rows, is
                // replaced by a new BeltaroException with the original text appended.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_VEICULO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + error.ToString());

            }
        }

        /// <summary>
        /// Adds the given amounts to PLANO_CAPITALIZACAO and VAL_COMPRA instead of replacing them.
        /// Calling it twice with the same model therefore applies the increments twice.
        /// </summary>
        public void AlteraPlanoCapitalizacaoEValCompra(AlteraPlanoCapitalizacaoEValCompraModel registro, int empresa, string veiculo, IDbTransaction transaction = null)
        {
            // The before image is read first so that the log can show both columns as they were
            // prior to the additions.
            var veiVeiculoOriginal = ObterVeiculo(empresa, veiculo, null);
            // Both columns change in one statement, so either both are updated or neither is. A
            // VAL_COMPRA of 50000 plus a ValorCompra of 1500 becomes 51500. Under SQL rules, a
            // NULL column plus a number stays NULL.
            var sql = @"UPDATE VEI_VEICULO
                  SET PLANO_CAPITALIZACAO = PLANO_CAPITALIZACAO + :valPlanoCapitalizacao,
                      VAL_COMPRA = VAL_COMPRA + :valorCompra
                  WHERE EMPRESA = :empresa
                    AND VEICULO = :veiculo";

            try
            {
                // The SQL adds whatever value is bound, so a negative amount lowers the stored
                // value.
                if (DbContext.Execute(sql, new { registro.ValPlanoCapitalizacao, registro.ValorCompra, empresa, veiculo }, transaction) > 0)
                {
                    // The after image given to the log is the increment model itself, not the
                    // totals that result in the table.
                    new FuncoesGerais().GravaLogAlteracao(empresa, 1, "A", "VEI_VEICULO", $"{empresa}-{veiculo}", veiVeiculoOriginal, registro);
                }
                else
                    throw new BeltaroException("Nenhum registro foi atualizado", null, 412);
            }
            catch (Exception error)
            {
                // Any failure, including the zero-row case, is rewrapped here in the same way as
                // in the other two writes.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_VEICULO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + error.ToString());
            }
        }

        /// <summary>
        /// Returns, for one vehicle, the reservation end date only while it is later than
        /// dataProcessamento. It also returns the proposal number of any VEI_PROPOSTA row for the
        /// same company and vehicle whose situation is '2' or '5'.
        /// </summary>
        public ObterPropostaVeiculoModel ObterVeiculoProposta(int empresa, string veiculo, DateTime dataProcessamento, IDbTransaction transaction = null)
        {
            // The CASE yields NULL when the end date equals or precedes dataProcessamento, or is
            // itself NULL, so equal instants return no date. The correlated subquery is scalar:
            // finding no proposal gives NULL, and finding more than one makes the database raise
            // an error. The aliases DtaFimReserva and Proposta name the model properties.
            var sql = @"SELECT 
                            CASE 
                                WHEN A.DTA_FIM_RESERVA > :dataProcessamento THEN A.DTA_FIM_RESERVA 
                                ELSE NULL 
                            END AS DtaFimReserva,
                            (SELECT X.PROPOSTA 
                             FROM VEI_PROPOSTA X 
                             WHERE X.EMPRESA = A.EMPRESA 
                               AND X.VEICULO = A.VEICULO 
                               AND X.SITUACAO IN ('2', '5')) AS Proposta
                        FROM VEI_VEICULO A
                        WHERE A.EMPRESA = :empresa
                          AND A.VEICULO = :veiculo";

            // dataProcessamento is bound as a parameter, so the reservation comparison uses the
            // caller's value rather than the database clock.
            return DbContext.Obter<ObterPropostaVeiculoModel>(sql, new { empresa, veiculo, dataProcessamento }, transaction);
        }
    }
}
