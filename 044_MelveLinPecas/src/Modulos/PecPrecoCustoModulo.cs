/*
 * Calculates part prices. The cost price is the stock value divided by the accounting quantity
 * from PEC_ITEM_REVENDA, raised by markups defined on the transaction type in FAT_TIPO_TRANSACAO;
 * the average-cost markup also depends on the fiscal operation of the item's tax code. An
 * interstate surcharge is added to a price when the client's indicator and the CFO's IDENT_DESTINO
 * call for it. A policy price applies an ABC, warranty or public percentage, and active promotions
 * are looked up by date and department. Queries go through either DbContext, with bound parameters
 * and an optional transaction, or the Conexao.GetInstance() connection.
 */
using MelveLin.DTO.Models.Pecas;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Model;

namespace MelveLin.Pecas.Modulos
{
    public class PecPrecoCustoModulo : BaseModulo
    {
        public PecPrecoCustoModulo() : this(null)
        {
        }

        public PecPrecoCustoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// With somenteValorizacao true, only VALORIZACAO is selected, and every other property of
        /// the returned model keeps its default value.
        /// </summary>
        public PecTipoTransacaoModel CarregaDadosTransacao(string tipoTransacao, bool somenteValorizacao)
        {
            string CamposSqlTransacao = somenteValorizacao ? " VALORIZACAO Valorizacao " : @" VALORIZACAO Valorizacao,
                    TIPO Tipo,
                    SUBTIPO_TRANSACAO SubtipoTransacao,
                    IPI_VENDA IpiVenda,
                    USA_PCT_ACRESC_DESC_TRAN UsaPercentualAcrescDescTran,
                    PCT_ACRESC_CUSTO_MED PercentualAcrescimoCustoMedio,
                    APLICA_PCT_ACRESC_CUSTOMED AplicaAcrescimoCustoMedio, 
                    PCT_ACRE_CUSMED_PISCOF PercentualAcrescimoPisCofins, 
                    APLICA_ACRESC_CUSTMED_PISCOF AplicaAcrescimoPisCofins,
                    CALCULA_PIS_COFINS CalculaPisCofins
                ";

            string SqlTransacao = $@"SELECT {CamposSqlTransacao}
                FROM FAT_TIPO_TRANSACAO
                    WHERE TIPO_TRANSACAO = :tipoTransacao";
            return DbContext.Obter<PecTipoTransacaoModel>(SqlTransacao, new { tipoTransacao = tipoTransacao });
        }


        /// <summary>
        /// The QTD_CONTABIL &gt; 0 filter keeps the division away from zero, so an item with no
        /// accounting stock returns no row. The average is rounded in SQL, for example 1000 / 6
        /// gives 166.67. That value then goes through the markup overload below.
        /// </summary>
        public double CalculaPrecoCusto(int empresa, int revenda, int itemEstoque, string tipoTransacao, bool incidePisCofins, int codigoCliente = 0, IDbTransaction transaction = null)
        {
            var sql = @"Select ROUND((VAL_ESTOQUE / QTD_CONTABIL), 2)
                        from PEC_ITEM_REVENDA
                        where EMPRESA    = :empresa
                            and REVENDA      = :revenda
                            and ITEM_ESTOQUE = :itemEstoque
                            and QTD_CONTABIL > 0";
            double precoCustoAux = DbContext.ObterScalar<double>(sql, new { empresa = empresa, revenda = revenda, itemEstoque = itemEstoque }, transaction);

            return CalculaPrecoCusto(empresa, revenda, itemEstoque, tipoTransacao, precoCustoAux, incidePisCofins, codigoCliente, transaction);
        }

