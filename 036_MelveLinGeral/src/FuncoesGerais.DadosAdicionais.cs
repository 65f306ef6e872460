/*
 * Helper routines of the FuncoesGerais module cover several jobs. They decide whether an SMS
 * should be sent for a dealer and client, look up a function description, and compute scheduling
 * tolerance dates from the business calendar. They also pad text, write a simple text file, and
 * prorate freight, insurance, packaging and financial charges across item lists. Both
 * RateioDadosAdicionais overloads read the header amounts through GetFatDadoAdicional, split them
 * in proportion to each item's net value, then push any rounding leftover onto the first item that
 * already holds a share. Instance methods query through the inherited DbContext and accept an
 * optional transaction, while the static ones go through the Conexao singleton.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System.Data;

namespace MelveLin.Geral;

public partial class FuncoesGerais : BaseModulo
{
    /// <summary>
    /// Returns true only when the event flag selected by TipoSMS is "S" in CAC_PARAMETRO for this
    /// Empresa and Revenda and, for every event except budget, the OS type in TipoOS is also
    /// enabled.
    /// </summary>
    public bool SMSConfigurado(int Empresa, int Revenda, string TipoSMS, string TipoOS, IDbTransaction transaction = null)
    {
        string sql = @"select SMS_ABERTURA_OS,
                            SMS_INICIO_OS,
                            SMS_CONCLUSAO_OS,
                            SMS_PECA_REQ,
                            SMS_ORCAMENTO,
                            SMS_SEGURO,
                            SMS_REVISAO,
                            SMS_ANIVER,
                            SMS_RECALL,
                            SMS_AGENDA,
                            SMS_ENTREGA_VEI, 
                            SMS_OS_INTERNA,
                            SMS_OS_EXTERNA,
                            SMS_OS_REVISAO,
                            SMS_OS_GARANTIA
                       from CAC_PARAMETRO 
                      where EMPRESA = :Empresa
                        and REVENDA = :Revenda ";

        // One row holds every flag. VerificaTipoOS reads the SMS_OS_* columns from this same
        // dictionary, so those columns must stay in the select list.
        IDictionary<string, object> table = DbContext.ToDictionary(sql, new { Empresa, Revenda }, transaction);

        // Each single-letter event code maps to one flag column. Matching is exact and
        // case-sensitive, and a code not listed here falls through to false.
        switch (TipoSMS)
        {
            case "A":
                if (table["SMS_ABERTURA_OS"]?.ToString() == "S")
                    return VerificaTipoOS(TipoOS, table);
                break;
            case "I":
                if (table["SMS_INICIO_OS"]?.ToString() == "S")
                    return VerificaTipoOS(TipoOS, table);
                break;
            case "C":
                if (table["SMS_CONCLUSAO_OS"]?.ToString() == "S")
                    return VerificaTipoOS(TipoOS, table);
                break;
            case "P":
                if (table["SMS_PECA_REQ"]?.ToString() == "S")
                    return VerificaTipoOS(TipoOS, table);
                break;
            // A budget SMS depends only on its own flag. The OS type is not checked here, so
            // TipoOS is ignored for "O".
            case "O":
                return table["SMS_ORCAMENTO"]?.ToString() == "S";
            case "S":
                if (table["SMS_SEGURO"]?.ToString() == "S")
                    return VerificaTipoOS(TipoOS, table);

                break;
            case "R":
                if (table["SMS_REVISAO"]?.ToString() == "S")
                    return VerificaTipoOS(TipoOS, table);

                break;
            case "N":
                if (table["SMS_ANIVER"]?.ToString() == "S")
                    return VerificaTipoOS(TipoOS, table);

                break;
            case "E":
                if (table["SMS_RECALL"]?.ToString() == "S")
                    return VerificaTipoOS(TipoOS, table);

                break;
            case "G":
                if (table["SMS_AGENDA"]?.ToString() == "S")
                    return VerificaTipoOS(TipoOS, table);

                break;
            case "T":
                if (table["SMS_ENTREGA_VEI"]?.ToString() == "S")
                    return VerificaTipoOS(TipoOS, table);

                break;
        }
        // Reached when the event flag is not "S" or TipoSMS is not one of the handled codes. A
        // null column value also lands here, because null never equals "S".
        return false;
    }

    /// <summary>
    /// Two gates apply, both required: the dealer-level ENVIAR_MENSAGEM_SMS flag and the client's
    /// own ACEITA_SMS flag. The phone parts are filled only when both are "S".
    /// </summary>
    public bool SMSCliente(int Empresa, int Revenda, int Cliente, ref int CodPais, ref int DDD, ref int Celular, IDbTransaction transaction = null)
    {
        var retorno = false;

        string sql = "Select ENVIAR_MENSAGEM_SMS from CAC_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

        // If the dealer has SMS sending switched off, the client record is never read.
        var mensagemSms = DbContext.ExecuteScalar<string>(sql, new { Empresa, Revenda }, transaction);

        if (mensagemSms == "S")
            retorno = true;

        if (retorno)
        {
            sql = "select ACEITA_SMS, PAIS_CELULAR, DDD_CELULAR, CELULAR from FAT_CLIENTE where CLIENTE = :Cliente";
            var table = DbContext.ToDictionary(sql, new { Cliente }, transaction);

            // The phone fields are copied only for a client who accepts SMS. The ref arguments
            // keep whatever the caller passed when false is returned.
            if (table["ACEITA_SMS"].ToString() == "S")
            {
                // A null country code falls back to "0" before conversion, so a client with no
                // country gets 0. DDD and CELULAR have no such fallback.
                CodPais = (table["PAIS_CELULAR"]?.ToString() ?? "0").ToInt();
                DDD = table["DDD_CELULAR"].ToString().ToInt();
                Celular = table["CELULAR"].ToString().ToInt();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks the OS-type letters in the fixed order I, E, G, R, and the first letter present in
    /// TpOS decides the answer alone. For example, "IG" consults only SMS_OS_INTERNA, even if
    /// SMS_OS_GARANTIA is "S".
    /// </summary>
    public bool VerificaTipoOS(string TpOS, IDictionary<string, object> table)
    {
        if (TpOS.IndexOf('I') > -1)
            return table["SMS_OS_INTERNA"].ToString() == "S";

        if (TpOS.IndexOf('E') > -1)
            return table["SMS_OS_EXTERNA"].ToString() == "S";

        if (TpOS.IndexOf('G') > -1)
            return table["SMS_OS_GARANTIA"].ToString() == "S";

        // Revision is checked last. A TpOS containing none of the four letters returns false.
        return TpOS.IndexOf('R') > -1 && table["SMS_OS_REVISAO"].ToString() == "S";
    }

    /// <summary>
    /// Returns DES_FUNCAO for the given code, or the fixed text "FUNÇÃO NÃO ENCONTRADA" when the
    /// query gives null, empty or blank.
    /// </summary>
    public string BuscaDescricaoFuncao(int funcao, IDbTransaction transaction = null)
    {
        string sql = "select DES_FUNCAO from GER_FUNCAO where FUNCAO = :funcao ";
        var retorno = DbContext.ObterScalar<string>(sql, new { funcao }, transaction);

        if (string.IsNullOrWhiteSpace(retorno))
            retorno = "FUNÇÃO NÃO ENCONTRADA";

        return retorno;
    }

    /// <summary>
    /// Counts business days forward from dataProcessamento. The pre and LEM tolerance dates become
    /// the Nth normal calendar date after it, where N is each parameter from OFI_PARAMETRO.
    /// Problems are appended to Mensagem rather than thrown.
    /// </summary>
    public void AtualizarDataTolerancia(int empresa, int revenda, DateTime dataProcessamento, ref DateTime dataToleranciaPre, ref DateTime dataToleranciaLem, ref string Mensagem)
    {
        // The database kind is passed to DataPSql so that the processing date is written as a
        // literal in the matching SQL dialect.
        string xBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
        var sql = @"SELECT AGENDA_DIAS_TOLER_PRE AgendaDiasTolerPre,
                                AGENDA_DIAS_TOLER_LEM AgendaDiasTolerLem
                         FROM OFI_PARAMETRO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";
        var parametros = DbContext.Obter<ConsultaLocModel>(sql, new { empresa, revenda });
        var xDiasCalcPre = parametros.AgendaDiasTolerPre;
        var xDiasCalcLem = parametros.AgendaDiasTolerLem;
        DateTime? dat1 = null;
        // Lists only dates strictly after the processing date with TIPO_DA_DATA 'N', in ascending
        // order, so that list position equals the business-day count.
        sql = @"SELECT DTA_CALENDARIO FROM GER_CALENDARIO
                          WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND DTA_CALENDARIO > " + CNPUtils.DataPSql(dataProcessamento, xBanco) + @"
                            AND TIPO_DA_DATA = 'N'
                          ORDER BY 1";
        var lDatas = DbContext.ObterListaScalar<DateTime?>(sql, new { empresa, revenda });
        var lCount = lDatas.Count;
        var lResultado = true;
        // The list must hold at least as many dates as the larger of the two counts. Otherwise the
        // text is appended to Mensagem, the calculation is skipped, and both ref dates stay
        // unchanged.
        if (lCount < Math.Max(xDiasCalcPre, xDiasCalcLem))
        {
            Mensagem += "O calendário do Apollo para o próximo mês não está cadastrado.\r\n" +
                        "Acesse Apollo > Configuração > Cadastros > Calendário, e inclua os dados solicitados.";
            lResultado = false;
        }

        DateTime? dataToleranciaPreCalculada = null;
        DateTime? dataToleranciaLemCalculada = null;

        if (lResultado)
        {
            // Stepping the counter down N times leaves dat1 on the Nth list entry. For example,
            // with a Friday processing date, dates Mon, Tue, Wed and a count of 2, the pre date
            // becomes Tue.
            var linha = 0;
            while (xDiasCalcPre > 0)
            {
                xDiasCalcPre--;
                dat1 = lDatas[linha].Value;
                linha++;
            }

            if (dat1.HasValue)
                dataToleranciaPreCalculada = dat1.Value;

            linha = 0;
            while (xDiasCalcLem > 0)
            {
                xDiasCalcLem--;
                dat1 = lDatas[linha].Value;
                linha++;
            }

            if (dat1.HasValue)
                dataToleranciaLemCalculada = dat1.Value;

        }
        
        // The ref dates are overwritten only when a value was computed. With a pre count of 0 the
        // loop never runs and dataToleranciaPre keeps the caller's value.
        if (dataToleranciaPreCalculada != null)
            dataToleranciaPre = dataToleranciaPreCalculada.Value;

        if (dataToleranciaLemCalculada != null)
            dataToleranciaLem = dataToleranciaLemCalculada.Value;
    }

    /// <summary>
    /// Trims PString and pads it on the right with spaces up to NrPosicoes characters. For example,
    /// " AB " with 5 gives "AB   ".
    /// </summary>
    public static string AlinhaEsq(string PString, int NrPosicoes)
    {

        string ret = "";
        int tam = PString.Trim().Length;

        // When the trimmed text is already as long as or longer than NrPosicoes, the loop does not
        // run and the text is returned without truncation.
        for (int i = 1; i <= NrPosicoes - tam; i++)
        {
            ret = ret + " ";
        }

        return PString.Trim() + ret;

    }

    /// <summary>
    /// A missing file is created holding only Titulo, and later calls append Mensagem. A null or
    /// empty Arquivo does nothing.
    /// </summary>
    public static void AjustaArquivo(string Arquivo, string Titulo, string Mensagem)
    {

        try
        {
            if (string.IsNullOrEmpty(Arquivo) == false)
            {
                //Verificar se arquivo ja existe
                if (!File.Exists(Arquivo))
                {
                    //cria um novo de texto 
                    StreamWriter log = new StreamWriter(Arquivo);
                    // Write adds no line break, so callers must include their own line endings in
                    // Titulo and Mensagem.
                    log.Write(Titulo);
                    log.Close();
                }
                else
                {
                    // On this branch Titulo is ignored and only Mensagem is appended to the end of
                    // the existing file.
                    StreamWriter log1 = File.AppendText(Arquivo);
                    log1.Write(Mensagem);
                    log1.Close();
                }
            }
        }
        catch (Exception ex)
        {
            // Every I/O error is rethrown as BeltaroException carrying the original message and
            // the inner exception's message, if any.
            throw new BeltaroException(ex.Message, ex.InnerException?.Message, statusCode: null, source: null);
        }

    }

    /// <summary>
    /// Realiza o rateio de valores adicionais por item
    /// </summary>
    /// <param name="contato">Nr da 
    /// OS de Oficina</param>
    /// <param name="origem">Origem do item: B-Peça de Balcao, 
    //-Locação
    //-Pendencia do Dowtown
    //-Movimento Diário da Oficina
    //-Pendência da Oficina
    //-Pendencia Mecânica
    //-Serviço Interno    
    /// <param name="valorTotalPecas">Valor Total dos Itens de Peças</param>
    /// <param name="quantidadeQTde">QL-Quantidade maior que Zero. QT-Quantidade igual a Zero</param>
    public static void RateioDadosAdicionais(int empresa, int revenda, long contato, string origem, double valorTotalPecas, string quantidadeQTde, List<PecPecaBalcaoModel> itensParaRateio = null)
    {
        // Debug logs record the parameters, the header amounts and each item before and after its
        // share, so a proration can be traced afterwards.
        SisLogSingleton.GravarLogAsync(
            new SisLogBaseModel
            {
                Descricao = $"FuncoesGerais.RateioDadosAdicionais: parâmetros: {JsonConvert.SerializeObject(new { empresa, revenda, contato, origem, valorTotalPecas, quantidadeQTde })}",
                Processo = EnumListaProcessos.MetodosGerais,
                Operacao = MelveLin.SisLog.Enums.EnumOperacaoAcao.PROCESSAMENTO
            },
            EnumListaSeveridades.Debug);

        // These running sums gather what was actually handed out per charge. They are compared
        // with the header amounts later to find rounding leftovers.
        decimal rateadoFrete = 0;
        decimal rateadoSeguro = 0;
        decimal rateadoEncargosFinanceiros = 0;
        decimal rateadoEmbalagem = 0;
        // Outside "QL" mode the base for the proportion is the caller's valorTotalPecas as given.
        double totaldeitensparaRateio = valorTotalPecas;
        // When no FAT_DADO_ADICIONAL row exists, an empty model is used. Every amount then reads
        // as zero and each item's share becomes 0.
        FatDadosAdicionaisRateioModel fatDadoAdicional = GetFatDadoAdicional(empresa, revenda, contato, origem) ?? new FatDadosAdicionaisRateioModel();
        
        SisLogSingleton.GravarLogAsync(
            new SisLogBaseModel
            {
                Descricao = $"FuncoesGerais.RateioDadosAdicionais: fatDadoAdicional: {JsonConvert.SerializeObject(fatDadoAdicional)}",
                Processo = EnumListaProcessos.MetodosGerais,
                Operacao = MelveLin.SisLog.Enums.EnumOperacaoAcao.PROCESSAMENTO
            },
            EnumListaSeveridades.Debug);

        // In "QL" mode the base is recomputed from the items themselves. The header amounts are
        // first cut down to the fraction of the order these items represent.
        if (quantidadeQTde == "QL")
        {
            totaldeitensparaRateio = 0;
            foreach (var item in itensParaRateio)
            {
                // Each item contributes its net value, quantity times unit price minus discount,
                // rounded with RoundToCNP(-2), the same value later used as its weight.
                totaldeitensparaRateio += CNPUtils.RoundToCNP(Convert.ToDouble(item.Quantidade * item.ValUnitario - item.ValDesconto), -2);
            }

            // A zero item total leaves the header amounts unscaled and skips distribution, which
            // avoids dividing by zero later.
            if (CNPUtils.CompareValue(Convert.ToDecimal(totaldeitensparaRateio), decimal.Zero, 0.001) != 0)
            {
                // Scaling happens only when these items are a strict part of valorTotalPecas. For
                // example, items worth 400 out of 1000 turn a freight of 50 into 20.
                if (totaldeitensparaRateio < Convert.ToDouble(valorTotalPecas))
                {
                    if (fatDadoAdicional.ValorFrete.GetValueOrDefault(decimal.Zero) > decimal.Zero)
                    {
                        // The multiply and divide by 100.0 cancel, so the factor is itemsTotal /
                        // valorTotalPecas. Only charges greater than zero are rescaled.
                        fatDadoAdicional.ValorFrete = Convert.ToDecimal(CNPUtils.RoundToCNP(totaldeitensparaRateio * 100.0 / valorTotalPecas / 100.0 * fatDadoAdicional.ValorFrete.ToDouble(), -2));
                    }

                    if (fatDadoAdicional.ValorSeguro.GetValueOrDefault(decimal.Zero) > decimal.Zero)
                    {
                        fatDadoAdicional.ValorSeguro = Convert.ToDecimal(CNPUtils.RoundToCNP(totaldeitensparaRateio * 100.0 / valorTotalPecas / 100.0 * fatDadoAdicional.ValorSeguro.ToDouble(), -2));
                    }

                    if (fatDadoAdicional.ValorEncFinanceiros.GetValueOrDefault(decimal.Zero) > decimal.Zero)
                    {
                        fatDadoAdicional.ValorEncFinanceiros = Convert.ToDecimal(CNPUtils.RoundToCNP(totaldeitensparaRateio * 100.0 / valorTotalPecas / 100.0 * fatDadoAdicional.ValorEncFinanceiros.ToDouble(), -2));
                    }

                    if (fatDadoAdicional.ValorEmbalagem.GetValueOrDefault(decimal.Zero) > decimal.Zero)
                    {
                        fatDadoAdicional.ValorEmbalagem = Convert.ToDecimal(CNPUtils.RoundToCNP(totaldeitensparaRateio * 100.0 / valorTotalPecas / 100.0 * fatDadoAdicional.ValorEmbalagem.ToDouble(), -2));
                    }
                }
            }
            SisLogSingleton.GravarLogAsync(
                new SisLogBaseModel
                {
                    Descricao = $"FuncoesGerais.RateioDadosAdicionais: valortotalPecaslocal + fatDadoAdicional atualizado: {JsonConvert.SerializeObject(new {totaldeitensparaRateio, fatDadoAdicional})}",
                    Processo = EnumListaProcessos.MetodosGerais,
                    Operacao = MelveLin.SisLog.Enums.EnumOperacaoAcao.PROCESSAMENTO
                },
                EnumListaSeveridades.Debug);

        }

        // Distribution runs only for a nonzero base, so each item's weight can be divided by it.
        if (CNPUtils.CompareValue(Convert.ToDecimal(totaldeitensparaRateio), decimal.Zero, 0.001) != 0)
        {

            foreach (var item in itensParaRateio) //Distribuindo os Valores de Frete Seguro e Embalagem por Itens
            {
                double rateadoItem = 0;
                // This weight must be computed exactly as in the "QL" sum so that the weights add
                // up to the base.
                rateadoItem = CNPUtils.RoundToCNP((double)(item.Quantidade * item.ValUnitario) - (double)item.ValDesconto, -2);

                SisLogSingleton.GravarLogAsync(
                    new SisLogBaseModel
                    {
                        Descricao = $"FuncoesGerais.RateioDadosAdicionais: Rateio - valores: {JsonConvert.SerializeObject(new {item.ItemEstoque, item.Quantidade, item.ValUnitario, item.ValDesconto, item.ValorFrete, item.ValorSeguro, item.ValEmbalagem, item.ValEncargosFinanceiros, rateadoItem })}",
                        Processo = EnumListaProcessos.MetodosGerais,
                        Operacao = MelveLin.SisLog.Enums.EnumOperacaoAcao.PROCESSAMENTO
                    },
                    EnumListaSeveridades.Debug);

                // The share equals weight / base times the header amount. For example, items of
                // 100 and 300 over a base of 400 with freight 20 receive 5 and 15.
                item.ValorFrete = (decimal?)CNPUtils.RoundToCNP(rateadoItem * 100.0 / totaldeitensparaRateio / 100.0 * Convert.ToDouble(fatDadoAdicional.ValorFrete.GetValueOrDefault(decimal.Zero)), -2);
                rateadoFrete += item.ValorFrete.GetValueOrDefault(decimal.Zero);

                item.ValorSeguro = (decimal?)CNPUtils.RoundToCNP(rateadoItem * 100.0 / totaldeitensparaRateio / 100.0 * Convert.ToDouble(fatDadoAdicional.ValorSeguro.GetValueOrDefault(decimal.Zero)), -2);
                rateadoSeguro += item.ValorSeguro.GetValueOrDefault(decimal.Zero);

                item.ValEmbalagem = (decimal?)CNPUtils.RoundToCNP(rateadoItem * 100.0 / totaldeitensparaRateio / 100.0 * Convert.ToDouble(fatDadoAdicional.ValorEmbalagem.GetValueOrDefault(decimal.Zero)), -2);
                rateadoEmbalagem += item.ValEmbalagem.GetValueOrDefault(decimal.Zero);

                item.ValEncargosFinanceiros = (decimal?)CNPUtils.RoundToCNP(rateadoItem * 100.0 / totaldeitensparaRateio / 100.0 * Convert.ToDouble(fatDadoAdicional.ValorEncFinanceiros.GetValueOrDefault(decimal.Zero)), -2);
                rateadoEncargosFinanceiros += item.ValEncargosFinanceiros.GetValueOrDefault(decimal.Zero);

                // Each item is handed to AtualizaDadosAdicionaisPecPecaBalcao right after its
                // shares are set, before any rounding leftover has been applied.
                SisLogSingleton.GravarLogAsync(
                    new SisLogBaseModel
                    {
                        Descricao = $"FuncoesGerais.RateioDadosAdicionais: Rateio - valores atualizados: {JsonConvert.SerializeObject(new {item.ItemEstoque, item.Quantidade, item.ValUnitario, item.ValDesconto, item.ValorFrete, item.ValorSeguro, item.ValEmbalagem, item.ValEncargosFinanceiros, rateadoItem })}",
                        Processo = EnumListaProcessos.MetodosGerais,
                        Operacao = MelveLin.SisLog.Enums.EnumOperacaoAcao.PROCESSAMENTO
                    },
                    EnumListaSeveridades.Debug);
                // se o valor não bateu, vai ter que ajustar na mão depois
                AtualizaDadosAdicionaisPecPecaBalcao(item, contato);
            }
        }

        // A leftover is kept only when the header amount and the sum of the rounded shares differ
        // beyond the 0.005 tolerance passed to CompareValue.
        decimal diferencaFrete = 0;
        decimal diferencaSeguro = 0;
        decimal diferencaEmbalagem = 0;
        decimal diferencaEncargosFinanceiros = 0;

        if (CNPUtils.CompareValue(fatDadoAdicional.ValorFrete.GetValueOrDefault(decimal.Zero), rateadoFrete, 0.005) != 0)
            diferencaFrete = fatDadoAdicional.ValorFrete.GetValueOrDefault(decimal.Zero) - rateadoFrete;

        if (CNPUtils.CompareValue(fatDadoAdicional.ValorSeguro.GetValueOrDefault(decimal.Zero), rateadoSeguro, 0.005) != 0)
            diferencaSeguro = fatDadoAdicional.ValorSeguro.GetValueOrDefault(decimal.Zero) - rateadoSeguro;

        if (CNPUtils.CompareValue(fatDadoAdicional.ValorEmbalagem.GetValueOrDefault(decimal.Zero), rateadoEmbalagem, 0.005) != 0)
            diferencaEmbalagem = fatDadoAdicional.ValorEmbalagem.GetValueOrDefault(decimal.Zero) - rateadoEmbalagem;

        if (CNPUtils.CompareValue(fatDadoAdicional.ValorEncFinanceiros.GetValueOrDefault(decimal.Zero), rateadoEncargosFinanceiros, 0.005) != 0)
            diferencaEncargosFinanceiros = fatDadoAdicional.ValorEncFinanceiros.GetValueOrDefault(decimal.Zero) - rateadoEncargosFinanceiros;

        // For example, shares summing to 9.99 against a freight of 10.00 leave 0.01 to be placed
        // on one item.
        if(diferencaFrete != decimal.Zero || diferencaSeguro != decimal.Zero || diferencaEmbalagem != decimal.Zero || diferencaEncargosFinanceiros != decimal.Zero)
        {
            SisLogSingleton.GravarLogAsync(
                new SisLogBaseModel
                {
                    Descricao = $"FuncoesGerais.RateioDadosAdicionais: Rateio - valores com diferenca: {JsonConvert.SerializeObject(new { diferencaFrete, diferencaSeguro, diferencaEmbalagem, diferencaEncargosFinanceiros })}",
                    Processo = EnumListaProcessos.MetodosGerais,
                    Operacao = MelveLin.SisLog.Enums.EnumOperacaoAcao.PROCESSAMENTO
                },
                EnumListaSeveridades.Debug);

            // Each leftover is added whole to the first item, in list order, whose share of that
            // charge is nonzero. If no item has a nonzero share, that leftover is not applied.
            foreach (var item in itensParaRateio)
            {
                if (diferencaFrete != decimal.Zero)
                {
                    if (item.ValorFrete.GetValueOrDefault(decimal.Zero) != decimal.Zero)
                    {
                        // The leftover is zeroed once used, so the remaining items never receive
                        // it again.
                        item.ValorFrete = item.ValorFrete.Value + diferencaFrete;
                        diferencaFrete = decimal.Zero;
                    }
                }

                if (diferencaEmbalagem != decimal.Zero)
                {
                    if (item.ValEmbalagem.GetValueOrDefault(decimal.Zero) != decimal.Zero)
                    {
                        item.ValEmbalagem = item.ValEmbalagem.Value + diferencaEmbalagem;
                        diferencaEmbalagem = decimal.Zero;
                    }
                }

                if (diferencaSeguro != decimal.Zero)
                {
                    if (item.ValorSeguro.GetValueOrDefault(decimal.Zero) != decimal.Zero)
                    {
                        item.ValorSeguro = item.ValorSeguro.Value + diferencaSeguro;
                        diferencaSeguro = decimal.Zero;
                    }
                }

                if (diferencaEncargosFinanceiros != decimal.Zero)
                {
                    if (item.ValEncargosFinanceiros.GetValueOrDefault(decimal.Zero) != decimal.Zero)
                    {
                        item.ValEncargosFinanceiros = item.ValEncargosFinanceiros.Value + diferencaEncargosFinanceiros;
                        diferencaEncargosFinanceiros = decimal.Zero;
                    }
                }

                // Every item visited in this loop is passed again with its adjusted values,
                // including items that received no change.
                AtualizaDadosAdicionaisPecPecaBalcao(item, contato);

                // The loop stops as soon as all four leftovers are placed, so items after that
                // point are not visited a second time.
                if (diferencaFrete == decimal.Zero && diferencaSeguro == decimal.Zero && diferencaEmbalagem == decimal.Zero && diferencaEncargosFinanceiros == decimal.Zero)
                    break;
            }
        }
    }


    /// <summary>
    /// Runs the same proration for OS closing items, using Qtde, ValFrete and ValSeguro. It writes
    /// no logs and calls no per-item update, so the changes stay on the list objects for the caller
    /// to persist.
    /// </summary>
    public static void RateioDadosAdicionais(int empresa, int revenda, long contato, string origem, double valorTotalPecas, string quantidadeQTde, List<FechamentoOSItem> itensParaRateio = null)
    {
        decimal rateadoFrete = 0;
        decimal rateadoSeguro = 0;
        decimal rateadoEncargosFinanceiros = 0;
        decimal rateadoEmbalagem = 0;
        double totaldeitensparaRateio = valorTotalPecas;
        // The list must be supplied by the caller. Like the other overload, it is iterated without
        // a null check whenever the mode is "QL", the base is nonzero or a leftover exists.
        FatDadosAdicionaisRateioModel fatDadoAdicional = GetFatDadoAdicional(empresa, revenda, contato, origem) ?? new FatDadosAdicionaisRateioModel();

        // Same "QL" rule as above: recompute the base from the items and scale the positive header
        // amounts by itemsTotal / valorTotalPecas.
        if (quantidadeQTde == "QL")
        {
            totaldeitensparaRateio = 0;
            foreach (var item in itensParaRateio)
            {
                totaldeitensparaRateio += CNPUtils.RoundToCNP(Convert.ToDouble(item.Qtde * item.ValUnitario - item.ValDesconto), -2);
            }

            if (CNPUtils.CompareValue(Convert.ToDecimal(totaldeitensparaRateio), decimal.Zero, 0.001) != 0)
            {
                if (totaldeitensparaRateio < Convert.ToDouble(valorTotalPecas))
                {
                    if (fatDadoAdicional.ValorFrete.GetValueOrDefault(decimal.Zero) > decimal.Zero)
                    {
                        fatDadoAdicional.ValorFrete = Convert.ToDecimal(CNPUtils.RoundToCNP(totaldeitensparaRateio * 100.0 / valorTotalPecas / 100.0 * fatDadoAdicional.ValorFrete.ToDouble(), -2));
                    }

                    if (fatDadoAdicional.ValorSeguro.GetValueOrDefault(decimal.Zero) > decimal.Zero)
                    {
                        fatDadoAdicional.ValorSeguro = Convert.ToDecimal(CNPUtils.RoundToCNP(totaldeitensparaRateio * 100.0 / valorTotalPecas / 100.0 * fatDadoAdicional.ValorSeguro.ToDouble(), -2));
                    }

                    if (fatDadoAdicional.ValorEncFinanceiros.GetValueOrDefault(decimal.Zero) > decimal.Zero)
                    {
                        fatDadoAdicional.ValorEncFinanceiros = Convert.ToDecimal(CNPUtils.RoundToCNP(totaldeitensparaRateio * 100.0 / valorTotalPecas / 100.0 * fatDadoAdicional.ValorEncFinanceiros.ToDouble(), -2));
                    }

                    if (fatDadoAdicional.ValorEmbalagem.GetValueOrDefault(decimal.Zero) > decimal.Zero)
                    {
                        fatDadoAdicional.ValorEmbalagem = Convert.ToDecimal(CNPUtils.RoundToCNP(totaldeitensparaRateio * 100.0 / valorTotalPecas / 100.0 * fatDadoAdicional.ValorEmbalagem.ToDouble(), -2));
                    }
                }
            }
        }

        // A zero base skips distribution. The rateado sums then stay 0, and each nonzero header
        // amount becomes a full leftover.
        if (CNPUtils.CompareValue(Convert.ToDecimal(totaldeitensparaRateio), decimal.Zero, 0.001) != 0)
        {

            foreach (var item in itensParaRateio) //Distribuindo os Valores de Frete Seguro e Embalagem por Itens
            {
                double rateadoItem = 0;
                rateadoItem = CNPUtils.RoundToCNP((double)(item.Qtde * item.ValUnitario) - (double)item.ValDesconto, -2);

                // The weights and rounding match the other overload, so both paths produce the
                // same shares for the same values.
                item.ValFrete = (decimal?)CNPUtils.RoundToCNP(rateadoItem * 100.0 / totaldeitensparaRateio / 100.0 * Convert.ToDouble(fatDadoAdicional.ValorFrete.GetValueOrDefault(decimal.Zero)), -2);
                rateadoFrete += item.ValFrete.GetValueOrDefault(decimal.Zero);
                
                item.ValSeguro = (decimal?)CNPUtils.RoundToCNP(rateadoItem * 100.0 / totaldeitensparaRateio / 100.0 * Convert.ToDouble(fatDadoAdicional.ValorSeguro.GetValueOrDefault(decimal.Zero)), -2);
                rateadoSeguro += item.ValSeguro.GetValueOrDefault(decimal.Zero);

                item.ValEmbalagem = (decimal?)CNPUtils.RoundToCNP(rateadoItem * 100.0 / totaldeitensparaRateio / 100.0 * Convert.ToDouble(fatDadoAdicional.ValorEmbalagem.GetValueOrDefault(decimal.Zero)), -2);
                rateadoEmbalagem += item.ValEmbalagem.GetValueOrDefault(decimal.Zero);

                item.ValEncargosFinanceiros = (decimal?)CNPUtils.RoundToCNP(rateadoItem * 100.0 / totaldeitensparaRateio / 100.0 * Convert.ToDouble(fatDadoAdicional.ValorEncFinanceiros.GetValueOrDefault(decimal.Zero)), -2);
                rateadoEncargosFinanceiros += item.ValEncargosFinanceiros.GetValueOrDefault(decimal.Zero);
            }
        }

        // The leftover rule matches the other overload: beyond the 0.005 tolerance, the difference
        // between the header amount and the sum of shares.
        decimal diferencaFrete = 0;
        decimal diferencaSeguro = 0;
        decimal diferencaEmbalagem = 0;
        decimal diferencaEncargosFinanceiros = 0;

        if (CNPUtils.CompareValue(fatDadoAdicional.ValorFrete.GetValueOrDefault(decimal.Zero), rateadoFrete, 0.005) != 0)
            diferencaFrete = fatDadoAdicional.ValorFrete.GetValueOrDefault(decimal.Zero) - rateadoFrete;

        if (CNPUtils.CompareValue(fatDadoAdicional.ValorSeguro.GetValueOrDefault(decimal.Zero), rateadoSeguro, 0.005) != 0)
            diferencaSeguro = fatDadoAdicional.ValorSeguro.GetValueOrDefault(decimal.Zero) - rateadoSeguro;

        if (CNPUtils.CompareValue(fatDadoAdicional.ValorEmbalagem.GetValueOrDefault(decimal.Zero), rateadoEmbalagem, 0.005) != 0)
            diferencaEmbalagem = fatDadoAdicional.ValorEmbalagem.GetValueOrDefault(decimal.Zero) - rateadoEmbalagem;

        if (CNPUtils.CompareValue(fatDadoAdicional.ValorEncFinanceiros.GetValueOrDefault(decimal.Zero), rateadoEncargosFinanceiros, 0.005) != 0)
            diferencaEncargosFinanceiros = fatDadoAdicional.ValorEncFinanceiros.GetValueOrDefault(decimal.Zero) - rateadoEncargosFinanceiros;

        if (diferencaFrete != decimal.Zero || diferencaSeguro != decimal.Zero || diferencaEmbalagem != decimal.Zero || diferencaEncargosFinanceiros != decimal.Zero)
        {

            // Each nonzero leftover goes to the first item already holding a nonzero share of that
            // charge.
            foreach (var item in itensParaRateio)
            {
                if (diferencaFrete != decimal.Zero)
                {
                    if (item.ValFrete.GetValueOrDefault(decimal.Zero) != decimal.Zero)
                    {
                        item.ValFrete = item.ValFrete.Value + diferencaFrete;
                        diferencaFrete = decimal.Zero;
                    }

                }

                if (diferencaEmbalagem != decimal.Zero)
                {
                    if (item.ValEmbalagem.GetValueOrDefault(decimal.Zero) != decimal.Zero)
                    {
                        item.ValEmbalagem = item.ValEmbalagem.Value + diferencaEmbalagem;
                        diferencaEmbalagem = decimal.Zero;
                    }
                }

                if (diferencaSeguro != decimal.Zero)
                {
                    if (item.ValSeguro.GetValueOrDefault(decimal.Zero) != decimal.Zero)
                    {
                        item.ValSeguro = item.ValSeguro.Value + diferencaSeguro;
                        diferencaSeguro = decimal.Zero;
                    }
                }

                if (diferencaEncargosFinanceiros != decimal.Zero)
                {
                    if (item.ValEncargosFinanceiros.GetValueOrDefault(decimal.Zero) != decimal.Zero)
                    {
                        item.ValEncargosFinanceiros = item.ValEncargosFinanceiros.Value + diferencaEncargosFinanceiros;
                        diferencaEncargosFinanceiros = decimal.Zero;
                    }
                }

                // Stops once every leftover has been placed.
                if (diferencaFrete == decimal.Zero && diferencaSeguro == decimal.Zero && diferencaEmbalagem == decimal.Zero && diferencaEncargosFinanceiros == decimal.Zero)
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the additional-data header amounts for one contact. It is static and so uses
    /// Conexao.GetInstance() rather than the instance DbContext.
    /// </summary>
    public static FatDadosAdicionaisRateioModel GetFatDadoAdicional(int empresa, int revenda, long contato, string origem)
    {
        string sql = $@"select EMPRESA AS Empresa, REVENDA as Revenda, CONTATO as Contato, ORIGEM as Origem, VAL_FRETE as ValorFrete, VAL_SEGURO as ValorSeguro, VAL_ENCARGOS_FINANCEIROS as ValorEncFinanceiros, VAL_EMBALAGEM as ValorEmbalagem, FRETE_POR_CONTA as FretePorConta, TRANSPORTADOR as Transportador, MOTIVO_DESONERACAO as MotivoDesoneracao from FAT_DADO_ADICIONAL
                        where EMPRESA = {empresa} and REVENDA = {revenda} and CONTATO = {contato} ";
        // An empty or null origem drops the ORIGEM filter, so the query matches on company, dealer
        // and contact alone.
        if (!string.IsNullOrEmpty(origem))
        {
            // Single quotes in origem are doubled because the value is inlined into the SQL text
            // rather than bound as a parameter.
            sql += $"and ORIGEM = '{origem.Replace("'", "''")}'";
        }
        // Callers treat a null result as having no additional amounts and replace it with an empty
        // model.
        return Conexao.GetInstance().Obter<FatDadosAdicionaisRateioModel>(sql, false);
    }

}
