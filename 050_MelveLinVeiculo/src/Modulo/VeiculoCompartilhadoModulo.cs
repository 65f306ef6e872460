/*
 * Loads the records a vehicle cost and sale calculation works from: the vehicle row with its model
 * and edition prices, the dealer parameters, the costing formula lines, and the entry and exit
 * invoice headers and the vehicle's invoice line. Each loader either stores its result in a shared
 * property (Veiculo, Parametro, FormulaLinhas, FormulaLinha) or returns it, and later members read
 * those properties. So LerVeiculo must run before the invoice loaders, and both LerVeiculo and
 * LerParametro before DPbValorAuxiliar is read. LerVeiculo binds its values as parameters through
 * DbContext, while the other loaders build literal SQL sent through Conexao.GetInstance(),
 * doubling single quotes in string values. Every loader rethrows a failure as a BeltaroException
 * whose text names the table and the keys.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using QRCoder;
using System.Security.Cryptography.X509Certificates;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using Dapper;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiculoCompartilhadoModulo : BaseModulo, IVeiculoCompartilhadoModulo
    {
        /// <summary>
        /// Select-list fragment that returns zero as NUMERIC(17,2) for VENDA, BONUS and
        /// PrecoTabela, so a query exposes those columns with zero values; its trailing comma means
        /// another column must follow it.
        /// </summary>
        const string SQL_VENDA = @" CAST(0 AS NUMERIC(17,2)) VENDA,
                                    CAST(0 AS NUMERIC(17,2)) BONUS,
                                    CAST(0 AS NUMERIC(17,2)) PrecoTabela, ";

        /// <summary>
        /// Scalar subquery giving the seller name tied to the vehicle's entry invoice by matching
        /// all six invoice key columns (empresa, revenda, number, series, transaction type,
        /// counter); max(NOME) collapses several sellers on one invoice into a single value, so the
        /// subquery cannot return more than one row.
        /// </summary>
        const string SQL_VENDEDOR_ENT = @" (select max(NOME) 
                                              from FAT_VENDEDOR VEN, FAT_NOTAS_VENDEDOR FMNE
                                             where VEN.EMPRESA  = FMNE.EMPRESA
                      	                       and VEN.REVENDA  = FMNE.REVENDA
                                               and VEN.VENDEDOR = FMNE.VENDEDOR
                                               and V.EMPRESA_NFENTRADA = FMNE.EMPRESA
                                               and V.REVENDA_NFENTRADA = FMNE.REVENDA
                                               and V.NUMERO_NOTA_NFENTRADA = FMNE.NUMERO_NOTA_FISCAL
                                               and V.SERIE_NOTA_NFENTRADA = FMNE.SERIE_NOTA_FISCAL
                                               and V.TIPO_TRANSACAO_NFENTRADA = FMNE.TIPO_TRANSACAO
                                               and V.CONTADOR_NFENTRADA = FMNE.CONTADOR) NomeVendedor, ";

        /// <summary>
        /// {0} is a composite format item that has to be replaced with a date value or expression
        /// before the SQL is sent; the reservation seller's name is returned only while
        /// DTA_FIM_RESERVA is later than that cutoff, otherwise coalesce yields ''.
        /// </summary>
        const string SQL_VENDEDOR_RES = @" coalesce((select VEN.NOME
                                                       from FAT_VENDEDOR VEN
                                                      where V.VENDEDOR_RESERVA = VEN.VENDEDOR
                                                        and V.EMPRESA_VENDEDOR_RESERVA = VEN.EMPRESA
                                                        and V.REVENDA_VENDEDOR_RESERVA = VEN.REVENDA
                                                        and V.DTA_FIM_RESERVA > {0}), '') NomeVendedorReserva, ";

        /// <summary>
        /// Uses the same {0} cutoff: the reservation end date comes back only while it is still
        /// after the cutoff, so an expired reservation reads as NULL rather than as an old date.
        /// </summary>
        const string SQL_DATA_FIM_RES = @" case when V.DTA_FIM_RESERVA > {0}
                                              then V.DTA_FIM_RESERVA
                                              else NULL
                                            end DtaFimReserva, ";

        /// <summary>
        /// Same lookup and cutoff as SQL_VENDEDOR_RES, but returns the seller's USUARIO and
        /// defaults to 0 instead of '' when there is no active reservation.
        /// </summary>
        const string SQL_USUARIO_RES = @" coalesce((select VEN.USUARIO
                                                     from FAT_VENDEDOR VEN
                                                    where V.VENDEDOR_RESERVA = VEN.VENDEDOR
                                                      and V.EMPRESA_VENDEDOR_RESERVA = VEN.EMPRESA
                                                      and V.REVENDA_VENDEDOR_RESERVA = VEN.REVENDA
                                                      and V.DTA_FIM_RESERVA > {0}), 0) UsuarioReserva, ";

        /// <summary>
        /// Client name of a reservation still active at the {0} cutoff, '' otherwise; unlike the
        /// other fragments it has no trailing comma, so it must be the last item of a select list.
        /// </summary>
        const string SQL_CLIENTE_RES = @" coalesce((select CLI.NOME
                                                      from FAT_CLIENTE CLI
                                                     where V.CLIENTE_RESERVA = CLI.CLIENTE
                                                       and V.DTA_FIM_RESERVA > {0}), '') NomeClienteReserva  ";

        #region Métodos

        #region Construtores

        /// <summary>
        /// Passes null as the context; LerVeiculo reads DbContext, while the other loaders go
        /// through Conexao.GetInstance() and do not use it.
        /// </summary>
        public VeiculoCompartilhadoModulo() : this(null) { }

        /// <summary>
        /// The context is handed to BaseModulo, which is where LerVeiculo's DbContext comes from.
        /// </summary>
        public VeiculoCompartilhadoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        #endregion

        #region Métodos

        public CustoVeiculoValoresLucroModel CustoVeiculoValoresLucro { get; set; }

        public List<LogTeste> ListaLogTeste { get; set; }

        public int SPvClienteFI { get; set; }
        string SPvMarca { get; set; }
        public decimal DPbValorVenda { get; set; }
        public decimal? ValorVendaPresente { get; set; }
        public int? IndicePagamento { get; set; }
        public decimal? Incidencia { get; set; }
        /// <summary>
        /// Recomputed on every read from DPbValorVenda minus BaseComissaoVendedor plus the dealer
        /// price (0 when null) plus Parametro.ValVeiculoCR, so Veiculo and Parametro must already
        /// be loaded. Rounding is to 2 places with midpoints away from zero: 50000.125 - 0 + 0 + 0
        /// gives 50000.13, where banker's rounding would give 50000.12.
        /// </summary>
        private decimal DPbValorAuxiliar => decimal.Round(DPbValorVenda - BaseComissaoVendedor + (Veiculo.PrecoConcessionaria ?? 0) + Parametro.ValVeiculoCR, 2, MidpointRounding.AwayFromZero);
        public int IPvProposta { get; set; }
        public int IPvNegociacao { get; set; }
        public decimal RPbDeflacaoPagamento { get; set; }
        public decimal DPvPrecoPublicoOri { get; set; }
        public decimal DPvFreteVenda { get; set; }
        public decimal DPvValorSeguro { get; set; }
        private decimal BaseComissaoVendedor { get; set; }
        public decimal PrecoAVista { get; set; }
        private decimal BaseFinanceiro { get; set; }
        public int UB { get; set; }
        public int UF { get; set; }
        private decimal PisCofins { get; set; }
        private decimal PisCofinsUsados { get; set; }
        private decimal DPvValorFixo { get; set; }

        /// <summary>
        /// Set by LerVeiculo; the invoice loaders read its entry and exit invoice key fields, and
        /// DPbValorAuxiliar reads its PrecoConcessionaria.
        /// </summary>
        public VeiculoCompartilhadoModel Veiculo { get; set; }
        /// <summary>
        /// Set by LerParametro and read by DPbValorAuxiliar for ValVeiculoCR.
        /// </summary>
        public ParametroCompartilhado Parametro { get; set; }
        /// <summary>
        /// Filled by LerVeiculo; left untouched when pfCarregaFormulas is false or no vehicle is
        /// found, so it can still hold the lines of a previously loaded vehicle.
        /// </summary>
        public List<FormulaLinhaCompartilhado> FormulaLinhas { get; set; }
        /// <summary>
        /// Set by the three-argument LerFormulaLinha, which stores a single line here instead of
        /// returning it.
        /// </summary>
        public FormulaLinhaCompartilhado FormulaLinha { get; set; }

        /// <summary>
        /// Carrega os dados de VEI_VEICULO
        /// </summary>
        public void LerVeiculo(int pfEmpresa, string pfVeiculo, bool pfCarregaFormulas = true)
        {
            // One try covers both the vehicle query and the formula load, so a BeltaroException
            // from LerFormulaLinha is wrapped again under the VEI_VEICULO message, with the
            // formula details kept in the appended text.
            try
            {
                // The inner joins require a follow-up sheet row with the same chassis and a model
                // row for the vehicle's company and model, so a vehicle lacking either is not
                // returned. PrecoPublico takes the base price from the model price for the
                // vehicle's origin revenda, then the model edition for its model year and edition,
                // then the model, then 0, and for paint type M, P or E adds the matching paint
                // surcharge found with the same fallback. Example: type 'M', no origin-revenda
                // price, edition price 80000, paint surcharge only on the model at 1500, gives
                // 81500.
                var SQL = @" select v.EMPRESA,
                                        v.VEICULO,
                                        v.FORMULA FormulaCusteio,
                                        v.MODELO,
                                        v.CHASSI,
                                        v.PRECO_CONCESSIONARIA PrecoConcessionaria,
                                        v.DTA_VENDA DtaVenda,
                                        v.DTA_FAT_FABRICA DtaFatFabrica,
                                        v.PLANO_CAPITALIZACAO PlanoCapitalizacao,
                                        v.PCT_PIS_IMPORTA PctPisImporta,
                                        v.PCT_COFINS_IMPORTA PctCofinsImporta,
                                        v.PCT_BASE_PIS pct_base_pis,
                                        v.NOVO_USADO NovoUsado,
                                        v.VAL_HOLDBACK ValHoldBack,
                                        v.VAL_CONTRIBUICAO ValContribuicao,
                                        v.VAL_FLOOR_PLAN ValFloorPlan,
                                        v.VAL_BONUS ValBonus,
                                        v.EMPRESA_NFENTRADA EmpresaNFEntrada,
                                        v.REVENDA_NFENTRADA RevendaNFEntrada,
                                        v.TIPO_TRANSACAO_NFENTRADA TipoTransacaoNFEntrada,
                                        v.NUMERO_NOTA_NFENTRADA NumeroNotaNFEntrada,
                                        v.SERIE_NOTA_NFENTRADA SerieNotaNFEntrada,
                                        v.CONTADOR_NFENTRADA ContadorNFEntrada,
                                        v.DTA_INICIO_CORRECAO DtaInicioCorrecao,
                                        v.DTA_FIM_CORRECAO DtaFimCorrecao,
                                        v.DTA_RECOMPRA DtaRecompra,
                                        v.TIPO_VENDA TipoVenda,
                                        v.VAL_COMPRA ValCompra,
                                        v.VAL_COMISSAO_CONCESSIONARIA ValComissaoConcessionaria,
                                        v.EMPRESA_NFSAIDA EmpresaNFSaida,
                                        v.REVENDA_NFSAIDA RevendaNFSaida,
                                        v.TIPO_TRANSACAO_NFSAIDA TipoTransacaoNFSaida,
                                        v.NUMERO_NOTA_NFSAIDA NumeroNotaNFSaida,
                                        v.SERIE_NOTA_FISCAL_NFSAIDA SerieNotaFiscalNFSaida,
                                        v.CONTADOR_NFSAIDA ContadorNFSaida,
                                        v.FP_JUROS1 FpJuros1,
                                        v.FP_DIAS1 FpDias1,
                                        v.FP_JUROS2 FpJuros2,
                                        v.FP_DIAS2 FpDias2,
                                        v.FP_JUROS3 FpJuros3,
                                        v.FP_DIAS3 FpDias3,
                                        v.FP_JUROS4 FpJuros4,
                                        v.FP_DIAS4 FpDias4,
                                        v.FP_JUROS5 FpJuros5,
                                        v.FP_DIAS5 FpDias5,
                                        v.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
                                        v.NOTIFICACAO_CREDITO NotificacaoCredito,
                                        case f.tipo_pintura
                                            when 'M' then coalesce(vmp.PRECO_PUBLICO, vme.PRECO_PUBLICO, m.PRECO_PUBLICO, 0) + coalesce(vmp.VAL_PINTURA_M, vme.VAL_PINTURA_M, m.VAL_PINTURA_M, 0) 
                                            when 'P' then coalesce(vmp.PRECO_PUBLICO, vme.PRECO_PUBLICO, m.PRECO_PUBLICO, 0) + coalesce(vmp.VAL_PINTURA_P, vme.VAL_PINTURA_P, m.VAL_PINTURA_P, 0) 
                                            when 'E' then coalesce(vmp.PRECO_PUBLICO, vme.PRECO_PUBLICO, m.PRECO_PUBLICO, 0) + coalesce(vmp.VAL_PINTURA_E, vme.VAL_PINTURA_E, m.VAL_PINTURA_E, 0) 
                                            else coalesce(vmp.PRECO_PUBLICO, vme.PRECO_PUBLICO, m.PRECO_PUBLICO, 0)
                                        end PrecoPublico,
                                        f.ANO_FABRICACAO AnoFabricacao,
                                        f.ANO_MODELO AnoModelo,
                                        f.PACOTE,
                                        f.PORTAS,
                                        f.TIPO_PINTURA TipoPintura,
                                        f.EDICAO EdicaoModelo,
                                        m.FRETE_VENDA FreteVenda,
                                        m.VAL_SEGURO ValSeguro,
                                        m.PERCENTUAL_LUCRO PercentualLucro,
                                        m.VALOR_REVISAO ValorRevisao,
                                        m.CUSTO,
                                        m.SUBSIDIO,
                                        v.DTA_ENTRADA DtaEntrada,
                                        m.PER_PRECO_MINIMO PercentualPrecoMinimo
                                   from VEI_VEICULO v 
                                   inner join OFI_FICHA_SEGUIMENTO f
                                      on (v.CHASSI = f.CHASSI)
                                   inner join VEI_MODELO m
                                      on (v.EMPRESA = m.EMPRESA
                                          and v.MODELO = m.MODELO)
                                   left join VEI_MODELO_PRECO vmp
                                        on (v.EMPRESA = vmp.EMPRESA and
                                            v.MODELO = vmp.MODELO and
                                            v.REVENDA_ORIGEM = vmp.REVENDA) 
                                   left join VEI_MODELO_EDICAO vme
                                        ON (f.EMPRESA = vme.EMPRESA and
                                            f.MODELO = vme.MODELO and
                                            f.ANO_MODELO = vme.ANO_MODELO and
                                            f.EDICAO = vme.EDICAO )
                                  where v.EMPRESA = :pfEmpresa
                                    and v.VEICULO = :pfVeiculo";

                // Values are bound as parameters whose anonymous-object names match :pfEmpresa and
                // :pfVeiculo; the result replaces any previously loaded vehicle.
                Veiculo = DbContext.Obter<VeiculoCompartilhadoModel>(SQL, new
                {
                    pfEmpresa,
                    pfVeiculo
                });

                // The null check skips the formula load when the lookup found no vehicle; the
                // lines are read for the vehicle's Empresa and its FormulaCusteio (the FORMULA
                // column), replacing any earlier list.
                if (pfCarregaFormulas && Veiculo != null)
                {
                    FormulaLinhas = new List<FormulaLinhaCompartilhado>();
                    FormulaLinhas = LerFormulaLinha(Veiculo.Empresa, Veiculo.FormulaCusteio);

                }
            }
            catch (Exception e)
            {
                // Wrapping keeps only the inner message, so the original exception type and stack
                // are not carried into BeltaroException.
                throw new BeltaroException("Falha ao buscar dados do Veículo " + pfVeiculo + " tabela VEI_VEICULO. " + e.Message);
            }
        }

        /// <summary>
        /// Carrega os parametros de veículo
        /// </summary>
        public ParametroCompartilhado LerParametro(int Empresa, int Revenda)
        {
            try
            {
                // Empresa and Revenda are integers interpolated straight into the text rather than
                // bound, and the query runs on Conexao.GetInstance() instead of DbContext.
                var SQL = $@"select VP.EMPRESA,
                                       VP.REVENDA,
                                       VP.FORMA_CONTATO FormaContato,
                                       VP.SUB_TIPO_CONTATO,
                                       VP.TIPO_CONTATO,
                                       VP.ORIGEM_TRAFEGO OrigemTrafego,
                                       VP.IMPRIME_VALOR_OPCIONAIS ImprimeValorOpcionais,
                                       VP.OBRIGA_APROV_SAIDAVEIC ObrigaAprovSaidaveic,
                                       VP.TRANSACAO_APROV_SAIDAVEIC TransacaoAprovSaidaveic,
                                       VP.BLOQ_SAIDA_PROPOSTA_APROVADA BloqSaidaPropostaAprovada,
                                       VP.CONS_CLIENTE_SAIDA_DEMO ConsClienteSaidaDemo,
                                       VP.TIPO_TRANSACAO_DEV_DEMO TipoTransacaoDevDemo,
                                       VP.CONGELAR_VALORES_PROPOSTA CongelarValoresProposta,
                                       VP.IMPRIME_VALOR_OPCIONAIS_REL ImprimeValorOpcionaisRel,
                                       VP.BPISCOFINS_VUSADO_DIFERENTE BPisCofinsVusadoDiferente,
                                       VP.ATUALIZA_CUSTEIO_HISTORICO AtualizaCusteioHistorico,
                                       VP.DTA_CALCULO_ESTOQUE DtaCalculoEstoque,
                                       VP.VAL_VEICULO_C_R ValVeiculoCR,
                                       VP.UB_PADRAO UbPadrao,
                                       VP.UF_PADRAO UfPadrao,
                                       VP.ORDEM_CLASSIFICACAO OrdemClassificacao,
                                       VP.UTILIZA_PRECO_PACOTE UtilizaPrecoPacote,
                                       VP.UTILIZA_PRECO_EDICAO UtilizaPrecoEdicao,
                                       VP.CONCEDER_DESC_BONUS ConcederDescontoBonus,
                                       VP.RESERVA_PROCESSOS ReservaProcessos,
                                       VP.RESERVA_NEGOCIACAO ReservaNegociacao,
                                       VP.RESERVA_PROCESSOS_FINANCEIRO ReservaProcessosFinanceiro,
                                       VP.TEMPO_RESERVA_ENVIO_FI TempoReservaEnvioFi,
                                       VP.USA_INTEGRACAO_AVONALE UsaIntegracaoAvonale,
                                       VP.URL_AVONALE URLAvonale,
                                       VP.CHAVE_FIB ChaveFib
                               from VEI_PARAMETRO VP
                              where VP.EMPRESA = {Empresa}
                                and VP.REVENDA = {Revenda}";

                // The row is kept in Parametro as well as returned, because DPbValorAuxiliar reads
                // ValVeiculoCR from that property.
                Parametro = Conexao.GetInstance().Obter<ParametroCompartilhado>(SQL);
                return Parametro;
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Falha ao buscar parâmetros de veículo da Empresa: {Empresa} Revenda: {Revenda} tabela VEI_PARAMETRO. " + e.Message);
            }
        }

        /// <summary>
        /// Returns the list instead of storing it; LerVeiculo assigns the result to FormulaLinhas.
        /// Unlike the three-argument overload, this select leaves out COD_BONUS, so CodBonus keeps
        /// its default on these rows.
        /// </summary>
        public List<FormulaLinhaCompartilhado> LerFormulaLinha(int Empresa, string Formula)
        {
            try
            {
                // Single quotes in Formula are doubled so the value stays inside its SQL literal,
                // and rows are ordered by LINHA_FORMULA so callers receive the lines in formula
                // sequence.
                var SQL = $@" select VFL.EMPRESA,
                                        VFL.FORMULA,
                                        VFL.STATUS,
                                        VFL.LINHA_FORMULA LinhaFormula,
                                        VFL.PERCENTUAL,
                                        VFL.COMISSAO,
                                        VFL.PRECO_VISTA PrecoVista,
                                        VFL.CUSTO_CONTABIL CustoContabil,
                                        VFL.TIPO,
                                        VFL.INCIDENCIA,
                                        VFL.CONSIDERAR_DEFLACAO ConsiderarDeflacao,
                                        VFL.REFERENCIA,
                                        VFL.INDICE,
                                        VFL.DIAS_ADICIONAIS_VENDA DiasAdicionaisVenda,
                                        VFL.CUSTO_TOTAL CustoTotal,
                                        VFL.LUCRO_BRUTO LucroBruto,
                                        VFL.MARGEM_CONTRIBUICAO MargemContribuicao,
                                        VFL.GERAR_TITULO_PARA_FI GerarTituloParaFi,
                                        VFL.BASE_FINANCEIRO BaseFinanceiro,
                                        VFL.GRUPO_BONUS GrupoBonus,
                                        VFL.TIPO_RETORNO TipoRetorno,
                                        VFL.TRANS_VENDA_INTERNA TransVendaInterna,
                                        VFL.SOMA_ICMS_PARTILHA SomaIcmsPartilha,
                                        VFL.DIA,
                                        VFL.VALOR_FIXO ValorFixo,
                                        VFL.CALCULA_ISSQN CalculaIssqn,
                                        VFL.SOMA_SERVICOS_VENDA_INTERNA SomaServicosVendaInterna
                                   from VEI_FORMULA_LINHA VFL
                                  where VFL.EMPRESA = {Empresa}
                                    and VFL.FORMULA = '{Formula?.Replace("'", "''")}'
                              order by VFL.LINHA_FORMULA";

                return Conexao.GetInstance().ObterLista<FormulaLinhaCompartilhado>(SQL);
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Falha ao buscar veículo formula da Empresa: {Empresa} Formula: {Formula} tabela VEI_FORMULA_LINHA. " + e.Message);
            }
        }

        /// <summary>
        /// Carrega os dados do VEI_FORMULA_LINHA
        /// </summary>
        public void LerFormulaLinha(int Empresa, string Formula, int Linha)
        {
            try
            {
                // Same columns as the list query plus COD_BONUS, narrowed by LINHA_FORMULA to the
                // one requested line.
                var SQL = $@" select VFL.EMPRESA,
                                        VFL.FORMULA,
                                        VFL.STATUS,
                                        VFL.LINHA_FORMULA LinhaFormula,
                                        VFL.PERCENTUAL,
                                        VFL.COMISSAO,
                                        VFL.PRECO_VISTA PrecoVista,
                                        VFL.CUSTO_CONTABIL CustoContabil,
                                        VFL.TIPO,
                                        VFL.INCIDENCIA,
                                        VFL.CONSIDERAR_DEFLACAO ConsiderarDeflacao,
                                        VFL.REFERENCIA,
                                        VFL.INDICE,
                                        VFL.DIAS_ADICIONAIS_VENDA DiasAdicionaisVenda,
                                        VFL.CUSTO_TOTAL CustoTotal,
                                        VFL.LUCRO_BRUTO LucroBruto,
                                        VFL.MARGEM_CONTRIBUICAO MargemContribuicao,
                                        VFL.GERAR_TITULO_PARA_FI GerarTituloParaFi,
                                        VFL.BASE_FINANCEIRO BaseFinanceiro,
                                        VFL.GRUPO_BONUS GrupoBonus,
                                        VFL.TIPO_RETORNO TipoRetorno,
                                        VFL.TRANS_VENDA_INTERNA TransVendaInterna,
                                        VFL.SOMA_ICMS_PARTILHA SomaIcmsPartilha,
                                        VFL.DIA,
                                        VFL.VALOR_FIXO ValorFixo,
                                        VFL.CALCULA_ISSQN CalculaIssqn,
                                        VFL.SOMA_SERVICOS_VENDA_INTERNA SomaServicosVendaInterna,
                                        VFL.COD_BONUS CodBonus
                                   from VEI_FORMULA_LINHA VFL
                                  where VFL.EMPRESA = {Empresa}
                                    and VFL.FORMULA = '{Formula?.Replace("'", "''")}'
                                    and VFL.LINHA_FORMULA = {Linha}
                              order by VFL.LINHA_FORMULA";

                FormulaLinha = new FormulaLinhaCompartilhado();
                // The fetched line replaces FormulaLinha, overwriting the empty instance created
                // just before.
                FormulaLinha = Conexao.GetInstance().Obter<FormulaLinhaCompartilhado>(SQL);
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Falha ao buscar veículo formula/linha da Empresa: {Empresa} Formula: {Formula} Linha: {Linha} tabela VEI_FORMULA_LINHA. " + e.Message);
            }
        }

        /// <summary>
        /// Carrega os dados do FAT_MOVIMENTO_CAPA
        /// </summary>
        public FatMovimento LerMovimentoCapa()
        {
            try
            {
                // The six-column key comes from the entry invoice fields on Veiculo, so LerVeiculo
                // must have run first; missing numeric parts are written as 0 and missing string
                // parts as an empty literal, so the query still runs when the vehicle has no
                // complete entry invoice.
                var SQL = $@" select EMPRESA,
                                        REVENDA,
                                        TIPO_TRANSACAO TipoTransacao,
                                        NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                        SERIE_NOTA_FISCAL SerieNotaFiscal,
                                        CONTADOR,
                                        VAL_FRETE_PF ValFretePf,
                                        TOT_NOTA_FISCAL TotNotaFiscal,
                                        VALDESCONTO,
                                        VAL_FUNDO_RESERVA ValFundoReserva,
                                        VAL_DESC_INCONDICIONAL ValDescIncondicional,
                                        TOT_QUANTIDADES TotQuantidades,
                                        SOMA_PIS_COFINS SomaPisCofins,
                                        ICMSDESONERADO_DESCONTADONOTA IcmsdesoneradoDescontadonota,
                                        OPERACAO
                                   from FAT_MOVIMENTO_CAPA
                                  where EMPRESA = {Veiculo.EmpresaNFEntrada ?? 0}
                                    and REVENDA = {Veiculo.RevendaNFEntrada ?? 0}
                                    and TIPO_TRANSACAO = '{Veiculo.TipoTransacaoNFEntrada?.Replace("'", "''")}'
                                    and NUMERO_NOTA_FISCAL = {Veiculo.NumeroNotaNFEntrada ?? 0}
                                    and SERIE_NOTA_FISCAL = '{Veiculo.SerieNotaNFEntrada?.Replace("'", "''")}'
                                    and CONTADOR = {Veiculo.ContadorNFEntrada ?? 0} ";

                // Reads the header as a single object and hands it back; nothing is stored on the
                // module.
                return Conexao.GetInstance().Obter<FatMovimento>(SQL);
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar movimentação da NF entrada do veículo: " + Veiculo.Veiculo + " (FAT_MOVIMENTO_CAPA). " + e.Message);
            }
        }

        /// <summary>
        /// Carrega os dados do FAT_MOVIMENTO_CAPA
        /// </summary>
        public FatMovimentoSaidaModel LerMovimentoSaidaCapa()
        {
            try
            {
                // Same six-column lookup as the entry header but keyed on the exit invoice fields,
                // including SerieNotaFiscalNFSaida for the series; it selects IPI, PIS and COFINS
                // totals instead of the fund, unconditional discount and ICMS fields read for the
                // entry header.
                var SQL = $@" select EMPRESA,
                                        REVENDA,
                                        TIPO_TRANSACAO TipoTransacao,
                                        NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                        SERIE_NOTA_FISCAL SerieNotaFiscal,
                                        CONTADOR,
                                        TOT_NOTA_FISCAL TotNotaFiscal,
                                        VALDESCONTO,
                                        VAL_FRETE_PF ValFretePf,
                                        CALCULAR_IPI CalcularIpi,
                                        TOT_IPI TotIpi,
                                        VAL_PIS ValPis,
                                        VAL_COFINS ValCofins
                                   from FAT_MOVIMENTO_CAPA
                                  where EMPRESA = {Veiculo.EmpresaNFSaida ?? 0}
                                    and REVENDA = {Veiculo.RevendaNFSaida ?? 0}
                                    and TIPO_TRANSACAO = '{Veiculo.TipoTransacaoNFSaida?.Replace("'", "''")}'
                                    and NUMERO_NOTA_FISCAL = {Veiculo.NumeroNotaNFSaida ?? 0}
                                    and SERIE_NOTA_FISCAL = '{Veiculo.SerieNotaFiscalNFSaida?.Replace("'", "''")}'
                                    and CONTADOR = {Veiculo.ContadorNFSaida ?? 0} ";

                // Returns the exit header without storing it; the failure message below still
                // relies on Veiculo for the vehicle code.
                return Conexao.GetInstance().Obter<FatMovimentoSaidaModel>(SQL);
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar movimentação da NF saída do veículo: " + Veiculo.Veiculo + " (FAT_MOVIMENTO_CAPA). " + e.Message);
            }
        }

        /// <summary>
        /// Carrega os dados do FAT_MOVIMENTO_VEICULO
        /// </summary>
        public FatMovimentoVeiculo LerMovimentoVeiculo()
        {
            try
            {
                // Uses the entry invoice key plus VEICULO, so only this vehicle's line is taken
                // from an invoice that may carry several vehicles; VAL_ICMS_COMB_POBREZA is
                // exposed as ValFcp and the two ICMS partition columns come back under their raw
                // column names.
                var SQL = $@" select EMPRESA,
                                        REVENDA,
                                        TIPO_TRANSACAO TipoTransacao,
                                        NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                        SERIE_NOTA_FISCAL SerieNotaFiscal,
                                        CONTADOR,
                                        VEICULO,
                                        VAL_TOTAL ValTotal,
                                        VAL_OPCIONAIS ValOpcionais,
                                        VAL_IPI ValIpi,
                                        VAL_FRETE ValFrete,
                                        VAL_SEGURO ValSeguro,
                                        VAL_PIS ValPis,
                                        VAL_COFINS ValCofins,
                                        VAL_PIS_FRETE_PF ValPisFretePf,
                                        VAL_COFINS_FRETE_PF ValCofinsFretePf,
                                        VAL_PIS_SUBTRIBUTARIA ValPisSubTributaria,
                                        VAL_COFINS_SUBTRIBUTARIA ValCofinsSubTributaria,
                                        VAL_DESCONTO ValDesconto,
                                        VAL_ICMS ValIcms,
                                        VAL_ICMS_RETIDO ValIcmsRetido,
                                        VAL_ICMS_FRETE_SEGURO ValIcmsFreteSeguro,
                                        VAL_ICMS_FRETE_PF ValIcmsFretePf,
                                        VAL_DESP_ADUANEIRA ValDespAduaneira,
                                        VAL_SERVICO_COMANDER ValServicoComander,
                                        VAL_MAJORACAO_COFINS ValMajoracaoCofins,
                                        ICMS_DESONERADO IcmsDesonerado,
                                        VAL_ICMS_COMB_POBREZA ValFcp,
                                        VAL_DEVERIA ValDeveria,
                                        VAL_ICMS_PARTIL_UF_REM,
                                        VAL_ICMS_PARTIL_UF_DEST
                                from FAT_MOVIMENTO_VEICULO
                                where EMPRESA = {Veiculo.EmpresaNFEntrada ?? 0}
                                    and REVENDA = {Veiculo.RevendaNFEntrada ?? 0}
                                    and TIPO_TRANSACAO = '{Veiculo.TipoTransacaoNFEntrada?.Replace("'", "''")}'
                                    and NUMERO_NOTA_FISCAL = {Veiculo.NumeroNotaNFEntrada ?? 0}
                                    and SERIE_NOTA_FISCAL = '{Veiculo.SerieNotaNFEntrada?.Replace("'", "''")}'
                                    and CONTADOR = {Veiculo.ContadorNFEntrada ?? 0}
                                    and VEICULO = '{Veiculo.Veiculo?.Replace("'", "''")}'";

                // Returns the single vehicle line for the entry invoice, leaving module state
                // unchanged.
                return Conexao.GetInstance().Obter<FatMovimentoVeiculo>(SQL);
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar movimentação de entrada do veículo: " + Veiculo.Veiculo + " (FAT_MOVIMENTO_VEICULO). " + e.Message);
            }
        }

        #endregion

        #endregion Métodos
    }
}