        /// <summary>
        /// Starts from the base cost in precoCustoAux and returns a value rounded to 2 places. A
        /// null base cost returns 0. Example: cost 100, average-cost markup 10 and PIS/COFINS 3.65
        /// give 100 × 1.10 = 110, plus Trunca(3.65) = 113.65. The PIS/COFINS amount is taken on the
        /// base cost, not on the marked-up price.
        /// </summary>
        public double CalculaPrecoCusto(int empresa, int revenda, int itemEstoque, string tipoTransacao, double? precoCustoAux, bool incidePisCofins, int codigoCliente = 0, IDbTransaction transaction = null)
        {
            double lfPreco = 0;
            double lfAcrescimoCapusto = 0;
            bool lbAcrescimoCapusto = false;
            // Starts as true, so any loaded average-cost percentage is applied unless the
            // fiscal-operation lookup below sets this to false.
            bool lbAcrescimoCapustoIcms = true;
            double lfAcrescimoPisCofins = 0;
            bool lbAcrescimoPisCofins = false;
            double lfValorPisCofins = 0;
            int liCodTributacao = 0;
            // Used as the suffix of the CODIGO_TRIBUTACAO_ column name. It stays "S" unless a
            // transaction with valorization "M" supplies its Tipo.
            string lcTipoTransacaoPQ = "S";

            if (!string.IsNullOrEmpty(tipoTransacao))
            {
                var model = CarregaDadosTransacao(tipoTransacao, false);

                // Percentages and flags are loaded only when VALORIZACAO is "M", in any case.
                // Otherwise both percentages stay 0 and the result is the base cost, rounded.
                if (model != null && !string.IsNullOrWhiteSpace(model.Valorizacao) && model.Valorizacao.ToUpper() == "M")
                {
                    if (model.PercentualAcrescimoCustoMedio != null)
                        lfAcrescimoCapusto = model.PercentualAcrescimoCustoMedio.Value;

                    if (model.PercentualAcrescimoPisCofins != null)
                        lfAcrescimoPisCofins = model.PercentualAcrescimoPisCofins.Value;

                    lcTipoTransacaoPQ = model.Tipo;

                    if (model.AplicaAcrescimoCustoMedio != null && model.AplicaAcrescimoCustoMedio.ToUpper() == "S")
                        lbAcrescimoCapusto = true;

                    // The PIS/COFINS addition needs both APLICA_ACRESC_CUSTMED_PISCOF and
                    // CALCULA_PIS_COFINS set to "S".
                    if (model.AplicaAcrescimoPisCofins != null && model.AplicaAcrescimoPisCofins.ToUpper() == "S" &&
                        model.CalculaPisCofins != null && model.CalculaPisCofins.ToUpper() == "S")
                        lbAcrescimoPisCofins = true;
                }
            }

            if (precoCustoAux != null)
            {
                if (lbAcrescimoCapusto)
                {
                    var sqlCab = $"SELECT CODIGO_TRIBUTACAO_{lcTipoTransacaoPQ} FROM PEC_ITEM_ESTOQUE WHERE " +
                                 $"EMPRESA = {empresa} AND ITEM_ESTOQUE = {itemEstoque} ";
                    // Without a transaction, the read uses the Conexao connection and a null
                    // result becomes 0. With one, it uses DbContext inside that transaction.
                    if (transaction == null)
                    {
                        liCodTributacao = Conexao.GetInstance().GetScalar<int?>(sqlCab, typeof(int)) ?? 0;
                        // RetornaCodTributacao receives the item's code together with the
                        // transaction type and client, and its result replaces liCodTributacao
                        // before the fiscal-operation lookup.
                        liCodTributacao = new FuncoesGerais().RetornaCodTributacao(empresa, revenda, tipoTransacao, liCodTributacao, codigoCliente, null, 0, null);
                    }
                    else
                    {
                        liCodTributacao = DbContext.ObterScalar<int>(sqlCab, transaction: transaction);
                        liCodTributacao = new FuncoesGerais().RetornaCodTributacao(empresa, revenda, tipoTransacao, liCodTributacao, codigoCliente, null, 0, transaction);
                    }

                    if (lbAcrescimoCapusto)
                    {
                        // Only OPERACAO_FISCAL equal to 1 keeps the average-cost markup. Any other
                        // value turns it off, including the 0 that stands in when the Conexao path
                        // finds nothing.
                        sqlCab = $"select OPERACAO_FISCAL from GER_CODIGO_TRIBUTACAO \n                                where EMPRESA = {empresa} and CODIGO_TRIBUTACAO = {liCodTributacao}";
                        int li_CodSaida = 0;
                        if (transaction == null)
                        {
                            li_CodSaida = Conexao.GetInstance().GetScalar<int?>(sqlCab, typeof(int)) ?? 0;
                        }
                        else
                        {
                            li_CodSaida = DbContext.ObterScalar<int>(sqlCab, transaction: transaction);
                        }
                        if (li_CodSaida == 1)
                        {
                            lbAcrescimoCapustoIcms = true;
                        }
                        else
                        {
                            lbAcrescimoCapustoIcms = false;
                        }
                    }
                }

                if (lbAcrescimoCapustoIcms)
                {
                    lfPreco = precoCustoAux.Value * (1 + (lfAcrescimoCapusto / 100));
                }
                else
                {
                    lfPreco = precoCustoAux.Value;
                }

                // Besides the two transaction flags, the caller's incidePisCofins must also be
                // true. The amount is truncated, not rounded, before it is added.
                if (lbAcrescimoPisCofins && incidePisCofins)
                {
                    lfValorPisCofins = MelveLin.Utils.CNPComponentes.DoubleExtensions.Trunca((precoCustoAux.Value * (lfAcrescimoPisCofins / 100)), 2);
                    lfPreco += lfValorPisCofins;
                }
            }

            return lfPreco.Arredonda(2);
        }

