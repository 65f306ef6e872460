/*
 * Reads comma-separated rows of titles from uploaded files, stores the rows marked "P" as movement
 * records, and matches each stored movement against existing financial titles.
 * UploadArqBaixaTitulosGarantia parses the files, PreparaBaixaTitulosGarantia inserts the new
 * movements in one transaction, and ValidarDuplicataMovimentos then sets each movement's status
 * and type from its configured history. BaixarTitulosGarantia later takes movements with status P,
 * G or C, one transaction each. For G and C it creates a new title through LancaTitulo; for P it
 * records a payment built by PreparaTituloPagamento. After each commit it calls the cash/bank and
 * accounting integrations outside the transaction, and on failure it logs through GerarLog instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading;
using System.Transactions;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Request;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.SisLog.Modulo;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using Microsoft.AspNetCore.Http;
using MelveLin.Geral;
using MelveLin.Oficina.Modulos;
using MelveLin.Utils;
using System.IO;
using RestSharp;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    /// <summary>
    /// Every method uses the DbContext from BaseModulo. Transactions are opened and closed inside
    /// each public method, so callers pass no transaction in, except to the helper methods that
    /// take one as a parameter.
    /// </summary>
    public class HonBaixaTitulosGarantiaModulo : BaseModulo
    {
        /// <summary>
        /// Rows from all files are collected first and processed together, so one bad file stops
        /// the whole upload before anything is written. After insertion, only the movements
        /// inserted by this call are revalidated, grouped by history code. On success it returns a
        /// fixed confirmation text.
        /// </summary>
        public string UploadArqBaixaTitulosGarantia(IFormFileCollection arquivos)
        {
            // Gathers the rows with status "P" from every file in the collection, and these are
            // the only rows passed to PreparaBaixaTitulosGarantia.
            List<HonBaixaTituloGarantia2RModel> titulosBaixados = new List<HonBaixaTituloGarantia2RModel>();
            List<HonMovimentoModel> titulos = new List<HonMovimentoModel>();

            foreach (IFormFile arquivo in arquivos)
            {
                // A null or zero-length entry anywhere in the collection aborts the whole upload
                // with code 412, even if earlier files were valid.
                if (arquivo == null || arquivo.Length == 0)
                {
                    throw new BeltaroException("Nenhum arquivo enviado ou arquivo vazio.", "", null, 412);
                }

                // Any parsing error, such as a row with fewer than eight fields
                // (IndexOutOfRangeException), is caught below and rethrown with its message and
                // code 500.
                try
                {
                    using (Stream strem = arquivo.OpenReadStream())
                    {
                        using (StreamReader reader = new StreamReader(strem))
                        {
                            string linha;
                            List<string> linhasArquivo = new List<string>();
                            // The whole file is read into memory before any row is parsed. Blank
                            // lines are kept here and skipped by the IsNullOrEmpty check below.
                            while (!reader.EndOfStream)
                            {
                                linhasArquivo.Add(reader.ReadLine());
                            }

                            int qtdLinhas = linhasArquivo.Count;

                            for (int i = 0; i < qtdLinhas; i++)
                            {
                                linha = linhasArquivo[i];
                                if (!string.IsNullOrEmpty(linha))
                                {
                                    // A plain comma split with no quote handling. The column order
                                    // is dealer number, movement date, document, history text,
                                    // value, debit/credit flag, payment date, status. A field
                                    // containing a comma shifts every later column.
                                    string[] dadosTitulo = linha.Split(",");
                                    HonBaixaTituloGarantia2RModel tituloBaixado = new HonBaixaTituloGarantia2RModel
                                    {
                                        DealerNumber = dadosTitulo[0],
                                        DataPagamento = dadosTitulo[6],
                                        Documento = dadosTitulo[2],
                                        Historico = dadosTitulo[3],
                                        Valor = dadosTitulo[4],
                                        DebitoCredito = dadosTitulo[5],
                                        DataMovimento = dadosTitulo[1],
                                        Status = dadosTitulo[7]
                                    };

                                    // Rows with any other status, or with "P" in a different case
                                    // or with extra spaces, are dropped without notice.
                                    if (tituloBaixado.Status == "P")
                                    {
                                        titulosBaixados.Add(tituloBaixado);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception erro)
                {
                    throw new BeltaroException(erro.Message, "", null, 500);
                }
            }

            // If no row had status "P", this call throws code 412. It returns only the movements
            // that did not already exist, so rows already present in the database are not
            // revalidated.
            titulos = PreparaBaixaTitulosGarantia(titulosBaixados);
            // Distinct history codes let ValidarDuplicataMovimentos run once per code with that
            // code's movements. Example: movements with codes A, B, A give two calls, one with two
            // movements and one with one.
            foreach (string codHistorico in titulos.Select(p => p.CodHistorico).ToList().Distinct().ToList())
            {
                ValidarDuplicataMovimentos(codHistorico, titulos.Where(p => p.CodHistorico == codHistorico).ToList());
            }

            return "Arquivo(s) enviado com sucesso.";
        }

        /// <summary>
        /// Turns parsed rows into movement records and inserts those that are not already stored,
        /// all in a single transaction. Any failure rolls back every insert of the batch. Returns
        /// the inserted records, each with its new Id.
        /// </summary>
        public List<HonMovimentoModel> PreparaBaixaTitulosGarantia(List<HonBaixaTituloGarantia2RModel> titulos)
        {
            // An empty list is an error (code 412), so an upload with no "P" rows never reaches
            // the database.
            if (titulos == null || !titulos.Any())
            {
                throw new BeltaroException("Não exitem Títulos a serem baixados.", "", null, 412);
            }

            HonHistoricoMovimentoModulo honHistoricoMovimentoModulo = new HonHistoricoMovimentoModulo(DbContext);
            HonMovimentoModulo honMovimentoModulo = new HonMovimentoModulo(DbContext);
            // The parameters (company and branch) are looked up once, from the first row's dealer
            // number, and applied to every row in the batch.
            HonParametroModel parametroLorneren = new HonParametroModulo().ObterHonParametroModulo(titulos[0].DealerNumber.ToInt());

            List<HonMovimentoModel> honTitulos = new List<HonMovimentoModel>();
            if (parametroLorneren == null)
            {
                throw new BeltaroException("Parametros Lorneren não encontrados com o NumeroDN informado.", "", null, 412);
            }

            // Begins after the parameter checks, so the 412 errors above leave no open
            // transaction.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                foreach (HonBaixaTituloGarantia2RModel titulo in titulos)
                {
                    // The raw history text is reduced to a code by LimparCodHistorico. The same
                    // code is used as the movement's CodHistorico and as the key of any history
                    // record created below.
                    var codHistorico = honHistoricoMovimentoModulo.LimparCodHistorico(titulo.Historico);
                    HonMovimentoModel honTitulo = PreparaCadastroHonMovimento(titulo, codHistorico, parametroLorneren.Empresa, parametroLorneren.Revenda);
                    // A row counts as a duplicate when a movement with the same dealer number,
                    // document and payment date exists. If the payment date failed to parse,
                    // DtaPagamento is null and .Value throws, which rolls back the whole batch.
                    if (!honMovimentoModulo.ExisteHonMovimento(honTitulo.NumeroDn.Value, honTitulo.Documento, honTitulo.DtaPagamento.Value, transaction))
                    {
                        // A history code seen for the first time gets a history record holding the
                        // code and the original text. ValidarDuplicataMovimentos needs this
                        // record, and BaixarTitulosGarantia can only run once it has been
                        // configured.
                        if (honHistoricoMovimentoModulo.ObterHistoricoMovimento(honTitulo.CodHistorico, transaction) == null)
                        {
                            HonHistoricoMovimentoModel historicoMovimento = new HonHistoricoMovimentoModel
                            {
                                CodHistorico = codHistorico,
                                Historico = titulo.Historico,
                            };
                            honHistoricoMovimentoModulo.InserirHistoricoMovimento(historicoMovimento, transaction);
                        }

                        // The Id is taken inside the same transaction just before the insert, so
                        // consecutive rows in the batch get ids in insertion order.
                        honTitulo.Id = honMovimentoModulo.ObterProximoId(transaction);
                        honMovimentoModulo.InserirHonMovimento(honTitulo, transaction);
                        honTitulos.Add(honTitulo);
                    }
                }
                DbContext.CommitTransaction(transaction);

                return honTitulos;
            }
            catch (Exception erro)
            {
                DbContext.RollbackTransaction(transaction);
                // Every failure, including database errors, is reported with code 412 after
                // rollback.
                throw new BeltaroException(erro.Message, "", null, 412);
            }

        }

        /// <summary>
        /// Maps one parsed row to a movement record. It does not touch the database. Dates that
        /// fail the exact yyyyMMdd parse leave the date property unset instead of throwing.
        /// </summary>
        public HonMovimentoModel PreparaCadastroHonMovimento(HonBaixaTituloGarantia2RModel titulo, string codHistorico, int empresa, int revenda)
        {
            HonMovimentoModel model = new HonMovimentoModel();
            // This changes the value string on the input row itself, so the caller's object also
            // holds the comma form afterwards.
            titulo.Valor = titulo.Valor.Replace(".", ",");
            // The dash and slash positions are measured on the full document text. The dash
            // position is later applied to the document after it has been cut at the slash.
            int numeroEtapa = titulo.Documento.IndexOf("-");
            int indexBarra = titulo.Documento.IndexOf("/");
            model.Empresa = empresa;
            model.Revenda = revenda;

            if (DateTime.TryParseExact(titulo.DataPagamento, "yyyyMMdd",
                    System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out var dataConvertida))
            {
                model.DtaPagamento = dataConvertida;
            }

            if (DateTime.TryParseExact(titulo.DataMovimento, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out var dataConvertidaMovimento))
            {
                model.DtaMovimento = dataConvertidaMovimento;
            }

            model.NumeroDn = (titulo.DealerNumber)?.ToInt();
            // Only text before a slash at position 1 or later is kept. Example: "12345-1/2"
            // becomes "12345-1". A document with no slash, or one starting with a slash, is kept
            // whole.
            model.Documento = indexBarra > 0 ? titulo.Documento?.Substring(0, indexBarra) : titulo.Documento;
            model.CodHistorico = codHistorico;
            model.Historico = titulo.Historico;
            // Only the first character of the debit/credit field is stored. An empty field here
            // would throw IndexOutOfRangeException.
            model.Dc = titulo.DebitoCredito?[0];
            model.Valor = titulo.Valor?.Replace(".", ",").ToDecimal();
            // Example: document "12345-1" with the dash at index 5 gives invoice number 12345. A
            // document with no dash, or a dash at index 0, is converted to a number whole.
            model.NumeroNotaFiscal = numeroEtapa <= 0 ? model.Documento.ToDecimal() : model.Documento?.Substring(0, numeroEtapa).ToDecimal();
            // The series is everything after the dash, taking Length-1-numeroEtapa characters. For
            // "12345-1" that is 7-1-5 = 1 character, "1". With no dash the series is "0".
            model.SerieNotaFiscal = numeroEtapa > 0 ? model.Documento?.Substring(numeroEtapa + 1, (model.Documento.Length - 1) - numeroEtapa) : "0";

            return model;
        }

        /// <summary>
        /// Moves a date forward to the next Monday, or keeps it if it is already a Monday, using (8
        /// - DayOfWeek) % 7. Example: Sunday (0) adds 1, Monday (1) adds 0, Wednesday (3) adds 5,
        /// Saturday (6) adds 2.
        /// </summary>
        public DateTime ObterBrirazoSegunda(DateTime database)
        {
            int diasParaSegunda = (7 - (int)database.DayOfWeek + 1) % 7;
            return database.AddDays(diasParaSegunda);
        }

        /// <summary>
        /// Finds the financial title linked to an invoice for a company, branch and title type. The
        /// query also returns the balance, which is the title value minus summed payments and
        /// summed returns. The pesquisa code picks the matching rule, and any other code adds no
        /// extra filter.
        /// </summary>
        public HonDuplicataModel ObterDuplicata(int empresa, int revenda, decimal numeroNotaFiscal, string serieNotaFiscal, string acao, string pesquisa, IDbTransaction transaction = null)
        {
            // Payments and returns are summed in subqueries before joining, so a title with
            // several payments still gives one row. COALESCE treats a missing sum as zero.
            string sql = @"SELECT FMC.EMPRESA Empresa, 
                                       FMC.REVENDA Revenda, 
                                       TIT.OPERACAO Operacao,
                                       TIT.CLIENTE Cliente,
                                       FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                                       FMC.SERIE_NOTA_FISCAL SerieNotaFiscal, 
                                       FMC.NFSE_CHAVE_ACESSO NfseChaveAcesso,
                                       FMC.TIPO_TRANSACAO TipoTransacao, 
                                       FMC.CONTADOR Contador,
                                       TIT.TITULO Titulo, 
                                       TIT.DUPLICATA Duplicata, 
                                       TIT.TIPO Tipo, 
                                       TIT.STATUS Status, 
                                       TIT.VAL_TITULO ValTitulo, 
                                       FTP.VAL_PAGAMENTO ValPagamento, 
                                       FTD.VAL_DEVOLUCAO ValDevolucao,
                                       TIT.VAL_TITULO - COALESCE(FTP.VAL_PAGAMENTO,0) - COALESCE(FTD.VAL_DEVOLUCAO,0) Saldo, 
                                       TIT.HISTORICO Historico,
                                       TIT.DEPARTAMENTO Departamento
                                  FROM FAT_MOVIMENTO_CAPA FMC
                            INNER JOIN FIN_TITULO TIT ON (TIT.EMPRESA = FMC.EMPRESA
                                                          AND TIT.REVENDA = FMC.REVENDA
                                                          AND TIT.OPERACAO = FMC.OPERACAO)
                            LEFT OUTER JOIN (SELECT EMPRESA, 
                                                    REVENDA, 
                                                    TITULO, 
                                                    DUPLICATA, 
                                                    CLIENTE, 
                                                    TIPO, 
                                                    SUM(VAL_PAGAMENTO) VAL_PAGAMENTO 
                                                FROM FIN_TITULO_PAGAMENTO
                                            GROUP BY EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO) FTP
                                        ON (FTP.EMPRESA = TIT.EMPRESA
                                            AND FTP.REVENDA = TIT.REVENDA
                                            AND FTP.TITULO = TIT.TITULO
                                            AND FTP.DUPLICATA = TIT.DUPLICATA
                                            AND FTP.CLIENTE = TIT.CLIENTE
                                            AND FTP.TIPO = TIT.TIPO)
                            LEFT OUTER JOIN (SELECT EMPRESA, 
                                                    REVENDA, 
                                                    TITULO, 
                                                    DUPLICATA, 
                                                    CLIENTE, 
                                                    TIPO, 
                                                    SUM(VAL_DEVOLUCAO) VAL_DEVOLUCAO FROM FIN_DEVOLUCAO
                                            GROUP BY EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO) FTD
                                        ON (FTD.EMPRESA = TIT.EMPRESA
                                        AND FTD.REVENDA = TIT.REVENDA
                                        AND FTD.TITULO = TIT.TITULO
                                        AND FTD.DUPLICATA = TIT.DUPLICATA
                                        AND FTD.CLIENTE = TIT.CLIENTE
                                        AND FTD.TIPO = TIT.TIPO)
                            WHERE FMC.EMPRESA = :empresa
                            AND FMC.REVENDA = :revenda 
                            AND TIT.TIPO = :acao";

            // "N" matches invoice number and series, "R" matches the NFS-e access key text, and
            // "H" matches the title history containing the number. With any other value, every
            // title of that type for the company and branch qualifies.
            switch (pesquisa)
            {
                case "N":
                    sql +=
                        @" AND FMC.NUMERO_NOTA_FISCAL = :numeroNotaFiscal  
                                   AND FMC.SERIE_NOTA_FISCAL  = :serieNotaFiscal ";
                    break;
                case "R":
                    sql += @" AND FMC.NFSE_CHAVE_ACESSO = :nfseChaveAcesso ";
                    break;
                case "H":
                    sql += @" AND TIT.HISTORICO LIKE :historicoPesquisa ";
                    break;
            }

            // Both derived values are built from the invoice number only. Example: number 123
            // gives "NFS-e: 123" and "%123%". With "H", 123 also matches histories containing 1234
            // or 9123.
            string nfseChaveAcesso = $"NFS-e: {numeroNotaFiscal}";
            string historicoPesquisa = $"%{numeroNotaFiscal}%";
            
            // All seven values are always bound, including the ones the chosen filter does not
            // use.
            return DbContext.Obter<HonDuplicataModel>(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, acao, nfseChaveAcesso, historicoPesquisa }, transaction);

        }
        
        /// <summary>
        /// Settles or creates titles for the movements in the request, one movement at a time, each
        /// in its own transaction. A movement that fails throws and stops the loop, but movements
        /// committed earlier stay committed. Errors in the cash/bank or accounting integration
        /// after the commit are only logged.
        /// </summary>
        public void BaixarTitulosGarantia(HonBaixaTituloGarantiaRequestModel request)
        {
            // Fails with code 412 before any work if no title parameters were sent or if some
            // history is not configured.
            ValidaBaixaTitulosGarantia(request);

            IDbTransaction transaction = null;
            FinTituloPagamentoModulo tituloPagamentoModulo = new FinTituloPagamentoModulo(DbContext);
            FinTituloModulo tituloModulo = new FinTituloModulo(DbContext);
            MelveLin.Financeiro.Compartilhado.Modulo.FinTituloModulo finTituloModulo = new MelveLin.Financeiro.Compartilhado.Modulo.FinTituloModulo(DbContext);
            FinanceiroModulo financeiroModulo = new FinanceiroModulo();
            FuncoesGerais funcoesGeraisModulo = new FuncoesGerais(DbContext);
            HonHistoricoMovimentoModulo honHistoricoMovimentoModulo = new HonHistoricoMovimentoModulo();
            HonMovimentoModulo honMovimentoModulo = new HonMovimentoModulo(DbContext);
            ContabilidadeModulo contabilidadeModulo = new ContabilidadeModulo();

            try
            {
                // Only P (existing title to pay), G (advance to create) and C (entry to create)
                // are processed. Other statuses in the request are ignored.
                foreach (HonMovimentoModel titulo in request.TitulosBaixar.Where(p => p.Status == 'P' || p.Status == 'G'
                    || p.Status == 'C'))
                {
                    transaction = DbContext.IniciaTransacao();

                    // This read is not given a transaction, so it runs outside the one just
                    // opened.
                    HonHistoricoMovimentoModel historico = honHistoricoMovimentoModulo.ObterHistoricoMovimento(titulo.CodHistorico);

                    // The request's parameters are saved again on every loop pass, outside the
                    // movement's transaction.
                    new HonConciliacaoParametrosExecucaoModulo().InserirAlterarHonParametrosExecucao(request.ParametrosTitulos);

                    // Maps the history action, status and debit/credit flag to one parameter row.
                    // See ObterParametroBaixaTituloGarantia for the mapping.
                    var parametroTitulo = ObterParametroBaixaTituloGarantia(request.ParametrosTitulos, historico.Acao, titulo.Status.Value, titulo.Dc.Value);
                    var execute = new HonExecucao();

                    execute.Empresa = request.Empresa;
                    execute.Revenda = request.Revenda;
                    execute.Usuario = request.Usuario;
                    execute.DataPagamento = request.dataLiberacaoPagamento;

                    // G builds an advance title (type AD) and C builds a BC entry, both with no
                    // cash account (-1). Their title number and operation are only known after
                    // LancaTitulo runs below.
                    if (titulo.Status == 'G' || titulo.Status == 'C')
                    {
                        // GERAÇÃO E CONCILIAÇÃO
                        execute.Titulo.Tipo = titulo.Status == 'G' ? "AD" : "BC";
                        execute.Titulo.Caixa = -1;
                        execute.Titulo.Banco = parametroTitulo.Banco;
                        execute.Titulo.Origem = parametroTitulo.OrigemPagamento.Value;
                        execute.ReferenciaCruzada.OperacaoRefCruzada = "LC";
                        execute.ReferenciaCruzada.TipoCobranca = parametroTitulo.TipoCobranca.ToString();
                        // For G, a credit becomes payable "P" and a debit receivable "R". For C
                        // the mapping is reversed. LancaTitulo applies the same rule.
                        execute.ReferenciaCruzada.PagarReceber = titulo.Status == 'G' ? titulo.Dc == 'C' ? "P" : "R" : titulo.Dc == 'C' ? "R" : "P";
                        execute.Contabilidade.TipoIntegracao = "A";
                        execute.Contabilidade.Identificador = "null";
                        execute.Contabilidade.LancamentoInicial = 0;
                        execute.Contabilidade.LancamentoOrigem = 0;
                        execute.CaixaBanco.TipoIntegracao = titulo.Status == 'G' ? "A" : "B";
                                
                    } else {
                        // Status P means ValidarDuplicataMovimentos already linked the movement to
                        // an existing title, and its key fields are used here to load that title.
                        var tituloGerado = finTituloModulo.ObterFinTitulo(new MelveLin.DTO.Models.Financeiro.Compartilhado.FinTituloIdentificadorModel
                        {
                            Empresa = titulo.Empresa.Value,
                            Revenda = titulo.Revenda.Value,
                            Titulo = titulo.Titulo.Value,
                            Duplicata = titulo.Duplicata,
                            Cliente = titulo.Cliente,
                            Tipo = titulo.Tipo
                        }, transaction);

                        execute.Titulo.Empresa = tituloGerado.Empresa;
                        execute.Titulo.Revenda = tituloGerado.Revenda;
                        execute.Titulo.Titulo = tituloGerado.Titulo;
                        execute.Titulo.Duplicata = tituloGerado.Duplicata;
                        execute.Titulo.Cliente = tituloGerado.Cliente;
                        execute.Titulo.Tipo = tituloGerado.Tipo;
                        // A title with no cash account gets -1, the same value used for new titles
                        // above.
                        execute.Titulo.Caixa = tituloGerado.Caixa.HasValue ? tituloGerado.Caixa.Value : -1;
                        execute.Titulo.Banco = tituloGerado.Banco.Value;
                        execute.Titulo.Operacao = tituloGerado.Operacao.Value;
                        execute.Titulo.Origem = tituloGerado.Origem.Value;
                        execute.Titulo.ValTitulo = tituloGerado.ValTitulo;
                        execute.TituloPagamento.OperacaoPagamento = 0;
                        execute.TituloPagamento.NroPagamento = 0;
                        execute.ReferenciaCruzada.OperacaoRefCruzada = "PG";
                        execute.ReferenciaCruzada.TipoCobranca = parametroTitulo.TipoCobranca.ToString();
                        // Only type "CP" is treated as payable. Every other type is receivable.
                        execute.ReferenciaCruzada.PagarReceber = execute.Titulo.Tipo == "CP" ? "P" : "R";
                        execute.Contabilidade.TipoIntegracao = "P";
                        execute.Contabilidade.Identificador = "null";
                        execute.Contabilidade.LancamentoInicial = 0;
                        execute.Contabilidade.LancamentoOrigem = 0;
                        execute.CaixaBanco.TipoIntegracao = "P";
                    }

                    // The cross reference is looked up from the cash account, bank, origin, title
                    // type, operation code, billing type and pay/receive flag set above.
                    BuscaRefCruzadaResponse refCruzada = contabilidadeModulo.BuscaCruzada(execute.Empresa, execute.Revenda, execute.Titulo.Caixa, execute.Titulo.Banco, execute.Titulo.Origem, execute.Titulo.Tipo, execute.ReferenciaCruzada.OperacaoRefCruzada, execute.ReferenciaCruzada.TipoCobranca, execute.ReferenciaCruzada.PagarReceber, execute.Usuario);

                    // A result of -1 means no cross reference was found. The integration's own
                    // message is used when it has one.
                    if (refCruzada.refCruzada.Equals(-1))
                    {
                        DbContext.RollbackTransaction(transaction);
                        throw new InvalidOperationException(!string.IsNullOrEmpty(refCruzada.vMensagemErro) ? refCruzada.vMensagemErro : "Erro ao buscar referência cruzada");
                    }

                    execute.ReferenciaCruzada.RefCruzada = refCruzada.refCruzada;

                    // A new operation number is taken inside the transaction and then registered
                    // through GravaNovaOperacao, which is not given the transaction.
                    execute.Operacao = funcoesGeraisModulo.BuscaProximoNumeroTran(request.Empresa, request.Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0, transaction);
                    financeiroModulo.GravaNovaOperacao(request.Empresa, request.Revenda, execute.Operacao, request.Usuario);

                    if (titulo.Status == 'G' || titulo.Status == 'C')
                    {
                        titulo.Operacao = execute.Operacao;
                        execute.Titulo.Operacao = execute.Operacao;
                        execute.TituloPagamento.OperacaoPagamento = execute.Operacao;
                        // LancaTitulo changes the movement's status (G to A, C to R), duplicate
                        // and client, and sets a new title number. These are then copied into
                        // execute for the integrations.
                        LancaTitulo(titulo, parametroTitulo, request.Usuario, execute.ReferenciaCruzada.RefCruzada, execute.DataPagamento, transaction);

                        execute.Titulo.Titulo = titulo.Titulo.Value;
                        execute.Titulo.Duplicata = titulo.Duplicata;
                        execute.Titulo.Tipo = titulo.Tipo;
                    }
                    else {
                        // The payment is built with the next payment number and then inserted. The
                        // title status is recomputed for a "BN" settlement and saved, and the
                        // movement is marked B.
                        var pagamento = PreparaTituloPagamento(titulo, parametroTitulo, request.Usuario, execute.ReferenciaCruzada.RefCruzada, execute.DataPagamento, transaction);
                        pagamento.Operacao = execute.Operacao;
                        execute.TituloPagamento.OperacaoPagamento = execute.Operacao;
                        execute.TituloPagamento.NroPagamento = pagamento.NroPagamento;
                        tituloPagamentoModulo.InserePagamento(pagamento, transaction);
                        FinTituloChaveModel tituloModel = new FinTituloChaveModel{Empresa = pagamento.Empresa, Revenda = pagamento.Revenda, Titulo = pagamento.Titulo, Cliente = titulo.Cliente, Tipo = titulo.Tipo, Duplicata = titulo.Duplicata };
                        var changeStatus = tituloModulo.StatusTitulo(tituloModel, "BN", execute.Titulo.ValTitulo, transaction);
                        tituloModulo.AtualizaStatusTitulo(tituloModel, changeStatus, transaction);
                        titulo.Status = 'B';
                    }
                    // Saves the final movement status, which is A, R or B at this point, in the
                    // same transaction as the title or payment.
                    honMovimentoModulo.AtualizaStatusHonMovimento(titulo.Id, titulo.Status.Value, transaction);

                    DbContext.CommitTransaction(transaction);
                    // Cleared after the commit so that a later exception does not roll back work
                    // that is already committed.
                    transaction = null;
                    Thread.Sleep(300);
                    var caixa = 0;
                    // At this point C has already become R, so only A (advance) and B (settled
                    // payment) go through the cash/bank posting. An R entry keeps caixa at 0 and
                    // goes directly to accounting.
                    if (titulo.Status is not 'C' and not 'R')
                    {
                        caixa = contabilidadeModulo.LancaCaixaBancos(execute.Empresa, execute.Revenda, execute.Revenda,
                            execute.Usuario, (int)execute.Titulo.Operacao, execute.TituloPagamento.OperacaoPagamento,
                            execute.TituloPagamento.NroPagamento, execute.DataPagamento,
                            execute.CaixaBanco.TipoIntegracao, execute.Usuario, execute.Titulo.Titulo, execute.Titulo.Duplicata, 
                            execute.Titulo.Tipo);
                    }

                    // A nonzero cash/bank result is logged and accounting is skipped for this
                    // movement. The loop continues with the next movement.
                    if (caixa != 0)
                    {
                        GerarLog(titulo, request.Usuario, "Erro ao realizar integração Lançar Caixa Banco.", "ExecutarAcoes", ListaConciliacaoContaLorneren.LancaCaixaBancos);
                    }
                    else 
                    {
                        // Posted with the operation, payment number, duplicate, cross reference
                        // and title number gathered in execute. A nonzero status is logged with
                        // the returned message.
                        ContabilidadeResponse contabilidade = contabilidadeModulo.LancaContabilidade(execute.Empresa, execute.Revenda, execute.Usuario, execute.TituloPagamento.OperacaoPagamento, (int)execute.Titulo.Operacao, execute.Contabilidade.TipoIntegracao, "null", 0, execute.Titulo.Duplicata, execute.ReferenciaCruzada.RefCruzada, execute.Titulo.Titulo.ToString(), 0, execute.DataPagamento);

                        if (contabilidade.status != 0)
                        {
                            GerarLog(titulo, request.Usuario, "Erro ao realizar integração contabil: " + contabilidade.mensagem, "ExecutarAcoes", ListaConciliacaoContaLorneren.LancaContabilidade);
                        }
                    }   
                }
            }
            catch (Exception erro)
            {
                // Only an uncommitted movement is rolled back. Every error leaves as code 500 with
                // the original message.
                if (transaction != null)
                {
                    DbContext.RollbackTransaction(transaction);
                }
                throw new BeltaroException(erro.Message, "", null, 500);
            }
        }

        /// <summary>
        /// Creates the new financial title for a G or C movement inside the caller's transaction.
        /// It mutates the movement itself (status, duplicate, client and title number), and
        /// BaixarTitulosGarantia then reads those fields back.
        /// </summary>
        public void LancaTitulo(HonMovimentoModel titulo, HonParametrosTitulosBaixarModel parametroTitulo, int usuario, long refCruzada, DateTime dataLiberacaoPagamento, IDbTransaction transaction = null)
        {   
            FinTituloModulo tituloModulo = new FinTituloModulo(DbContext);
            string observacao = "GERADO PELO PROCESSO DE CONCILIAÇÃO CONTA LORNEREN REFERENTE AO DOCUMENTO " + titulo.Documento;
            // The client of the new title is the client/supplier configured on the parameter row,
            // not a value from the movement.
            titulo.Cliente = parametroTitulo.BancoClienteFornecedor.Value;
            var pagarReceber = "";
            // G becomes advance A with duplicate "01", and C becomes entry R with duplicate "00".
            // For any other status pagarReceber stays empty and the status is unchanged.
            if (titulo.Status == 'G')
            {
                titulo.Status = 'A';
                titulo.Duplicata = "01";
                observacao = "ADIANTAMENTO " + observacao;
                pagarReceber = titulo.Dc == 'C' ? "P" : "R";
            } else if (titulo.Status == 'C') {
                titulo.Status = 'R';
                titulo.Duplicata = "00";
                observacao = "LANÇAMENTO " + observacao;
                pagarReceber = titulo.Dc == 'C' ? "R" : "P";
            }
            // The title number is generated for the company, branch, client and type, inside the
            // transaction.
            titulo.Titulo = tituloModulo.GeraProximoTitulo(titulo.Empresa.Value, titulo.Revenda.Value, titulo.Cliente, titulo.Tipo, transaction);

            // Issue, due and accounting dates all equal the release date from the request. The
            // title is stored with status "EM" and authorization "S".
            FinTituloModel newTitulo = new FinTituloModel
            {
                Empresa = titulo.Empresa.Value,
                Revenda = titulo.Revenda.Value,
                Titulo = titulo.Titulo.Value,
                Duplicata = titulo.Duplicata,
                Cliente = titulo.Cliente,
                Tipo = titulo.Tipo,
                TipoCobranca = parametroTitulo.TipoCobranca,
                DataEmissao = dataLiberacaoPagamento,
                DataVencimento = dataLiberacaoPagamento,
                DataContabil = dataLiberacaoPagamento,
                Historico = observacao,
                ValorTitulo = titulo.Valor.Value,
                PagarReceber = pagarReceber,
                Autorizacao = "S",
                Status = "EM",
                Departamento = parametroTitulo.Departamento.Value,
                Banco = parametroTitulo.Banco,
                Usuario = usuario,
                Operacao = titulo.Operacao,
                Origem = parametroTitulo.OrigemPagamento,
                Grupo = parametroTitulo.Grupo,
                Transacao = parametroTitulo.Transacao,
                RefCruzada = refCruzada
            };
            tituloModulo.InsereNovoTitulo(newTitulo, transaction);
        }

        /// <summary>
        /// Builds a payment for the existing title linked to the movement but does not insert it.
        /// The caller inserts it and sets its operation.
        /// </summary>
        public FinTituloPagamentoModel PreparaTituloPagamento(HonMovimentoModel titulo, HonParametrosTitulosBaixarModel parametroTitulo, int usuario, long refCruzada, DateTime dataLiberacaoPagamento, IDbTransaction transaction = null)
        {
            FinTituloPagamentoModulo tituloPagamentoModulo = new FinTituloPagamentoModulo(DbContext);
            FinTituloChaveModel chaveModel = new FinTituloChaveModel{
                Empresa = titulo.Empresa.Value,
                Revenda = titulo.Revenda.Value,
                Cliente = titulo.Cliente,
                Duplicata = titulo.Duplicata,
                Tipo = titulo.Tipo,
                Titulo = titulo.Titulo.Value
            };
            // The next payment number is computed for the title key that has the movement's type.
            // The payment record's own Tipo comes from the parameter's document type instead.
            var nroPagamento = tituloPagamentoModulo.BuscaProximoNumeroPagamento(chaveModel, transaction);
            
            // The payment value is the full movement value, dated on the release date, with no
            // cash account and transaction type "BN".
            FinTituloPagamentoModel novoPagamento = new FinTituloPagamentoModel
            {
                Empresa = titulo.Empresa.Value,
                Revenda = titulo.Revenda.Value,
                Titulo = titulo.Titulo.Value,
                Duplicata = titulo.Duplicata,
                Cliente = titulo.Cliente,
                Tipo = parametroTitulo.TipoDocumento,
                NroPagamento = nroPagamento,
                TipoCobranca = parametroTitulo.TipoCobranca,
                Departamento = titulo.Departamento,
                Caixa = null,
                DataContabil = dataLiberacaoPagamento,
                DataPagamento = dataLiberacaoPagamento,
                ValPagamento = titulo.Valor.Value,
                RevendaPagamento = titulo.Revenda.Value,
                RefCruzada = refCruzada,
                Grupo = parametroTitulo.Grupo,
                Transacao = parametroTitulo.Transacao,
                Banco = parametroTitulo.Banco,
                TipoTransacao = "BN",
                Usuario = usuario,
                Operacao = titulo.Operacao
            };
            
            return novoPagamento;
        }

        /// <summary>
        /// Both checks run before any transaction is opened in BaixarTitulosGarantia.
        /// </summary>
        public void ValidaBaixaTitulosGarantia(HonBaixaTituloGarantiaRequestModel request)
        {

            // An empty parameter list fails with code 412.
            if (!request.ParametrosTitulos.Any())
            {
                throw new BeltaroException("O preechimento dos Parametros de Titulos é obrigatório.", "", null, 412);
            }

            // All history records must be configured first, or the process stops with code 412.
            if (!new HonHistoricoMovimentoModulo().ValidaHistoricoMovimentos())
            {
                throw new BeltaroException("Atenção, primeiro configure todos os Históricos de Movimentos na aba Histórico.", "", null, 412);
            }
        }

        /// <summary>
        /// Picks the parameter row whose document type matches the derived action. Status G always
        /// maps to AR for credit or AP for debit. Action BC maps to BR for credit or BP for debit.
        /// Any other action is matched as it is. Returns null when no row matches.
        /// </summary>
        public HonParametrosTitulosBaixarModel ObterParametroBaixaTituloGarantia(List<HonParametrosTitulosBaixarModel> parametrosTitulos, string acao, char status, char debitoCredito)
        {
            if (status == 'G')
            {
                acao = debitoCredito == 'C' ? "AR" : "AP";
            }
            else if (acao == "BC")
            {
                acao = debitoCredito == 'C' ? "BR" : "BP";
            }
            return parametrosTitulos.FirstOrDefault(p => p.TipoDocumento == acao);
        }

        /// <summary>
        /// Sets status and type on each movement from its history configuration and links it to a
        /// document. Each movement is committed separately, so an exception stops the loop but
        /// keeps earlier commits. When no list is passed, the movements of that history code with
        /// statuses P, N, H, G or C are loaded.
        /// </summary>
        public string ValidarDuplicataMovimentos(string codHistorico, List<HonMovimentoModel> movimentos = null)
        {
            HonHistoricoMovimentoModulo honHistoricoMovimentoModulo = new HonHistoricoMovimentoModulo();
            HonMovimentoModulo honMovimentoModulo = new HonMovimentoModulo(DbContext);
            if (movimentos == null)
            {
                movimentos = new HonMovimentoModulo().ListarHonMovimento(new ParametrosPesquisaHonMovimentoModel
                {
                    EmpresaRevenda = null,
                    DtaInicial = null,
                    DtaFinal = null,
                    CodHistorico = codHistorico,
                    Status = "P, N, H, G, C"
                });
            }
            // A movement whose history is not configured or not in situation "A" is rolled back.
            // It keeps its previous stored status, but its object in memory is not changed.
            if (movimentos != null)
            {
                foreach (HonMovimentoModel titulo in movimentos)
                {
                    IDbTransaction transaction = DbContext.IniciaTransacao();
                    try
                    {
                        var historico = honHistoricoMovimentoModulo.ObterHistoricoMovimento(titulo.CodHistorico, transaction);
                        if (honHistoricoMovimentoModulo.IsHistoricoConfigurado(historico) && historico.Situacao == "A")
                        {
                            titulo.Status = 'P';
                            titulo.Tipo = historico.Acao;
                            // Order of checks: AD becomes G/AD, BC becomes C/BC, and any other
                            // action looks up an existing title using the history's search mode.
                            if (historico.Acao != "AD")
                            {
                                if (historico.Acao != "BC")
                                {
                                    // TIPO AP E AR
                                    HonDuplicataModel duplicata = ObterDuplicata(titulo.Empresa.Value, titulo.Revenda.Value, titulo.NumeroNotaFiscal.Value, titulo.SerieNotaFiscal, historico.Acao, historico.Pesquisa, transaction);
                                    if (duplicata != null)
                                    {
                                        // A matched title with status "PT" marks the movement B.
                                        // Any other matched status leaves it P, with the title key
                                        // copied so it can be paid later.
                                        if (duplicata.Status == "PT")
                                        {
                                            titulo.Status = 'B';
                                        }
                                        titulo.Titulo = duplicata.Titulo;
                                        titulo.Duplicata = duplicata.Duplicata;
                                        titulo.Cliente = duplicata.Cliente;
                                        titulo.Tipo = historico.Acao;
                                        titulo.Departamento = duplicata.Departamento;
                                        titulo.Operacao = duplicata.Operacao;
                                    }
                                    else
                                    {
                                        // With no matching title, the movement is turned into an
                                        // advance to be created (G, type AD).
                                        titulo.Status = 'G';
                                        titulo.Tipo = "AD";   
                                    }
                                }
                                else
                                {
                                    //TIPO BC
                                    titulo.Status = 'C';
                                    titulo.Tipo = "BC";   
                                }
                                
                            }
                            else
                            {
                                //TIPO AD
                                titulo.Status = 'G';
                                titulo.Tipo = "AD";
                            }
                            // Stores the status, type and any title key assigned above, then
                            // commits this one movement.
                            honMovimentoModulo.VincularDocumento(titulo, transaction);
                            DbContext.CommitTransaction(transaction);
                        }
                        else
                        {
                            DbContext.RollbackTransaction(transaction);
                        }
                    }
                    catch (Exception erro)
                    {
                        DbContext.RollbackTransaction(transaction);
                        throw new BeltaroException(erro.Message, "", null, 500);
                    }
                }
            }
            return "Status de Movimentos revalidados com sucesso.";
        }

        /// <summary>
        /// Sends a log record for a failed integration step. The record has the movement's company
        /// and branch, the operation enum as an int, the user and the description, plus the whole
        /// movement serialized to JSON with Newtonsoft. The path is built from a fixed prefix and
        /// endPoint.
        /// </summary>
        public void GerarLog(HonMovimentoModel titulo, int usuario, string descricao, string endPoint, ListaConciliacaoContaLorneren operacao)
        {
            SisLogSingleton.GravarLogRequisicaoAsync(new SisLogBaseModel
            {
                Empresa = titulo.Empresa,
                Revenda = titulo.Revenda,
                Operacao = (int)operacao,
                Processo = EnumListaProcessos.LornerenConciliacaoContaLorneren,
                Usuario = usuario,
                Descricao = descricao
            }, Method.POST, null, 404,
            "Fabrica/Lorneren/HonBaixaTitulosGarantia/" + endPoint,
            Newtonsoft.Json.JsonConvert.SerializeObject(titulo));
        }
    }
}
