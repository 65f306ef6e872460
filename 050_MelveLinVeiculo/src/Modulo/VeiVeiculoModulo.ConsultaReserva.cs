/*
 * Reads vehicle reservation data for one company. ConsultaReservaVeiculo builds a single SELECT
 * over VEI_VEICULO by joining strings: it adds a WHERE condition for each filled request field and
 * switches SQL syntax when the database is Oracle. It binds the request's properties as Dapper
 * parameters and throws when no row matches. ListaValores turns comma-separated request text into
 * lists that Dapper expands for IN conditions. The remaining methods build a seller picker for a
 * reserved vehicle, test whether a vehicle counts as new for one brand code, and read two sale
 * fields of a vehicle.
 */
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Dapper;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Returns the reserved-vehicle rows that match every filled filter in the request. Empty
        /// or null filters are skipped, so with only Empresa set it lists all of that company's
        /// vehicles.
        /// </summary>
        public List<ConsultaReservaVeiculoModel> ConsultaReservaVeiculo(ConsultaReservaVeiculoRequest request)
        {
            Conexao.BancoDados();

            // Building the parameters from the request turns each of its public properties into a
            // named parameter. That is how :Empresa, :Veiculo, :Chassi, :Cliente, :Placa and the
            // period dates bind without explicit Add calls; only the two list parameters are added
            // by hand below.
            var parametros = new DynamicParameters(request);

            // Each column is aliased to the model property name so the mapper can fill
            // ConsultaReservaVeiculoModel by name. The Proposta subquery excludes proposals in
            // situation '8', and its text depends on the database type. The string ends with a
            // comma because the NomeVendedor column is appended next.
            var strSql = @"SELECT V.EMPRESA Empresa,
					                            V.VEICULO Veiculo,
					                            V.COR Cor,
					                            V.CHASSI Chassi,
					                            V.TRIBUTA_FRETE TributaFrete,
					                            V.TRIBUTA_SEGURO TributaSeguro,
					                            V.TRIBUTA_VEICULO TributaVeiculo,
					                            V.TRIBUTA_OPCIONAIS TributaOpcionais,
					                            V.DEPARTAMENTO Departamento,
					                            V.REVENDA_ORIGEM RevendaOrigem,
					                            V.FORMULA Formula,
					                            V.CLIENTE_RESERVA ClienteReserva,
					                            V.PEDIDO Pedido,
					                            V.SITUACAO Situacao,
					                            V.MODELO Modelo,
					                            V.TIPO_COMERCIALIZACAO TipoComercializacao,
					                            V.DES_VEICULO DesVeiculo,
					                            V.NOVO_USADO NovoUsado,
					                            V.DTA_ENTRADA DtaEntrada,
					                            V.DTA_FAT_FABRICA DtaFatFabrica,
					                            V.DTA_INICIO_CORRECAO DtaInicioCorrecao,
					                            V.VAL_COMPRA ValCompra,
					                            V.VAL_CUSTO_CONTABIL ValCustoContabil,
                                                V.VAL_MULTA ValMulta,
                                                V.VAL_MORA ValMora,
                                                V.VAL_IOF ValIOF,
					                            V.ALIQUOTA_IPI AliquotaIpi,
					                            V.RESERVADO Reservado,
					                            V.TIPO_VEICULO TipoVeiculo,
					                            V.DTA_VENDA DtaVenda,
					                            V.DTA_FIM_CORRECAO DtaFimCorrecao,
					                            V.DTA_COMPRA_FABRICA DtaCompraFabrica,
					                            V.PRECO_CONCESSIONARIA PrecoConcessionaria,
					                            V.NOTIFICACAO_CREDITO NotificacaoCredito,
					                            V.DTA_NOTIFICACAO_CREDITO DtaNotificacaoCredito,
					                            V.VAL_COMISSAO_CONCESSIONARIA ValComissaoConcessionaria,
					                            V.VAL_COMISSAO_VENDEDOR ValComissaoVendedor,
					                            V.FOTO_FRENTE FotoFrente,
					                            V.FOTO_TRASEIRA FotoTraseira,
					                            V.FOTO_LATERAL FotoLateral,
					                            V.FOTO_INTERNA FotoInterna,
					                            V.DTA_RECOMPRA DtaRecompra,
					                            V.PLANO_CAPITALIZACAO PlanoCapitalizacao,
					                            V.POSICAO_FISCAL PosicaoFiscal,
					                            V.DTA_RESERVA DtaReserva,
					                            V.EMPRESA_VENDEDOR_RESERVA EmpresaVendedorReserva,
					                            V.REVENDA_VENDEDOR_RESERVA RevendaVendedorReserva,
					                            V.VENDEDOR_RESERVA VendedorReserva,
					                            V.DTA_FIM_RESERVA DtaFimReserva,
					                            V.OBSERVACAO_RESERVA ObservacaoReserva,
					                            V.EMPRESA_VENDEDOR_VEICULO EmpresaVendedorVeiculo,
					                            V.REVENDA_VENDEDOR_VEICULO RevendaVendedorVeiculo,
					                            V.VENDEDOR_VEICULO VendedorVeiculo,
					                            V.EMPRESA_VENDEDOR_VD EmpresaVendedorVd,
					                            V.REVENDA_VENDEDOR_VD RevendaVendedorVd,
					                            V.VENDEDOR_VD VendedorVd,
					                            V.EMPRESA_NFFRETE EmpresaNffrete,
					                            V.REVENDA_NFFRETE RevendaNffrete,
					                            V.NUMERO_NOTA_FISCAL_NFFRETE NumeroNotaFiscalNffrete,
					                            V.SERIE_NOTA_FISCAL_NFFRETE SerieNotaFiscalNffrete,
					                            V.TIPO_TRANSACAO_NFFRETE TipoTransacaoNffrete,
					                            V.CONTADOR_NFFRETE ContadorNffrete,
					                            V.EMPRESA_NFSAIDA EmpresaNfsaida,
					                            V.REVENDA_NFSAIDA RevendaNfsaida,
					                            V.NUMERO_NOTA_NFSAIDA NumeroNotaNfsaida,
					                            V.SERIE_NOTA_FISCAL_NFSAIDA SerieNotaFiscalNfsaida,
					                            V.TIPO_TRANSACAO_NFSAIDA TipoTransacaoNfsaida,
					                            V.CONTADOR_NFSAIDA ContadorNfsaida,
					                            V.NUMERO_PORTAS NumeroPortas,
					                            V.NUMERO_NOTA_VENDA_DIRETA NumeroNotaVendaDireta,
					                            V.SERIE_NOTA_FISCAL_VENDA_DIRETA SerieNotaFiscalVendaDireta,
					                            V.TIPO_TRANSACAO_VENDA_DIRETA TipoTransacaoVendaDireta,
					                            V.CONTADOR_VENDA_DIRETA ContadorVendaDireta,
					                            V.EMPRESA_NFENTRADA EmpresaNfentrada,
					                            V.REVENDA_NFENTRADA RevendaNfentrada,
					                            V.NUMERO_NOTA_NFENTRADA NumeroNotaNfentrada,
					                            V.SERIE_NOTA_NFENTRADA SerieNotaNfentrada,
					                            V.TIPO_TRANSACAO_NFENTRADA TipoTransacaoNfentrada,
					                            V.CONTADOR_NFENTRADA ContadorNfentrada,
					                            V.VAL_PRESENTE_VENDA ValPresenteVenda,
					                            V.QUILOMETRAGEM Quilometragem,
					                            V.OPCIONAIS Opcionais,
					                            V.REVENDA_BANCO RevendaBanco,
					                            V.BANCO Banco,
					                            V.VALOR_GARANTIA ValorGarantia,
					                            V.DTA_INCLUSAO_GARANTIA DtaInclusaoGarantia,
					                            V.DTA_BAIXA_GARANTIA DtaBaixaGarantia,
					                            V.NUMERO_NOTA_GARANTIA NumeroNotaGarantia,
					                            V.SITUACAO_AUXILIAR SituacaoAuxiliar,
					                            V.LOCALIZACAO Localizacao,
					                            V.FORNECEDOR_VENDADIRETA FornecedorVendadireta,
					                            V.MODALIDADE_VENDA_LORNEREN ModalidadeVendaLorneren,
					                            V.IPI_VENDA IpiVenda,
					                            V.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
					                            V.TIPO_VENDA TipoVenda,
					                            V.CATEGORIA_VEICULO CategoriaVeiculo,
					                            V.VAL_HOLDBACK ValHoldback,
					                            V.VAL_BONUS ValBonus,
					                            V.VAL_FLOOR_PLAN ValFloorPlan,
					                            V.VAL_CONTRIBUICAO ValContribuicao,
					                            V.FORMA_AQUISICAO FormaAquisicao,
					                            V.FOTO_DOCUMENTO FotoDocumento,
					                            V.ENVIA_FOTO_FRENTE EnviaFotoFrente,
					                            V.ENVIA_FOTO_TRASEIRA EnviaFotoTraseira,
					                            V.ENVIA_FOTO_LATERAL EnviaFotoLateral,
					                            V.ENVIA_FOTO_INTERNA EnviaFotoInterna,
					                            V.ENVIA_FOTO_DOCUMENTO EnviaFotoDocumento,
					                            V.PAGO_FABRICA PagoFabrica,
					                            V.VD_PAGA_FABRICA VdPagaFabrica,
					                            V.EMPRESA_AFX EmpresaAfx,
					                            V.REVENDA_AFX RevendaAfx,
					                            V.BEM_AFX BemAfx,
					                            V.AGREGADO_AFX AgregadoAfx,
					                            V.LOCADO_CONTROLE_LOCACOES LocadoControleLocacoes,
					                            V.LOC_PROPOSTA_RESERVA LocPropostaReserva,
					                            V.LOC_CONTRATO_RESERVA LocContratoReserva,
					                            V.ALIENADO Alienado,
					                            V.FP_JUROS1 FpJuros1,
					                            V.FP_DIAS1 FpDias1,
					                            V.FP_JUROS2 FpJuros2,
					                            V.FP_DIAS2 FpDias2,
					                            V.FP_JUROS3 FpJuros3,
					                            V.FP_DIAS3 FpDias3,
					                            V.FP_JUROS4 FpJuros4,
					                            V.FP_DIAS4 FpDias4,
					                            V.FP_JUROS5 FpJuros5,
					                            V.FP_DIAS5 FpDias5,
					                            V.DTA_REVISAO_ENTREGA DtaRevisaoEntrega,
					                            V.USU_REVISAO_ENTREGA UsuRevisaoEntrega,
					                            V.ENVIADO_H3S EnviadoH3s,
					                            V.EXIBE_ESTOQUEVEIC_MMC ExibeEstoqueveicMmc,
					                            V.PCT_PIS_IMPORTA PctPisImporta,
					                            V.PCT_COFINS_IMPORTA PctCofinsImporta,
					                            V.PCT_BASE_PIS PctBasePis,
					                            V.PCT_BASE_COFINS PctBaseCofins,
					                            V.DTA_INICIO_CORRECAO_POSVENDA DtaInicioCorrecaoPosvenda,
					                            V.DTA_FIM_CORRECAO_POSVENDA DtaFimCorrecaoPosvenda,
					                            V.VERSAO_RENAULT VersaoRenault,
					                            V.EXIBE_SITE_CARCLICK ExibeSiteCarclick,
					                            V.QTD_PARCELAS QtdParcelas,
					                            V.CODIGO_FCI CodigoFci,
					                            V.PRC_IMPORTACAO_CI PrcImportacaoCi,
					                            V.ORIGEM_VEICULO OrigemVeiculo,
					                            V.PCT_IMPOSTO_IMPORTACAO PctImpostoImportacao,
					                            V.ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
					                            V.VEI_OBS VeiObs,
					                            V.DTA_ENTRADA_ESTOQUE DtaEntradaEstoque,
					                            V.COM_AVALIAS ComAvalias,
					                            V.DES_AVALIAS DesAvalias,
					                            V.USU_RESP_COMUNICADO UsuRespComunicado,
					                            V.DTA_COMUNICADO DtaComunicado,
					                            V.USU_RESP_TRANSFERENCIA UsuRespTransferencia,
					                            V.DTA_TRANSFERENCIA DtaTransferencia,
					                            V.CFOP_VENDA_DIRETA CfopVendaDireta,
					                            V.CEST Cest,
					                            V.CODIGO_EXTARIFARIO CodigoExtarifario,
					                            V.TIPO_RESERVA TipoReserva,
					                            V.SITUACAO_DESBLOQUEIO SituacaoDesbloqueio,
					                            V.MOTIVO_BLOQUEIO MotivoBloqueio,
					                            V.PRECO_TEMP PrecoTemp,
					                            V.COD_EAN_GTIN CodEanGtin,
					                            V.COD_EAN_TRIB_GTIN CodEanTribGtin,
					                            V.ID_VERSAO IdVersao,
					                            V.ENVIADO_DATALAKE EnviadoDatalake,
					                            V.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
					                            V.COD_SEGMENTO_NCM CodSegmentoNcm,
					                            V.COD_FIPE CodFipe,
					                            V.DTA_CANC_NOTA_VENDA_DIRETA DtaCancNotaVendaDireta,
					                            V.REVENDA_TRANSF_SELROZO RevendaTransfSelrozo,
					                            V.COR_INTERNA CorInterna,
					                            V.FOTO_EXTRA_1 FotoExtra1,
					                            V.FOTO_EXTRA_2 FotoExtra2,
					                            V.FOTO_CHASSI FotoChassi,
					                            V.DESPACHANTE_RESTRICAO DespachanteRestricao,
					                            V.DESPACHANTE_COMENTARIO DespachanteComentario,
					                            V.M_ORDEM MOrdem,
					                            V.PER_COMISSAO_CONCESSIONARIA PerComissaoConcessionaria,
                                                V.DISPONIVEL_ECOMMERCE DisponivelEcommerce,
                                                V.PRECO_ECOMMERCE PrecoEcommerce,
                                                V.COD_MODELO_NF_VENDA_DIRETA ModeloNFVendaDireta,
                                                V.NFE_CHAVE_ACESSO_VENDA_DIRETA ChaveNFVendaDireta,
                                                OFS.IDENTIFICACAO as Identificacao ,
                        OFS.PLACA Placa,
                        (SELECT DES_MODELO FROM VEI_MODELO WHERE EMPRESA = V.EMPRESA and MODELO = V.MODELO) DesModelo,
                        (SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = V.CLIENTE_RESERVA) NomeCLiente,
                        (" + CNPUtils.MontaSQLTop(" PROPOSTA FROM VEI_PROPOSTA WHERE EMPRESA = V.EMPRESA and REVENDA = V.REVENDA_ORIGEM and VEICULO = V.VEICULO and SITUACAO != '8' ", base.DbContext.IsOracle()) + ") Proposta, ";

            // The seller name is looked up through the vehicle's company and origin branch. A null
            // VENDEDOR_RESERVA becomes 0 before the numeric conversion, so a vehicle with no
            // reservation seller gets a NomeVendedor only if a seller coded 0 exists. Oracle needs
            // TO_NUMBER/NVL here, while the other branch uses CAST/ISNULL.
            if (base.DbContext.IsOracle())
            {
                strSql += @"
        (SELECT NOME 
        FROM FAT_VENDEDOR 
        WHERE EMPRESA = V.EMPRESA 
          AND REVENDA = V.REVENDA_ORIGEM 
          AND VENDEDOR = TO_NUMBER(NVL(V.VENDEDOR_RESERVA, 0))) NomeVendedor
    ";
            }
            else
            {
                strSql += @"
        (SELECT NOME 
        FROM FAT_VENDEDOR 
        WHERE EMPRESA = V.EMPRESA 
          AND REVENDA = V.REVENDA_ORIGEM 
          AND VENDEDOR = CAST(ISNULL(V.VENDEDOR_RESERVA, 0) AS INT)) NomeVendedor
    ";
            }


            // The LEFT JOIN keeps vehicles that have no OFI_FICHA_SEGUIMENTO row; Identificacao
            // and Placa then come back null. A vehicle whose chassis matches several such rows
            // appears once per row. The company condition is always applied, so every other filter
            // narrows within one company.
            strSql += @"FROM VEI_VEICULO V LEFT JOIN OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = V.CHASSI) 
            WHERE V.EMPRESA = :Empresa ";

            // Vehicle code is an exact match, unlike chassis and plate below.
            if (!string.IsNullOrEmpty(request.Veiculo))
            {
                strSql += " AND V.VEICULO = :Veiculo ";
            }

            // Chassis is a substring match: "123" finds any chassis containing 123. The string
            // concatenation operator differs by database, || on Oracle and + elsewhere.
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                strSql += base.DbContext.IsOracle()
                    ? " AND V.CHASSI like '%' || :Chassi || '%' "
                    : " AND V.CHASSI like '%' + :Chassi + '%' ";
            }

            // Together with the next condition this makes a half-open range on the reservation end
            // date. A start of the 1st and an end of the 10th includes reservations ending on the
            // 1st but not those ending exactly at the 10th's value.
            if (request.PeriodoDataInicial != null)
            {
                strSql += " AND V.DTA_FIM_RESERVA >= :PeriodoDataInicial ";
            }

            if (request.PeriodoDataFinal != null)
            {
                strSql += " AND V.DTA_FIM_RESERVA < :PeriodoDataFinal ";
            }

            // The department text is a comma list, for example "'01','02'". ListaValores turns it
            // into ["01","02"], and Dapper expands the list parameter into the parenthesised IN
            // list, which is why the SQL has no parentheses.
            if (!string.IsNullOrEmpty(request.Departamento))
            {
                parametros.Add("Departamentos", ListaValores(request.Departamento));
                strSql += " AND V.DEPARTAMENTO IN :Departamentos ";
            }

            // Reservado 0 keeps vehicles flagged 'S' and 1 keeps those flagged 'N'. Any other
            // value adds no condition, so it behaves like a null filter.
            if (request.Reservado != null)
            {
                switch (request.Reservado)
                {
                    case 0:
                        strSql += " AND V.RESERVADO = 'S' ";
                        break;
                    case 1:
                        strSql += " AND V.RESERVADO = 'N' ";
                        break;
                }
            }

            // The sellers are parsed like the departments; each parsed value must equal
            // VENDEDOR_RESERVA exactly after quotes and spaces are stripped.
            if (!string.IsNullOrEmpty(request.VendedoresSelecionados))
            {
                parametros.Add("Vendedores", ListaValores(request.VendedoresSelecionados));
                strSql += "  AND V.VENDEDOR_RESERVA IN :Vendedores ";
            }

            if (request.Cliente != null)
            {
                strSql += " AND V.CLIENTE_RESERVA = :Cliente ";
            }

            // Vendido 0 keeps vehicles whose situation has LOCALIZACAO 'V' in VEI_SITUACAO for the
            // same company, and 1 keeps those whose situation has any other localisation. :Empresa
            // is reused inside the subquery. Any other value adds no filter.
            if (request.Vendido != null)
            {
                switch (request.Vendido)
                {
                    case 0:
                        strSql += @"  AND V.SITUACAO IN 
                           (SELECT SITUACAO FROM VEI_SITUACAO
                            WHERE EMPRESA  = :Empresa
                               AND LOCALIZACAO = 'V')";
                        break;
                    case 1:
                        strSql += @"  AND V.SITUACAO IN 
                           (SELECT SITUACAO FROM VEI_SITUACAO
                            WHERE EMPRESA  = :Empresa
                               AND LOCALIZACAO <> 'V')";
                        break;
                }
            }

            // Negociado 0 requires at least one proposal for the vehicle in situation '2' or '5',
            // and 1 requires none. Proposals are matched on company, origin branch and vehicle.
            // Other values add no filter.
            if (request.Negociado != null)
            {
                switch (request.Negociado)
                {
                    case 0:
                        strSql += @" AND (SELECT COUNT(PROPOSTA) FROM VEI_PROPOSTA
                                  WHERE EMPRESA = V.EMPRESA
                                  AND REVENDA = V.REVENDA_ORIGEM
                                  AND VEICULO = V.VEICULO
                                  AND SITUACAO IN('2','5')) > 0 ";
                        break;
                    case 1:
                        strSql += @" AND (SELECT COUNT(PROPOSTA) FROM VEI_PROPOSTA
                                  WHERE EMPRESA = V.EMPRESA
                                  AND REVENDA = V.REVENDA_ORIGEM
                                  AND VEICULO = V.VEICULO
                                  AND SITUACAO IN('2','5')) = 0 ";
                        break;
                }
            }

            // Plate is a prefix match: "ABC" finds ABC1234 but not XABC123. Because this filters
            // on the left-joined OFS column, it drops vehicles without a matching OFS row.
            if (!string.IsNullOrEmpty(request.Placa))
            {
                strSql += base.DbContext.IsOracle()
                    ? " AND OFS.PLACA like :Placa || '%' "
                    : " AND OFS.PLACA like :Placa + '%' ";
            }

            // Rows are ordered by model description, then by seller name. This seller lookup uses
            // the reservation seller's own company and branch columns, not the company and origin
            // branch used for the NomeVendedor column, so the sort key and the displayed name can
            // come from different seller rows.
            strSql += @" ORDER BY 
                         (SELECT DES_MODELO FROM VEI_MODELO
                          WHERE EMPRESA = V.EMPRESA AND MODELO = V.MODELO),
                        (SELECT NOME FROM FAT_VENDEDOR
                          WHERE EMPRESA = V.EMPRESA_VENDEDOR_RESERVA
                             AND REVENDA = V.REVENDA_VENDEDOR_RESERVA
                           AND VENDEDOR = V.VENDEDOR_RESERVA)";

            List<ConsultaReservaVeiculoModel> retorno = base.DbContext.ObterLista<ConsultaReservaVeiculoModel>(strSql, parametros);

            // An empty result is reported as an exception with status 412 instead of an empty
            // list, so callers never receive a zero-length list from this method.
            if (retorno.Count == 0)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", statusCode: 412);
            }

            return retorno;
        }

        /// <summary>
        /// Splits comma-separated text into trimmed values. Spaces are trimmed, then single quotes,
        /// then spaces again, so " '10' , 20,," yields ["10","20"]. Empty pieces are dropped, and a
        /// text made only of commas yields an empty list. Callers check for null or empty first,
        /// because Split on null would throw.
        /// </summary>
        private static List<string> ListaValores(string valores)
        {
            var lista = new List<string>();
            foreach (var item in valores.Split(','))
            {
                var valor = item.Trim().Trim('\'').Trim();
                if (valor.Length > 0)
                {
                    lista.Add(valor);
                }
            }
            return lista;
        }

        /// <summary>
        /// Builds a picker of sellers, each paired with its user login, for the vehicle's
        /// reservation. Selection state comes from pFiltro.Selecionados, and mutiplaEscolha allows
        /// several choices.
        /// </summary>
        public SelRegistro SelRegistroReservaVeiculoVendedor(SelRegistroReservaVeiculoVendedorRequest pFiltro, bool mutiplaEscolha = false)
        {
            // The vehicle is loaded first because its reservation seller decides which company and
            // branch the seller list comes from.
            VeiVeiculoModel veiculo = ObterVeiculo(pFiltro.Empresa, pFiltro.Veiculo);

            SelRegistro registro = new SelRegistro();
            registro.fSeparadorCampo = ".";
            registro.fSeparadorRegistro = ",";
            registro.fChaveTipoString = false;
            registro.fCampoChave = "Vend.";
            // The column captions follow the order of the SELECT columns: user, login, seller,
            // name. The key column is the seller code.
            registro.Colunas = new string[] { "Usu.", "Nome Usuário", "Vend.", "Nome Vendedor" };
            registro.fCommandText = @"SELECT USU.USUARIO, USU.LOGIN, FVE.VENDEDOR, FVE.NOME 
                                     FROM GER_USUARIO USU, FAT_VENDEDOR FVE         
                                     WHERE USU.USUARIO = FVE.USUARIO ";

            // The vehicle's reservation company and branch are used only when the vehicle exists
            // and the seller, company and branch are all set. If any one of them is null, the
            // picker falls back to the company and branch from the filter.
            if (veiculo != null && veiculo.VendedorReserva != null && veiculo.EmpresaVendedorReserva != null && veiculo.RevendaVendedorReserva != null)
            {
                // These values are written into the SQL text rather than bound as parameters, so
                // they appear literally in fCommandText.
                registro.fCommandText += $@" AND FVE.EMPRESA = {veiculo.EmpresaVendedorReserva}
                                              AND FVE.REVENDA = {veiculo.RevendaVendedorReserva} ";
            }
            else
            {
                registro.fCommandText += $@" AND FVE.EMPRESA = {pFiltro.Empresa}
                                              AND FVE.REVENDA = {pFiltro.Revenda} ";
            }

            registro.fCommandText += " ORDER BY USU.LOGIN ";
            registro.fIndice = 0;
            registro.fMultiplaEscolha = mutiplaEscolha;
            registro.fSelecionados = pFiltro.Selecionados;
            registro.fCampoChave = "Vend.";
            registro.fCampoDescricao = "Nome Vendedor";

            // The command text, columns and selection settings must all be set before execute,
            // which runs with whatever fCommandText holds at that point.
            registro.execute();

            return registro;
        }

        /// <summary>
        /// Reports whether a vehicle counts as new for one specific brand code. The answer comes
        /// from joining the vehicle to its model and the model to its family.
        /// </summary>
        public bool VeiculoNovo(int empresa, string veiculo)
        {
            var strSQL = @"select VV.NOVO_USADO NovoUsado, VF.MARCA Marca
                  from VEI_VEICULO VV 
                       inner join VEI_MODELO VM 
                          on (VM.EMPRESA = VV.EMPRESA 
                          and VM.MODELO  = VV.MODELO) 
                       inner join VEI_FAMILIA VF 
                          on (VF.EMPRESA = VM.EMPRESA 
                          and VF.FAMILIA = VM.FAMILIA) 
                 where VV.EMPRESA = :empresa
                   and VV.VEICULO = :veiculo ";

            // The inner joins mean a vehicle with no matching model or family yields no row, and
            // then the method returns false.
            var result = base.DbContext.Obter<VeiculoNovoResult>(strSQL, new { empresa, veiculo } );
            if (result != null)
            {
                // NovoUsado is compared as a number against the character 'N'. The result is true
                // only for that value together with the exact brand code "RENA"; every other
                // combination falls through to false.
                if ((int?) result.NovoUsado == 'N' && result.Marca == "RENA")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The Lorneren sale mode and instalment count written on the vehicle (VEI_VEICULO) at the sale.
        /// </summary>
        public DadosLorneren ObterDadosLorneren(string veiculo)
        {
            // The query filters by vehicle code alone, with no company condition.
            var strSQL = @"select VV.MODALIDADE_VENDA_LORNEREN ModalidadeVendaLorneren,
                                  VV.QTD_PARCELAS QtdParcelas
                             from VEI_VEICULO VV
                            where VV.VEICULO = :veiculo ";

            return base.DbContext.Obter<DadosLorneren>(strSQL, new { veiculo });
        }

    }
}
