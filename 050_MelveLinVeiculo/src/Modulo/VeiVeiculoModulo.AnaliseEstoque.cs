/*
 * Computes stock-analysis figures for a list of vehicles and reads or writes single vehicle rows
 * through the shared DbContext. CalculaVendaDiasEstoque reads the brand's stock parameters once,
 * then fills each item in place: days in stock and table price from a per-item
 * VeiculoCompartilhadoModulo, sale value from the price flags, and the minimum commercial price
 * from SQL. The other public methods are each a single parameterized query filtered by company and
 * vehicle. ObterCampo and GravarCampo put a caller-given column name into the SQL text, so both
 * run ValidarNomeCampo first.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Fabrica.Renault.Modulo;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {

        #region Métodos Públicos

        /// <summary>
        /// Mutates each element of listaVeiculos and returns that same list, so callers can use
        /// either reference. Items keep whatever ValorVenda they already had when the flags skip
        /// the sale-value calculation, and that value still feeds ValDesconto at the end of the
        /// loop. An empty list returns at once after the parameter lookup.
        /// </summary>
        public List<ConsultaAnaliseEstoqueResult> CalculaVendaDiasEstoque(List<ConsultaAnaliseEstoqueResult> listaVeiculos,
                                                                          DateTime DataProcessamento, bool ConsideraValor,
                                                                          bool CalculaVenda, int empresa, int revenda)
        {
            // Parameters are read once for the whole list, outside the loop. The brand only
            // decides the third argument: whether it matches "RENA" through
            // CNPMarcas.VerificaMarca.
            var marca = GerMarcaModulo.ObterMarca(empresa, revenda);
            var paramModulo = new VeiParametroModulo();
            var veiParametros = paramModulo.BuscaParametrosEstoque(empresa, revenda, CNPMarcas.VerificaMarca(marca, "RENA"));

            // Every price call below passes the same two flags, UtilizaPrecoEdicao and
            // UtilizaPrecoPacote, each true only when the parameter holds 'S'.
            foreach (var item in listaVeiculos)
            {
                // A fresh module is created per item. LerParametro and LerVeiculo are called on it
                // before any of its calculation methods, so each item's calculations run on an
                // instance that has been given that item's company, revenda and vehicle.
                var CompartilhadoModulo = new VeiculoCompartilhadoModulo();

                CompartilhadoModulo.LerParametro(empresa, revenda);
                CompartilhadoModulo.LerVeiculo(empresa, item.Veiculo, true);

                // Days in stock are counted up to the current clock time. DataProcessamento is not
                // used here.
                item.DiasEstoque = CompartilhadoModulo.CalculoDiasEstoque(empresa, item.Veiculo, DateTime.Now);

                // The table price uses price type '1' only when NovoUsado is exactly "N". "U" and
                // any other value fall to type '2'. The price is computed with the item's own
                // Empresa and RevendaOrigem rather than the method's empresa and revenda
                // arguments.
                if (item.NovoUsado == "N")
                {
                    item.PrecoTabela = CompartilhadoModulo.CalculoValorVenda(item.Empresa, item.RevendaOrigem
                                                                            , '1'
                                                                            , item.Veiculo, DateTime.Now
                                                                            , veiParametros.UtilizaPrecoEdicao == 'S'
                                                                            , veiParametros.UtilizaPrecoPacote == 'S');
                }
                else
                {
                    item.PrecoTabela = CompartilhadoModulo.CalculoValorVenda(item.Empresa, item.RevendaOrigem
                                                                            , '2'
                                                                            , item.Veiculo, DateTime.Now
                                                                            , veiParametros.UtilizaPrecoEdicao == 'S'
                                                                            , veiParametros.UtilizaPrecoPacote == 'S');
                }

                // Sale types "D" and "F" need both ConsideraValor and CalculaVenda before
                // ValorVenda is recalculated. Every other sale type needs only CalculaVenda.
                // Inside either branch a used vehicle ("U") is priced with type '2' and any other
                // vehicle with a null type, unlike the table price above, which uses '1' for new
                // vehicles.
                if (item.TipoVenda == "D" || item.TipoVenda == "F")
                {
                    if (ConsideraValor && CalculaVenda)
                    {
                        if (item.NovoUsado == "U")
                        {
                            item.ValorVenda = CompartilhadoModulo.CalculoValorVenda(item.Empresa, item.RevendaOrigem
                                                                                   , '2'
                                                                                   , item.Veiculo, DateTime.Now
                                                                                   , veiParametros.UtilizaPrecoEdicao == 'S'
                                                                                   , veiParametros.UtilizaPrecoPacote == 'S');
                        }
                        else
                        {
                            item.ValorVenda = CompartilhadoModulo.CalculoValorVenda(item.Empresa,
                                                                                    item.RevendaOrigem, null, item.Veiculo,
                                                                                    DateTime.Now,
                                                                                    veiParametros.UtilizaPrecoEdicao ==
                                                                                    'S',
                                                                                    veiParametros.UtilizaPrecoPacote ==
                                                                                    'S');
                        }
                    }
                }
                else
                {
                    // Example: TipoVenda "V", ConsideraValor false, CalculaVenda true still
                    // recalculates ValorVenda. The same flags with TipoVenda "D" leave it
                    // unchanged.
                    if (CalculaVenda)
                    {
                        if (item.NovoUsado == "U")
                        {
                            item.ValorVenda = CompartilhadoModulo.CalculoValorVenda(item.Empresa, item.RevendaOrigem
                                                                                   , '2', item.Veiculo, DateTime.Now
                                                                                   , veiParametros.UtilizaPrecoEdicao == 'S'
                                                                                   , veiParametros.UtilizaPrecoPacote == 'S');
                        }
                        else
                        {
                            item.ValorVenda = CompartilhadoModulo.CalculoValorVenda(item.Empresa, item.RevendaOrigem,
                                                                                    null, item.Veiculo, DateTime.Now,
                                                                                    veiParametros.UtilizaPrecoEdicao ==
                                                                                    'S',
                                                                                    veiParametros.UtilizaPrecoPacote ==
                                                                                    'S');
                        }
                    }
                }

                // Only the vehicle's own PRECO_MINIMO_COMERCIALIZACAO is selected. The joins to
                // VEI_MODELO and OFI_FICHA_SEGUIMENTO are inner joins, so a row comes back only
                // when the vehicle has a matching model and a ficha with the same chassi.
                var querySqlPrecoMinimoComercial = @"select V.PRECO_MINIMO_COMERCIALIZACAO as PrecoMinimoComercializacao
                from VEI_VEICULO v, VEI_MODELO m, OFI_FICHA_SEGUIMENTO f 
                where v.EMPRESA = m.EMPRESA 
                  and v.MODELO = m.MODELO 
                  and v.CHASSI = f.CHASSI 
                  and v.EMPRESA = :Empresa 
                  and v.VEICULO = :Veiculo";

                // This query is filtered by the method's empresa argument, while the price calls
                // above use item.Empresa.
                item.PrecoMinimoComercializacao = DbContext.ObterScalar<decimal>(querySqlPrecoMinimoComercial, new { Empresa = empresa, Veiculo = item.Veiculo });
                // Margin between sale value and minimum price. For example, ValorVenda 50000 and
                // minimum 47000 give 3000. A sale value below the minimum gives a negative figure.
                item.ValDesconto = item.ValorVenda - item.PrecoMinimoComercializacao;
            }

            return listaVeiculos;
        }

        /// <summary>
        /// Reads the vehicle's tax flags, status, model, description, new/used code, location and
        /// category in one row. Each column alias matches a CaracteristicasVeiculoModel property.
        /// Passing the caller's transaction lets the read run inside that transaction, so it can
        /// see rows the transaction has written but not committed.
        /// </summary>
        public CaracteristicasVeiculoModel ObterCaracteristicasVeiculo(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            var sql = @"SELECT COR Cor, 
                               CHASSI Chassi, 
						       TRIBUTA_VEICULO TributaVeiculo, 
                               TRIBUTA_OPCIONAIS TributaOpcionais, 
                               TRIBUTA_FRETE TributaFrete, 
                               TRIBUTA_SEGURO TributaSeguro,
	  					       SITUACAO Situacao, 
		  				       MODELO Modelo, 
                               DES_VEICULO DesVeiculo, 
			  			       NOVO_USADO NovoUsado, 
					  	       LOCALIZACAO Localizacao, 
					  	       CATEGORIA_VEICULO CategoriaVeiculo 
					      FROM VEI_VEICULO 
					     WHERE EMPRESA = :empresa 
					       AND VEICULO = :veiculo";

            return DbContext.Obter<CaracteristicasVeiculoModel>(sql, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// The location returned is the one registered on the vehicle's situation in VEI_SITUACAO,
        /// not the vehicle's own LOCALIZACAO column that ObterCaracteristicasVeiculo reads. The
        /// inner join means a vehicle whose situation has no VEI_SITUACAO row for the same company
        /// yields no row.
        /// </summary>
        public RetornaLocalicazaoVeiculoModel RetornaLocalicazaoVeiculo(int empresa, string veiculo)
        {
            var sql = @"Select VEI.VEICULO Veiculo, VSI.LOCALIZACAO Localizacao
                       from VEI_VEICULO VEI
                      inner join VEI_SITUACAO VSI on (VSI.EMPRESA = VEI.EMPRESA  
                                                and  VSI.SITUACAO = VEI.SITUACAO)
                      where VEI.EMPRESA = :empresa
                        and VEI.VEICULO = :veiculo ";

            return DbContext.Obter<RetornaLocalicazaoVeiculoModel>(sql, new { empresa = empresa, veiculo = veiculo });
        }

        /// <summary>
        /// Reads one arbitrary column of a vehicle row as T. Only the company and vehicle values
        /// are bound as parameters. The column name becomes part of the SQL text, which is why it
        /// is checked first.
        /// </summary>
        public T ObterCampo<T>(int empresa, string veiculo, string field, IDbTransaction transaction = null)
        {
            ValidarNomeCampo(field);

            // Example: field "DTA_VENDA" produces "SELECT DTA_VENDA FROM VEI_VEICULO WHERE ...". T
            // must be convertible from that column's type.
            var sql = @"   SELECT
	                                    " + field + @"
                                    FROM
								        VEI_VEICULO
									WHERE
										EMPRESA = :Empresa
										AND VEICULO = :Veiculo";

            return DbContext.ObterScalar<T>(sql, new { Empresa = empresa, Veiculo = veiculo }, transaction);
        }

        /// <summary>
        /// Writes one arbitrary column of a vehicle row. The column name is validated and
        /// concatenated, and the value is bound as :Value. Passing a transaction lets the update
        /// commit or roll back together with the caller's other writes.
        /// </summary>
        public void GravarCampo<T>(int empresa, string veiculo, string field, T value, IDbTransaction transaction = null)
        {
            ValidarNomeCampo(field);

            var sql = @"   UPDATE
	                                    VEI_VEICULO
                                    SET
	                                    " + field + @" = :Value
                                    WHERE
	                                    EMPRESA = :Empresa
	                                    AND VEICULO = :Veiculo";

            // The UPDATE is run through ExecuteScalar and its return value is discarded. The
            // method reports neither how many rows changed nor whether the vehicle existed.
            DbContext.ExecuteScalar<T>(sql, new { Empresa = empresa, Veiculo = veiculo, Value = value }, transaction);
        }

        /// <summary>
        /// Returns the e-commerce price as a nullable decimal, so a vehicle without that price can
        /// be represented by null instead of a number.
        /// </summary>
        public decimal? GetPrecoECommerceVeiculo(int empresa, string veiculo)
        {
            var sql = @" SELECT VV.PRECO_ECOMMERCE 
                            FROM VEI_VEICULO VV 
                            WHERE VV.EMPRESA = :empresa
                            AND VV.VEICULO = :veiculo ";

            return DbContext.ObterScalar<decimal?>(sql, new { empresa = empresa, veiculo = veiculo });
        }

        /// <summary>
        /// Busca as datas de correção do veículo
        /// </summary>
        /// <param name="empresa">Parâmetro de Empresa</param>
        /// <param name="veiculo">Parâmetro de Veiculo</param>
        public DatasVeiculoCorrecao GetDatasCorrecaoVeiculo(int empresa, string veiculo)
        {
            // All three dates come from the same VEI_VEICULO row, including the sale date, so
            // callers get the correction window and the sale together from one read.
            var sql = @"select DTA_INICIO_CORRECAO DtaInicioCorrecao,
                                DTA_FIM_CORRECAO DtaFimCorrecao,
                                DTA_VENDA DtaVenda
                           from VEI_VEICULO
                          where EMPRESA = :empresa
                            and VEICULO = :veiculo";

            return DbContext.Obter<DatasVeiculoCorrecao>(sql, new { empresa = empresa, veiculo = veiculo });
        }

        /// <summary>
        /// Loads the full record a vehicle needs when it is imported for a note reversal: the ficha
        /// columns plus the vehicle's stock, reservation, tax, payment-term and pricing columns,
        /// and the model and color descriptions. Company, vehicle code and chassi must all match.
        /// </summary>
        public ImportaVeiculoParaEstornoNotaResult ImportaVeiculoParaEstornoNota(int empresa, string veiculo, string chassi)
        {
            // Four-way inner join. A vehicle is returned only if its model and color exist for the
            // same company and its chassi has an OFI_FICHA_SEGUIMENTO row. Column aliases map the
            // result onto ImportaVeiculoParaEstornoNotaResult properties by name.
            var sql = @" SELECT F.CHASSI Chassi
        , F.PLACA Placa
        , F.MODELO Modelo
        , F.ANO_FABRICACAO AnoFabricacao
        , F.ANO_MODELO AnoModelo
        , F.COR Cor
        , F.TIPO_VEICULO TipoVeiculo
        , F.COMBUSTIVEL Combustivel
        , F.KM_MEDIA KmMedia
        , F.CATEGORIA Categoria
        , F.EMPRESA Empresa
        , F.REVENDA Revenda
        , F.CEP_PLACA CepPlaca
        , F.VERSAO Versao
        , F.MOTOR Motor
        , F.IDENTIFICACAO Identificacao
        , F.COD_FROTA CodFrota
        , F.CERTIFICADO Certificado
        , F.COR_CARRETA CorCarreta
        , F.DTA_FATURA_FAB DtaFaturaFab
        , F.DTA_VENDA DtaVenda
        , F.DTA_ENTREGA DtaEntrega
        , F.PNEUS Pneus
        , F.OBSERVACAO Observacao
        , F.RENAVAM Renavam
        , F.ACABAMENTO Acabamento
        , F.GUIA_IMPORTACAO GuiaImportacao
        , F.DTA_GUIA_IMPORTACAO DtaGuiaImportacao
        , F.DOC_IMPORTACAO DocImportacao
        , F.DTA_IMPORTACAO DtaImportacao
        , F.PAIS_ORIGEM PaisOrigem
        , F.CHASSI_PAIS_ORIGEM ChassiPaisOrigem
        , F.MOTORIZACAO Motorizacao
        , F.PORTAS Portas
        , F.LISTA_NEGRA ListaNegra
        , F.PACOTE Pacote
        , F.CABINA Cabina
        , F.DIFERENCIAL Diferencial
        , F.CAMBIO Cambio
        , F.COD_CHAVE CodChave
        , F.CILINDRADA Cilindrada
        , F.TIPO_PINTURA TipoPintura
        , F.MOLICAR Molicar
        , F.KM_MEDIA_ANTERIOR KmMediaAnterior
        , F.NRO_CRV NroCrv
        , F.DTA_PRIMEIRA_VENDA DtaPrimeiraVenda
        , F.SEGUIMENTO Seguimento
        , F.VALOR_ABRIRAZODO ValorAbrirazodo
        , F.ONUS Onus
        , F.TIPO_FROTA TipoFrota
        , F.CAMINHOES_MODELO CaminhoesModelo
        , F.CAMINHOES_CARGA CaminhoesCarga
        , F.CAMINHOES_PBT CaminhoesPbt
        , F.CAMINHOES_CONFIGURACAO CaminhoesConfiguracao
        , F.CAMINHOES_CARROCERIA CaminhoesCarroceria
        , F.CAMINHOES_TIPO_CARROCERIA CaminhoesTipoCarroceria
        , F.PESO_LIQUIDO PesoLiquido
        , F.PESO_BRUTO PesoBruto
        , F.NUMERO_SERIE NumeroSerie
        , F.DIST_EIXO DistEixo
        , F.COND_VIN CondVin
        , F.CM3 Cm3
        , F.EXCLUIDO Excluido
        , F.NUMERO_DUT NumeroDut
        , F.VEICULO_TEST_DRIVE VeiculoTestDrive
        , F.DURACAO_TEST_DRIVE DuracaoTestDrive
        , F.POTENCIA_MOTOR PotenciaMotor
        , F.RODADO_TRASEIRO RodadoTraseiro
        , F.RODADO_DIANTEIRO RodadoDianteiro
        , F.SERIE_EIXO_DIANTEIRO SerieEixoDianteiro
        , F.SERIE_EIXO_TRASEIRO SerieEixoTraseiro
        , F.SERIE_EIXO_TRANSMISSAO SerieEixoTransmissao
        , F.TIPO_TRACAO TipoTracao
        , F.MUNICIPIO_DESEMBARACO MunicipioDesembaraco
        , F.UF_DESEMBARACO UfDesembaraco
        , F.COD_EXPORTADOR CodExportador
        , F.EDICAO Edicao
        , F.DTA_PRODUCAO DtaProducao
        , F.ALARME Alarme
        , F.IMOBILIZADOR Imobilizador
        , F.RADIO Radio
        , F.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia
        , F.DTA_ATUALIZACAO_KM DtaAtualizacaoKm
        , F.KM_ATUAL KmAtual
        , F.TIPO_PERIODICO TipoPeriodico
        , F.GRUPO_MANUTENCAO GrupoManutencao
        , F.NFE_NUMERO_ADICAO NfeNumeroAdicao
        , F.NFE_SEQ_ADICAO NfeSeqAdicao
        , F.TIPO_RENAVAM TipoRenavam
        , F.ESPECIE_RENAVAM EspecieRenavam
        , F.MODELO_RENAVAM ModeloRenavam
        , F.TIPO_USO TipoUso
        , F.DTA_ULT_AGENDA_PERIODO_TROCA DtaUltAgendaPeriodoTroca
        , F.EQ_CONTROLADOR EqControlador
        , F.EQ_TRANSFERENCIA EqTransferencia
        , F.EQ_TURBO EqTurbo
        , F.EQ_POTENCIA_RPM EqPotenciaRpm
        , F.EQ_BOMBA_INJETORA EqBombaInjetora
        , F.EQ_SO_CPL EqSoCpl
        , F.EQ_SERIE_GERADOR EqSerieGerador
        , F.EQ_POTENCIA_TENSAO EqPotenciaTensao
        , F.EQ_REGIME_OPERACAO EqRegimeOperacao
        , F.EQ_GARANTIA EqGarantia
        , F.EQ_STARTUP EqStartup
        , F.EQ_FILTRO_AR EqFiltroAr
        , F.EQ_FILTRO_LUBRIFICANTE EqFiltroLubrificante
        , F.EQ_FILTRO_COMBUSTIVEL EqFiltroCombustivel
        , F.EQ_FILTRO_DAGUA EqFiltroDagua
        , F.EQ_ENTREGA_STARTUP EqEntregaStartup
        , F.EQ_SERIE_MODELO EqSerieModelo
        , F.EQ_MOTOR EqMotor
        , F.CMKG Cmkg
        , F.DTA_FIM_GARANTIA DtaFimGarantia
        , F.DTA_GARANTIA_USADO DtaGarantiaUsado
        , F.TIPO_TRANSMISSAO TipoTransmissao
        , F.DIF_KM_REVISAO DifKmRevisao
        , F.DTA_ULTIMA_REVISAO DtaUltimaRevisao
        , F.QTD_MESES_ULTIMA_REVISAO QtdMesesUltimaRevisao
        , F.ID_CAMBIO_ICARROS IdCambioIcarros
        , F.REVISAO_ANTECIPADA RevisaoAntecipada
        , F.OBS_REVISAO_ANTECIPADA ObsRevisaoAntecipada
        , F.ENVIADO_DATALAKE EnviadoDatalake
        , F.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake
        , F.RENAULT_MOTOR RenaultMotor
        , F.RENAULT_OPCIONAL_REL RenaultOpcionalRel
        , F.PLACA_ANTERIOR PlacaAnterior
        , F.SPMC Spmc
        , F.NUMERO_OPR_PSA NumeroOprPsa
        , F.VEICULO_BLINDADO VeiculoBlindado
        , F.VEICULO_MODIFICADO VeiculoModificado
        , F.DTA_EMPLACAMENTO DtaEmplacamento
        , F.BIN_VEICULO_ELETRICO BinVeiculoEletrico
        , F.COR_INTERNA CorInterna
        , F.CODIGO_SEMI_CLARO CodigoSemiClaro
		, F.LINK_URL_CAPA LinkUrlCapa
		, F.RALRETOR_PROFESSIONAL RalretorProfessional
		, F.TIPO_LOG_LOC_PR TipoLogLocPr
		, F.LOG_LOC_PREST LogLocPrest
		, F.NUM_END_LOC_PREST NumEndLocPrest
		, F.COMPL_END_LOC_PREST ComplEndLocPrest
		, F.BAIRRO_LOC_PREST BairroLocPrest
		, F.MUN_LOC_PREST MunLocPrest
		, F.SIGLA_UF_LOC_PREST SiglaUfLocPrest
		, F.CEP_END_LOC_PREST CepEndLocPrest
		, F.TIPO_CRV TipoCrv
		, F.COD_SEG_CRV CodSegCrv
		, F.ID_RENAVE IdRenave
		, F.UF_EMPLACAMENTO UfEmplacamento
		, F.VAL_DOCUMENTACAO ValDocumentacao
		, F.VEI_INACABADO VeiInacabado
		, F.COD_EAN_GTIN CodEanGtin
		, F.COD_EAN_TRIB_GTIN CodEanTribGtin
		, F.DTA_ENVIO_SCANIA DtaEnvioScania
		, F.SCA_TIPO_PRODUTO ScaTipoProduto, V.VEICULO Veiculo, V.SITUACAO Situacao, V.NOVO_USADO NovoUsado, V.FORMULA Formula,
                            V.TIPO_COMERCIALIZACAO TipoComercializacao, M.DES_MODELO DesModelo, C.DES_COR DesCor,
                            V.DES_VEICULO DesVeiculo, V.TRIBUTA_VEICULO TributaVeiculo, V.TRIBUTA_FRETE TributaFrete,
                            V.TRIBUTA_SEGURO TributaSeguro, V.TRIBUTA_OPCIONAIS TributaOpcionais, V.RESERVADO Reservado,
                            V.EMPRESA_VENDEDOR_RESERVA EmpresaVendedorReserva, V.VENDEDOR_RESERVA VendedorReserva,
                            V.CLIENTE_RESERVA ClienteReserva, V.REVENDA_VENDEDOR_RESERVA RevendaVendedorReserva,
                            V.DTA_FIM_RESERVA DtaFimReserva, V.OBSERVACAO_RESERVA,
                            V.DTA_COMPRA_FABRICA DtaCompraFabrica, V.DTA_FAT_FABRICA DtaFatFabrica, V.POSICAO_FISCAL PosicaoFiscal, 
                            V.DTA_INICIO_CORRECAO DtaInicioCorrecao, V.DTA_FIM_CORRECAO DtaFimCorrecao, F.PACOTE Pacote,
                            V.DTA_ENTRADA DtaEntrada, V.REVENDA_ORIGEM RevendaOrigem, V.VENDEDOR_VEICULO VendedorVeiculo,
                            V.QUILOMETRAGEM Quilometragem, V.FP_JUROS1 FpJuros1, V.FP_DIAS1 FpDias1, V.FP_JUROS2 FpJuros2,
                            V.FP_DIAS2 FpDias2, V.FP_JUROS3 FpJuros3, V.FP_DIAS3 FpDias3, V.FP_JUROS4 FpJuros4,
                            V.FP_DIAS4 FpDias4, V.FP_JUROS5 FpJuros5, V.FP_DIAS5 FpDias5, V.LOCALIZACAO Localizacao,
                            V.COM_AVALIAS ComAvalias, V.DES_AVALIAS DesAvalias, V.CODIGO_FCI CodigoFci,
                            V.COD_EAN_GTIN CodEanGtin, V.COD_EAN_TRIB_GTIN CodEanTribGtin, V.PRECO_CONCESSIONARIA PrecoConcessionaria
                       FROM VEI_VEICULO V, OFI_FICHA_SEGUIMENTO F,
                            VEI_MODELO M,  VEI_COR C
                      WHERE V.EMPRESA    = M.EMPRESA
                        AND V.MODELO     = M.MODELO
                        AND V.EMPRESA    = C.EMPRESA
                        AND V.COR        = C.COR
                        AND V.CHASSI     = F.CHASSI
                        AND V.EMPRESA    = :empresa
                        AND V.VEICULO    = :veiculo
                        AND V.CHASSI     = :chassi";

            // Parameter names here must match the :empresa, :veiculo and :chassi placeholders in
            // the SQL text.
            return DbContext.Obter<ImportaVeiculoParaEstornoNotaResult>(sql, new { empresa = empresa, veiculo = veiculo, chassi = chassi });
        }

        #endregion

        /// <summary>
        /// Guards the column names that ObterCampo and GravarCampo concatenate into SQL. It returns
        /// normally when the name passes and throws ArgumentException otherwise, so no query runs
        /// with a rejected name.
        /// </summary>
        private static void ValidarNomeCampo(string field)
        {
            // A non-empty name must start with a letter or underscore, followed only by letters,
            // digits, underscore, dollar, hash or dot. For example, "PRECO_ECOMMERCE" and
            // "F.PACOTE" pass. "DTA VENDA" fails on the space, and "1CAMPO" fails on the leading
            // digit.
            if (!string.IsNullOrEmpty(field) && !Regex.IsMatch(field, @"^[A-Za-z_][A-Za-z0-9_$#\.]*$"))
                throw new ArgumentException("Nome de campo inválido.", nameof(field));
        }
    }
}
