/*
 * Keeps the Stone boleto data for each financial title in FIN_BOLETO_STONE, keyed by the title's
 * six-column key, and settles a title when its boleto is paid. CriaBoleto asks
 * StoneOpenBankingModulo to emit a boleto and then saves the returned identifiers against the
 * title. ExecutaPagamentoTitulo finds the title through the boleto id and looks up a cross
 * reference. Inside one transaction it writes a payment row and a bank entry with its history.
 * After commit it calls the accounting integration, and if that fails it deletes the bank entry
 * and the payment row. The two private fields carry the bank entry's numbers from the insert to
 * that undo, so an undo only reaches the last entry this instance inserted.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Responses.OpenBanking;
using MelveLin.Financeiro.Responses;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;

namespace MelveLin.Financeiro.Modulos;
/// <summary>
/// Database access runs through the DbContext inherited from BaseModulo. Every query binds named
/// parameters with a colon prefix.
/// </summary>
public class FinBoletoStoneModulo : BaseModulo
{
    /// <summary>
    /// Supplies the next sequence numbers for GER_OPERACAO and for bank entries in FIN_TITULO, and
    /// takes the caller's transaction so the numbers come from the same unit of work.
    /// </summary>
    private readonly FuncoesGerais funcoesGeraisModulo;
    /// <summary>
    /// Set by InsereLancamentoBanco and read by DesfazLancamentoBanco. ExecutaPagamentoTitulo resets
    /// them at the start of each payment. -1 means no bank entry has been inserted yet, and the undo
    /// then skips its deletes.
    /// </summary>
    private int _ultimoLancamentoBanco = -1;
    private int _ultimaOperacaoBanco = -1;

    public FinBoletoStoneModulo()
    {
        // Built on the inherited DbContext, so the sequence lookups use the same context as this
        // class's own queries.
        funcoesGeraisModulo = new FuncoesGerais(DbContext);
    }
    /// <summary>
    /// The column aliases match FinBoletoStoneModel property names so the mapper can fill the
    /// model. The text stops after FROM so each caller appends its own WHERE.
    /// </summary>
    private readonly string _select = """
                                SELECT EMPRESA AS Empresa,
                                       REVENDA AS Revenda,
                                       TITULO AS Titulo,
                                       DUPLICATA AS Duplicata,  
                                       CLIENTE AS Cliente,
                                       TIPO AS Tipo,
                                       ID_BOLETO_STONE AS IdBoletoStone,
                                       STATUS_BOLETO_STONE AS StatusBoletoStone,
                                       OUR_NUMBER_STONE AS NossoNumeroStone,
                                       BARCODE_STONE AS CodigoDeBarrasStone
                                       FROM FIN_BOLETO_STONE 
                                """;

    /// <summary>
    /// The full title key. Its parameter names match the properties of FinTituloChaveModel and
    /// FinBoletoStoneModel, so either object can be passed as the parameter source.
    /// </summary>
    private readonly string _whereFinTituloChave = @"WHERE EMPRESA = :Empresa 
                                            AND REVENDA = :Revenda
                                            AND TITULO = :Titulo
                                            AND DUPLICATA = :Duplicata
                                            AND CLIENTE = :Cliente
                                            AND TIPO = :Tipo ";
    /// <summary>
    /// Each filter is added only when it is set: numbers must be greater than zero and strings must
    /// be non-empty, so zero or empty means no condition on that column. Numbers are written into
    /// the text, while Duplicata and Tipo are bound from Filtro. Example: Empresa 1, Tipo "CR" and
    /// everything else 0 or empty gives conditions on EMPRESA and TIPO only.
    /// </summary>
    public List<FinBoletoStoneModel> SelecionaTodosRegistros(FinTituloChaveModel Filtro)
    {
        // The always-true condition lets every optional filter below start with AND, whether or
        // not an earlier one was added.
        var sql = _select + " WHERE 1 = 1";

        if (Filtro.Empresa > 0)
        {
            sql += $"AND EMPRESA = {Filtro.Empresa} ";
        }
        if (Filtro.Revenda > 0)
        {
            sql += $"AND REVENDA = {Filtro.Revenda} ";
        }
        if (Filtro.Titulo > 0)
        {
            sql += $"AND TITULO = {Filtro.Titulo} ";
        }
        if (!string.IsNullOrEmpty(Filtro.Duplicata))
        {
            sql += "AND DUPLICATA = :Duplicata ";
        }
        if (Filtro.Cliente > 0)
        {
            sql += $"AND CLIENTE = {Filtro.Cliente} ";
        }
        if (!string.IsNullOrEmpty(Filtro.Tipo))
        {
            sql += "AND TIPO = :Tipo ";
        }

        return DbContext.ObterLista<FinBoletoStoneModel>(sql, Filtro);
    }
    /// <summary>
    /// Matches the whole six-column key, so it targets a single title's boleto row.
    /// </summary>
    public FinBoletoStoneModel SelecionaUmRegistro(FinTituloChaveModel Filtro)
    {
        var sql = _select ?? "";
        sql += _whereFinTituloChave;

        return DbContext.Obter<FinBoletoStoneModel>(sql, Filtro);
    }
    /// <summary>
    /// Looks up the row by Stone's boleto id. ExecutaPagamentoTitulo uses it to go from a paid
    /// boleto back to its title key.
    /// </summary>
    public FinBoletoStoneModel SelecionaRegistroPorId(string IdBoleto)
    {
        var sql = _select ?? "";
        sql += "WHERE ID_BOLETO_STONE = :IdBoleto";

        return DbContext.Obter<FinBoletoStoneModel>(sql, new { IdBoleto });
    }
    /// <summary>
    /// Looks up the row by the barcode that Stone returned.
    /// </summary>
    public FinBoletoStoneModel SelecionaRegistroPorCodigoDeBarras(string CodigoDeBarras)
    {
        var sql = _select ?? "";
        sql += "WHERE BARCODE_STONE = :CodigoDeBarras";

        return DbContext.Obter<FinBoletoStoneModel>(sql, new { CodigoDeBarras });
    }
    /// <summary>
    /// Writes the title key together with the four Stone fields in a single row.
    /// </summary>
    public void InsereRegistro(FinBoletoStoneModel Registro)
    {
        string sql = @"INSERT INTO FIN_BOLETO_STONE 
                            (EMPRESA, REVENDA,TITULO,DUPLICATA,CLIENTE,TIPO,ID_BOLETO_STONE,STATUS_BOLETO_STONE,OUR_NUMBER_STONE,BARCODE_STONE)
                            values
                            (:Empresa, :Revenda, :Titulo, :Duplicata, :Cliente, :Tipo, :IdBoletoStone, :StatusBoletoStone, :NossoNumeroStone, :CodigoDeBarrasStone) ";

        DbContext.Execute(sql, Registro);
    }
    /// <summary>
    /// Changes only the four Stone columns. The WHERE values come from the same object, so the key
    /// properties in Filtro must identify the existing row.
    /// </summary>
    public void AtualizaRegistro(FinBoletoStoneModel Filtro)
    {
        var sql = @"UPDATE FIN_BOLETO_STONE 
                            set ID_BOLETO_STONE = :IdBoletoStone,
                                STATUS_BOLETO_STONE = :StatusBoletoStone,
                                OUR_NUMBER_STONE = :NossoNumeroStone,
                                BARCODE_STONE = :CodigoDeBarrasStone ";

        sql += _whereFinTituloChave + " ";

        DbContext.Execute(sql, Filtro);
    }
    /// <summary>
    /// Deletes the row for the full title key and returns DbContext.Execute's result.
    /// </summary>
    public int DeletaRegisto(FinTituloChaveModel Filtro)
    {
        var sql = @"DELETE FROM FIN_BOLETO_STONE ";

        sql += _whereFinTituloChave + " ";

        return DbContext.Execute(sql, Filtro);
    }
    /// <summary>
    /// Deletes by the given boleto id, bound as :IdBoleto, and returns DbContext.Execute's result.
    /// </summary>
    public int DeletaPorId(string IdBoleto)
    {
        var sql = @"DELETE FROM FIN_BOLETO_STONE ";

        sql += "WHERE ID = :IdBoleto";

        return DbContext.Execute(sql, new { IdBoleto });
    }
    /// <summary>
    /// The local row is written only after EmitirBoleto returns, so its Stone fields always come
    /// from the emission response. If emission throws, nothing is inserted.
    /// </summary>
    public FinBoletoStoneModel CriaBoleto(FinTituloChaveModel Filtro, EmissaoBoletoStoneModel Payload)
    {
        StoneOpenBankingModulo openBankingModulo = new StoneOpenBankingModulo();

        EmissaoBoletoStoneResponse retornoBoleto = openBankingModulo.EmitirBoleto(Payload);

        var boletoRegistrado = MontaBoletoStoneModel(Filtro, retornoBoleto);

        InsereRegistro(boletoRegistrado);

        return boletoRegistrado;
    }
    /// <summary>
    /// Copies the title key from Chave and the Stone id, status, our number and barcode from the
    /// response into one model.
    /// </summary>
    private FinBoletoStoneModel MontaBoletoStoneModel(FinTituloChaveModel Chave, EmissaoBoletoStoneResponse Boleto)
    {
        return new FinBoletoStoneModel()
        {
            Empresa = Chave.Empresa,
            Revenda = Chave.Revenda,
            Titulo = Chave.Titulo,
            Tipo = Chave.Tipo,
            Duplicata = Chave.Duplicata,
            Cliente = Chave.Cliente,
            IdBoletoStone = Boleto.Id,
            StatusBoletoStone = Boleto.Status,
            NossoNumeroStone = Boleto.OurNumber,
            CodigoDeBarrasStone = Boleto.Barcode
        };
    }
    /// <summary>
    /// Takes the next OPERACAO number for the company and revenda and records it in GER_OPERACAO
    /// with the current time, inside the caller's transaction. It returns the number so the caller
    /// can stamp its own rows with it.
    /// </summary>
    int GeraOperacaoFinanceira(int Empresa, int Usuario, int iLcRevendaPagamento, System.Data.IDbTransaction Transacao)
    {
        int operacao = funcoesGeraisModulo.BuscaProximoNumeroTran(Empresa, iLcRevendaPagamento, "GER_OPERACAO", "OPERACAO", 1, "", 0, Transacao);
        string insertSql = @"INSERT INTO GER_OPERACAO
          (EMPRESA, REVENDA, OPERACAO, DTA_OPERACAO, DES_OPERACAO, USUARIO) 
            VALUES
          (:Empresa,:iLcRevendaPagamento,:Operacao ,:DATAOPERACAO, 'OPERACAO FINANCEIRA', :Usuario)";
        DbContext.Execute(insertSql, new
        {
            Empresa,
            iLcRevendaPagamento,
            Operacao = operacao,
            Usuario,
            DataOperacao = DateTime.Now
        }, Transacao);
        return operacao;
    }
    /// <summary>
    /// Returns the highest NRO_PAGAMENTO already used for this receivable title ('CR') plus one. It
    /// reads inside the transaction, so the value matches what the caller's insert will see.
    /// </summary>
    int BuscaProximoNumeroPagamento(int Empresa, int Revenda, float Titulo, int Cliente, String Duplicata, System.Data.IDbTransaction Transacao)
    {
        string sql = @"select max(nro_pagamento) from fin_titulo_pagamento
                           where empresa = :Empresa
                           and revenda = :Revenda
                           and titulo = :Titulo
                           and duplicata = :Duplicata
                           and cliente = :Cliente
                           and tipo = 'CR'";
        int? iLcPgto = DbContext.ObterScalar<int?>(sql, new
        {
            Empresa,
            Revenda,
            Titulo,
            Duplicata,
            Cliente
        }, Transacao);
        // MAX over no rows gives null, which counts as 0 here, so the first payment is number 1.
        // If payments 1 and 2 exist, the result is 3.
        return (iLcPgto != null ? (int)iLcPgto : 0) + 1;
    }
    /// <summary>
    /// Removes the payment row written by ExecutaPagamentoTitulo, matched by the title key plus the
    /// payment number and operation used there. It has no transaction because it runs after commit.
    /// Errors are logged and not thrown, so the caller's rethrow still carries the original error.
    /// </summary>
    private void DesfazPagamentoTitulo(FinTituloChaveModel Titulo, int Operacao, int NumeroPagamento)
    {
        try
        {
            var sql = @"DELETE FROM FIN_TITULO_PAGAMENTO
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND TITULO = :Titulo
                                AND DUPLICATA = :Duplicata
                                AND TIPO = :Tipo
                                AND CLIENTE = :Cliente
                                AND NRO_PAGAMENTO = :NroPagamento
                                AND OPERACAO = :Operacao";

            DbContext.Execute(sql, new
            {
                Titulo.Empresa,
                Titulo.Revenda,
                Titulo.Tipo,
                Titulo.Titulo,
                Titulo.Duplicata,
                Titulo.Cliente,
                NroPagamento = NumeroPagamento,
                Operacao
            });
        }
        catch (Exception Ex)
        {
            // The async log call is not awaited, so the method returns without waiting for the log
            // write.
            SisLogSingleton.GravarLogExcecaoAsync(new()
            {
                Descricao = "Erro ao desfazer pagamento do titulo.",
                Empresa = Titulo.Empresa,
                Revenda = Titulo.Revenda,
                Processo = DTO.Models.SisLog.EnumListaProcessos.FinCobranca,
                Operacao = (int)DTO.Models.SisLog.EnumListaOperacoes.SISLOG_OPERACAO_EXCECAO
            }, Ex);
        }
    }
    /// <summary>
    /// Reverses InsereLancamentoBanco using the numbers kept in the two fields. It matches the same
    /// fixed values that method wrote: duplicata "00", type "BC" and history number 1. Each delete
    /// has its own try, so the history delete is still attempted when the first one fails.
    /// </summary>
    private void DesfazLancamentoBanco(int Empresa, int Revenda, System.Data.IDbTransaction Transacao = null)
    {
        // Mirrors HistoricoLancamento = 1 in InsereLancamentoBanco, the only history number that
        // method writes.
        int nro_lancamento = 1;
        string sql;
        int cliente = -1;
        try
        {
            // The bank entry was written with the revenda's own client from GER_REVENDA, not the
            // title's client, so the delete must use the same lookup.
            cliente = BuscaClienteRevenda(Empresa, Revenda);
            sql = @"DELETE FROM FIN_TITULO  
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND DUPLICATA = :Duplicata
                                AND TITULO = :Lancamento
                                AND CLIENTE = :Cliente
                                AND OPERACAO = :Operacao";
            // The fields stay -1 when no bank entry was inserted in this payment, for example when
            // the value was zero or less. The delete is then skipped.
            if (_ultimoLancamentoBanco > -1)
            {
                DbContext.Execute(sql, new
                {
                    Empresa,
                    Revenda,
                    Cliente = cliente,
                    Duplicata = "00",
                    Lancamento = _ultimoLancamentoBanco,
                    Operacao = _ultimaOperacaoBanco
                }, Transacao);
            }
        }
        catch (Exception Ex)
        {
            SisLogSingleton.GravarLogExcecaoAsync(new()
            {
                Descricao = "Erro ao desfazer lançamento bancário.",
                Empresa = Empresa,
                Revenda = Revenda,
                Processo = DTO.Models.SisLog.EnumListaProcessos.FinCobranca,
                Operacao = (int)DTO.Models.SisLog.EnumListaOperacoes.SISLOG_OPERACAO_EXCECAO
            }, Ex);
        }
        try
        {
            sql = @"DELETE FROM FIN_HISTORICO_TITULO 
                    WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda
                        AND DUPLICATA = :Duplicata
                        AND TITULO = :Lancamento
                        AND CLIENTE = :Cliente
                        AND TIPO = :Tipo
                        AND NRO_LANCAMENTO = :NroLancamento";
            // Same guard as the first delete: without an inserted entry there is no history row to
            // remove.
            if (_ultimoLancamentoBanco > -1)
            {
                DbContext.Execute(sql, new
                {
                    Empresa,
                    Revenda,
                    Cliente = cliente,
                    Duplicata = "00",
                    Lancamento = _ultimoLancamentoBanco,
                    Tipo = "BC",
                    NroLancamento = nro_lancamento
                }, Transacao);
            }
        }
        catch (Exception Ex)
        {
            SisLogSingleton.GravarLogExcecaoAsync(new()
            {
                Descricao = "Erro ao desfazer histórico de lançamento bancário.",
                Empresa = Empresa,
                Revenda = Revenda,
                Processo = DTO.Models.SisLog.EnumListaProcessos.FinCobranca,
                Operacao = (int)DTO.Models.SisLog.EnumListaOperacoes.SISLOG_OPERACAO_EXCECAO
            }, Ex);
        }
    }
    /// <summary>
    /// Reads the customer name for the history record, inside the caller's transaction.
    /// </summary>
    string NomeCliente(int CodCliente, System.Data.IDbTransaction Transacao)
    {
        var sql = "SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = :CodCliente";
        return DbContext.Obter<string>(sql, new { CodCliente }, Transacao);
    }
    /// <summary>
    /// Returns the client code registered for the company and revenda. Bank entries use it as their
    /// CLIENTE.
    /// </summary>
    int BuscaClienteRevenda(int Empresa, int Revenda, System.Data.IDbTransaction Transacao = null)
    {
        var sql = "SELECT CLIENTE FROM GER_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

        return DbContext.ExecuteScalar<int>(sql, new { Empresa, Revenda }, Transacao);
    }
    /// <summary>
    /// Writes a bank entry as a FIN_TITULO row of type 'BC' with its own new operation, plus a
    /// FIN_HISTORICO_TITULO row that links it to the paid title. Everything runs inside the
    /// caller's transaction. The new numbers are stored in the fields for DesfazLancamentoBanco.
    /// </summary>
    void InsereLancamentoBanco(int Empresa, int Revenda, Historico HistoricoTitulo, decimal Valor, int Banco, int Grupo, int Transacao, System.DateTime DataCredito, System.DateTime LancamentoData, int iLcRevenda, int Usuario, System.Data.IDbTransaction transaction)
    {
        var exceptionString = "";
        int cliente = BuscaClienteRevenda(Empresa, Revenda, transaction);
        // A value of zero or less inserts nothing and leaves the undo fields at -1.
        if (Valor > 0)
        {
            System.DateTime dtLcto;
            // Ticks greater than zero means DataCredito is not the default DateTime, so the credit
            // date wins and LancamentoData is only the fallback. ExecutaPagamentoTitulo passes
            // today's date for both.
            if (DataCredito.Ticks > 0)
            {
                dtLcto = DataCredito;
            }
            else
            {
                dtLcto = LancamentoData;
            }
            // The entry's TITULO comes from the LANCA_BANCO sequence of FIN_TITULO for this
            // company and revenda.
            int lancaBanco = funcoesGeraisModulo.BuscaProximoNumeroTran(Empresa, Revenda, "FIN_TITULO", "LANCA_BANCO", 1, "", 0, transaction);
            // The bank entry gets its own GER_OPERACAO, separate from the operation stamped on the
            // payment row.
            int operacao = GeraOperacaoFinanceira(Empresa, Usuario, iLcRevenda, transaction);
            // Stored before the inserts run, so the undo targets exactly these numbers once the
            // transaction has committed.
            _ultimoLancamentoBanco = lancaBanco;
            _ultimaOperacaoBanco = operacao;

            string insert;
            // DataProc fills the issue, accounting and due dates. The entry is fixed as type 'BC',
            // status 'PT', receivable 'R', duplicata '00', with zero bonus, contribution,
            // hold-back and floor-plan values.
            insert = @"INSERT into  FIN_TITULO
                 (EMPRESA, REVENDA, TIPO, TIPO_COBRANCA, AUTORIZACAO, STATUS, TITULO, DUPLICATA, CLIENTE, OPERACAO, DEPARTAMENTO, USUARIO,
                 DTA_EMISSAO, DTA_CONTABIL, DTA_VENCIMENTO, PAGAR_RECEBER, HISTORICO, VAL_TITULO, BANCO, GRUPO, TRANSACAO, VAL_BONUS, 
                 VAL_CONTRIBUICAO, VAL_HOLD_BACK, VAL_FLOOR_PLAN, DTA_ULTIMA_ALTERACAO, DTA_CANCELAMENTO)
                 VALUES
                 ( :Empresa, :Revenda, 'BC', 'S', 'S', 'PT', :Lancamento, '00', :Cliente, :Operacao, null, :Usuario, :DataProc, :DataProc,
                   :DataProc, 'R', :Historico, :Valor, :Banco, :Grupo, :Transacao, :ValBonus, :ValContribuicao, :ValHoldBack, :ValFloorPlan,
                   :DataCredito, :LancamentoData)";
            try
            {
                DbContext.Execute(insert, new
                {
                    Empresa,
                    Revenda,
                    Lancamento = lancaBanco,
                    Operacao = operacao,
                    Cliente = cliente,
                    Usuario,
                    DataProc = dtLcto,
                    Historico = HistoricoTitulo.HistoricoString,
                    Valor,
                    Banco,
                    Grupo,
                    Transacao,
                    ValBonus = 0,
                    ValContribuicao = 0,
                    ValHoldBack = 0,
                    ValFloorPlan = 0,
                    DataCredito,
                    LancamentoData
                }, transaction);
            }
            catch (Exception e)
            {
                // The failure is collected instead of thrown, so the history insert is still
                // attempted and both messages reach the caller in one exception.
                exceptionString += "[Erro 2176] Erro ao inserir lançamento bancário.\n" + " Motivo : " + e.Message + "\n";
            }       
            // The history row keys on the bank entry (duplicata '00', type 'BC', number 1) and
            // points to the paid title as type 'CR', using the Historico fields built by the
            // caller.
            insert = @"insert into  FIN_HISTORICO_TITULO
                    (EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO, NRO_LANCAMENTO, EMPRESA_HISTORICO, REVENDA_HISTORICO, TITULO_HISTORICO,
                    DUPLICATA_HISTORICO, CLIENTE_HISTORICO, TIPO_HISTORICO, VAL_TITULO)
                    VALUES
                    (:Empresa, :Revenda, :Lancamento, '00', :Cliente , 'BC', :HistoricoLancamento, :EmpresaHistorico, :RevendaPagamento,:Titulo,
                     :Duplicata, :ClienteTitulo, 'CR', :Valor)";
            try
            {
                DbContext.Execute(insert, new
                {
                    Empresa,
                    Revenda,
                    Lancamento = lancaBanco,
                    Cliente = cliente,
                    HistoricoLancamento = 1,
                    EmpresaHistorico = HistoricoTitulo.Empresa,
                    RevendaPagamento = HistoricoTitulo.RevendaPagamento,
                    HistoricoTitulo.Titulo,
                    HistoricoTitulo.Duplicata,
                    ClienteTitulo = HistoricoTitulo.Cliente,
                    Valor
                }, transaction);
            }
            catch (Exception e)
            {
                exceptionString += "[Erro 2176] Erro ao inserir lançamento bancário.\n" + " Histórico do Titulo \n  Motivo : " + e.Message + "\n";
            }
            if (!string.IsNullOrEmpty(exceptionString))
            {
                // Throwing here makes ExecutaPagamentoTitulo roll back the payment row together
                // with any partly written bank entry.
                throw new Exception(exceptionString);
            }
        }
    }
    /// <summary>
    /// Settles the title behind a paid Stone boleto. It checks the title and its cross reference,
    /// writes the payment and bank entry in one transaction, then posts to accounting. If
    /// accounting fails, it removes what was committed and rethrows.
    /// </summary>
    public void ExecutaPagamentoTitulo(PagamentoTituloModel Pagamento)
    {
        // The boleto row found by Stone id provides the title key. When no row matches, the method
        // returns without doing anything.
        FinTituloChaveModel Titulo = SelecionaRegistroPorId(Pagamento.Id);

        if (Titulo != null)
        {
            var sqlFinTitulo = @"SELECT OPERACAO, DEPARTAMENTO, TIPO, TIPO_COBRANCA, CAIXA, BANCO, ORIGEM, 
                                VAL_TITULO, coalesce(TAXA_COBRANCA,0) TAXA_COBRANCA
                               FROM FIN_TITULO 
                                WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND TITULO = :Titulo
                                    AND DUPLICATA = :Duplicata
                                    AND TIPO = :Tipo
                                    AND CLIENTE = :Cliente";

            // Reads the title row as a column-name dictionary. The parsing below expects the row
            // to exist and OPERACAO, BANCO, VAL_TITULO and TAXA_COBRANCA to hold numbers.
            var ResultSqlFinTitulo = DbContext.ToDictionary(sqlFinTitulo, new
            {
                Titulo.Empresa,
                Titulo.Revenda,
                Titulo.Titulo,
                Titulo.Duplicata,
                Titulo.Tipo,
                Titulo.Cliente
            });

            // DEPARTAMENTO, CAIXA and ORIGEM become -1 when their text is empty. Example: a null
            // CAIXA gives null from ?.ToString(), IsNullOrEmpty is true, and Caixa is -1.
            dynamic origemTitulo = new
            {
                Operacao = int.Parse(ResultSqlFinTitulo["OPERACAO"].ToString()),
                Departamento = string.IsNullOrEmpty(ResultSqlFinTitulo["DEPARTAMENTO"].ToString()) ? -1 : int.Parse(ResultSqlFinTitulo["DEPARTAMENTO"].ToString()),
                TipoTitulo = Titulo.Tipo,
                TipoCobranca = ResultSqlFinTitulo["TIPO_COBRANCA"].ToString(),
                Caixa = string.IsNullOrEmpty(ResultSqlFinTitulo["CAIXA"]?.ToString()) ? -1 : int.Parse(ResultSqlFinTitulo["CAIXA"].ToString()),
                Banco = int.Parse(ResultSqlFinTitulo["BANCO"].ToString()),
                Origem = string.IsNullOrEmpty(ResultSqlFinTitulo["ORIGEM"]?.ToString()) ? -1 : int.Parse(ResultSqlFinTitulo["ORIGEM"].ToString()),
                VAL_TITULO = decimal.Parse(ResultSqlFinTitulo["VAL_TITULO"].ToString()),
                TAXA_COBRANCA = decimal.Parse(ResultSqlFinTitulo["TAXA_COBRANCA"].ToString())
            };

            // Asks accounting for the cross reference of a receivable ('CR') payment ('PG'), using
            // the title's bank, origin and collection type. A refCruzada of -1 means none was
            // found.
            BuscaRefCruzadaResponse refCruzada = new ContabilidadeModulo().BuscaCruzada(Titulo.Empresa, Titulo.Revenda, -1,
                            origemTitulo.Banco, origemTitulo.Origem, "CR", "PG", origemTitulo.TipoCobranca, "", Pagamento.Usuario);

            if (refCruzada.refCruzada != -1)
            {
                int RevendaIntegracao = refCruzada.revendaIntegracao;
                int iLcLancamentoGeral = -1;
                int NumeroPagamentoTitulo = -1;
                // Cleared so a later undo cannot hit a bank entry left over from an earlier
                // payment on this instance.
                _ultimoLancamentoBanco = -1;
                _ultimaOperacaoBanco = -1;
                // The transaction covers the operation number, the payment number, the payment
                // insert and the bank entry. It does not cover the accounting step below.
                var transaction = DbContext.BeginTrasaction();

                try
                {

                    // This operation number is stamped on the payment row and later passed to
                    // accounting and to DesfazPagamentoTitulo.
                    iLcLancamentoGeral = GeraOperacaoFinanceira(Titulo.Empresa, Pagamento.Usuario, Titulo.Revenda, transaction);
                    NumeroPagamentoTitulo = BuscaProximoNumeroPagamento(Titulo.Empresa, Titulo.Revenda, Titulo.Titulo, Titulo.Cliente, Titulo.Duplicata, transaction);

                    // Both the payment date and the accounting date are the payment's date with
                    // the time removed. ValorEncargo (0) fills VAL_MULTA and CAIXA is written as
                    // null.
                    object sqlParams = new
                    {
                        Empresa = Titulo.Empresa,
                        Revenda = Titulo.Revenda,
                        Cliente = Titulo.Cliente,
                        Duplicata = Titulo.Duplicata,
                        Titulo = Titulo.Titulo,
                        Tipo = Titulo.Tipo,
                        NumeroPagamento = NumeroPagamentoTitulo,
                        TipoCobranca = origemTitulo.TipoCobranca,
                        Departamento = origemTitulo.Departamento,
                        Banco = origemTitulo.Banco,
                        DataPagamento = Pagamento.DataPagamento.Date,
                        DataCompensacao = Pagamento.DataPagamento.Date,
                        ValorTitulo = Pagamento.Valor,
                        ValorAcrescimo = Pagamento.ValorAcrescimo,
                        ValorEncargo = 0,
                        ValorDesconto = Pagamento.ValorDesconto,
                        ValorHoldBack = 0,
                        ValorContribuicao = 0,
                        ValorBonus = 0,
                        ValorFloorPlan = 0,
                        RevendaPagamento = Titulo.Revenda,
                        Operacao = iLcLancamentoGeral,
                        Usuario = Pagamento.Usuario,
                        Grupo = Pagamento.Grupo,
                        Transacao = Pagamento.Transacao,
                        ReferenciaCruzada = refCruzada.refCruzada,
                        ValorCartorio = 0,
                        RevendaIntegracao,
                        ValPisSt = 0,
                        ValCofinsSt = 0,
                        ValCsllSt = 0
                    };

                    string sqlFinTituloPagamento = @"INSERT INTO FIN_TITULO_PAGAMENTO (
                             EMPRESA, 
                             REVENDA, 
                             TITULO,
                             DUPLICATA, 
                             CLIENTE, 
                             TIPO,
                             NRO_PAGAMENTO, 
                             TIPO_COBRANCA, 
                             DEPARTAMENTO,
                             CAIXA, 
                             BANCO,     
                             DTA_PAGAMENTO, 
                             DTA_CONTABIL,
                             VAL_PAGAMENTO, 
                             VAL_ACRESCIMO, 
                             VAL_DESCONTO,
                             VAL_MULTA, 
                             VAL_HOLD_BACK,
                             VAL_CONTRIBUICAO,
                             VAL_BONUS,
                             VAL_FLOOR_PLAN,
                             REVENDA_PAGAMENTO, 
                             OPERACAO,
                             USUARIO, 
                             GRUPO,
                             TRANSACAO,
                             REFCRUZADA, 
                             VAL_DESPESAS_CARTORIO, 
                             REVENDA_REFCRUZADA, 
                             VAL_PIS_SUBST_TRIBUTARIA, 
                             VAL_COFINS_SUBST_TRIBUTARIA, 
                             VAL_CSLL_SUBST_TRIBUTARIA)
                        VALUES(
                             :Empresa,
                             :Revenda,
                             :Titulo,
                             :Duplicata,
                             :Cliente,
                             :Tipo,
                             :NumeroPagamento,
                             :TipoCobranca,
                             :Departamento,
                             null,
                             :Banco,
                             :DataPagamento,
                             :DataCompensacao,
                             :ValorTitulo,
                             :ValorAcrescimo,
                             :ValorDesconto,
                             :ValorEncargo,
                             :ValorHoldBack,
                             :ValorContribuicao,
                             :ValorBonus,
                             :ValorFloorPlan,
                             :RevendaPagamento,
                             :Operacao,
                             :Usuario,
                             :Grupo,
                             :Transacao,
                             :ReferenciaCruzada,
                             :ValorCartorio,
                             :RevendaIntegracao,
                             :ValPisSt,
                             :ValCofinsSt,
                             :ValCsllSt)";
                    DbContext.Execute(sqlFinTituloPagamento, sqlParams, transaction);

                    Historico HistoricoTitulo = new()
                    {
                        Cliente = Titulo.Cliente,
                        Empresa = Titulo.Empresa,
                        RevendaPagamento = Titulo.Revenda,
                        Duplicata = Titulo.Duplicata,
                        Titulo = Titulo.Titulo,
                        NomeCliente = NomeCliente(Titulo.Cliente, transaction),
                        dLcVal = Pagamento.Valor
                    };

                    // The bank entry uses the paid amount and today's date for both the credit
                    // date and the fallback date.
                    InsereLancamentoBanco(Titulo.Empresa, Titulo.Revenda, HistoricoTitulo, Pagamento.Valor, origemTitulo.Banco, Pagamento.Grupo, Pagamento.Transacao, System.DateTime.Now.Date, System.DateTime.Now.Date, Titulo.Revenda, Pagamento.Usuario, transaction);
                    // Commits only after the payment row and both bank rows are written.
                    transaction.Commit();
                }
                catch (Exception)
                {
                    // A failed rollback is only logged. The bare throw then rethrows the original
                    // exception with its stack trace.
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception e)
                    {
                        SisLogSingleton.GravarLogExcecaoAsync(new()
                        {
                            Descricao = "Erro ao realizar rollback",
                            Processo = DTO.Models.SisLog.EnumListaProcessos.FinCobranca,
                            Operacao = (int)DTO.Models.SisLog.EnumListaOperacoes.SISLOG_OPERACAO_EXCECAO
                        }, e);
                    }

                    throw;
                }

                // Accounting runs after commit, so its failure cannot roll back. The catch below
                // removes the committed rows one by one instead.
                try
                {
                    // Text passed to the accounting call in the form "RE;<current
                    // time>;CR;<user>".
                    string pMensagemErroIntegracao = $"RE;{System.DateTime.Now};CR;{Pagamento.Usuario}";

                    var validacaointegracao = new ContabilidadeModulo().LancaContabilidade(Titulo.Empresa, Titulo.Revenda, Pagamento.Usuario, iLcLancamentoGeral, origemTitulo.Operacao, "P"
                        , pMensagemErroIntegracao, 0, Titulo.Duplicata, refCruzada.refCruzada, Titulo.ToString());
                    // Status 0 counts as success. The title is then marked ENVIADO = 2 with status
                    // 'PT', and its type is fixed as 'CR' in the filter. This update runs outside
                    // any transaction.
                    if (validacaointegracao.status == 0)
                    {
                        string sqlUpdateTitulo = $@"UPDATE FIN_TITULO SET ENVIADO = 2, STATUS = :Status WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TITULO = :Titulo
                        AND DUPLICATA = :Duplicata AND CLIENTE = :Cliente AND TIPO = :Tipo";
                        DbContext.Execute(sqlUpdateTitulo,
                            new
                            {
                                Titulo.Empresa,
                                Titulo.Revenda,
                                Titulo.Titulo,
                                Titulo.Duplicata,
                                Titulo.Cliente,
                                Status = "PT",
                                Tipo = "CR"
                            });
                    }
                    else
                    {
                        // Any other status is turned into an exception so the catch below undoes
                        // the bank entry and the payment.
                        throw new Exception("Erro: integração contábil");
                    }
                }
                catch (Exception)
                {
                    // The bank entry is removed first, then the payment row. Both run without a
                    // transaction and log their own errors, so the rethrow below always reports
                    // the accounting failure.
                    DesfazLancamentoBanco(Titulo.Empresa, Titulo.Revenda);
                    DesfazPagamentoTitulo(Titulo, iLcLancamentoGeral, NumeroPagamentoTitulo);
                    throw;
                }
            }
            else
            {
                // No cross reference means nothing is written. The message includes both texts
                // returned by BuscaCruzada.
                throw new Exception("Referencia cruzada não encontrada: " + refCruzada.mensagem + " - " + refCruzada.vMensagemErro);
            }
        }
    }
}
