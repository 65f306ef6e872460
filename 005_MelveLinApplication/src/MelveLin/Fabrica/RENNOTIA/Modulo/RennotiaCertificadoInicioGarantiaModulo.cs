/*
 * Queries CIG records from RENNOTIA_CIG for one company and dealer, gathers invoice data for a
 * single vehicle's CIG, and supplies the lookup lists used to fill them in. ObterListaCIG
 * validates the request and builds a WHERE fragment from whichever filters are set. It appends
 * that fragment to the base query from SqlListaCIG and runs it through DbContext, which also takes
 * its bind values from the same parameter object. ObterDadosAdicionaisGIG chains a parameter
 * lookup, a vehicle lookup and an invoice-header lookup, choosing the invoice key by the vehicle's
 * transaction type. The combo methods delegate to other modules or return fixed lists.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// DbContext is not declared in this class; it is reached through BaseModulo and is handed on
    /// to the combo modules.
    /// </summary>
    public class RennotiaCertificadoInicioGarantiaModulo : BaseModulo
    {
        #region Listagem CIG

        /// <summary>
        /// The returned text deliberately ends inside a WHERE clause, so callers can append further
        /// " AND ..." conditions. DesSituacao maps codes 0 to 3 to labels and passes any other
        /// value through as text, so a code of 5 comes back as '5'.
        /// </summary>
        private static string SqlListaCIG(RennotiaCertificadoInicioGarantiaParametrosModel parametros)
        {
            string sql = $@"SELECT
	                                MC.EMPRESA Empresa,
	                                MC.REVENDA Revenda,
	                                MC.NUMERO_CIG NumeroCig,
	                                MC.VEICULO Veiculo,	
	                                FC.NOME NomeCliente,
	                                OFI.DTA_ENTREGA DtaEntrega,
	                                CASE
		                                WHEN CAST(MC.SITUACAO AS VARCHAR(50)) = '0' THEN 'Não Transmitido'
		                                WHEN CAST(MC.SITUACAO AS VARCHAR(50)) = '1' THEN 'Transmitido'
		                                WHEN CAST(MC.SITUACAO AS VARCHAR(50)) = '2' THEN 'Retorno OK'
		                                WHEN CAST(MC.SITUACAO AS VARCHAR(50)) = '3' THEN 'Retorno com Erro'
		                                ELSE CAST(MC.SITUACAO AS VARCHAR(50))
	                                END DesSituacao
                                FROM
	                                RENNOTIA_CIG MC
                                LEFT JOIN VEI_VEICULO VV ON
	                                VV.EMPRESA = MC.EMPRESA
	                                AND VV.VEICULO = MC.VEICULO";

            // Only Tipo 0 takes this branch; any other value, not just 1, gets the used-vehicle
            // joins. Here the invoice is reached through the vehicle's own NFSAIDA columns.
            // Because the WHERE tests FTT columns, rows whose left joins find no invoice drop out.
            if (parametros.Tipo == 0) // tipo tipo de consulta: cig veículo novo
            {
                sql +=
                    $@"	LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON
									FMC.EMPRESA = VV.EMPRESA
									AND FMC.REVENDA = VV.REVENDA_ORIGEM
									AND FMC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFSAIDA
									AND FMC.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_FISCAL_NFSAIDA
									AND FMC.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFSAIDA
									AND FMC.CONTADOR = VV.CONTADOR_NFSAIDA
								LEFT JOIN FAT_TIPO_TRANSACAO FTT ON
									FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
								LEFT JOIN CAC_CONTATO CC ON
									CC.EMPRESA = FMC.EMPRESA
									AND CC.REVENDA = FMC.REVENDA
									AND CC.CONTATO = FMC.CONTATO
								LEFT JOIN FAT_CLIENTE FC ON
									FC.CLIENTE = CC.CLIENTE
								LEFT JOIN OFI_FICHA_SEGUIMENTO OFI ON
									OFI.CHASSI = VV.CHASSI
								WHERE
									MC.EMPRESA = :Empresa
									AND MC.REVENDA = :Revenda
									AND FTT.SUBTIPO_TRANSACAO = 'N'";
            }
            else // vendas de usado
            {
                // Here the invoice is reached through FAT_MOVIMENTO_VEICULO keyed by company,
                // dealer and vehicle. Each movement row that passes the type filters yields its
                // own result row.
                sql +=
                    $@"	LEFT JOIN FAT_MOVIMENTO_VEICULO FMV ON
									FMV.EMPRESA = MC.EMPRESA
									AND FMV.REVENDA = MC.REVENDA
									AND FMV.VEICULO = MC.VEICULO
								LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON
									FMC.EMPRESA = FMV.EMPRESA
									AND FMC.REVENDA = FMV.REVENDA
									AND FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL
									AND FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL
									AND FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO
									AND FMC.CONTADOR = FMV.CONTADOR
								LEFT JOIN FAT_TIPO_TRANSACAO FTT ON
									FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
								LEFT JOIN CAC_CONTATO CC ON
									CC.EMPRESA = FMC.EMPRESA
									AND CC.REVENDA = FMC.REVENDA
									AND CC.CONTATO = FMC.CONTATO
								LEFT JOIN FAT_CLIENTE FC ON
									FC.CLIENTE = CC.CLIENTE
								LEFT JOIN OFI_FICHA_SEGUIMENTO OFI ON
									OFI.CHASSI = VV.CHASSI
								WHERE
									MC.EMPRESA = :Empresa
									AND MC.REVENDA = :Revenda
									AND FTT.SUBTIPO_TRANSACAO = 'T'";
            }

            // Appended after either branch, so both kinds of query also require FTT.TIPO = 'S'.
            sql += $" AND FTT.TIPO = 'S'";

            return sql;
        }

        /// <summary>
        /// Throws from ValidarParametros before any SQL is built. It also writes Situacao back onto
        /// the caller's parameter object.
        /// </summary>
        public List<RennotiaCertificadoInicioGarantiaConsultaModel> ObterListaCIG
            (RennotiaCertificadoInicioGarantiaParametrosModel parametros)
        {
            ValidarParametros(parametros);

            string whereSql = string.Empty;

            // status
            List<int> listaStatus = new List<int>();
            // Each nullable flag adds its code only when true; null and false both leave that code
            // out. For example, SitTransmitidos and SitRetornoErro true gives [1, 3], which
            // becomes SITUACAO IN :Situacao with those two codes. With no flag true, no status
            // filter is added and every status is returned.
            if (parametros.SitNaoTransmitidos != null)
            {
                if ((bool)parametros.SitNaoTransmitidos)
                {
                    listaStatus.Add(0);
                }
            }
            if (parametros.SitTransmitidos != null)
            {
                if ((bool)parametros.SitTransmitidos)
                {
                    listaStatus.Add(1);
                }
            }
            if (parametros.SitRetornoOk != null)
            {
                if ((bool)parametros.SitRetornoOk)
                {
                    listaStatus.Add(2);
                }
            }
            if (parametros.SitRetornoErro != null)
            {
                if ((bool)parametros.SitRetornoErro)
                {
                    listaStatus.Add(3);
                }
            }
            if (listaStatus.Any())
            {
                whereSql += " AND MC.SITUACAO IN :Situacao";
                // Stored on parametros because DbContext binds :Situacao by name from this same
                // object.
                parametros.Situacao = listaStatus;
            }

            // filtrar por numero do cig
            if (parametros.NumeroCig != null)
            {
                // NumeroCig is only checked for null here; its value reaches the query as the
                // bound :NumeroCig.
                whereSql += " AND MC.NUMERO_CIG = :NumeroCig";
            }

            // periodo transmissao inicio
            if (parametros.PeriodoTransmissaoInicial != null)
            {
                // ValidarParametros guarantees both transmission bounds are set or both are
                // absent, so these two conditions are always added as a pair. Both bounds are
                // inclusive.
                whereSql += " AND MC.DTA_TRANSMISSAO >= :PeriodoTransmissaoInicial";
            }

            // periodo transmissao final
            if (parametros.PeriodoTransmissaoFinal != null)
            {
                whereSql += " AND MC.DTA_TRANSMISSAO <= :PeriodoTransmissaoFinal";
            }

            // data entrega do veiculo
            if (parametros.DataEntregaVeiculoInicial != null)
            {
                // OFI comes from a left join, so once this filter is active, rows with no delivery
                // record fall out, since a null date fails the comparison.
                whereSql += " AND OFI.DTA_ENTREGA >= :DataEntregaVeiculoInicial";
            }
            if (parametros.DataEntregaVeiculoFinal != null)
            {
                whereSql += " AND OFI.DTA_ENTREGA <=  :DataEntregaVeiculoFinal";
            }

            // Works only in this order: whereSql starts with " AND" and depends on the base query
            // ending inside its WHERE clause.
            string sql = SqlListaCIG(parametros) +
                         whereSql;
            var listaResultado =
                DbContext.ObterLista<RennotiaCertificadoInicioGarantiaConsultaModel>(sql,
                    parametros);
            // An empty result is reported as an invalid-request error, so callers never receive an
            // empty list.
            if (!listaResultado.Any())
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");

            return listaResultado;
        }

        /// <summary>
        /// Each date range must have both bounds or neither. When both bounds are null, the lifted
        /// &gt; comparison is false and nothing is thrown. Start 10 and end 5 throws, and equal
        /// dates pass.
        /// </summary>
        private static void ValidarParametros
            (RennotiaCertificadoInicioGarantiaParametrosModel parametros)
        {
            if ((parametros.PeriodoTransmissaoInicial == null && parametros.PeriodoTransmissaoFinal != null) ||
                (parametros.PeriodoTransmissaoInicial != null && parametros.PeriodoTransmissaoFinal == null))
            {
                throw new BeltaroParametrosRequestInvalidos("Período de Datas inválido.");
            }
            if (parametros.PeriodoTransmissaoInicial > parametros.PeriodoTransmissaoFinal)
            {
                throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            }

            if ((parametros.DataEntregaVeiculoInicial == null && parametros.DataEntregaVeiculoFinal != null) ||
                (parametros.DataEntregaVeiculoInicial != null && parametros.DataEntregaVeiculoFinal == null))
            {
                throw new BeltaroParametrosRequestInvalidos("Período de Datas inválido.");
            }
            if (parametros.DataEntregaVeiculoInicial > parametros.DataEntregaVeiculoFinal)
            {
                throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            }
        }

        #endregion

        #region Obter dados adicionais

        /// <summary>
        /// Recurso1Padrao comes from the RENNOTIA parameter RECURSO_1_PADRAO for the request's
        /// company and dealer. Only the first vehicle returned by ObterVeiculosCIG is used, and
        /// indexing [0] throws if that list is empty.
        /// </summary>
        public RennotiaCertificadoInicioGarantiaDadosAdicionaisModel ObterDadosAdicionaisGIG
            (RennotiaCertificadoInicioGarantiaDadosAdicionaisParametrosModel parametros)
        {
            RennotiaCertificadoInicioGarantiaDadosAdicionaisModel dados = new RennotiaCertificadoInicioGarantiaDadosAdicionaisModel()
            {
                Recurso1Padrao = new RENNOTIAParametroModulo().BuscaAtributoParametroRENNOTIA<string>(parametros.Empresa, parametros.Revenda, "RECURSO_1_PADRAO")
            };

            var veiculo = new VeiVeiculoModulo().ObterVeiculosCIG(parametros.Empresa, parametros.Veiculo, parametros.Tipo,
                parametros.SubtipoTransacao)[0];

            dados.IdentificacaoProduto = veiculo.Chassi;

            // movimento veiculo
            FatMovimentoCapaCigParametrosModel fatMovimentoCapaCigParametros = new FatMovimentoCapaCigParametrosModel()
            {
                Empresa = veiculo.Empresa,
            };
            // Mirrors the two join paths in SqlListaCIG. A sale with subtype 'T' uses the
            // vehicle's movement invoice fields together with the request's Revenda. Any other
            // case uses the NFSAIDA fields with RevendaOrigem. Each .Value throws
            // InvalidOperationException when the nullable field is empty.
            if (veiculo.Tipo == 'S' && veiculo.SubtipoTransacao == 'T')
            {
                fatMovimentoCapaCigParametros.Revenda = parametros.Revenda;
                fatMovimentoCapaCigParametros.NumeroNotaFiscal = veiculo.NumeroNotaFiscal.Value;
                fatMovimentoCapaCigParametros.SerieNotaFiscal = veiculo.SerieNotaFiscal;
                fatMovimentoCapaCigParametros.TipoTransacao = veiculo.TipoTransacao;
                fatMovimentoCapaCigParametros.Contador = veiculo.Contador.Value;
            }
            else
            {
                fatMovimentoCapaCigParametros.Revenda = veiculo.RevendaOrigem;
                fatMovimentoCapaCigParametros.NumeroNotaFiscal = veiculo.NumeroNotaNfsaida.Value;
                fatMovimentoCapaCigParametros.SerieNotaFiscal = veiculo.SerieNotaFiscalNfsaida;
                fatMovimentoCapaCigParametros.TipoTransacao = veiculo.TipoTransacaoNfsaida;
                fatMovimentoCapaCigParametros.Contador = veiculo.ContadorNfsaida.Value;
            }

            // The invoice header found with that key is the only other data attached besides the
            // chassis and Recurso1Padrao.
            dados.FatMovimentoCapaCig = new FatMovimentoCapaModulo()
                    .ObterFatMovimentoCapaCig(fatMovimentoCapaCigParametros);

            return dados;
        }

        #endregion

        #region Combos

        /// <summary>
        /// Builds five lists, each from its own module, all sharing this DbContext and filtered by
        /// the same company and dealer.
        /// </summary>
        public RennotiaCertificadoInicioGarantiaCombosModel ObterCombosRennotia(RennotiaCertificadoInicioGarantiaCombosParametrosModel parametros)
        {
            var combos = new RennotiaCertificadoInicioGarantiaCombosModel()
            {
                ListaImplementoRennotia = new RennotiaImplementoModulo(DbContext).ObterLista(
                        parametros.Empresa,
                        parametros.Revenda),

                ListaSegMercadoRennotia = new RennotiaSegMercadoModulo(DbContext).ObterLista(
                        parametros.Empresa,
                        parametros.Revenda),

                ListaSeveridadeRennotia = new RennotiaSeveridadeModulo(DbContext).ObterLista(
                        parametros.Empresa,
                        parametros.Revenda),

                ListaTipoUsoRennotia = new RennotiaTipoUsoModulo(DbContext).ObterLista(
                        parametros.Empresa,
                        parametros.Revenda),

                ListaAplicacaoCigRennotia = new RennotiaAplicacaoCigModulo(DbContext).ObterLista(
                        parametros.Empresa,
                        parametros.Revenda)
            };

            return combos;
        }

        /// <summary>
        /// Fixed list that needs no database. The codes are not sequential because the entries are
        /// ordered by label, and 99 stands for "Outros".
        /// </summary>
        public static List<ListaSelectModel> ObterListaRecursosFinanceiros()
        {
            var listaRecursosFinanceiros = new List<ListaSelectModel>()
            {
                new ListaSelectModel(7, "Consórcio"),
                new ListaSelectModel(9, "Creai"),
                new ListaSelectModel(3, "Credito Concessionário"),
                new ListaSelectModel(1, "Credito Direto Consumidor (CDC)"),
                new ListaSelectModel(6, "Finame"),
               new ListaSelectModel(5, "Leasing"),
               new ListaSelectModel(99, "Outros"),
               new ListaSelectModel(2, "Recursos Próprios do Cliente"),
            };
            return listaRecursosFinanceiros;
        }

        /// <summary>
        /// Codes 0 to 3 match the CASE labels in SqlListaCIG and the status flags in ObterListaCIG,
        /// so all three must change together.
        /// </summary>
        public static List<ListaSelectModel> ObterListaSituacao()
        {
            var listaRecursosFinanceiros = new List<ListaSelectModel>()
            {
                new ListaSelectModel(0,"Não Transmitido"),
                new ListaSelectModel(1,"Transmitido"),
                new ListaSelectModel(2,"Retorno OK"),
                new ListaSelectModel(3,"Retorno com Erro"),
            };
            return listaRecursosFinanceiros;
        }

        #endregion
    }
}
