/*
 * Builds the titles ledger report in two stages. First it validates the request and assembles one
 * SQL text from four SELECT blocks joined by UNION: title issues, payments, returns and cheque
 * returns. Two forecast blocks from FIN_TITULO_ORIGEM are added on request, and an optional outer
 * ORDER BY wraps the whole union. The rows that come back are then turned into debit/credit ledger
 * entries, one row at a time, and each step checks the growing output list so it does not repeat
 * an entry for the same title, status or occurrence. A scheduled path runs the same query with
 * validation off, renders the entries as semicolon-separated text and emails it as an attachment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Relatorios;
using System.Text.Json;
using MelveLin.Infra.Utils;
using System.Data;
using System.Text;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Comunicacao;
using MelveLin.Utils.Enums;
using MelveLin.Gerencial.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Relatorios.Titulos;

namespace MelveLin.Application.Financeiro.Modulo
{
    /// <summary>
    /// Report module that also serves the scheduling contract. Database access goes through the
    /// DbContext inherited from BaseModulo, so the SQL builders that call ConsultaRevendaIntegrada
    /// and ObterRegistros need an instance whose context is set.
    /// </summary>
    public class RazaoTitulosParametrosRelatorioModulo : BaseModulo, IAutoshopGerAgendamentoModulo
    {
        public RazaoTitulosParametrosRelatorioModulo() { }
        /// <summary>
        /// The given context is handed to the base class and is later read through DbContext by
        /// ObterRegistros and ConsultaRevendaIntegrada.
        /// </summary>
        public RazaoTitulosParametrosRelatorioModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Appended to the issue, payment and return blocks. It drops titles with STATUS 'CA' and
        /// ties the comma-joined GER_DEPARTAMENTO row to the title by company, reseller and
        /// department. Without it each title would pair with every department row and be repeated.
        /// The forecast blocks use their own join on FTO instead.
        /// </summary>
        private const string Filtro1 = @" AND FTI.STATUS <> 'CA' AND FTI.EMPRESA = GDE.EMPRESA AND FTI.REVENDA = GDE.REVENDA AND FTI.DEPARTAMENTO = GDE.DEPARTAMENTO ";

        /// <summary>
        /// These four identifiers register and look up this report's schedules. MENU is used both
        /// when listing schedules and when storing a new one, so both calls see the same set.
        /// </summary>
        private const int MENU = -101001;
        private const string BOTAO = "ExecutarAgendamento";
        private const string FORMULARIO = "MelveLin.Application.Financeiro.Modulo.RazaoTitulosParametrosRelatorioModulo";
        private const string PANEL = "RelRazaoTitulosRequestModel";

        /// <summary>
        /// Scheduling helper shared by the listing, saving and execution methods below. Each module
        /// instance creates its own.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo = new(null);

        /// <summary>
        /// Builds the title-type choices from the RelRazaoTitulosTipoTitulo enum as
        /// code/description rows. Any sort the caller put in the request is replaced by description
        /// ascending before paging, so the caller controls only the page and the filter.
        /// </summary>
        public static SQLPaginacaoResultado<SelRegistroListaFixaModel> ObterTipoTitulo(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            var itens = EnumExtension.ObterOpcoesSelectDeEnum<RelRazaoTitulosTipoTitulo>()
                .ConvertAll(x => new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao });

            request.Ordenar = new SQLPaginacaoRequestOrdenar
            {
                Coluna = nameof(SelRegistroListaFixaModel.descricao).ToLower(),
                Ordem = "ASC",
            };

            return ListaPaginacao.PaginarLista(itens, request);
        }

        /// <summary>
        /// Sort options come from RelRazaoTitulosOrdenacao and are ordered by code. OrdenacaoValida
        /// also uses this list as the set of accepted sort values.
        /// </summary>
        public static List<SelRegistroListaFixaModel> ObterOrdenacao()
        {
            return EnumExtension.ObterOpcoesSelectDeEnum<RelRazaoTitulosOrdenacao>()
                .ConvertAll(x=> new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao })
                .OrderBy(x => x.codigo)
                .ToList();
        }

        /// <summary>
        /// Full interactive pipeline: validate, build the SQL, run it with the request object as
        /// the parameter source (it supplies :Empresa and :Revenda), then convert the rows into
        /// ledger entries. The agenda flag skips validation and the empty-result error, so
        /// scheduled runs can return an empty list.
        /// </summary>
        public List<RelRazaoTitulosConversaoResultModel> ObterRegistros(RelRazaoTitulosRequestModel request, bool agenda = false)
        {
            ValidaGeracaoRelatorio(request, agenda);
            var sql = MontaSQL(request);
            var dados = DbContext.ObterLista<RelRazaoTitulosResultModel>(sql, request);

            // When the query returns nothing on an interactive run, the user gets a parameters
            // error instead of an empty report. Scheduled runs go on and produce a file with only
            // a header.
            if (!dados.IsAny() && !agenda)
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado para os parâmetros informados.");

            return ConverteDadosResultRelatorio(dados, request);
        }

        /// <summary>
        /// Returns at once for scheduled runs. This is what lets a schedule run a long date range
        /// during the blocked hours checked below.
        /// </summary>
        private void ValidaGeracaoRelatorio(RelRazaoTitulosRequestModel request, bool agenda = false)
        {
            if (agenda)
                return;

            // An empty reseller list in the general filters is rejected, and the message names the
            // screen field bound to that list.
            if (request.Filtros?.FiltroGerais?.Revenda?.Length <= 0)
                throw new BeltaroParametrosRequestInvalidos($"O campo {HelperCampoTela.GetNomeCampoTela(request.Filtros, (m) => m.FiltroGerais.Revenda)} deve ser preenchido.");

            // The block settings are read for the request's own company and reseller, not for each
            // reseller in the filter list.
            var revendaModulo = new GerRevendaModulo();
            var bloqueio = revendaModulo.ConsultaBloqueioRelatorio(request.Empresa, request.Revenda);

            // A QtdeDiasPermitidos of zero or less turns the time-window rule off completely.
            if (bloqueio.QtdeDiasPermitidos > 0)
            {
                // The range length is the whole number of days from start to end, and a missing
                // date counts as now. Example: 1 March to 31 March gives 30; with both dates
                // missing the length is 0.
                var quantidadeDias = (request.Filtros?.FiltroGerais?.Data?.DataFim ?? DateTime.Now).Subtract(request.Filtros?.FiltroGerais?.Data?.DataIncio ?? DateTime.Now).Days;
                // Throws only when the range is at least the allowed days and the current hour
                // lies strictly between the window's start and end hours; minutes are ignored.
                // Example: allowed 30, range 30, window 08:00–18:00: at 10:xx it throws, but at
                // 08:xx or 18:xx it passes.
                if (bloqueio.QtdeDiasPermitidos <= quantidadeDias && (bloqueio.HorarioBloqueioInicio.Hour < DateTime.Now.Hour && bloqueio.HorarioBloqueioFim.Hour > DateTime.Now.Hour))
                    throw new BeltaroParametrosRequestInvalidos($"Este filtro só pode ser executado pelo agendamento de processos ou entre {bloqueio.HorarioBloqueioInicio.ToString("HH:mm:ss")} e {bloqueio.HorarioBloqueioFim.ToString("HH:mm:ss")} horas.");
            }
        }

        /// <summary>
        /// Each MontaSQLParte method takes the text built so far and returns it with one more UNION
        /// block appended. The first block carries no UNION prefix, so this order cannot change.
        /// UNION, not UNION ALL, removes rows that are identical in every column across blocks.
        /// </summary>
        public string MontaSQL(RelRazaoTitulosRequestModel requestModel)
        {
            var sqlParteUm = MontaSQLParteUm(requestModel);
            var sqlParteDois = MontaSQLParteDois(sqlParteUm, requestModel);
            var sqlParteTres = MontaSQLParteTres(sqlParteDois, requestModel);
            var sqlParteQuatro = MontaSQLParteQuatro(sqlParteTres, requestModel);
            // The two forecast blocks are added only when ListarPrevisao is exactly true; false or
            // null leaves the report without them.
            if (requestModel.Filtros.FiltroGerais.ListarPrevisao == true)
            {
                sqlParteQuatro = MontaSQLParteCinco(sqlParteQuatro, requestModel);
                sqlParteQuatro = MontaSQLParteSeis(sqlParteQuatro, requestModel);
            }
            // Sorting comes last because it wraps the finished union in an outer SELECT. A missing
            // or empty sort list leaves the database's own row order, and the conversion step
            // depends on that order.
            if (requestModel.Filtros.FiltroOpcoes?.ListaOrdenacao?.Length > 0)
            {
                sqlParteQuatro = OrdenarRelatorio(sqlParteQuatro, requestModel);
            }
            return sqlParteQuatro;
        }

        #region "Monta SQL"

        /// <summary>
        /// First block: one row per title, transaction type 'EM', Ordem 1. The payment and return
        /// columns are filled with typed zeros and nulls because every UNION block must return the
        /// same columns, in the same order, with compatible types. Adding a column here means
        /// adding it to all six blocks.
        /// </summary>
        public string MontaSQLParteUm(RelRazaoTitulosRequestModel request)
        {
            var sql = $@" SELECT
                            FTI.REVENDA Revenda,
	                        FTI.DEPARTAMENTO Departamento,
	                        GDE.NOME NomeDepartamento,
	                        FTI.CLIENTE Cliente,
	                        FCL.NOME NomeCliente,
	                        FTI.BANCO Banco,
	                        FTI.TIPO Tipo,
	                        FTI.STATUS Status,
	                        FTI.TIPO_COBRANCA TipoCobranca,
	                        FTI.TITULO Titulo,
	                        FTI.DUPLICATA Duplicata,
	                        cast(FTI.DTA_VENCIMENTO as date) DataVencimento,
	                        cast(FTI.DTA_EMISSAO as date) DataEmissao,
	                        cast(FTI.DTA_CONTABIL as date) DataContabil,
	                        cast(FTI.DTA_CANCELAMENTO as date) DataCancelamento,
	                        FTI.VAL_TITULO ValorTitulo,
	                        FTI.HISTORICO Historico,
	                        FTI.PAGAR_RECEBER PagarReceber,
	                        cast (null as date) DataPagamento,
	                        cast (0 as numeric(17,2)) ValorPagamento,
	                        cast (0 as numeric(2))    NroPagamento,
	                        cast (0 as numeric(17,2)) ValorDesconto,
	                        cast (0 as numeric(17,2)) ValorAcrescimo,
	                        cast (0 as numeric(17,2)) ValorDevolucao,
	                        cast (null as date) DataDevolucao,
	                        cast (0 as numeric(2)) NroDevolucao,
	                        cast (0 as numeric(3)) MaiorPagamento,
	                        cast (0 as numeric(3))  MaiorDevolucao,
	   	                    0 TituloOriginal,
	   	                    1 Ordem,
	                        'EM' TipoTransacao
                        FROM  GER_DEPARTAMENTO GDE,
                              FIN_TITULO FTI
                              INNER JOIN FAT_CLIENTE FCL ON FTI.CLIENTE = FCL.CLIENTE
                        where FTI.EMPRESA = :Empresa ";


            // Each block runs this lookup again, so up to six identical queries are made per
            // report. Its value is used only by the accounting-account filter.
            var revendaIntegrada = ConsultaRevendaIntegrada(request.Empresa, request.Revenda);
            // General filters are appended first, then the date condition for this block. Both
            // only add AND clauses to the WHERE that ends the text above.
            var sqlRelatorio = AdicionaFiltroDataParteUm(AdicionaFiltrosGeraisParteUm(sql, request.Filtros.FiltroGerais, revendaIntegrada), request.Filtros.FiltroGerais);

            return sqlRelatorio;
        }

        /// <summary>
        /// Appends the general WHERE conditions on the FTI alias, with customer category on FCL.
        /// Parts one to three reuse it. Origin is filtered only for a non-empty list, Filtro1
        /// always follows, and the account condition is added only when ContaContabil is not null.
        /// </summary>
        public static string AdicionaFiltrosGeraisParteUm(string sql, FiltrosGeraisRelRazaoTitulosModel filtrosGerais, int revendaIntegrada)
        {
            var sqlRelatorio = sql;
            sqlRelatorio = RotinaAliasRevenda(filtrosGerais, sqlRelatorio, "FTI");
            sqlRelatorio = RotinaAliasTipo(filtrosGerais, sqlRelatorio, "FTI");
            sqlRelatorio = RotinaAliasDepartamento(filtrosGerais, sqlRelatorio, "FTI");
            sqlRelatorio = RotinaAliasCategoriaCliente(filtrosGerais, sqlRelatorio, "FCL");
            sqlRelatorio = RotinaAliasCliente(filtrosGerais, sqlRelatorio, "FTI");
            if (filtrosGerais.Origem is not null && filtrosGerais.Origem.Any())
            {
                sqlRelatorio = RotinaAliasOrigem(filtrosGerais, sqlRelatorio, "FTI");
            }
            sqlRelatorio += Filtro1;
            if (filtrosGerais.ContaContabil is not null)
            {
                sqlRelatorio = RotinaAliasContabil(filtrosGerais, revendaIntegrada, sqlRelatorio, "FTI");
            }
            return sqlRelatorio;
        }

        /// <summary>
        /// Keeps titles whose origin is linked to the account under the integrated reseller, either
        /// through FIN_ORIGEM.CONTA_VALOR or through GER_REFERENCIA_FATOS.CONTA. The account text
        /// is quoted by TextoSql, while the reseller number is written as a plain integer.
        /// </summary>
        static string RotinaAliasContabil(FiltrosGeraisRelRazaoTitulosModel filtrosGerais, int revendaIntegrada, string sqlRelatorio, string alias)
        {
            sqlRelatorio += $@" AND ({alias}.ORIGEM in (
                                        select ORIGEM 
                                        from FIN_ORIGEM 
                                        where EMPRESA = FTI.EMPRESA and 
                                              REVENDA = {revendaIntegrada} and  
                                              CONTA_VALOR = {TextoSql(filtrosGerais.ContaContabil)} )" +
                $@" or {alias}.ORIGEM in (
                                        select ORIGEM
                                        from GER_REFERENCIA_FATOS
                                        where EMPRESA = FTI.EMPRESA and
                                              REVENDA = {revendaIntegrada} and
                                              CONTA = {TextoSql(filtrosGerais.ContaContabil)} )) ";
            return sqlRelatorio;
        }

        /// <summary>
        /// Wraps the value in single quotes and doubles any quote inside it. Example: O'Brien
        /// becomes 'O''Brien', so the quote stays part of the literal.
        /// </summary>
        static string TextoSql(object valor)
        {
            return "'" + Convert.ToString(valor).Replace("'", "''") + "'";
        }

        /// <summary>
        /// The origin values are joined with commas and written without quotes, so they reach SQL
        /// as numeric literals. Example: [3,7] gives " AND FTI.ORIGEM in (3,7) ". Callers only call
        /// it with a non-empty list.
        /// </summary>
        static string RotinaAliasOrigem(FiltrosGeraisRelRazaoTitulosModel filtrosGerais, string sqlRelatorio, string alias)
        {
            sqlRelatorio += $" AND {alias}.ORIGEM in (" + string.Join(",", filtrosGerais.Origem) + ") ";
            return sqlRelatorio;
        }
        /// <summary>
        /// Filters by one customer only when a value is given. Example: 125 gives " AND FTI.CLIENTE
        /// = 125".
        /// </summary>
        static string RotinaAliasCliente(FiltrosGeraisRelRazaoTitulosModel filtrosGerais, string sqlRelatorio, string alias)
        {
            if (filtrosGerais.Cliente.HasValue)
            {
                sqlRelatorio += $" AND {alias}.CLIENTE = " + filtrosGerais.Cliente.ToString();
            }
            return sqlRelatorio;
        }

        /// <summary>
        /// A null or empty department list adds nothing, so every department is included.
        /// </summary>
        static string RotinaAliasDepartamento(FiltrosGeraisRelRazaoTitulosModel filtrosGerais, string sqlRelatorio, string alias)
        {
            if (filtrosGerais.Departamento != null && filtrosGerais.Departamento.Any())
            {
                sqlRelatorio += $" AND {alias}.DEPARTAMENTO in (" + string.Join(",", filtrosGerais.Departamento) + ") ";
            }
            return sqlRelatorio;
        }

        /// <summary>
        /// Date condition for the issue block. Contábil mode tests FTI.DTA_CONTABIL and emission
        /// mode tests FTI.DTA_EMISSAO; any other TipoData adds no date condition. The contábil
        /// branch writes the nullable dates in their default string form, time included, while the
        /// emission branch writes only the short date. Both follow the current culture.
        /// </summary>
        public static string AdicionaFiltroDataParteUm(string sql, FiltrosGeraisRelRazaoTitulosModel filtrosGerais)
        {
            var sqlRelatorio = sql;
            if (filtrosGerais.TipoData == RelRazaoTitulosTipos.DataContabil)
            {
                sqlRelatorio += @" AND (FTI.DTA_CONTABIL BETWEEN '" + filtrosGerais.Data.DataIncio +
                        @"' AND '" + filtrosGerais.Data.DataFim + @"') ";
            }
            else if (filtrosGerais.TipoData == RelRazaoTitulosTipos.DataEmissao)
            {
                sqlRelatorio += @" AND (FTI.DTA_EMISSAO BETWEEN '" + filtrosGerais.Data.DataIncio?.ToShortDateString() +
                        @"' AND '" + filtrosGerais.Data.DataFim?.ToShortDateString() + @"') ";
            }
            return sqlRelatorio;
        }

        /// <summary>
        /// Second block: one row per payment in FIN_TITULO_PAGAMENTO. It takes the payment's own
        /// contábil date, payment date, amounts and TIPO_TRANSACAO, so reversal and write-off codes
        /// reach the conversion step. MaiorPagamento is the title's highest payment number, so the
        /// converter can tell whether a row is the last payment.
        /// </summary>
        public string MontaSQLParteDois(string sqlParteUm, RelRazaoTitulosRequestModel requestModel)
        {
            var sql = $@" UNION 
                    SELECT 
                        FTI.REVENDA AS Revenda,
                        FTI.DEPARTAMENTO AS Departamento,     
                        GDE.NOME AS NomeDepartamento,
                        FTI.CLIENTE AS Cliente,          
                        FCL.NOME AS NomeCliente, 
                        FTI.BANCO Banco,       
                        FTI.TIPO Tipo,             
                        FTI.STATUS Status,        
                        FTI.TIPO_COBRANCA TipoCobranca,     
                        FTI.TITULO Titulo,      
                        FTI.DUPLICATA Duplicata,  
                        cast(FTI.DTA_VENCIMENTO as date) DataVencimento,
                        cast(FTI.DTA_EMISSAO as date) DataEmissao,
                        cast(FTP.DTA_CONTABIL as date) DataContabil,
                        cast(FTI.DTA_CANCELAMENTO as date) DataCancelamento,
                        FTI.VAL_TITULO ValorTitulo,          
                        FTI.HISTORICO Historico,      
                        FTI.PAGAR_RECEBER PagarReceber,    
                        cast(FTP.DTA_PAGAMENTO as date) DataPagamento, 
                        FTP.VAL_PAGAMENTO ValorPagamento,   
                        FTP.NRO_PAGAMENTO NroPagamento,    
                        FTP.VAL_DESCONTO ValorDesconto,   
                        FTP.VAL_ACRESCIMO ValorAcrescimo, 
                        cast (0 as numeric(17,2)) ValorDevolucao,     
                        cast (null as date) DataDevolucao, 
                        cast (0 as numeric(2)) NroDevolucao,    
                        cast ((SELECT MAX(FTP1.NRO_PAGAMENTO)    
                              FROM FIN_TITULO_PAGAMENTO FTP1    
                              WHERE FTP1.EMPRESA     = FTP.EMPRESA  
                              AND   FTP1.REVENDA     = FTP.REVENDA  
                              AND   FTP1.TITULO      = FTP.TITULO   
                              AND   FTP1.DUPLICATA   = FTP.DUPLICATA 
                              AND   FTP1.CLIENTE     = FTP.CLIENTE  
                              AND   FTP1.TIPO        = FTP.TIPO) as numeric(3)) MaiorPagamento,
                        cast (0 as numeric(3)) MaiorDevolucao, 
                        0 TituloOriginal,
                        1 Ordem,
                        FTP.TIPO_TRANSACAO TipoTransacao
                    FROM GER_DEPARTAMENTO GDE,  
                          FIN_TITULO FTI         
                          INNER JOIN FIN_TITULO_PAGAMENTO FTP ON FTI.EMPRESA       = FTP.EMPRESA  
                                                                AND   FTI.REVENDA       = FTP.REVENDA  
                                                                AND   FTI.TITULO        = FTP.TITULO   
                                                                AND   FTI.DUPLICATA     = FTP.DUPLICATA
                                                                AND   FTI.CLIENTE       = FTP.CLIENTE   
                                                                AND   FTI.TIPO          = FTP.TIPO     
                          INNER JOIN FAT_CLIENTE               FCL ON FTI.CLIENTE       = FCL.CLIENTE  
                    WHERE FTI.EMPRESA = :Empresa ";

            // Same general filters as the issue block on FTI, followed by a date condition on the
            // payment's own dates instead of the title's.
            var revendaIntegrada = ConsultaRevendaIntegrada(requestModel.Empresa, requestModel.Revenda);
            var sqlRelatorio = AdicionaFiltroDataParteDois(AdicionaFiltrosGeraisParteUm(sql, requestModel.Filtros.FiltroGerais, revendaIntegrada), requestModel.Filtros.FiltroGerais);

            return sqlParteUm + sqlRelatorio;
        }

        /// <summary>
        /// In emission mode payments are picked by payment date, and in contábil mode by the
        /// payment's contábil date. A title issued before the range therefore still shows payments
        /// made inside it.
        /// </summary>
        public static string AdicionaFiltroDataParteDois(string sql, FiltrosGeraisRelRazaoTitulosModel filtrosGerais)
        {
            var sqlRelatorio = sql;
            if (filtrosGerais.TipoData == RelRazaoTitulosTipos.DataEmissao)
            {
                sqlRelatorio += @" AND (FTP.DTA_PAGAMENTO BETWEEN '" + filtrosGerais.Data.DataIncio?.ToShortDateString() +
                        @"' AND '" + filtrosGerais.Data.DataFim?.ToShortDateString() + @"') ";
            }
            else if (filtrosGerais.TipoData == RelRazaoTitulosTipos.DataContabil)
            {
                sqlRelatorio += @" AND (FTP.DTA_CONTABIL BETWEEN '" + filtrosGerais.Data.DataIncio?.ToShortDateString() +
                        @"' AND '" + filtrosGerais.Data.DataFim?.ToShortDateString() + @"') ";
            }
            return sqlRelatorio;
        }

        /// <summary>
        /// Third block: one row per return in FIN_DEVOLUCAO, type 'DV', Ordem 2. The title's own
        /// dates are kept, and MaiorDevolucao carries the highest return number for the same title
        /// key.
        /// </summary>
        public string MontaSQLParteTres(string sqlParteDois, RelRazaoTitulosRequestModel requestModel)
        {
            var sql = $@" UNION SELECT 
                                    FTI.REVENDA Revenda, 
                                    FTI.DEPARTAMENTO Departamento,       
                                   GDE.NOME NomeDepartamento,
                                   FTI.CLIENTE Cliente,           
                                   FCL.NOME NomeCliente,  
                                   FTI.BANCO Banco,      
                                   FTI.TIPO Tipo,    
                                   FTI.STATUS Status,    
                                   FTI.TIPO_COBRANCA TipoCobranca,   
                                   FTI.TITULO Titulo,     
                                   FTI.DUPLICATA Duplicata,  
                                   cast(FTI.DTA_VENCIMENTO as date) DataVencimento,
                                   cast(FTI.DTA_EMISSAO as date) DataEmissao,
                                   cast(FTI.DTA_CONTABIL as date) DataContabil ,
                                   cast(FTI.DTA_CANCELAMENTO as date) DataCancelamento, 
                                   FTI.VAL_TITULO ValorTitulo,     
                                   FTI.HISTORICO Historico,     
                                   FTI.PAGAR_RECEBER PagarReceber,    
                                   cast (null as date) DataPagamento, 
                                   cast (0 as numeric(17,2)) ValorPagamento,  
                                   cast (0 as numeric(2)) NroPagamento,   
                                   cast (0 as numeric(17,2)) ValorDesconto,   
                                   cast (0 as numeric(17,2)) ValorAcrescimo,  
                                   FTD.VAL_DEVOLUCAO ValorDevolucao, 
                                   cast(FTD.DTA_DEVOLUCAO as date) DataDevolucao, 
                                   FTD.NRO_DEVOLUCAO NroDevolucao,     
                                   cast (0 as numeric(3)) MaiorPagamento,  
                                   cast ((SELECT MAX(FTD1.NRO_DEVOLUCAO)    
                                         FROM FIN_DEVOLUCAO FTD1     
                                         WHERE FTD1.EMPRESA     = FTD.EMPRESA 
                                         AND   FTD1.REVENDA     = FTD.REVENDA 
                                         AND   FTD1.TITULO      = FTD.TITULO 
                                         AND   FTD1.DUPLICATA   = FTD.DUPLICATA 
                                         AND   FTD1.CLIENTE     = FTD.CLIENTE 
                                         AND   FTD1.TIPO        = FTD.TIPO)  as numeric(3)) MaiorDevolucao,
                                   0 TituloOriginal, 
                                    2 Ordem, 
                                   'DV' TipoTransacao 
                               FROM  GER_DEPARTAMENTO GDE,  
                                     FIN_TITULO FTI   
                                     INNER JOIN FIN_DEVOLUCAO        FTD ON FTI.EMPRESA       = FTD.EMPRESA 
                                                                           AND   FTI.REVENDA       = FTD.REVENDA 
                                                                           AND   FTI.TITULO        = FTD.TITULO  
                                                                           AND   FTI.DUPLICATA     = FTD.DUPLICATA 
                                                                           AND   FTI.CLIENTE       = FTD.CLIENTE 
                                                                           AND   FTI.TIPO          = FTD.TIPO 
                                     INNER JOIN FAT_CLIENTE               FCL ON FTI.CLIENTE       = FCL.CLIENTE 
                               where FTI.EMPRESA = :Empresa ";

            var revendaIntegrada = ConsultaRevendaIntegrada(requestModel.Empresa, requestModel.Revenda);
            var sqlRelatorio = AdicionaFiltroDataParteTres(AdicionaFiltrosGeraisParteUm(sql, requestModel.Filtros.FiltroGerais, revendaIntegrada), requestModel.Filtros.FiltroGerais);
            
            return sqlParteDois + sqlRelatorio;
        }

        /// <summary>
        /// Each date branch opens two parentheses: the title-date range, then an OR on the return
        /// date that closes both. A row passes if either date lies in the range. Part four reuses
        /// this, and there FTD is the cheque-return table.
        /// </summary>
        public static string AdicionaFiltroDataParteTres(string sql, FiltrosGeraisRelRazaoTitulosModel filtrosGerais)
        {
            var sqlRelatorio = sql;
            if (filtrosGerais.TipoData == RelRazaoTitulosTipos.DataContabil)
            {
                sqlRelatorio += @" AND ((FTI.DTA_CONTABIL BETWEEN '" + filtrosGerais.Data.DataIncio +
                        @"' AND '" + filtrosGerais.Data.DataFim + @"') ";
            }
            else if (filtrosGerais.TipoData == RelRazaoTitulosTipos.DataEmissao)
            {
                sqlRelatorio += @" AND ((FTI.DTA_EMISSAO BETWEEN '" + filtrosGerais.Data.DataIncio?.ToShortDateString() +
                        @"' AND '" + filtrosGerais.Data.DataFim?.ToShortDateString() + @"') ";
            }
            // The return-date alternative is always appended. Example: a title issued in March and
            // returned in May, with a May range, is kept because of the return date.
            sqlRelatorio += @" OR (FTD.DTA_DEVOLUCAO BETWEEN '" + filtrosGerais.Data.DataIncio?.ToShortDateString() +
                        @"' AND '" + filtrosGerais.Data.DataFim?.ToShortDateString() + @"'))";
            return sqlRelatorio;
        }

        /// <summary>
        /// Fourth block: cheque returns from FIN_DEVOLUCAO_CHEQUE under the FTD alias, type 'DC',
        /// Ordem 3. The MaiorDevolucao subquery is left open at the end of this text so that origin
        /// and account conditions can be added inside it. The append further down closes it.
        /// </summary>
        public string MontaSQLParteQuatro(string sqlParteTres, RelRazaoTitulosRequestModel requestModel)
        {
            var sql = $@" UNION
                                       SELECT FTI.REVENDA Revenda,  
                                       FTI.DEPARTAMENTO Departamento,        
                                       GDE.NOME NomeDepartamento, 
                                       FTI.CLIENTE Cliente,           
                                       FCL.NOME NomeCliente,    
                                       FTI.BANCO Banco,         
                                       FTI.TIPO Tipo,        
                                       FTI.STATUS Status,          
                                       FTI.TIPO_COBRANCA TipoCobranca,     
                                       FTI.TITULO Titulo,   
                                       FTI.DUPLICATA Duplicata,    
                                       cast(FTI.DTA_VENCIMENTO as date) DataVencimento,
                                       cast(FTI.DTA_EMISSAO as date) DataEmissao,
                                       cast(FTI.DTA_CONTABIL as date) DataContabil,
                                       cast(FTI.DTA_CANCELAMENTO as date) DataCancelamento,
                                       FTI.VAL_TITULO ValorTitulo,      
                                       FTI.HISTORICO Historico,   
                                       FTI.PAGAR_RECEBER PagarReceber, 
                                       cast (null as date) DataPagamento,  
                                       cast (0 as numeric(17,2)) ValorPagamento,
                                       cast (0 as numeric(2)) NroPagamento,   
                                       cast (0 as numeric(17,2)) ValorDesconto,  
                                       cast (0 as numeric(17,2)) ValorAcrescimo,    
                                       FTD.VAL_DEVOLUCAO ValorDevolucao,    
                                       cast(FTD.DTA_DEVOLUCAO as date) DataDevolucao, 
                                       FTD.NRO_DEVOLUCAO NroDevolucao,   
                                       cast ((SELECT MAX(FTP1.NRO_PAGAMENTO)   
                                             FROM FIN_TITULO_PAGAMENTO FTP1  
                                             WHERE FTP1.EMPRESA     = FTI.EMPRESA
                                             AND   FTP1.REVENDA     = FTI.REVENDA 
                                             AND   FTP1.TITULO      = FTI.TITULO  
                                             AND   FTP1.DUPLICATA   = FTI.DUPLICATA
                                             AND   FTP1.CLIENTE     = FTI.CLIENTE  
                                             AND   FTP1.TIPO        = FTI.TIPO) as numeric(3)) MaiorPagamento, 
                                       cast ((SELECT MAX(FDC.NRO_DEVOLUCAO)    
                                             FROM FIN_DEVOLUCAO_CHEQUE FDC     
                                             WHERE FDC.EMPRESA     = FTD.EMPRESA  
                                             AND   FDC.REVENDA     = FTD.REVENDA  
                                             AND   FDC.TITULO      = FTD.TITULO   
                                             AND   FDC.DUPLICATA   = FTD.DUPLICATA 
                                             AND   FDC.CLIENTE     = FTD.CLIENTE  
                                             AND   FDC.TIPO        = FTD.TIPO ";

            // With DevolucaoCheques on and a non-empty origin list, the highest return number is
            // counted only among cheque returns of those origins.
            if (requestModel.Filtros.FiltroGerais.DevolucaoCheques && requestModel.Filtros.FiltroGerais.Origem is not null && requestModel.Filtros.FiltroGerais.Origem.Any())
            {
                sql += " AND FDC.ORIGEM in (" + string.Join(",", requestModel.Filtros.FiltroGerais.Origem) + ") ";
            }

            // Fetched here, before the account condition, because that condition and the outer
            // filters both need the integrated reseller.
            var revendaIntegrada = ConsultaRevendaIntegrada(requestModel.Empresa, requestModel.Revenda);
            // The same two-way account match as RotinaAliasContabil, but written against FDC
            // inside the subquery so it limits which cheque returns count toward MaiorDevolucao.
            if (requestModel.Filtros.FiltroGerais.DevolucaoCheques && requestModel.Filtros.FiltroGerais.ContaContabil is not null)
            {
                sql += $@" and (FDC.ORIGEM in
                                    (select ORIGEM
                                     from FIN_ORIGEM 
                                     where EMPRESA     = FDC.EMPRESA 
                                     and   REVENDA     = {revendaIntegrada}
                                     and   CONTA_VALOR = {TextoSql(requestModel.Filtros.FiltroGerais.ContaContabil)})
                                 or FDC.ORIGEM in
                                    (select ORIGEM
                                     from GER_REFERENCIA_FATOS
                                     where EMPRESA     = FDC.EMPRESA
                                     and   REVENDA     = {revendaIntegrada}
                                     and   CONTA = {TextoSql(requestModel.Filtros.FiltroGerais.ContaContabil)})) ";
            }

            // Closes the subquery and its cast, then adds the remaining columns, the FROM clause
            // and the WHERE start. It must follow the conditional appends above, or they would
            // land outside the subquery.
            sql += " ) as numeric(3))  MaiorDevolucao,\n                                   0 TituloOriginal,\n                                    3 Ordem,\n                                   'DC' TipoTransacao \n                                   FROM  GER_DEPARTAMENTO GDE,  \n                                         FIN_TITULO FTI   \n                                         INNER JOIN FIN_DEVOLUCAO_CHEQUE FTD ON FTI.EMPRESA       = FTD.EMPRESA  \n                                                                               AND   FTI.REVENDA       = FTD.REVENDA \n                                                                               AND   FTI.TITULO        = FTD.TITULO \n                                                                               AND   FTI.DUPLICATA     = FTD.DUPLICATA \n                                                                               AND   FTI.CLIENTE       = FTD.CLIENTE \n                                                                               AND   FTI.TIPO          = FTD.TIPO  \n                                         INNER JOIN FAT_CLIENTE               FCL ON FTI.CLIENTE       = FCL.CLIENTE \n                                  where FTI.EMPRESA = :Empresa ";

            // Uses the part-four general filters, which can move origin and account to FTD, and
            // reuses the part-three date filter. Here FTD.DTA_DEVOLUCAO is the cheque-return date.
            var sqlRelatorio = AdicionaFiltroDataParteTres(AdicionaFiltrosGeraisParteQuatro(sql, requestModel.Filtros.FiltroGerais, revendaIntegrada), requestModel.Filtros.FiltroGerais);

            return sqlParteTres + sqlRelatorio;
        }

        /// <summary>
        /// Same general filters as part one, except that origin and account apply to the cheque
        /// return (FTD) when DevolucaoCheques is set and to the title (FTI) otherwise. Filtro1 goes
        /// last here; every condition is an AND, so its position does not change the result.
        /// </summary>
        public static string AdicionaFiltrosGeraisParteQuatro(string sql, FiltrosGeraisRelRazaoTitulosModel filtrosGerais, int revendaIntegrada)
        {
            var sqlRelatorio = sql;
            sqlRelatorio = RotinaAliasRevenda(filtrosGerais, sqlRelatorio, "FTI");
            sqlRelatorio = RotinaAliasTipo(filtrosGerais, sqlRelatorio, "FTI");
            sqlRelatorio = RotinaAliasDepartamento(filtrosGerais, sqlRelatorio, "FTI");
            sqlRelatorio = RotinaAliasCategoriaCliente(filtrosGerais, sqlRelatorio, "FCL");
            sqlRelatorio = RotinaAliasCliente(filtrosGerais, sqlRelatorio, "FTI");
            if (filtrosGerais.Origem is not null && filtrosGerais.Origem.Any())
            {
                if (filtrosGerais.DevolucaoCheques)
                {
                    sqlRelatorio = RotinaAliasOrigem(filtrosGerais, sqlRelatorio, "FTD");
                }
                else
                {
                    sqlRelatorio = RotinaAliasOrigem(filtrosGerais, sqlRelatorio, "FTI");
                }
            }
            if (filtrosGerais.ContaContabil is not null)
            {
                if (filtrosGerais.DevolucaoCheques)
                {
                    sqlRelatorio = RotinaAliasContabil(filtrosGerais, revendaIntegrada, sqlRelatorio, "FTD");
                }
                else
                {
                    sqlRelatorio = RotinaAliasContabil(filtrosGerais, revendaIntegrada, sqlRelatorio, "FTI");
                }
            }
            sqlRelatorio += Filtro1;
            return sqlRelatorio;
        }

        /// <summary>
        /// Category values are written unquoted inside IN. A null or empty list adds no condition.
        /// </summary>
        static string RotinaAliasCategoriaCliente(FiltrosGeraisRelRazaoTitulosModel filtrosGerais, string sqlRelatorio, string alias)
        {
            if (filtrosGerais.CategoriaCliente != null && filtrosGerais.CategoriaCliente.Any())
            {
                sqlRelatorio += $" AND {alias}.CATEGORIA in (" + string.Join(",", filtrosGerais.CategoriaCliente) + ") ";
            }
            return sqlRelatorio;
        }

        /// <summary>
        /// A non-empty Revenda list becomes an IN list, such as [1,4] giving "REVENDA IN (1,4)".
        /// A missing or empty list keeps the request's own Revenda (":Revenda").
        /// </summary>
        static string RotinaAliasRevenda(FiltrosGeraisRelRazaoTitulosModel filtrosGerais, string sqlRelatorio, string alias)
        {
            if (filtrosGerais.Revenda != null && filtrosGerais.Revenda.Any())
            {
                sqlRelatorio += $" AND {alias}.REVENDA IN (" + string.Join(",", filtrosGerais.Revenda) + ") ";
            }
            else sqlRelatorio += $" AND {alias}.REVENDA = :Revenda ";

            return sqlRelatorio;
        }

        /// <summary>
        /// Fifth block, built only for forecasts: rows of FIN_TITULO_ORIGEM joined to FIN_TITULO by
        /// company, reseller, type and operation. Status is forced to 'EM' and PagarReceber to 'P',
        /// TituloOriginal is 1 and Ordem 4, and dates come from FTO. TituloOriginal 1 is the marker
        /// the conversion step uses for forecast rows.
        /// </summary>
        public string MontaSQLParteCinco(string sqlParteQuatro, RelRazaoTitulosRequestModel requestModel)
        {
            var sql = $@" UNION
                                  SELECT FTO.REVENDA Revenda, 
                                  FTO.DEPARTAMENTO Departamento,         
                                  GDE.NOME NomeDepartamento, 
                                  FTO.CLIENTE Cliente,            
                                  FCL.NOME NomeCliente,   
                                  FTO.BANCO Banco,          
                                  FTO.TIPO Tipo,      
                                  CAST('EM' AS VARCHAR(2)) Status,           
                                  FTO.TIPO_COBRANCA TipoCobranca,   
                                  FTO.TITULO Titulo,       
                                  FTO.DUPLICATA Duplicata, 
                                  cast(FTO.DTA_VENCIMENTO as date) DataVencimento,
                                  cast(FTO.DTA_EMISSAO as date) DataEmissao,
                                  cast(FTO.DTA_CONTABIL as date) DataContabil,
                                  cast(FTO.DTA_CANCELAMENTO as date) DataCancelamento, 
                                  FTO.VAL_TITULO ValorTitulo,           
                                  FTO.HISTORICO Historico,      
                                  CAST('P' AS VARCHAR(1)) PagarReceber,   
                                  cast(null as date) DataPagamento,     
                                  cast(0 as numeric(17,2)) ValorPagamento,   
                                  cast(0 as numeric(2)) NroPagamento,    
                                  cast(0 as numeric(17,2)) ValorDesconto,     
                                  cast(0 as numeric(17,2)) ValorAcrescimo, 
                                  cast(0 as numeric(17,2)) ValorDevolucao,    
                                  cast(null as date) DataDevolucao, 
                                  cast(0 as numeric(2)) NroDevolucao,        
                                  cast(0 as numeric(3)) MaiorPagamento,
                                  cast(0 as numeric(3)) MaiorDevolucao, 
                                  1 TituloOriginal,
                                  4 Ordem,
                                  'LC' TipoTransacao 
                                  from GER_DEPARTAMENTO GDE, FIN_TITULO_ORIGEM FTO 
                                        inner join FAT_CLIENTE FCL on FTO.CLIENTE  = FCL.CLIENTE
                                        inner join FIN_TITULO FT    
                                                on (FT.EMPRESA  = FTO.EMPRESA and
                                                    FT.REVENDA  = FTO.REVENDA and 
                                                    FT.TIPO     = FTO.TIPO    and
                                                    FT.OPERACAO = FTO.OPERACAO)
                                  where FTO.EMPRESA = :Empresa ";
            var revendaIntegrada = ConsultaRevendaIntegrada(requestModel.Empresa, requestModel.Revenda);
            var sqlRelatorio = AdicionaFiltroDataParteCinco(AdicionaFiltrosGeraisParteCinco(sql, requestModel.Filtros.FiltroGerais, revendaIntegrada), requestModel.Filtros.FiltroGerais);

            return sqlParteQuatro + sqlRelatorio;
        }

        /// <summary>
        /// General filters for both forecast blocks on the FTO alias. They join the department
        /// directly instead of through Filtro1, so no STATUS 'CA' exclusion applies to these rows.
        /// </summary>
        public static string AdicionaFiltrosGeraisParteCinco(string sql, FiltrosGeraisRelRazaoTitulosModel filtrosGerais, int revendaIntegrada)
        {
            var sqlRelatorio = sql;
            sqlRelatorio = RotinaAliasRevenda(filtrosGerais, sqlRelatorio, "FTO");
            sqlRelatorio = RotinaAliasTipo(filtrosGerais, sqlRelatorio, "FTO");
            sqlRelatorio = RotinaAliasDepartamento(filtrosGerais, sqlRelatorio, "FTO");
            sqlRelatorio = RotinaAliasCategoriaCliente(filtrosGerais, sqlRelatorio, "FCL");
            sqlRelatorio = RotinaAliasCliente(filtrosGerais, sqlRelatorio, "FTO");
            if (filtrosGerais.Origem is not null && filtrosGerais.Origem.Any())
            {
                sqlRelatorio = RotinaAliasOrigem(filtrosGerais, sqlRelatorio, "FTO");
            }
            // Ties GER_DEPARTAMENTO to the forecast row; without it every department row would
            // pair with each forecast row.
            sqlRelatorio += " AND FTO.EMPRESA = GDE.EMPRESA AND FTO.REVENDA = GDE.REVENDA AND FTO.DEPARTAMENTO = GDE.DEPARTAMENTO ";
            if (filtrosGerais.ContaContabil is not null)
            {
                sqlRelatorio = RotinaAliasContabil(filtrosGerais, revendaIntegrada, sqlRelatorio, "FTO");
            }
            return sqlRelatorio;
        }

        /// <summary>
        /// Maps the chosen title type to its TIPO code. Advances are further limited by the two
        /// flags: both set allows 'P' or 'R', one flag allows only that side, and neither adds no
        /// side condition. An enum value without a case adds no TIPO condition at all.
        /// </summary>
        static string RotinaAliasTipo(FiltrosGeraisRelRazaoTitulosModel filtrosGerais, string sqlRelatorio, string alias)
        {
            switch (filtrosGerais.TipoTitulo)
            {
                case RelRazaoTitulosTipoTitulo.ContasAReceber:
                    sqlRelatorio += $" AND {alias}.TIPO = 'CR' ";
                    break;
                case RelRazaoTitulosTipoTitulo.ContasAPagar:
                    sqlRelatorio += $" AND {alias}.TIPO = 'CP' ";
                    break;
                case RelRazaoTitulosTipoTitulo.Cheques:
                    sqlRelatorio += $" AND {alias}.TIPO = 'CH' ";
                    break;
                case RelRazaoTitulosTipoTitulo.Adiantamentos:
                    sqlRelatorio += $" AND {alias}.TIPO = 'AD' ";

                    if (filtrosGerais.ListarAdiantamentoPagar && filtrosGerais.ListarAdiantamentoReceber)
                    {
                        sqlRelatorio += $" AND ({alias}.PAGAR_RECEBER = 'P' or {alias}.PAGAR_RECEBER = 'R') ";
                    }
                    else if (filtrosGerais.ListarAdiantamentoPagar)
                    {
                        sqlRelatorio += $" AND ({alias}.PAGAR_RECEBER = 'P' ) ";
                    }
                    else if (filtrosGerais.ListarAdiantamentoReceber)
                    {
                        sqlRelatorio += $" AND ({alias}.PAGAR_RECEBER = 'R') ";
                    }

                    break;
                case RelRazaoTitulosTipoTitulo.CartaoCredito:
                    sqlRelatorio += $" AND {alias}.TIPO = 'CT' ";
                    break;
            }
            return sqlRelatorio;
        }

        /// <summary>
        /// Forecast dates come from FTO: the contábil or emission date, chosen as in the issue
        /// block.
        /// </summary>
        public static string AdicionaFiltroDataParteCinco(string sql, FiltrosGeraisRelRazaoTitulosModel filtrosGerais)
        {
            var sqlRelatorio = sql;
            if (filtrosGerais.TipoData == RelRazaoTitulosTipos.DataContabil)
            {
                sqlRelatorio += @" AND (FTO.DTA_CONTABIL BETWEEN '" + filtrosGerais.Data.DataIncio +
                        @"' AND '" + filtrosGerais.Data.DataFim + @"') ";
            }
            else if (filtrosGerais.TipoData == RelRazaoTitulosTipos.DataEmissao)
            {
                sqlRelatorio += @" AND (FTO.DTA_EMISSAO BETWEEN '" + filtrosGerais.Data.DataIncio?.ToShortDateString() +
                        @"' AND '" + filtrosGerais.Data.DataFim?.ToShortDateString() + @"') ";
            }
            return sqlRelatorio;
        }

        /// <summary>
        /// Sixth block: the same forecast source, but with status 'DT', Ordem 5, and emission and
        /// contábil dates taken from the linked FIN_TITULO (FT). A forecast can therefore appear
        /// once as 'EM' and once as 'DT', each picked by its own dates.
        /// </summary>
        public string MontaSQLParteSeis(string sqlParteCinco, RelRazaoTitulosRequestModel requestModel)
        {
            var sql = $@" UNION
                                   SELECT FTO.REVENDA Revenda,
                                   FTO.DEPARTAMENTO Departamento,       
                                   GDE.NOME NomeDepartamento, 
                                   FTO.CLIENTE Cliente,        
                                   FCL.NOME NomeCliente, 
                                   FTO.BANCO Banco,    
                                   FTO.TIPO Tipo,       
                                   CAST('DT' AS VARCHAR(2)) Status,  
                                   FTO.TIPO_COBRANCA TipoCobranca,       
                                   FTO.TITULO Titulo,     
                                   FTO.DUPLICATA Duplicata,  
                                   cast(FTO.DTA_VENCIMENTO as date) DataVencimento,
                                   cast(FT.DTA_EMISSAO as date) DataEmissao,
                                   cast(FT.DTA_CONTABIL as date) DataContabil,
                                   cast(FTO.DTA_CANCELAMENTO as date) DataCancelamento,
                                   FTO.VAL_TITULO ValorTitulo,     
                                   FTO.HISTORICO Historico,    
                                   CAST('P' AS VARCHAR(1)) PagarReceber,   
                                   cast(null as date) DataPagamento,  
                                   cast(0 as numeric(17,2)) ValorPagamento,    
                                   cast(0 as numeric(2)) NroPagamento, 
                                   cast(0 as numeric(17,2)) ValorDesconto,  
                                   cast(0 as numeric(17,2)) ValorAcrescimo, 
                                   cast(0 as numeric(17,2)) ValorDevolucao,  
                                   cast(null as date) DataDevolucao,  
                                   cast(0 as numeric(2)) NroDevolucao,  
                                   cast(0 as numeric(3)) MaiorPagamento,
                                   cast(0 as numeric(3))  MaiorDevolucao,
                                   1 TituloOriginal, 
                                   5 Ordem, 
                                   'LC' TipoTransacao
                                   from  GER_DEPARTAMENTO GDE, FIN_TITULO_ORIGEM FTO 
                                         inner join FAT_CLIENTE FCL   
                                                 on (FTO.CLIENTE  = FCL.CLIENTE) 
                                         inner join FIN_TITULO FT    
                                                 on (FT.EMPRESA  = FTO.EMPRESA and
                                                     FT.REVENDA  = FTO.REVENDA and 
                                                     FT.TIPO     = FTO.TIPO    and
                                                     FT.OPERACAO = FTO.OPERACAO) 
                                   where FTO.EMPRESA = :Empresa ";

            var revendaIntegrada = ConsultaRevendaIntegrada(requestModel.Empresa, requestModel.Revenda);
            var sqlRelatorio = AdicionaFiltroDataParteSeis(AdicionaFiltrosGeraisParteCinco(sql, requestModel.Filtros.FiltroGerais, revendaIntegrada), requestModel.Filtros.FiltroGerais);

            return sqlParteCinco + sqlRelatorio;
        }

        /// <summary>
        /// Filters on the linked title's dates (FT), which are the same dates this block selects as
        /// DataEmissao and DataContabil.
        /// </summary>
        public static string AdicionaFiltroDataParteSeis(string sql, FiltrosGeraisRelRazaoTitulosModel filtrosGerais)
        {
            var sqlRelatorio = sql;
            if (filtrosGerais.TipoData == RelRazaoTitulosTipos.DataContabil)
            {
                sqlRelatorio += @" AND (FT.DTA_CONTABIL BETWEEN '" + filtrosGerais.Data.DataIncio +
                        @"' AND '" + filtrosGerais.Data.DataFim + @"') ";
            }
            else if (filtrosGerais.TipoData == RelRazaoTitulosTipos.DataEmissao)
            {
                sqlRelatorio += @" AND (FT.DTA_EMISSAO BETWEEN '" + filtrosGerais.Data.DataIncio?.ToShortDateString() +
                        @"' AND '" + filtrosGerais.Data.DataFim?.ToShortDateString() + @"') ";
            }
            return sqlRelatorio;
        }

        /// <summary>
        /// Returns the reseller whose accounting data the account filter should use. Example:
        /// reseller 2 with REVENDA_INTEGRACAO_CONTABIL 1 gives 1; with 0 it gives 2.
        /// </summary>
        public int ConsultaRevendaIntegrada(int Empresa, int Revenda)
        {
            var sql = @"select REVENDA_INTEGRACAO_CONTABIL
                    from   GER_REVENDA
                    where  EMPRESA = :Empresa
                    and    REVENDA = :Revenda ";
            var revInt = DbContext.ExecuteScalar<int>(sql, new { Empresa, Revenda });

            if (revInt != 0)
                return revInt;

            return Revenda;
        }
        /// <summary>
        /// Every sort item must pass OrdenacaoValida or the whole request is rejected. The union is
        /// then wrapped as derived table A, so ORDER BY applies to the combined rows. Items are
        /// written as given, and an item equal to the last element gets no trailing comma.
        /// </summary>
        public static string OrdenarRelatorio(string sql, RelRazaoTitulosRequestModel request)
        {
            var ordenacao = request.Filtros.FiltroOpcoes.ListaOrdenacao;

            if (!ordenacao.All(ord => OrdenacaoValida(ord)))
                throw new BeltaroParametrosRequestInvalidos("Ordenação inválida.");

            StringBuilder sqlBase = new StringBuilder();
            sqlBase.Append($" SELECT * FROM ({sql}) A ORDER BY ");
            foreach (var ord in ordenacao)
            {
                sqlBase.Append(ord != ordenacao.LastOrDefault() ? ord + ", " : ord);

            }

            return sqlBase.ToString();
        }

        /// <summary>
        /// Accepts non-blank text that equals an option code from ObterOrdenacao, or that
        /// Enum.TryParse accepts for RelRazaoTitulosOrdenacao, which takes member names and numeric
        /// strings.
        /// </summary>
        private static bool OrdenacaoValida(object ord)
        {
            var texto = Convert.ToString(ord);
            if (string.IsNullOrWhiteSpace(texto))
                return false;

            return ObterOrdenacao().Any(o => Convert.ToString(o.codigo) == texto)
                || Enum.TryParse<RelRazaoTitulosOrdenacao>(texto, out _);
        }
        #endregion

        #region "Converte Resultado em outros Resultados Relatório"

        /// <summary>
        /// Pass-through kept as the public entry point of the conversion step.
        /// </summary>
        public static List<RelRazaoTitulosConversaoResultModel> ConverteDadosResultRelatorio(List<RelRazaoTitulosResultModel> razaoTitulosDados, RelRazaoTitulosRequestModel request)
        {
            return MontaConversaoRazaoTitulosRelatorio(razaoTitulosDados, request);
        }

        /// <summary>
        /// One ConversaoRazaoTitulosModel is reused for all rows; its amounts and date are
        /// overwritten at the start of each iteration. Each row goes through five routines in a
        /// fixed order, and each routine adds zero or more entries. Their duplicate checks see
        /// entries added by earlier rows and by earlier routines for the same row, so row order and
        /// routine order both shape the result.
        /// </summary>
        public static List<RelRazaoTitulosConversaoResultModel> MontaConversaoRazaoTitulosRelatorio(List<RelRazaoTitulosResultModel> razaoTitulosModel, RelRazaoTitulosRequestModel request)
        {
            List<RelRazaoTitulosConversaoResultModel> titulosConversao = new List<RelRazaoTitulosConversaoResultModel>();
            ConversaoRazaoTitulosModel dadosConversao = new ConversaoRazaoTitulosModel();

            foreach (var razao in razaoTitulosModel)
            {
                // Rows with transaction type 'EN' or 'EL' get sign −1, so their payment, discount
                // and surcharge become negative. Example: an 'EN' row with ValorPagamento 100
                // gives Pagamento −100.
                var Sinal = (razao.TipoTransacao == "EN" || razao.TipoTransacao == "EL") ? -1 : 1;
                dadosConversao.Pagamento = razao.ValorPagamento * Sinal;
                dadosConversao.Desconto = razao.ValorDesconto * Sinal;
                dadosConversao.Acrescimo = razao.ValorAcrescimo * Sinal;
                // The entry date follows the date mode: emission date in emission mode, contábil
                // date otherwise.
                dadosConversao.DataEmissao = RotinaConRazTitRelDataEmissao(request, razao);

                // The DT routine runs first and replaces Pagamento with the title value. Later
                // routines for the same row see that replaced amount.
                RotinaStatusDT(request, titulosConversao, dadosConversao, razao);
                RotinaEstornoLucro(request, titulosConversao, dadosConversao, razao);
                RotinaDevolucaoCheque(request, titulosConversao, dadosConversao, razao);
                RotinaTRansacaoEM(request, titulosConversao, dadosConversao, razao);
                IncluirDemaisStatus(razao, request, dadosConversao, titulosConversao);
            }

            return titulosConversao;
        }

        /// <summary>
        /// Adds an issue entry only for rows whose transaction type is 'EM'. A null result means
        /// the date is out of range or an entry already exists.
        /// </summary>
        static void RotinaTRansacaoEM(RelRazaoTitulosRequestModel request, List<RelRazaoTitulosConversaoResultModel> conversaoResult, ConversaoRazaoTitulosModel dadosConversao, RelRazaoTitulosResultModel razao)
        {
            if (razao.TipoTransacao == "EM")
            {
                var emTransacao = IncluirTitulosTipoTransacaoEM(razao, request, dadosConversao, conversaoResult);
                if ((object)emTransacao is not null)
                {
                    conversaoResult.Add(emTransacao);
                }
            }
        }

        /// <summary>
        /// Return rows ('DC' cheque returns, 'DV' returns) produce entries only when
        /// ListarDevolucoesTitulos is set.
        /// </summary>
        static void RotinaDevolucaoCheque(RelRazaoTitulosRequestModel request, List<RelRazaoTitulosConversaoResultModel> conversaoResult, ConversaoRazaoTitulosModel dadosConversao, RelRazaoTitulosResultModel razao)
        {
            if (razao.TipoTransacao == "DC" || razao.TipoTransacao == "DV")
            {
                if (request.Filtros.FiltroOpcoes.ListarDevolucoesTitulos)
                {
                    var devolucaoCheque = IncluirDevolucaoCheque(razao, request, dadosConversao, razao.TipoTransacao, conversaoResult);
                    if ((object)devolucaoCheque is not null)
                    {
                        conversaoResult.Add(devolucaoCheque);
                    }
                }
            }
        }

        /// <summary>
        /// Reversal ('EN', 'EL') and write-off ('BN', 'BL') payment rows each become at most one
        /// entry.
        /// </summary>
        static void RotinaEstornoLucro(RelRazaoTitulosRequestModel request, List<RelRazaoTitulosConversaoResultModel> conversaoResult, ConversaoRazaoTitulosModel dadosConversao, RelRazaoTitulosResultModel razao)
        {
            if (razao.TipoTransacao == "EN" || razao.TipoTransacao == "EL" || razao.TipoTransacao == "BN" || razao.TipoTransacao == "BL")
            {
                var tituloPag = IncluirTituloPagEstornoLucro(razao, request, dadosConversao, conversaoResult);
                if ((object)tituloPag is not null)
                {
                    conversaoResult.Add(tituloPag);
                }
            }
        }

        /// <summary>
        /// Pagamento is set to the full title value before the DT entries are built. With it, the
        /// full-payment test in IncluiTituloStatusDT succeeds whenever ValorTitulo is set.
        /// </summary>
        static void RotinaStatusDT(RelRazaoTitulosRequestModel request, List<RelRazaoTitulosConversaoResultModel> conversaoResult, ConversaoRazaoTitulosModel dadosConversao, RelRazaoTitulosResultModel razao)
        {
            if (razao.Status == "DT")
            {
                dadosConversao.Pagamento = razao.ValorTitulo;
                foreach (var item in IncluiTituloStatusDT(razao, request, dadosConversao, conversaoResult))
                {
                    conversaoResult.Add(item);
                }
            }
        }

        /// <summary>
        /// Picks the row's emission or contábil date by TipoData. The explicit cast throws
        /// InvalidOperationException when the chosen date is null.
        /// </summary>
        private static DateTime RotinaConRazTitRelDataEmissao(RelRazaoTitulosRequestModel request, RelRazaoTitulosResultModel razao)
        {
            DateTime dateTime;
            if (request.Filtros.FiltroGerais.TipoData == RelRazaoTitulosTipos.DataEmissao)
            {
                dateTime = (DateTime)razao.DataEmissao;
            }
            else
            {
                dateTime = (DateTime)razao.DataContabil;
            }

            return dateTime;
        }

        /// <summary>
        /// Builds the entries for a row with status 'DT'. A settlement entry is added when the
        /// payment date is in range, the payment is full or is the last partial one, and a
        /// non-cheque title has no entry with this status yet. A forecast row (TituloOriginal 1)
        /// qualifies on its own. Comparisons with a null DataPagamento are false, so forecast rows
        /// with no payment date qualify only through that last test.
        /// </summary>
        public static List<RelRazaoTitulosConversaoResultModel> IncluiTituloStatusDT(RelRazaoTitulosResultModel razaoTitulo,
        RelRazaoTitulosRequestModel request, ConversaoRazaoTitulosModel dadosConversao, List<RelRazaoTitulosConversaoResultModel> titulosConversao)
        {
            List<RelRazaoTitulosConversaoResultModel> tituloItem = new List<RelRazaoTitulosConversaoResultModel>();
            string status = razaoTitulo.Status;

            if (((razaoTitulo.DataPagamento >= request.Filtros.FiltroGerais.Data.DataIncio && razaoTitulo.DataPagamento <= request.Filtros.FiltroGerais.Data.DataFim) &&
                (dadosConversao.Pagamento < razaoTitulo.ValorTitulo && razaoTitulo.NroPagamento == razaoTitulo.MaiorPagamento ||
                (decimal)dadosConversao.Pagamento == (decimal)razaoTitulo.ValorTitulo) && (razaoTitulo.Tipo != "CH" &&
                !ChecaTituloJaExisteConversao(titulosConversao, razaoTitulo, status) || razaoTitulo.Tipo == "CH"))
                || razaoTitulo.TituloOriginal == 1)
            {
                // The entry is created with 'DT', so its NroStatus and NroOcorrencia come from the
                // 'DT' case even when Status is changed right after.
                tituloItem.Add(CriaObjetoRazaoTitulo(razaoTitulo, request.Filtros, status, dadosConversao.Desconto, dadosConversao.Acrescimo));
                // May turn 'DT' into 'PT' or 'PP'. The resulting status is also what the rest of
                // this method and RotinaStatusDTParte4 see.
                status = RotinaStatusDTParte1(razaoTitulo, dadosConversao.Pagamento, status);
                tituloItem[tituloItem.Count - 1].Status = status;
                // Fills debit or credit on the settlement entry just added.
                RotinaStatusDTParte2(razaoTitulo, request, dadosConversao.Pagamento, dadosConversao.Desconto, dadosConversao.Acrescimo, tituloItem);
                // The settlement is dated on the payment date when there is one, and on the
                // contábil date otherwise.
                tituloItem[tituloItem.Count - 1].DataContabil = (razaoTitulo.DataPagamento != null) ? razaoTitulo.DataPagamento : razaoTitulo.DataContabil;
                // An issue entry is added only when the emission date is in range and no 'EM'
                // entry exists yet for this title. A forecast row (TituloOriginal 1) with status
                // still 'DT' is excluded.
                if ((dadosConversao.DataEmissao >= request.Filtros.FiltroGerais.Data.DataIncio) &&
                    (dadosConversao.DataEmissao <= request.Filtros.FiltroGerais.Data.DataFim) && !(status == "DT" && razaoTitulo.TituloOriginal == 1) &&
                    !ChecaTituloJaExisteConversao(titulosConversao, razaoTitulo, "EM"))
                {
                    // Setting status here also decides what RotinaStatusDTParte4 receives below.
                    status = "EM";
                    tituloItem.Add(CriaObjetoRazaoTitulo(razaoTitulo, request.Filtros, status, dadosConversao.Desconto, dadosConversao.Acrescimo));
                    tituloItem[tituloItem.Count - 1].Status = status;
                    // The issue entry posts the bare title value, without surcharge or discount.
                    RotinaStatusDTParte3(razaoTitulo, tituloItem);
                    tituloItem[tituloItem.Count - 1].DataContabil = dadosConversao.DataEmissao;
                }
            }
            // Runs whether or not the block above ran, using the status as it stands after that
            // block.
            RotinaStatusDTParte4(razaoTitulo, request, dadosConversao.Desconto, dadosConversao.Acrescimo, dadosConversao.DataEmissao, tituloItem, status);
            return tituloItem;
        }

        /// <summary>
        /// When the entry date is in range, adds an issue entry unless the row is a forecast still
        /// at 'DT'. Payable CP/AD with 'P' goes to credit, everything else to debit, for
        /// ValorTitulo + acrescimo − desconto. Example: 1000 + 20 − 50 = 970. Status is set to 'EM'
        /// inside that branch, so the cancellation step below can run only when the branch did not.
        /// </summary>
        private static void RotinaStatusDTParte4(RelRazaoTitulosResultModel razaoTitulo, RelRazaoTitulosRequestModel request, double desconto, double acrescimo, DateTime emissao, List<RelRazaoTitulosConversaoResultModel> tituloItem, string status)
        {
            if (emissao >= request.Filtros.FiltroGerais.Data.DataIncio &&
                                emissao <= request.Filtros.FiltroGerais.Data.DataFim &&
                                !(status == "DT" && razaoTitulo.TituloOriginal == 1))
            {
                status = "EM";
                tituloItem.Add(CriaObjetoRazaoTitulo(razaoTitulo, request.Filtros, status, desconto, acrescimo));
                tituloItem[tituloItem.Count - 1].Status = status;
                if (razaoTitulo.Tipo == "CP" || razaoTitulo.Tipo == "AD")
                {
                    if (razaoTitulo.PagarReceber == "P")
                    {
                        tituloItem[tituloItem.Count - 1].Credito = razaoTitulo.ValorTitulo + acrescimo - desconto;
                    }
                    else
                    {
                        tituloItem[tituloItem.Count - 1].Debito = razaoTitulo.ValorTitulo + acrescimo - desconto;
                    }
                }
                else
                {
                    tituloItem[tituloItem.Count - 1].Debito = razaoTitulo.ValorTitulo + acrescimo - desconto;
                }
                tituloItem[tituloItem.Count - 1].DataContabil = emissao;
            }
            // A cancellation entry is added only for status 'LP' with a cancellation date inside
            // the range.
            if (status == "LP" && razaoTitulo.DataCancelamento >= request.Filtros.FiltroGerais.Data.DataIncio &&
                                (razaoTitulo.DataCancelamento <= request.Filtros.FiltroGerais.Data.DataFim))
            {
                RotinaStatusLP(razaoTitulo, request, desconto, acrescimo, tituloItem);
            }
        }
        /// <summary>
        /// Cancellation posts the opposite side of an issue: CP/AD with 'P' goes to debit,
        /// everything else to credit. The amount is ValorTitulo + acrescimo − desconto, dated on
        /// the cancellation date.
        /// </summary>
        private static void RotinaStatusLP(RelRazaoTitulosResultModel razaoTitulo, RelRazaoTitulosRequestModel request, double desconto, double acrescimo, List<RelRazaoTitulosConversaoResultModel> tituloItem)
        {
            string status = "LP";
            tituloItem.Add(CriaObjetoRazaoTitulo(razaoTitulo, request.Filtros, status, desconto, acrescimo));
            tituloItem[tituloItem.Count - 1].Status = status;
            if (razaoTitulo.Tipo == "CP" || razaoTitulo.Tipo == "AD")
            {
                if (razaoTitulo.PagarReceber == "P")
                {
                    tituloItem[tituloItem.Count - 1].Debito = razaoTitulo.ValorTitulo + acrescimo - desconto;
                }
                else
                {
                    tituloItem[tituloItem.Count - 1].Credito = razaoTitulo.ValorTitulo + acrescimo - desconto;
                }
            }
            else
            {
                tituloItem[tituloItem.Count - 1].Credito = razaoTitulo.ValorTitulo + acrescimo - desconto;
            }
            tituloItem[tituloItem.Count - 1].DataContabil = razaoTitulo.DataCancelamento;
        }
        /// <summary>
        /// Side rule of an issue applied to the last entry: payable CP/AD with 'P' is credited, and
        /// everything else, including CP/AD with 'R', is debited with the plain title value.
        /// </summary>
        private static void RotinaStatusDTParte3(RelRazaoTitulosResultModel razaoTitulo, List<RelRazaoTitulosConversaoResultModel> tituloItem)
        {
            if (razaoTitulo.Tipo == "CP" || razaoTitulo.Tipo == "AD")
            {
                if (razaoTitulo.PagarReceber == "P")
                {
                    tituloItem[tituloItem.Count - 1].Credito = razaoTitulo.ValorTitulo;
                }
                else
                {
                    tituloItem[tituloItem.Count - 1].Debito = razaoTitulo.ValorTitulo;
                }
            }
            else
            {
                tituloItem[tituloItem.Count - 1].Debito = razaoTitulo.ValorTitulo;
            }
        }

        /// <summary>
        /// Settlement posts the opposite side of an issue. Payable CP/AD with 'P' is debited, with
        /// the title value for forecasts and the payment otherwise; all other cases are credited
        /// with the payment. With ConsiderarAcrescimoDesconto, surcharge is added and discount
        /// subtracted. Example: payment 500, surcharge 10, discount 5 gives 505.
        /// </summary>
        private static void RotinaStatusDTParte2(RelRazaoTitulosResultModel razaoTitulo, RelRazaoTitulosRequestModel request, double pagamento, double desconto, double acrescimo, List<RelRazaoTitulosConversaoResultModel> tituloItem)
        {
            if (razaoTitulo.Tipo == "CP" || razaoTitulo.Tipo == "AD")
            {
                if (razaoTitulo.PagarReceber == "P")
                {
                    if (razaoTitulo.TituloOriginal == 1)
                    {
                        tituloItem[tituloItem.Count - 1].Debito = request.Filtros.FiltroOpcoes.ConsiderarAcrescimoDesconto == true ? razaoTitulo.ValorTitulo + acrescimo - desconto : razaoTitulo.ValorTitulo;
                    }
                    else
                    {
                        tituloItem[tituloItem.Count - 1].Debito = request.Filtros.FiltroOpcoes.ConsiderarAcrescimoDesconto == true ? pagamento + acrescimo - desconto : pagamento;
                    }
                }
                else
                {
                    tituloItem[tituloItem.Count - 1].Credito = request.Filtros.FiltroOpcoes.ConsiderarAcrescimoDesconto == true ? pagamento + acrescimo - desconto : pagamento;
                }
            }
            else
            {
                tituloItem[tituloItem.Count - 1].Credito = request.Filtros.FiltroOpcoes.ConsiderarAcrescimoDesconto == true ? pagamento + acrescimo - desconto : pagamento;
            }
        }

        /// <summary>
        /// A cheque in 'CD' or 'DE' becomes 'PT'. A positive payment below the title value then
        /// becomes 'PT' when it is the last payment and 'PP' when it is not. Example: value 1000,
        /// payment 400, payment 2 of 3 gives 'PP'; payment 3 of 3 gives 'PT'. A zero or full
        /// payment leaves the status as it was.
        /// </summary>
        private static string RotinaStatusDTParte1(RelRazaoTitulosResultModel razaoTitulo, double pagamento, string status)
        {
            if (status == "CD" || status == "DE")
            {
                if (razaoTitulo.Tipo == "CH")
                {
                    status = "PT";
                }
            }
            if (pagamento < razaoTitulo.ValorTitulo && pagamento > 0)
            {
                if (razaoTitulo.NroPagamento == razaoTitulo.MaiorPagamento)
                {

                    status = "PT";
                }
                else
                {
                    status = "PP";
                }
            }

            return status;
        }

        /// <summary>
        /// Copies the row's identifying fields into a new ledger entry. DataInicial is taken from
        /// the filter start, and the filter start, emission date and due date are cast from
        /// nullable values, so a null there throws. Surcharge and discount are kept only when
        /// either the consider flag or the list flag is set, and are zero otherwise.
        /// </summary>
        public static RelRazaoTitulosConversaoResultModel CriaObjetoRazaoTitulo(RelRazaoTitulosResultModel razaoTitulo,
        FiltroSelecaoRelRazaoTitulosModel requestFiltro, string statusRazao, double desconto, double acrescimo)
        {
            RelRazaoTitulosConversaoResultModel tituloItem = new RelRazaoTitulosConversaoResultModel()
            {
                Revenda = razaoTitulo.Revenda,
                DataInicial = (DateTime)requestFiltro.FiltroGerais.Data.DataIncio,
                Tipo = razaoTitulo.Tipo,
                TipoCobranca = razaoTitulo.TipoCobranca,
                Banco = razaoTitulo.Banco,
                Departamento = razaoTitulo.Departamento,
                NomeDepartamento = razaoTitulo.NomeDepartamento,
                Cliente = razaoTitulo.Cliente,
                NomeCliente = razaoTitulo.NomeCliente,
                Titulo = razaoTitulo.Titulo.ToString(),
                Duplicata = razaoTitulo.Duplicata,
                DataEmissao = (DateTime)razaoTitulo.DataEmissao,
                DataVencimento = (DateTime)razaoTitulo.DataVencimento,
                Historico = razaoTitulo.Historico,
                PagarReceber = razaoTitulo.PagarReceber
            };

            if (requestFiltro.FiltroOpcoes.ConsiderarAcrescimoDesconto || requestFiltro.FiltroOpcoes.ListarAcrescimoDesconto)
            {
                tituloItem.ValAcrescimo = acrescimo;
                tituloItem.ValDesconto = desconto;
            }
            else
            {
                tituloItem.ValAcrescimo = 0;
                tituloItem.ValDesconto = 0;
            }

            // Gives each status its order number and takes the occurrence from the payment or
            // return number. 'DT' and 'LP' get a fixed occurrence of 9. Statuses without a case,
            // such as 'ES' or 'RL', keep the model's default values.
            switch (statusRazao)
            {
                case "EM":
                    tituloItem.NroStatus = 0;
                    tituloItem.NroOcorrencia = 0;
                    break;

                case "PP":
                    tituloItem.NroStatus = 1;
                    tituloItem.NroOcorrencia = razaoTitulo.NroPagamento;
                    break;

                case "PT":
                    tituloItem.NroStatus = 2;
                    tituloItem.NroOcorrencia = razaoTitulo.NroPagamento;
                    break;

                case "CD":
                    tituloItem.NroStatus = 3;
                    tituloItem.NroOcorrencia = razaoTitulo.NroDevolucao;
                    break;

                case "DE":
                    tituloItem.NroStatus = 4;
                    tituloItem.NroOcorrencia = razaoTitulo.NroDevolucao;
                    break;

                case "DT":
                    tituloItem.NroStatus = 5;
                    tituloItem.NroOcorrencia = 9;
                    break;

                case "LP":
                    tituloItem.NroStatus = 6;
                    tituloItem.NroOcorrencia = 9;
                    break;
            }

            return tituloItem;
        }

        /// <summary>
        /// Skips the row when an entry with the same title key, a status equal to the row's
        /// transaction type and the same occurrence number already exists. Write-offs ('BN', 'BL')
        /// use the settlement side and reversals ('EN', 'EL') use the issue side. Reversal amounts
        /// were already made negative, so they reduce that side. Example: 'EN' payment 100 on a
        /// receivable gives Debito −100.
        /// </summary>
        public static RelRazaoTitulosConversaoResultModel IncluirTituloPagEstornoLucro(RelRazaoTitulosResultModel razaoTitulo,
        RelRazaoTitulosRequestModel request, ConversaoRazaoTitulosModel dadosConversao, List<RelRazaoTitulosConversaoResultModel> titulosConversao)
        {
            if (!ChecaTituloJaExisteConversao(titulosConversao, razaoTitulo, razaoTitulo.TipoTransacao, true))
            {
                var status = razaoTitulo.Status;
                status = RotinaAjustaStatus(razaoTitulo, status);
                var tituloItem = CriaObjetoRazaoTitulo(razaoTitulo, request.Filtros, status, dadosConversao.Desconto, dadosConversao.Acrescimo);
                // Overrides the occurrence number set by CriaObjetoRazaoTitulo, since statuses
                // such as 'ES' and 'RL' have no case there.
                tituloItem.NroOcorrencia = razaoTitulo.NroPagamento;
                tituloItem.Status = status;
                if (razaoTitulo.TipoTransacao == "BN" || razaoTitulo.TipoTransacao == "BL")
                {
                    RotinaAjustaCreditoDebito1(razaoTitulo, request, dadosConversao.Pagamento, dadosConversao.Desconto, dadosConversao.Acrescimo, tituloItem);
                }
                else
                {
                    RotinaAjustaCreditoDebito2(razaoTitulo, request, dadosConversao.Pagamento, dadosConversao.Desconto, dadosConversao.Acrescimo, tituloItem);
                }
                tituloItem.DataContabil = dadosConversao.DataEmissao;
                return tituloItem;
            }

            return null;
        }

        /// <summary>
        /// Issue-side posting for reversals: payable CP/AD with 'P' is credited, everything else is
        /// debited.
        /// </summary>
        private static void RotinaAjustaCreditoDebito2(RelRazaoTitulosResultModel razaoTitulo, RelRazaoTitulosRequestModel request, double pagamento, double desconto, double acrescimo, RelRazaoTitulosConversaoResultModel tituloItem)
        {
            if (razaoTitulo.Tipo == "CP" || razaoTitulo.Tipo == "AD")
            {
                if (razaoTitulo.PagarReceber == "P")
                {
                    RotinaAjustaCredito2(request, pagamento, desconto, acrescimo, tituloItem);
                }
                else
                {
                    RotinaAjustaDebito2(request, pagamento, desconto, acrescimo, tituloItem);
                }
            }
            else
            {
                RotinaAjustaDebito2(request, pagamento, desconto, acrescimo, tituloItem);
            }
        }

        /// <summary>
        /// Settlement-side posting for write-offs: payable CP/AD with 'P' is debited, everything
        /// else is credited.
        /// </summary>
        private static void RotinaAjustaCreditoDebito1(RelRazaoTitulosResultModel razaoTitulo, RelRazaoTitulosRequestModel request, double pagamento, double desconto, double acrescimo, RelRazaoTitulosConversaoResultModel tituloItem)
        {
            if (razaoTitulo.Tipo == "CP" || razaoTitulo.Tipo == "AD")
            {
                if (razaoTitulo.PagarReceber == "P")
                {
                    RotinaAjustaDebito1(request, pagamento, desconto, acrescimo, tituloItem);
                }
                else
                {
                    RotinaAjustaCredito1(request, pagamento, desconto, acrescimo, tituloItem);
                }
            }
            else
            {
                RotinaAjustaCredito1(request, pagamento, desconto, acrescimo, tituloItem);
            }
        }

        /// <summary>
        /// Amount rule shared by the four posting helpers: with ConsiderarAcrescimoDesconto the
        /// value is payment + surcharge − discount, otherwise the payment alone. Example: 200 + 0 −
        /// 15 gives 185 when the flag is set.
        /// </summary>
        private static void RotinaAjustaDebito2(RelRazaoTitulosRequestModel request, double pagamento, double desconto, double acrescimo, RelRazaoTitulosConversaoResultModel tituloItem)
        {
            if (request.Filtros.FiltroOpcoes.ConsiderarAcrescimoDesconto)
            {
                tituloItem.Debito = pagamento + acrescimo - desconto;
            }
            else
            {
                tituloItem.Debito = pagamento;
            }
        }
        /// <summary>
        /// Same amount rule as above, written to the credit side.
        /// </summary>
        private static void RotinaAjustaCredito2(RelRazaoTitulosRequestModel request, double pagamento, double desconto, double acrescimo, RelRazaoTitulosConversaoResultModel tituloItem)
        {
            if (request.Filtros.FiltroOpcoes.ConsiderarAcrescimoDesconto)
            {
                tituloItem.Credito = pagamento + acrescimo - desconto;
            }
            else
            {
                tituloItem.Credito = pagamento;
            }
        }
        /// <summary>
        /// Same amount rule again, credit side, used by the write-off posting path.
        /// </summary>
        private static void RotinaAjustaCredito1(RelRazaoTitulosRequestModel request, double pagamento, double desconto, double acrescimo, RelRazaoTitulosConversaoResultModel tituloItem)
        {
            if (request.Filtros.FiltroOpcoes.ConsiderarAcrescimoDesconto)
            {
                tituloItem.Credito = pagamento + acrescimo - desconto;
            }
            else
            {
                tituloItem.Credito = pagamento;
            }
        }

        /// <summary>
        /// Same amount rule again, debit side, used by the write-off posting path.
        /// </summary>
        private static void RotinaAjustaDebito1(RelRazaoTitulosRequestModel request, double pagamento, double desconto, double acrescimo, RelRazaoTitulosConversaoResultModel tituloItem)
        {
            if (request.Filtros.FiltroOpcoes.ConsiderarAcrescimoDesconto)
            {
                tituloItem.Debito = pagamento + acrescimo - desconto;
            }
            else
            {
                tituloItem.Debito = pagamento;
            }
        }

        /// <summary>
        /// Maps transaction types to entry statuses. 'EN' becomes 'ES', 'BL' becomes 'LP' and 'EL'
        /// becomes 'RL'. 'BN' becomes 'PT' when the payment equals the title value, compared as
        /// decimal, and 'PP' otherwise. Any other type keeps the row's status.
        /// </summary>
        private static string RotinaAjustaStatus(RelRazaoTitulosResultModel razaoTitulo, string status)
        {
            if (razaoTitulo.TipoTransacao == "EN")
            {
                status = "ES";
            }

            if (razaoTitulo.TipoTransacao == "BN")
            {
                if ((decimal)razaoTitulo.ValorPagamento == (decimal)razaoTitulo.ValorTitulo)
                {
                    status = "PT";
                }
                else
                {
                    status = "PP";
                }
            }

            if (razaoTitulo.TipoTransacao == "BL")
            {
                status = "LP";
            }

            if (razaoTitulo.TipoTransacao == "EL")
            {
                status = "RL";
            }

            return status;
        }

        /// <summary>
        /// Adds a return entry only when no entry with the row's status and occurrence exists yet,
        /// the returned amount is positive, and the return date lies in the filter range.
        /// </summary>
        public static RelRazaoTitulosConversaoResultModel IncluirDevolucaoCheque(RelRazaoTitulosResultModel razaoTitulo,
        RelRazaoTitulosRequestModel request, ConversaoRazaoTitulosModel dadosConversao, string devolucao, List<RelRazaoTitulosConversaoResultModel> titulosConversao)
        {
            if (!ChecaTituloJaExisteConversao(titulosConversao, razaoTitulo, razaoTitulo.Status, true) && razaoTitulo.ValorDevolucao > 0)
            {
                if (razaoTitulo.DataDevolucao >= request.Filtros.FiltroGerais.Data.DataIncio && razaoTitulo.DataDevolucao <= request.Filtros.FiltroGerais.Data.DataFim)
                {
                    var status = RotinaStatusDC(devolucao);

                    var tituloItem = CriaObjetoRazaoTitulo(razaoTitulo, request.Filtros, status, dadosConversao.Desconto, dadosConversao.Acrescimo);
                    tituloItem.Status = status;
                    tituloItem.NroOcorrencia = razaoTitulo.NroDevolucao;
                    RotinaIncDevCheDevolucao(razaoTitulo, dadosConversao, devolucao, tituloItem);
                    tituloItem.DataContabil = razaoTitulo.DataDevolucao;
                    return tituloItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Cheque returns ('DC') become status 'CD'; every other return becomes 'DE'.
        /// </summary>
        private static string RotinaStatusDC(string devolucao)
        {
            if (devolucao == "DC")
            {
                return "CD";
            }
            else return "DE";
        }

        /// <summary>
        /// A cheque return reopens the title, so it posts on the same side as an issue. Other
        /// returns post on the opposite side. The amount is ValorDevolucao + surcharge − discount.
        /// Example: 300 + 0 − 0 gives 300.
        /// </summary>
        private static void RotinaIncDevCheDevolucao(RelRazaoTitulosResultModel razaoTitulo, ConversaoRazaoTitulosModel dadosConversao, string devolucao, RelRazaoTitulosConversaoResultModel tituloItem)
        {
            if (devolucao == "DC")
            {
                if (razaoTitulo.Tipo == "CP" || razaoTitulo.Tipo == "AD")
                {
                    if (razaoTitulo.PagarReceber == "P")
                    {
                        tituloItem.Credito = razaoTitulo.ValorDevolucao + dadosConversao.Acrescimo - dadosConversao.Desconto;
                    }
                    else
                    {
                        tituloItem.Debito = razaoTitulo.ValorDevolucao + dadosConversao.Acrescimo - dadosConversao.Desconto;
                    }
                }
                else
                {
                    tituloItem.Debito = razaoTitulo.ValorDevolucao + dadosConversao.Acrescimo - dadosConversao.Desconto;
                }
            }
            else
            {
                if (razaoTitulo.Tipo == "CP" || razaoTitulo.Tipo == "AD")
                {
                    if (razaoTitulo.PagarReceber == "P")
                    {
                        tituloItem.Debito = razaoTitulo.ValorDevolucao + dadosConversao.Acrescimo - dadosConversao.Desconto;
                    }
                    else
                    {
                        tituloItem.Credito = razaoTitulo.ValorDevolucao + dadosConversao.Acrescimo - dadosConversao.Desconto;
                    }
                }
                else
                {
                    tituloItem.Credito = razaoTitulo.ValorDevolucao + dadosConversao.Acrescimo - dadosConversao.Desconto;
                }
            }
        }

        /// <summary>
        /// Issue entry for an 'EM' row whose entry date is in range and that has no 'EM' entry yet.
        /// Payable CP/AD with 'P' is credited and everything else is debited with title value +
        /// surcharge − discount, dated on the chosen entry date.
        /// </summary>
        public static RelRazaoTitulosConversaoResultModel IncluirTitulosTipoTransacaoEM(RelRazaoTitulosResultModel razaoTitulo,
        RelRazaoTitulosRequestModel request, ConversaoRazaoTitulosModel dadosConcersao, List<RelRazaoTitulosConversaoResultModel> titulosConversao)
        {
            var status = "EM";
            if (dadosConcersao.DataEmissao >= request.Filtros.FiltroGerais.Data.DataIncio && dadosConcersao.DataEmissao <= request.Filtros.FiltroGerais.Data.DataFim &&
                !ChecaTituloJaExisteConversao(titulosConversao, razaoTitulo, status))
            {
                var tituloItem = CriaObjetoRazaoTitulo(razaoTitulo, request.Filtros, status, dadosConcersao.Desconto, dadosConcersao.Acrescimo);
                tituloItem.Status = status;
                if (razaoTitulo.Tipo == "CP" || razaoTitulo.Tipo == "AD")
                {
                    if (razaoTitulo.PagarReceber == "P")
                    {
                        tituloItem.Credito = razaoTitulo.ValorTitulo + dadosConcersao.Acrescimo - dadosConcersao.Desconto;
                    }
                    else
                    {
                        tituloItem.Debito = razaoTitulo.ValorTitulo + dadosConcersao.Acrescimo - dadosConcersao.Desconto;
                    }
                }
                else
                {
                    tituloItem.Debito = razaoTitulo.ValorTitulo + dadosConcersao.Acrescimo - dadosConcersao.Desconto;
                }
                tituloItem.DataContabil = dadosConcersao.DataEmissao;
                return tituloItem;
            }

            return null;
        }

        /// <summary>
        /// Handles rows whose status is none of the settlement, return, forecast or cancellation
        /// codes. The range test always uses the emission date; in contábil mode the row must also
        /// have no payment or return date. An existing 'EM' entry blocks it. Example: a title row
        /// with status 'EM' already got its entry from RotinaTRansacaoEM in the same iteration, so
        /// nothing is added here.
        /// </summary>
        public static void IncluirDemaisStatus(RelRazaoTitulosResultModel razaoTitulo, RelRazaoTitulosRequestModel request,
        ConversaoRazaoTitulosModel dadosConversao, List<RelRazaoTitulosConversaoResultModel> titulosConversao)
        {
            if (razaoTitulo.Status != "PT" && razaoTitulo.Status != "DT" && razaoTitulo.Status != "DE" && razaoTitulo.Status != "CD" &&
                 razaoTitulo.Status != "LP" && razaoTitulo.Status != "PP")
            {
                if ((request.Filtros.FiltroGerais.TipoData == RelRazaoTitulosTipos.DataEmissao &&
                    (razaoTitulo.DataEmissao >= request.Filtros.FiltroGerais.Data.DataIncio &&
                     razaoTitulo.DataEmissao <= request.Filtros.FiltroGerais.Data.DataFim)) ||
                    ((request.Filtros.FiltroGerais.TipoData == RelRazaoTitulosTipos.DataContabil &&
                    (razaoTitulo.DataEmissao >= request.Filtros.FiltroGerais.Data.DataIncio &&
                    razaoTitulo.DataEmissao <= request.Filtros.FiltroGerais.Data.DataFim)) &&
                    (razaoTitulo.DataPagamento == null && razaoTitulo.DataDevolucao == null)))

                {
                    if (!ChecaTituloJaExisteConversao(titulosConversao, razaoTitulo, "EM"))
                    {
                        // The entry keeps the row's own status instead of 'EM', while the side and
                        // amount follow the issue rule.
                        var status = razaoTitulo.Status;
                        var tituloItem = CriaObjetoRazaoTitulo(razaoTitulo, request.Filtros, status, dadosConversao.Desconto, dadosConversao.Acrescimo);
                        if (razaoTitulo.Tipo == "CP" || razaoTitulo.Tipo == "AD")
                        {
                            if (razaoTitulo.PagarReceber == "P")
                            {
                                tituloItem.Credito = razaoTitulo.ValorTitulo + dadosConversao.Acrescimo - dadosConversao.Desconto;
                            }
                            else
                            {
                                tituloItem.Debito = razaoTitulo.ValorTitulo + dadosConversao.Acrescimo - dadosConversao.Desconto;
                            }
                        }
                        else
                        {
                            tituloItem.Debito = razaoTitulo.ValorTitulo + dadosConversao.Acrescimo - dadosConversao.Desconto;
                        }
                        tituloItem.DataContabil = dadosConversao.DataEmissao;

                        titulosConversao.Add(tituloItem);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search of every entry built so far, comparing reseller, department, customer,
        /// title as text, duplicate and status, plus the occurrence number on request. It stops at
        /// the first match, so the cost grows with the size of the output list for every check.
        /// </summary>
        public static bool ChecaTituloJaExisteConversao(List<RelRazaoTitulosConversaoResultModel> titulosConvertidos, RelRazaoTitulosResultModel razaoTitulo, string status, bool buscaNroOcorrencia = false)
        {
            var ret = false;
            foreach (var item in titulosConvertidos)
            {
                ret = item.Revenda == razaoTitulo.Revenda &&
                    item.Departamento == razaoTitulo.Departamento &&
                    item.Cliente == razaoTitulo.Cliente &&
                    item.Titulo == razaoTitulo.Titulo.ToString() &&
                    item.Duplicata == razaoTitulo.Duplicata &&
                    item.Status == status &&
                    RotinaPegarStatus(razaoTitulo, buscaNroOcorrencia, item);

                if (ret) break;
            }
            return ret;
        }

        /// <summary>
        /// When occurrences are compared, the row's return number is used if its TipoCobranca is
        /// 'DC' or 'DV', and its payment number otherwise. Without the flag any occurrence matches.
        /// </summary>
        private static bool RotinaPegarStatus(RelRazaoTitulosResultModel razaoTitulo, bool buscaNroOcorrencia, RelRazaoTitulosConversaoResultModel titulos)
        {
            if (buscaNroOcorrencia)
            {
                return titulos.NroOcorrencia
                    == (razaoTitulo.TipoCobranca == "DC" || razaoTitulo.TipoCobranca == "DV" ? razaoTitulo.NroDevolucao : razaoTitulo.NroPagamento);
            }
            return true;
        }
        #endregion

        #region "Envia e-mail/Agendamento"
        /// <summary>
        /// Replaces whatever the caller put in DadosAdicionais with this report's MENU, so only
        /// this report's schedules are listed.
        /// </summary>
        public SQLPaginacaoResultado<AutshopGerAgendamentosModel<T>> ObterAgendamentosPaginado<T>(SQLPaginacaoRequest<FiltroAgendamentosAutoshopModel, ObterAgendamentosAutoshopModel> request) where T : class
        {
            request.DadosAdicionais = new ObterAgendamentosAutoshopModel(MENU);
            return agendamentoModulo.ObterAgendamentosAutoshop<T>(request);
        }

        /// <summary>
        /// Stores the schedule under this report's menu, button, form and panel identifiers. The
        /// button name matches ExecutarAgendamento and the form string matches this class's full
        /// name.
        /// </summary>
        public string GravaConfiguracaoAgendamento<T>(AutshopGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            return agendamentoModulo.GravaAgendamentoAutoshop(parametrosAgendamento, new AutshopGerAgendamentoMenuModel
            {
                Menu = MENU,
                Botao = BOTAO,
                Formulario = FORMULARIO,
                Panel = PANEL
            });
        }

        /// <summary>
        /// Loads the stored schedule by menu and counter, builds the CSV from its saved filters
        /// without validation, and emails it. An email failure raises an exception instead of
        /// returning the success text.
        /// </summary>
        public string ExecutarAgendamento(int menu, int contador)
        {
            var agenda = agendamentoModulo.ObterAgendamentosAutoshop<RelRazaoTitulosRequestModel>(menu, contador);
            var relatorio = ProcessaDadosEmString(agenda.ParametrosFiltro);
            EnviaEmail(agenda, relatorio);

            return "Processo executado com sucesso!";
        }

        /// <summary>
        /// Without a destination address nothing is sent, and a fixed message is returned. The
        /// subject is the message body when CorpoNoAssunto is 'S', and a fixed title otherwise. The
        /// CSV text travels as a byte attachment.
        /// </summary>
        public static string EnviaEmail(AutshopGerAgendamentosModel<RelRazaoTitulosRequestModel> agenda, string dados)
        {
            if (!string.IsNullOrEmpty(agenda.EmailDestino))
            {
                var revendaModulo = new GerRevendaModulo();
                var assunto = (agenda.CorpoNoAssunto.HasValue && agenda.CorpoNoAssunto == 'S' ? agenda.TextoParaCorpoDaMensagem : "Relatório Razão de Títulos");

                // The attachment is encoded as UTF-8, so accented characters in names or history
                // text arrive as they are.
                var retorno = revendaModulo.EnviaEmail(agenda.Empresa, agenda.Revenda, agenda.EmailDestino, assunto, agenda.TextoParaCorpoDaMensagem, "RelatorioRazaoTitulos.csv", false, System.Text.Encoding.UTF8.GetBytes(dados), new MimeKit.ContentType("application", "csv"));

                // The send counts as successful only if the returned text holds both the
                // destination address and "Email enviado". Otherwise a 503 exception is thrown
                // that carries that text.
                if (!retorno.Contains(agenda.EmailDestino) || !retorno.Contains("Email enviado"))
                    throw new BeltaroException("Falha ao enviar o e-mail", retorno, null, 503, agenda.TextoParaCorpoDaMensagem, null);

                return retorno;
            }

            return "Email não configurado.";
        }


        /// <summary>
        /// Runs the report in scheduled mode, so an empty result yields a header line only. The
        /// header uses nameof, so renaming a property renames its column. Rows must list their
        /// fields in the same order as the header.
        /// </summary>
        public string ProcessaDadosEmString(RelRazaoTitulosRequestModel request)
        {
            var registros = ObterRegistros(request, true);
            var csv = new List<List<string>>
            {
                new List<string>
                {
                    nameof(RelRazaoTitulosConversaoResultModel.Revenda),
                    nameof(RelRazaoTitulosConversaoResultModel.DataInicial),
                    nameof(RelRazaoTitulosConversaoResultModel.Tipo),
                    nameof(RelRazaoTitulosConversaoResultModel.TipoCobranca),
                    nameof(RelRazaoTitulosConversaoResultModel.Banco),
                    nameof(RelRazaoTitulosConversaoResultModel.Departamento),
                    nameof(RelRazaoTitulosConversaoResultModel.NomeDepartamento),
                    nameof(RelRazaoTitulosConversaoResultModel.Cliente),
                    nameof(RelRazaoTitulosConversaoResultModel.NomeCliente),
                    nameof(RelRazaoTitulosConversaoResultModel.Titulo),
                    nameof(RelRazaoTitulosConversaoResultModel.Duplicata),
                    nameof(RelRazaoTitulosConversaoResultModel.DataEmissao),
                    nameof(RelRazaoTitulosConversaoResultModel.DataVencimento),
                    nameof(RelRazaoTitulosConversaoResultModel.Historico),
                    nameof(RelRazaoTitulosConversaoResultModel.PagarReceber),
                    nameof(RelRazaoTitulosConversaoResultModel.Status),
                    nameof(RelRazaoTitulosConversaoResultModel.NroStatus),
                    nameof(RelRazaoTitulosConversaoResultModel.NroOcorrencia),
                    nameof(RelRazaoTitulosConversaoResultModel.ValAcrescimo),
                    nameof(RelRazaoTitulosConversaoResultModel.ValDesconto),
                    nameof(RelRazaoTitulosConversaoResultModel.Debito),
                    nameof(RelRazaoTitulosConversaoResultModel.Credito),
                    nameof(RelRazaoTitulosConversaoResultModel.DataContabil),
                }
            };

            // One list per ledger entry, in header order; adding a column means adding it in both
            // places at the same position.
            csv.AddRange(registros.Select(info =>
            {
                var campoList = new List<string>();
                campoList.Add(info.Revenda.ToString());
                // DataInicial and DataContabil use the default date format of the current culture,
                // while emission and due dates below use a fixed day/month/year format.
                campoList.Add(info.DataInicial.ToString());
                campoList.Add(info.Tipo);
                campoList.Add(info.TipoCobranca);
                campoList.Add(info.Banco.ToString());
                campoList.Add(info.Departamento.ToString());
                campoList.Add(info.NomeDepartamento);
                campoList.Add(info.Cliente.ToString());
                campoList.Add(info.NomeCliente);
                campoList.Add(info.Titulo);
                campoList.Add(info.Duplicata);
                // Missing dates come through as null, which string.Join writes as an empty field.
                campoList.Add(info.DataEmissao?.ToString("dd/MM/yyyy"));
                campoList.Add(info.DataVencimento?.ToString("dd/MM/yyyy"));
                campoList.Add(info.Historico);
                campoList.Add(info.PagarReceber);
                campoList.Add(info.Status);
                campoList.Add(info.NroStatus.ToString());
                campoList.Add(info.NroOcorrencia.ToString());
                // Amounts are written with the current culture's number format.
                campoList.Add(info.ValAcrescimo.ToString());
                campoList.Add(info.ValDesconto.ToString());
                campoList.Add(info.Debito.ToString());
                campoList.Add(info.Credito.ToString());
                campoList.Add(info.DataContabil.ToString());
                return campoList;

            }).ToList());

            var csvList = new StringBuilder();
            // Fields are joined with ';' and each entry ends with the environment's line
            // terminator.
            csv.ForEach(linha => csvList.AppendLine(string.Join(";", linha)));
            return csvList.ToString();
        }
        #endregion
    }
}