        /// <summary>
        /// Looks up the client's UF with AchaUFCliente and passes it, with the fixed arguments "P"
        /// and "", to RetornaCFO.
        /// </summary>
        public int RetornaCFO(int empresa, int revenda, int codigoCliente, string tipoTransacao, int codigoTributacao)
        {
            return GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresa, revenda, GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente), tipoTransacao, codigoCliente, codigoTributacao, "P", "", null);
        }

        /// <summary>
        /// Returns 0 unless the interstate surcharge applies. In that case it returns the price
        /// plus its percentage, for example 200 with 5 gives 210. A contact is required. A missing
        /// client code is resolved from the contact, and a missing indicadorPresenca is worked out
        /// from the configured origin. The CFO is looked up only when the indicator is present and
        /// is not 1.
        /// </summary>
        public double CalculaValorPrecoPartilha(double? preco, IdentificadorBaseAtendimentoModel configuracaoBase, long? codigoContato, string tipoTransacao, int codigoTributacao, int? codigoCliente = null, int? indicadorPresenca = null)
        {
            int empresa = configuracaoBase.Empresa;
            int revenda = configuracaoBase.Revenda;
            double ldValor = 0;
            int liCFO = -1;

            if (codigoContato != null)
            {
                if (codigoCliente == null)
                {
                    codigoCliente = AchaCodigoCliente(empresa, revenda, codigoContato.Value);
                }

                if (codigoCliente != null)
                {
                    if (indicadorPresenca is null)
                    {
                        char origem = SelPecaPaiOrigemModulo.TestaOrigem(configuracaoBase).RetornaOrigem();
                        indicadorPresenca = VerificaIndicadorPresencaOuCompraRemotaParaConsiderarCalculoPartilha(empresa, revenda, codigoContato.Value, codigoCliente.Value, origem);
                    }

                    if (indicadorPresenca != null && indicadorPresenca.Value != 1)
                        liCFO = RetornaCFO(empresa, revenda, codigoCliente.Value, tipoTransacao, codigoTributacao);
                }
            }

            if (liCFO != -1)
            {
                var query = $@"select IDENT_DESTINO value
                     from FAT_CODFISCAL_OPERACAO where EMPRESA = {empresa}
                     and REVENDA = {revenda} and CODFISCAL_OPERACAO = {liCFO} ";
                AuxModel ident = Conexao.GetInstance().Obter<AuxModel>(query, true);
                if (ident != null)
                {
                    if (ident.value != null)
                    {
                        // The surcharge applies only when IDENT_DESTINO lies between 2 and 3
                        // inclusive.
                        if (ident.value.Value >= 2.0 && ident.value.Value <= 3.0)
                        {
                            // When no percentage row matches, the percentage is 0, so the price
                            // comes back unchanged rather than 0.
                            double percentual = RetornaPercAcrescimoPartilha(liCFO, empresa, revenda, GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente));
                            ldValor = preco ?? 0;
                            ldValor += (ldValor * percentual) / 100;
                        }
                    }
                }
            }
            return ldValor;
        }

        /// <summary>
        /// Decides the indicator that controls the surcharge. IndicadorPresenca comes from
        /// FAT_DADO_ADICIONAL for the contact and origin, falling back to the contact's form of
        /// contact. ConsumidorFinalFda falls back to the client category in the same way. It
        /// returns null when no row is found.
        /// </summary>
        public int? VerificaIndicadorPresencaOuCompraRemotaParaConsiderarCalculoPartilha(int empresa, int revenda, long contato, int codigoCliente, char origem)
        {
            string sql = @"Select 
				FC.UF_ENTREGA UfEntrega, 
				FC.UF_COBRANCA UfCobranca, 
				FC.ENDERECO_MALA EnderecoMala, 
				GR.UF Uf, 
				FPJ.INSCRICAO_ESTADUAL InscricaoEstadual, 
				GR.PCT_PARTILHA_ICMS_INTER PercentualPartilhaIcmsInter, 
				FCC.CONSUMIDOR_FINAL ConsumidorFinal, 
				coalesce((select FDA.CONSUMIDOR_FINAL 
						from FAT_DADO_ADICIONAL FDA 
						where FDA.EMPRESA = :empresa 
							and FDA.REVENDA = :revenda 
							and FDA.CONTATO = :contato
							and cast(FDA.ORIGEM as varchar(1)) = :origem),
					FCC.CONSUMIDOR_FINAL) ConsumidorFinalFda,
				coalesce((select FDA.INDICADOR_PRESENCA
						from FAT_DADO_ADICIONAL FDA
						where FDA.EMPRESA = :empresa
							and FDA.REVENDA = :revenda
							and FDA.CONTATO = :contato
							and cast(FDA.ORIGEM as varchar(1)) = :origem),
					(select CFC.INDICADOR_PRESENCA
						from CAC_CONTATO CAC
						inner join CAC_FORMA_CONTATO CFC 
							on (CFC.EMPRESA = CAC.EMPRESA and CFC.FORMA_CONTATO = CAC.FORMA_CONTATO)
						Where CAC.EMPRESA = :empresa
							and CAC.REVENDA = :revenda
							and CAC.CONTATO = :contato)
						) IndicadorPresenca 
				from GER_REVENDA GR, 
					FAT_CLIENTE FC 
					left outer join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE )
					left outer join FAT_CATEGORIA_CLIENTE FCC on ( FCC.CATEGORIA = FC.CATEGORIA ) 
				where FC.CLIENTE = :codigoCliente
					and GR.EMPRESA = :empresa
					and GR.REVENDA = :revenda";

            PecCompraRemotaModel model = DbContext.Obter<PecCompraRemotaModel>(sql, new { empresa = empresa, revenda = revenda, contato = contato, codigoCliente = codigoCliente, origem = origem });
            if (model == null)
                return null;

            // An indicator of 1 ends the check at once; the caller computes no CFO for it.
            if (model.IndicadorPresenca != null && model.IndicadorPresenca == 1)
                return 1;

            // With ENDERECO_MALA equal to 1 the delivery UF is checked; any other non-null value
            // selects the billing UF. A null ENDERECO_MALA leaves this empty, which returns 1.
            string estadoVerificar = "";
            if (model.EnderecoMala != null)
            {
                if (model.EnderecoMala.Value == 1)
                    estadoVerificar = model.UfEntrega;
                else if (model.UfCobranca != null)
                    estadoVerificar = model.UfCobranca;
            }

            // A destination in the same UF as the dealer, or no destination at all, counts as 1,
            // so no surcharge applies.
            if (String.IsNullOrWhiteSpace(estadoVerificar) || estadoVerificar == model.Uf)
                return 1;

            // For an out-of-state client with no state registration, "ISENTO", or final consumer
            // 'S', the stored indicator is returned, which may be null. Any other client gets
            // null, and the caller then applies no surcharge.
            if (String.IsNullOrWhiteSpace(model.InscricaoEstadual) || model.InscricaoEstadual.ToUpper() == "ISENTO" || model.ConsumidorFinalFda == 'S')
                return model.IndicadorPresenca;

            return null;
        }

        /// <summary>
        /// Reads the CLIENTE linked to the contact, as a nullable value.
        /// </summary>
        public int? AchaCodigoCliente(int empresa, int revenda, long contato)
        {
            string query = $@"SELECT CLIENTE 
                        FROM CAC_CONTATO 
                        WHERE
                            EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND CONTATO = {contato} ";

            return Conexao.GetInstance().GetScalar<int?>(query, typeof(int));
        }

        /// <summary>
        /// A row is found only when the dealer has USAR_PER_ACRESCIMO_PARTILHA = 'S' and the CFOP's
        /// destination and involved ICMS rates for the UF are both positive and differ. In every
        /// other case the method returns 0.
        /// </summary>
        private double RetornaPercAcrescimoPartilha(int iCFOP, int empresa, int revenda, string UF)
        {
            string query = $@"SELECT FCU.PER_ACRESCIMO_PARTILHA value 
                        FROM FAT_CODFISCAL_OPERACAO FCO 
                        INNER JOIN FAT_CFOP_UF FCU on (FCO.EMPRESA = FCU.EMPRESA
                            AND  FCO.REVENDA = FCU.REVENDA 
                            AND  FCO.CODFISCAL_OPERACAO = FCU.CODFISCAL_OPERACAO) 
                        INNER JOIN GER_REVENDA REV on (REV.EMPRESA = FCO.EMPRESA 
                            AND  REV.REVENDA = FCO.REVENDA) 
                        WHERE FCO.EMPRESA = :empresa
                            AND FCO.REVENDA = :revenda
                            AND FCU.ALIQ_ICMS_UF_DESTINO <> FCU.ALIQ_ICMS_UF_ENVOLVI 
                            AND FCO.CODFISCAL_OPERACAO = :iCFOP
                            AND REV.USAR_PER_ACRESCIMO_PARTILHA = 'S'
                            AND FCU.UF = :UF
                            AND FCU.ALIQ_ICMS_UF_DESTINO > 0
                            AND FCU.ALIQ_ICMS_UF_ENVOLVI > 0 ";

            AuxModel ident = DbContext.Obter<AuxModel>(query, new { empresa = empresa, revenda = revenda, iCFOP = iCFOP, UF = UF });
            if (ident != null)
            {
                if (ident.value != null)
                {
                    return ident.value.Value;
                }
            }

            return 0;
        }

        /// <summary>
        /// A null policy is replaced by an empty model, which has no individual code and no
        /// percentages. If the policy has a code and isIndividualizado is set, the item's fixed
        /// ValorPolitica is returned. When that value is missing or not positive, the result is 0
        /// if forcarPolitica is true and the original price if it is false.
        /// </summary>
        public double CalculaPrecoPolitica(double lcValPreco, PoliticaPrecoModel politicaPreco, string emPromocao, string valorizacao, double? percentualPoliticaPrecoAbc, bool isIndividualizado = false, PecItemEstoquePoliticaModel politicaIndividualizada = null, bool forcarPolitica = true)
        {
            politicaPreco ??= new PoliticaPrecoModel();

            double valorCalculo;
            if (politicaPreco.CodigoPolitica > 0 && isIndividualizado)
            {
                if (politicaIndividualizada is null || politicaIndividualizada.ValorPolitica is null || politicaIndividualizada.ValorPolitica.Value <= 0)
                {
                    if (!forcarPolitica)
                    {
                        return lcValPreco;
                    }
                    return 0;
                }

                return politicaIndividualizada.ValorPolitica.Value;
            }

            // The price is truncated first, for example 100.459 becomes 100.45. A promotion ("S")
            // returns that value with no markup.
            valorCalculo = lcValPreco.Trunca(2);

            if (emPromocao != "S")
            {
                // The ABC percentage takes priority over the warranty and public percentages.
                // Example: 100.45 with 20 adds 20.09, giving 120.54.
                if (percentualPoliticaPrecoAbc != null)
                {
                    valorCalculo += (valorCalculo * percentualPoliticaPrecoAbc.Value / 100).Arredonda(2);
                }
                else if (valorizacao == "G")
                {
                    // For warranty valorization "G", a null or zero warranty percentage leaves the
                    // price unchanged.
                    if (politicaPreco.PercentualSobrePrecoGarantia is not null && !politicaPreco.PercentualSobrePrecoGarantia.Value.IsEqual(0))
                    {
                        valorCalculo += (valorCalculo * politicaPreco.PercentualSobrePrecoGarantia.Value / 100).Arredonda(2);
                    }
                }
                else if (politicaPreco.PercentualSobrePrecoPublico != null)
                {
                    valorCalculo += (valorCalculo * politicaPreco.PercentualSobrePrecoPublico.Value).Arredonda(2);
                }
            }

            return valorCalculo;
        }

        /// <summary>
        /// Returns the promotional price of one item from an active promotion. The window is
        /// checked against dataProcessamento, formatted by CNPUtils.DataHoraPSql for the database,
        /// or against the server clock: SYSDATE on ORACLE, GETDATE() otherwise.
        /// </summary>
        public static double? VerificaPrecoPromocao(int empresa, int revenda, string departamentoVendedor, DateTime? dataProcessamento, int codigoEstoque)
        {
            string sql = $@" SELECT
                    PIP.PRECO_PROMOCAO PrecoPromocao,
                    PP.PROMOCAO Promocao,
                    PP.DEPARTAMENTOS_VALIDADE DepartamentosPromocaoValida
                FROM PEC_PROMOCAO PP 
                    INNER JOIN PEC_ITEM_PROMOCAO PIP ON PIP.EMPRESA = PP.EMPRESA 
                        AND PIP.REVENDA = PP.REVENDA 
                        AND PIP.PROMOCAO = PP.PROMOCAO
                        AND PIP.ITEM_ESTOQUE = {codigoEstoque}
                WHERE PP.EMPRESA = {empresa} AND PP.REVENDA = {revenda} ";

            if (dataProcessamento != null)
            {
                sql += $@" AND DTA_INICIO <= {CNPUtils.DataHoraPSql(dataProcessamento, Conexao.BancoDados())} 
                           AND DTA_FIM >= {CNPUtils.DataHoraPSql(dataProcessamento, Conexao.BancoDados())} ";
            }
            else
            {
                if (Conexao.BancoDados() == "ORACLE")
                {
                    sql += " AND DTA_INICIO <= SYSDATE AND DTA_FIM >= SYSDATE ";
                }
                else
                {
                    sql += " AND DTA_INICIO <= GETDATE() AND DTA_FIM >= GETDATE() ";
                }
            }

            List<PecPrecoPromocaoModel> listaPromocoes = Conexao.GetInstance().ObterLista<PecPrecoPromocaoModel>(sql, true);

            // The first row wins if no seller department is given or the promotion has no
            // department list. Otherwise, each comma-separated entry is trimmed and compared, so
            // "3, 7" matches department "7". If nothing matches, the method returns null.
            if (listaPromocoes != null)
            {
                foreach (PecPrecoPromocaoModel item in listaPromocoes)
                {
                    if (String.IsNullOrWhiteSpace(departamentoVendedor) || item.DepartamentosPromocaoValida == null)
                        return item.PrecoPromocao;

                    string[] listaDepartamentos = item.DepartamentosPromocaoValida.Split(",");

                    foreach (string depto in listaDepartamentos)
                    {
                        if (depto.Trim() == departamentoVendedor.Trim())
                            return item.PrecoPromocao;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the items of the active promotions that match the seller's department, and sets
        /// DepartamentoPromocao.
        /// </summary>
        public PossuiPromocaoModel RetornaItensEmPromocao(int empresa, int revenda, string departamentoVendedor, DateTime? dataProcessamento)
        {
            PossuiPromocaoModel possuiPromocao = new PossuiPromocaoModel();
            possuiPromocao.ListaPecasPromocao = new List<PecItemPromocaoModel>();
            possuiPromocao.DepartamentoPromocao = false;

            string sql = $@" SELECT PP.PROMOCAO               Promocao,
                                PP.DEPARTAMENTOS_VALIDADE DepartamentosPromocaoValida
                           FROM PEC_PROMOCAO PP
                          WHERE PP.EMPRESA = :empresa
                            AND PP.REVENDA = :revenda";

            if (dataProcessamento != null)
            {
                sql += $" AND PP.DTA_INICIO <= {CNPUtils.DataHoraPSql(dataProcessamento, Conexao.BancoDados())} " +
                    $" AND PP.DTA_FIM >= {CNPUtils.DataHoraPSql(dataProcessamento, Conexao.BancoDados())} ";
            }
            else
            {
                if (DbContext.IsOracle())
                {
                    sql += " AND PP.DTA_INICIO <= SYSDATE AND PP.DTA_FIM >= SYSDATE ";
                }
                else
                {
                    sql += " AND PP.DTA_INICIO <= GETDATE() AND PP.DTA_FIM >= GETDATE() ";
                }
            }

            List<PecPrecoPromocaoModel> listaPromocoes = DbContext.ObterLista<PecPrecoPromocaoModel>(sql, new { empresa = empresa, revenda = revenda });

            if (listaPromocoes != null)
            {
                foreach (PecPrecoPromocaoModel item in listaPromocoes)
                {
                    // An unrestricted promotion, or a call with no department, sets the flag but
                    // adds no items.
                    if (String.IsNullOrWhiteSpace(departamentoVendedor) || item.DepartamentosPromocaoValida == null)
                        possuiPromocao.DepartamentoPromocao = true;
                    else
                    {
                        string[] listaDepartamentos = item.DepartamentosPromocaoValida.Split(",");

                        foreach (string depto in listaDepartamentos)
                        {
                            if (depto.Trim() == departamentoVendedor.ToString().Trim())
                            {
                                // This sql variable is reused only after the promotion list has
                                // already been read, so the outer query is not affected.
                                sql = @"  select ITEM_ESTOQUE ItemEstoque, PRECO_PROMOCAO PrecoPromocao
                                    from PEC_ITEM_PROMOCAO
                                   where EMPRESA = :empresa
                                     and REVENDA = :revenda
                                     and PROMOCAO = :promocao";

                                List<PecItemPromocaoModel> listaPecas = DbContext.ObterLista<PecItemPromocaoModel>(sql, new { empresa = empresa, revenda = revenda, promocao = item.Promocao });

                                // A matching promotion with a null item list sets the flag back to
                                // false, so the final flag depends on the order of the promotions.
                                // The break leaves only the department loop.
                                if (listaPecas != null)
                                {
                                    possuiPromocao.ListaPecasPromocao.AddRange(listaPecas);
                                    possuiPromocao.DepartamentoPromocao = true;
                                    break;
                                }

                                possuiPromocao.DepartamentoPromocao = false;
                                break;
                            }
                        }
                    }
                }
            }

            return possuiPromocao;
        }

        /// <summary>
        /// Uses the same ratio as CalculaPrecoCusto, but it is truncated in C# rather than rounded
        /// in SQL, so 1000 / 6 gives 166.66 instead of 166.67. It returns null when there is no row
        /// or the quantity is not positive.
        /// </summary>
        public double? CalculaPrecoMedioContabil(int empresa, int revenda, int codigoEstoque)
        {
            string sql = $@" SELECT VAL_ESTOQUE ValorEstoque, QTD_CONTABIL QuantidadeContabil
                     FROM PEC_ITEM_REVENDA WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND ITEM_ESTOQUE = {codigoEstoque} ";

            var valorEstoque = Conexao.GetInstance().Obter<PecPrecoMedioContabilModel>(sql, true);

            if (valorEstoque is not null && valorEstoque.QuantidadeContabil > 0)
                return (valorEstoque.ValorEstoque / valorEstoque.QuantidadeContabil).Trunca(2);

            return null;
        }
    }
}
