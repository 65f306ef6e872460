/*
 * Reads and writes invoice header rows in FAT_MOVIMENTO_CAPA and vehicle movement rows in
 * FAT_MOVIMENTO_VEICULO through DbContext, passing the caller's transaction where the method
 * accepts one. Most statements locate a note by six keys: EMPRESA, REVENDA, TIPO_TRANSACAO,
 * NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL and CONTADOR. The roll-up updates add header values and
 * summed vehicle values onto one chosen vehicle row, so they change data each time they run. Other
 * members update cost and PIS/COFINS totals, check for a duplicate entry note from the same
 * CPF/CNPJ holder, read the earliest processing date, prepare the values for the transfer-note
 * modal and delete a header row.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        /// <summary>
        /// Always writes both cost totals and also writes the origin columns. A FatOperacaoOrigem
        /// of null or 0 fails the first test and takes the else branch, which fills REVENDA_ORIGEM
        /// and EMPRESA_ORIGEM from the vendedor values. For example, FatOperacaoOrigem = 12 writes
        /// FATOPERACAO_ORIGINAL plus the origin revenda and empresa.
        /// </summary>
        public void AtualizaCustoContabilEReposicao(AtualizaCustoContabilEReposicaoModel parametros, IDbTransaction transaction = null)
        {
            // The statement is built by concatenation, so the SET fragments must be appended
            // before the WHERE clause that is added last.
            var sqlBuilder = "UPDATE FAT_MOVIMENTO_CAPA SET TOT_CUSTO_MEDIO = :TotalCustoContabil, TOT_CUSTO_REPOSICAO = :TotalCustoReposicao";

            // The test order works for a nullable value: null != 0 is true, so null is rejected by
            // the second comparison and goes to the else branch.
            if (parametros.FatOperacaoOrigem != 0 && parametros.FatOperacaoOrigem != null)
                sqlBuilder += ", FATOPERACAO_ORIGINAL = :FatOperacaoOrigem, REVENDA_ORIGEM = :RevendaOrigem, EMPRESA_ORIGEM = :EmpresaOrigem";
            else
                sqlBuilder += ", REVENDA_ORIGEM = :RevendaVendedor, EMPRESA_ORIGEM = :EmpresaVendedor";

            sqlBuilder += " WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TIPO_TRANSACAO = :TipoTransacao AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal AND SERIE_NOTA_FISCAL = :SerieNotaFiscal AND CONTADOR = :Contador";

            // parametros supplies the :named values. Only the names that appear in the chosen
            // branch are used in the statement.
            DbContext.Execute(sqlBuilder, parametros, transaction);
        }

        /// <summary>
        /// Folds the header totals and the vehicle totals into the vehicle row with ORDEM = 1. Each
        /// listed column becomes its own value plus the header's matching column plus the SUM of
        /// that column over every vehicle row of the note, the ORDEM = 1 row included. Example with
        /// VAL_FRETE: row 1 holds 10, row 2 holds 5 and the header holds 100, giving 10 + 100 + (10
        /// + 5) = 125. Each call adds again, so running it twice grows the values twice.
        /// </summary>
        public void AtualizaRateioValoresMovimentoVeiculo(AtualizaDadosRateioMovimentoVeiculoParametros parametros, IDbTransaction transaction = null)
        {
            // This shared FROM/WHERE tail selects the single header row of the note. It reuses the
            // outer statement's bind names, so one parameter object serves the outer WHERE and
            // every subquery.
            string sqlBaseSum = @"  from FAT_MOVIMENTO_CAPA MC1
                                   where MC1.EMPRESA = :Empresa
                                     and MC1.REVENDA = :Revenda
                                     and MC1.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                     and MC1.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                     and MC1.TIPO_TRANSACAO = :TipoTransacao
                                     and MC1.CONTADOR = :Contador";

            // There is no ORDEM filter here, so the SUM covers every vehicle row of the note,
            // including the row being updated.
            string sqlVeiSum = @"  from FAT_MOVIMENTO_VEICULO MV1
                                      where MV1.EMPRESA = :Empresa
                                        and MV1.REVENDA = :Revenda
                                        and MV1.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                        and MV1.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                        and MV1.TIPO_TRANSACAO = :TipoTransacao
                                        and MV1.CONTADOR = :Contador
            ";

            // Each assignment follows the same pattern. COALESCE turns a missing header row, an
            // empty SUM or a NULL column into 0 rather than nulling the total. Some header columns
            // have different names from the vehicle columns they feed, for example
            // VAL_PIS_SUBST_TRIBUTARIA, VALDESCONTO and TOT_IPI, so a new pair must be mapped by
            // hand.
            var sql = $@"UPDATE FAT_MOVIMENTO_VEICULO
                    SET 
                    VAL_PIS_SUBTRIBUTARIA = COALESCE(VAL_PIS_SUBTRIBUTARIA, 0) +
                        COALESCE((SELECT MC1.VAL_PIS_SUBST_TRIBUTARIA {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_PIS_SUBTRIBUTARIA) {sqlVeiSum}), 0),
                    VAL_COFINS_SUBTRIBUTARIA = COALESCE(VAL_COFINS_SUBTRIBUTARIA, 0) +
                        COALESCE((SELECT MC1.VAL_COFINS_SUBST_TRIBUTA {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_COFINS_SUBTRIBUTARIA) {sqlVeiSum}), 0),
                    VAL_DESCONTO = COALESCE(VAL_DESCONTO, 0) +
                        COALESCE((SELECT MC1.VALDESCONTO {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_DESCONTO) {sqlVeiSum}), 0),
                    VAL_FRETE = COALESCE(VAL_FRETE, 0) +
                        COALESCE((SELECT MC1.VAL_FRETE {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_FRETE) {sqlVeiSum}), 0),
                    VAL_SEGURO = COALESCE(VAL_SEGURO, 0) +
                        COALESCE((SELECT MC1.VAL_SEGURO {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_SEGURO) {sqlVeiSum}), 0),
                    VAL_IPI = COALESCE(VAL_IPI, 0) +
                        COALESCE((SELECT MC1.TOT_IPI {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_IPI) {sqlVeiSum}), 0),
                    VAL_BASE_IPI = COALESCE(VAL_BASE_IPI, 0) +
                        COALESCE((SELECT MC1.VAL_BASE_IPI {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_BASE_IPI) {sqlVeiSum}), 0),
                    VAL_PIS = COALESCE(VAL_PIS, 0) +
                        COALESCE((SELECT MC1.VAL_PIS {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_PIS) {sqlVeiSum}), 0),
                    VAL_COFINS = COALESCE(VAL_COFINS, 0) +
                        COALESCE((SELECT MC1.VAL_COFINS {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_COFINS) {sqlVeiSum}), 0),
                    VAL_BONIFICACAO_VEICULO = COALESCE(VAL_BONIFICACAO_VEICULO, 0) +
                        COALESCE((SELECT MC1.VAL_BONIFICACAO_VEICULO {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_BONIFICACAO_VEICULO) {sqlVeiSum}), 0),
                    VAL_OUTROS_ICMS = COALESCE(VAL_OUTROS_ICMS, 0) +
                        COALESCE((SELECT MC1.VAL_OUTROS_ICMS {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_OUTROS_ICMS) {sqlVeiSum}), 0),
                    BASE_ICMS_FSEE = COALESCE(BASE_ICMS_FSEE, 0) +
                        COALESCE((SELECT MC1.BASE_ICMS_FSEE {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.BASE_ICMS_FSEE) {sqlVeiSum}), 0),
                    VAL_ISENTO_FSEE = COALESCE(VAL_ISENTO_FSEE, 0) +
                        COALESCE((SELECT MC1.VAL_ISENTO_FSEE {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_ISENTO_FSEE) {sqlVeiSum}), 0),
                    VAL_OUTROS_FSEE = COALESCE(VAL_OUTROS_FSEE, 0) +
                        COALESCE((SELECT MC1.VAL_OUTROS_FSEE {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_OUTROS_FSEE) {sqlVeiSum}), 0),
                    VAL_ENCARGOS_FINANCEIROS = COALESCE(VAL_ENCARGOS_FINANCEIROS, 0) +
                        COALESCE((SELECT MC1.VAL_ENCARGOS_FINANCEIROS {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_ENCARGOS_FINANCEIROS) {sqlVeiSum}), 0),
                    PLANO_CAPITALIZACAO = COALESCE(PLANO_CAPITALIZACAO, 0) +
                        COALESCE((SELECT MC1.PLANO_CAPITALIZACAO {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.PLANO_CAPITALIZACAO) {sqlVeiSum}), 0),
                    VAL_DESP_ADUANEIRA = COALESCE(VAL_DESP_ADUANEIRA, 0) +
                        COALESCE((SELECT MC1.VAL_DESP_ADUANEIRA {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_DESP_ADUANEIRA) {sqlVeiSum}), 0),
                    VAL_SERVICO_COMANDER = COALESCE(VAL_SERVICO_COMANDER, 0) +
                        COALESCE((SELECT MC1.VAL_SERVICO_COMANDER {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_SERVICO_COMANDER) {sqlVeiSum}), 0),
                    IMPOSTO_IMPORTACAO = COALESCE(IMPOSTO_IMPORTACAO, 0) +
                        COALESCE((SELECT MC1.IMPOSTO_IMPORTACAO {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.IMPOSTO_IMPORTACAO) {sqlVeiSum}), 0),
                    BASE_ICMS_AUX_OUTROS = COALESCE(BASE_ICMS_AUX_OUTROS, 0) +
                        COALESCE((SELECT MC1.BASE_ICMS_AUX_OUTROS {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.BASE_ICMS_AUX_OUTROS) {sqlVeiSum}), 0),
                    VALOR_ICMS_AUX_OUTROS = COALESCE(VALOR_ICMS_AUX_OUTROS, 0) +
                        COALESCE((SELECT MC1.VALOR_ICMS_AUX_OUTROS {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VALOR_ICMS_AUX_OUTROS) {sqlVeiSum}), 0),
                    VAL_BASE_MAJORACAO_COFINS = COALESCE(VAL_BASE_MAJORACAO_COFINS, 0) +
                        COALESCE((SELECT MC1.VAL_BASE_MAJORACAO_COFINS {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_BASE_MAJORACAO_COFINS) {sqlVeiSum}), 0),
                    VAL_MAJORACAO_COFINS = COALESCE(VAL_MAJORACAO_COFINS, 0) +
                        COALESCE((SELECT MC1.VAL_MAJORACAO_COFINS {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_MAJORACAO_COFINS) {sqlVeiSum}), 0),
                    BASE_ICMSRET_ARECOLHER = COALESCE(BASE_ICMSRET_ARECOLHER, 0) +
                        COALESCE((SELECT MC1.BASE_ICMSRET_ARECOLHER {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.BASE_ICMSRET_ARECOLHER) {sqlVeiSum}), 0),
                    VALOR_ICMSRET_ARECOLHER = COALESCE(VALOR_ICMSRET_ARECOLHER, 0) +
                        COALESCE((SELECT MC1.VALOR_ICMSRET_ARECOLHER {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VALOR_ICMSRET_ARECOLHER) {sqlVeiSum}), 0),
                    ICMS_DESONERADO = COALESCE(ICMS_DESONERADO, 0) +
                        COALESCE((SELECT MC1.ICMS_DESONERADO {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.ICMS_DESONERADO) {sqlVeiSum}), 0)
                    WHERE EMPRESA = :Empresa
                      AND REVENDA = :Revenda
                      AND TIPO_TRANSACAO = :TipoTransacao
                      AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                      AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                      AND CONTADOR = :Contador
                      AND ORDEM = 1";

            // A note with no vehicle row at ORDEM 1 makes this a no-op. The statement still runs
            // without error.
            DbContext.Execute(sql, parametros, transaction);
        }
        /// <summary>
        /// This is the same roll-up pattern restricted to VAL_ICMS and VAL_BASE_ICMS. The target
        /// vehicle row comes from parametros.Ordem instead of the fixed ORDEM = 1.
        /// </summary>
        public void AtualizarIcmsEBaseIcmsMovimentoVeiculo(AtualizaDadosRateioMovimentoVeiculoParametros parametros, IDbTransaction transaction = null)
        {
            // This header tail is identical in shape to the one in the previous method. Changing
            // the note keys means editing every copy.
            string sqlBaseSum = @" FROM FAT_MOVIMENTO_CAPA MC1
                                  WHERE MC1.EMPRESA = :Empresa
                                    AND MC1.REVENDA = :Revenda
                                    AND MC1.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                    AND MC1.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                    AND MC1.TIPO_TRANSACAO = :TipoTransacao
                                    AND MC1.CONTADOR = :Contador";

            // Summing across every vehicle row of the note means the target row's own ICMS appears
            // both as its current value and inside this SUM.
            string sqlVeiSum = @" FROM FAT_MOVIMENTO_VEICULO MV1
                                     WHERE MV1.EMPRESA = :Empresa
                                       AND MV1.REVENDA = :Revenda
                                       AND MV1.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                       AND MV1.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                       AND MV1.TIPO_TRANSACAO = :TipoTransacao
                                       AND MV1.CONTADOR = :Contador";

            // Example: a target row with VAL_ICMS 20, another row with 30 and header VAL_ICMS 50
            // gives 20 + 50 + (20 + 30) = 120. VAL_BASE_ICMS is computed the same way.
            var sql = $@"UPDATE FAT_MOVIMENTO_VEICULO
                    SET VAL_ICMS = COALESCE(VAL_ICMS, 0) +
                        COALESCE((SELECT MC1.VAL_ICMS {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_ICMS) {sqlVeiSum}), 0),
                        VAL_BASE_ICMS = COALESCE(VAL_BASE_ICMS, 0) +
                        COALESCE((SELECT MC1.VAL_BASE_ICMS {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_BASE_ICMS) {sqlVeiSum}), 0)
                    WHERE EMPRESA = :Empresa
                      AND REVENDA = :Revenda
                      AND TIPO_TRANSACAO = :TipoTransacao
                      AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                      AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                      AND CONTADOR = :Contador
                      AND ORDEM = :Ordem";

            // parametros must carry Ordem in addition to the six note keys, because the WHERE
            // clause binds :Ordem.
            DbContext.Execute(sql, parametros, transaction);
        }

        /// <summary>
        /// The same roll-up is applied to VAL_ICMS_RETIDO only, on the vehicle row chosen by
        /// :Ordem. The retained-ICMS base column is not touched here.
        /// </summary>
        public void AtualizarIcmsRetidoEBaseIcmsRetidoMovimentoVeiculo(AtualizaDadosRateioMovimentoVeiculoParametros parametros, IDbTransaction transaction = null)
        {
            string sqlBaseSum = @" FROM FAT_MOVIMENTO_CAPA MC1
                                  WHERE MC1.EMPRESA = :Empresa
                                    AND MC1.REVENDA = :Revenda
                                    AND MC1.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                    AND MC1.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                    AND MC1.TIPO_TRANSACAO = :TipoTransacao
                                    AND MC1.CONTADOR = :Contador";

            string sqlVeiSum = @" FROM FAT_MOVIMENTO_VEICULO MV1
                                     WHERE MV1.EMPRESA = :Empresa
                                       AND MV1.REVENDA = :Revenda
                                       AND MV1.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                       AND MV1.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                       AND MV1.TIPO_TRANSACAO = :TipoTransacao
                                       AND MV1.CONTADOR = :Contador";

            // A single SET keeps this statement independent of the ICMS roll-up, so callers decide
            // which of the two runs and in what order.
            var sql = $@"UPDATE FAT_MOVIMENTO_VEICULO
                    SET VAL_ICMS_RETIDO = COALESCE(VAL_ICMS_RETIDO, 0) +
                        COALESCE((SELECT MC1.VAL_ICMS_RETIDO {sqlBaseSum}), 0) +
                        COALESCE((SELECT SUM(MV1.VAL_ICMS_RETIDO) {sqlVeiSum}), 0)
                    WHERE EMPRESA = :Empresa
                      AND REVENDA = :Revenda
                      AND TIPO_TRANSACAO = :TipoTransacao
                      AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                      AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                      AND CONTADOR = :Contador
                      AND ORDEM = :Ordem";

            DbContext.Execute(sql, parametros, transaction);
        }

        /// <summary>
        /// Sets TOT_CUSTO_MEDIO alone from loose arguments. Unlike AtualizaCustoContabilEReposicao,
        /// it leaves the replacement cost and the origin columns untouched.
        /// </summary>
        public void AtualizarTotalCustoMedioMovimentoCapa(int empresa, int revenda, string tipoTransacao, long numeroNotaFiscal, string serieNotaFiscal, int contador, decimal totalCustoContabil, IDbTransaction transaction = null)
        {
            var sql = $@"UPDATE FAT_MOVIMENTO_CAPA
                    SET TOT_CUSTO_MEDIO = :totalCustoContabil
                    WHERE EMPRESA = :empresa
                      AND REVENDA = :revenda
                      AND TIPO_TRANSACAO = :tipoTransacao
                      AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                      AND SERIE_NOTA_FISCAL = :serieNotaFiscal
                      AND CONTADOR = :contador";

            // The anonymous object's property names match the lowercase :names in the SQL text.
            DbContext.Execute(sql, new { totalCustoContabil, empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal, contador }, transaction);
        }

        /// <summary>
        /// Returns true when a finalized entry note with the same number and series exists for any
        /// client that shares the given client's CPF (type F) or CNPJ (type J). Example: clients 10
        /// and 25 hold the same CPF and note 500/1 exists for client 25, so entering 500/1 for
        /// client 10 returns true. A FISJUR other than F or J leaves the list empty, and the result
        /// is false.
        /// </summary>
        public bool ExisteNFMesmaNumeracaoSerieFornecedor(long nroNotaDigitada, string serieNotaDigitada, int clienteNotaDigitada)
        {
            var existsNFSameNumberSerieSupplier = false;
            var cpfCnpj = string.Empty;
            var supplierList = new List<string>();
            // Reads FISJUR, which selects the person table used below. The comparisons that follow
            // are exact, so "f" or "F " would not match.
            var typePessoa = DbContext.Obter<string>("SELECT FISJUR FROM FAT_CLIENTE WHERE CLIENTE = :clienteNotaDigitada", new { clienteNotaDigitada = clienteNotaDigitada });

            if (typePessoa == "F")
            {
                cpfCnpj = DbContext.Obter<string>("SELECT CPF FROM FAT_PESSOA_FISICA WHERE CLIENTE = :clienteNotaDigitada", new { clienteNotaDigitada = clienteNotaDigitada });
                // Collecting every CLIENTE with the same CPF lets one person's several client
                // codes be treated as one supplier.
                supplierList = DbContext.ObterLista<string>("SELECT CLIENTE FROM FAT_PESSOA_FISICA WHERE CPF = :cpf", new { cpf = cpfCnpj }).ToList();
            }
            else if (typePessoa == "J")
            {
                cpfCnpj = DbContext.Obter<string>("SELECT CGC FROM FAT_PESSOA_JURIDICA WHERE CLIENTE = :clienteNotaDigitada", new { clienteNotaDigitada = clienteNotaDigitada });
                // The same lookup is done for legal entities, where the document is stored in CGC.
                supplierList = DbContext.ObterLista<string>("SELECT CLIENTE FROM FAT_PESSOA_JURIDICA WHERE CGC = :cgc", new { cgc = cpfCnpj }).ToList();
            }

            // The Count check short-circuits, so the note query is skipped when no matching
            // clients were found.
            if (supplierList.Count > 0 && ObterDadosMovimentoCapa(nroNotaDigitada, serieNotaDigitada, supplierList) != null)
                existsNFSameNumberSerieSupplier = true;

            return existsNFSameNumberSerieSupplier;
        }

        /// <summary>
        /// Finds a header row with the given number and series whose STATUS is F, whose transaction
        /// type has TIPO E and whose CLIENTE is in the list. The caller only tests the result
        /// against null, so the selected fields are not used there.
        /// </summary>
        private FatMovimentoCapaGnreModel ObterDadosMovimentoCapa(long numeroNotaFiscal, string serieNotaFiscal, List<string> clientes)
        {
            // The join to FAT_TIPO_TRANSACAO is needed because TIPO lives on the transaction type,
            // not on the header.
            var sqlDadosPrincipais = @"SELECT FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                               FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                               FMC.CLIENTE Cliente,
                               FMC.EMPRESA Empresa,
                               FMC.REVENDA Revenda
                        FROM FAT_MOVIMENTO_CAPA FMC
                        INNER JOIN FAT_TIPO_TRANSACAO FTT ON FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                        WHERE FMC.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                          AND FMC.SERIE_NOTA_FISCAL = :serieNotaFiscal
                          AND FMC.STATUS = 'F'
                          AND FTT.TIPO = 'E'
                          AND FMC.CLIENTE IN :clientes";

            // The clientes list is bound to IN :clientes. EMPRESA and REVENDA are not filtered, so
            // a match in any company counts.
            return DbContext.Obter<FatMovimentoCapaGnreModel>(sqlDadosPrincipais, new { numeroNotaFiscal, serieNotaFiscal, clientes });
        }

        /// <summary>
        /// Returns the earliest DTA_PROCESSAMENTO among the headers of one empresa and revenda. MIN
        /// yields NULL when no row matches, which the nullable DateTime return type can carry.
        /// </summary>
        public DateTime? RetornaDtaProcessamento(int empresa, int revenda)
        {
            string sql = @"select min(DTA_PROCESSAMENTO) as DTA_BLOQUEIO    
                                            from FAT_MOVIMENTO_CAPA                        
                                           where EMPRESA = :empresa
                                             and REVENDA = :revenda ";

            return DbContext.ExecuteScalar<DateTime?>(sql, new
            {
                empresa,
                revenda
            });

        }

        /// <summary>
        /// Overwrites nine PIS/COFINS and cost columns on one header from the model, replacing the
        /// values rather than adding to them. It takes no transaction argument, unlike the update
        /// methods above.
        /// </summary>
        public void AtualizaValorNota(AtualizaValorNota model)
        {
            string sql = @"update FAT_MOVIMENTO_CAPA 
                           set VAL_PIS = :ValPis,
                               VAL_COFINS = :ValCofins,
                               VAL_BASE_PIS = :ValBasePis,
                               VAL_BASE_COFINS = :ValBaseCofins,
                               TOT_CUSTO_MEDIO = :TotCustoMedio,
                               PIS_OUTROS      = :PisOutros,
                               COFINS_OUTROS   = :CofinsOutros,
                               BASE_PIS_OUTROS = :BasePisOutros,
                               BASE_COFINS_OUTROS = :BaseCofinsOutros
                           where EMPRESA = :Empresa
                           AND   REVENDA = :Revenda
                           AND   TIPO_TRANSACAO = :TipoTransacao
                           AND   NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                           AND   SERIE_NOTA_FISCAL = :SerieNotaFiscal
                           AND   CONTADOR = :Contador ";

            DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Writes only the four PIS/COFINS value and base columns. AtualizaValorNota writes the
        /// same four and, in addition, the cost and "outros" columns.
        /// </summary>
        public void AtualizaImpostoNota(AtualizaImpostoNotaModel model)
        {
            string sql = @"update FAT_MOVIMENTO_CAPA 
                           set VAL_PIS = :ValPis,
                               VAL_COFINS = :ValCofins,
                               VAL_BASE_PIS = :ValBasePis,
                               VAL_BASE_COFINS = :ValBaseCofins
                           where EMPRESA = :Empresa
                           AND   REVENDA = :Revenda
                           AND   TIPO_TRANSACAO = :TipoTransacao
                           AND   NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                           AND   SERIE_NOTA_FISCAL = :SerieNotaFiscal
                           AND   CONTADOR = :Contador ";

            DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Builds the result used to open the transfer-note modal from the request's transaction
        /// type, user and options. A devolução is Tipo 69 with SubtipoTransacao 68. For such a
        /// type, a user without function 571 gets an exception with code 412 before any other
        /// result field is set.
        /// </summary>
        public AbrirModalNfTransferenciaResult AbrirModalNfTransferencia(AbrirModalNfTransferenciaRequest request)
        {
            AbrirModalNfTransferenciaResult result = new AbrirModalNfTransferenciaResult();

            FuncoesGerais funcoesGerais = new FuncoesGerais();

            bool flagDevolucao = false;

            var modelTipoTransacaoModulo = new FatTipoTransacaoModulo();

            // The rest of the method dereferences fatTipoTransacaoModel, so it depends on a record
            // being found for request.TipoTransacao.
            var fatTipoTransacaoModel = modelTipoTransacaoModulo.ObterRegistroFatTipoTransacao(request.TipoTransacao);

            // The permission check runs for every type, but it only blocks when the type is a
            // devolução. Other types continue even without function 571.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 571))
            {
                if (fatTipoTransacaoModel.Tipo == 69 && fatTipoTransacaoModel.SubtipoTransacao == 68)
                {
                    throw new BeltaroException(
                        "Usuário não possui permissão (função 571) para realizar devolução", null, 412);
                }
            }

            // flagDevolucao and result.Devolucao evaluate the same condition. The flag gates the
            // copying of the devolução fields below.
            if (fatTipoTransacaoModel.Tipo == 69 && fatTipoTransacaoModel.SubtipoTransacao == 68)
                flagDevolucao = true;

            result.Devolucao = fatTipoTransacaoModel.Tipo == 69 && fatTipoTransacaoModel.SubtipoTransacao == 68;
            result.SubTipoTransacao = fatTipoTransacaoModel.SubtipoTransacao;

            // UltimoMenuChamado is always set to the fixed value 86110, whatever the request
            // holds.
            result.UltimoMenuChamado = 86110;

            // Only the value 83 selects the cancelled-note title. Any other value, null included,
            // gets the outgoing-note title.
            if (request.CkbNfRefNotaCancel == 83)
            {
                result.TituloTelaSelecionarNota = "Informe N.F.cancelada indevidamente";
            }
            else
            {
                result.TituloTelaSelecionarNota = "Selecione a nota fiscal de saída";
            }

            if (flagDevolucao)
            {
                // A null RevendaDevol or ClienteDevol fails the > 0 comparison, so both must be
                // positive to be copied. Otherwise the result keeps its defaults. Because both are
                // positive here, GetValueOrDefault never falls back to 0.
                if (request.RevendaDevol > 0 && request.ClienteDevol > 0)
                {
                    result.RevendaDevol = request.RevendaDevol.GetValueOrDefault(0);
                    result.ClienteDevol = request.ClienteDevol.GetValueOrDefault(0);
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes only the header row whose CONTADOR is 0 for the given note keys. Rows with other
        /// counters and the note's vehicle rows are left in place.
        /// </summary>
        public void DeletaFatMovimentoCapa(int empresa, int revenda, long nroNF, string serieNF, string tipoTransacao, IDbTransaction transaction = null)
        {
            this.DbContext.Execute(@"DELETE from FAT_MOVIMENTO_CAPA
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and NUMERO_NOTA_FISCAL = :nroNF
                                            and SERIE_NOTA_FISCAL = :serieNF
                                            and TIPO_TRANSACAO = :tipoTransacao
                                            and CONTADOR = 0",
                                             new
                                             {
                                                 empresa,
                                                 revenda,
                                                 nroNF,
                                                 serieNF,
                                                 tipoTransacao
                                             }, transaction);
        }
    }
}
