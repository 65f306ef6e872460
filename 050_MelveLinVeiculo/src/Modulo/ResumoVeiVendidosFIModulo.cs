/*
 * Builds and runs the query behind a summary of returns on sold vehicles, and can turn its rows
 * into a report with new/used totals per group. ListarResumoVeiculos builds one SQL text in a
 * fixed order: a select list chosen by ConcatenarLinhas, a block of negotiation columns, the
 * shared FROM block, the WHERE from MontaWhereResumoVei and WhereDatas, a matching GROUP BY and an
 * ORDER BY. It then runs that text with the parameter object from the same WHERE step.
 * GerarRelatorio gets an ORDER BY tail from OrdenacaoFormatada, calls the listing, and walks the
 * rows in order. MoveCabecalho, TotalizaVeiculo and PopulaItemResumo fill one
 * ParametroTotalizadores that the rendering module then receives.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using RestSharp;
using RestSharp.Extensions;
using MelveLin.Geral.Modulos;
using Microsoft.IdentityModel.Tokens;
using System.Linq;

namespace MelveLin.Veiculo.Modulo;

/// <summary>
/// Has no fields other than constants. Every method works only from its arguments, so calls don't
/// share state through the instance.
/// </summary>
public class ResumoVeiVendidosFIModulo : BaseModulo
{
    /// <summary>
    /// FROM block shared by both select lists. Each return R is inner-joined to its proposal's
    /// final negotiation, its return type, the contact and the contact's client, so a return
    /// missing any of these is dropped. Sellers, vehicle, situation, model, exit invoice M, account
    /// sums RC, negotiation and the name lookups are left joins and may come back null. RC groups
    /// VEI_RETORNO_CONTA per account and return sequence into summed credits ('C') as VAL_RECEITA
    /// and debits ('D') as VAL_DESPESA. A return with two accounts therefore yields two rows.
    /// </summary>
    private const string SQL_FROM_RESUMO = @"   FROM VEI_RETORNO R 
                                                    INNER JOIN VEI_PROPOSTA P 
                                                          ON (R.EMPRESA    = P.EMPRESA  AND
                                                              R.REVENDA    = P.REVENDA  AND
                                                              R.PROPOSTA   = P.PROPOSTA AND
                                                              R.NEGOCIACAO = P.NEGOCIACAO_FINAL)
                                                    INNER JOIN VEI_TIPO_RETORNO T 
                                                          ON (R.EMPRESA  = T.EMPRESA AND
                                                              R.TIPO_RETORNO = T.TIPO_RETORNO)
                                                    INNER JOIN (SELECT EMPRESA, REVENDA, CONTATO, DEPARTAMENTO, CLIENTE FROM CAC_CONTATO) O
                                                          ON (P.EMPRESA  = O.EMPRESA AND
                                                              P.REVENDA  = O.REVENDA AND
                                                              P.CONTATO  = O.CONTATO)
                                                    INNER JOIN FAT_CLIENTE L 
                                                          ON (O.CLIENTE  = L.CLIENTE)
                                                    LEFT OUTER JOIN FAT_VENDEDOR E
                                                          ON (P.EMPRESA  = E.EMPRESA AND
                                                              P.REVENDA  = E.REVENDA AND
                                                              P.VENDEDOR = E.VENDEDOR)
                                                    LEFT OUTER JOIN FAT_VENDEDOR A
                                                          ON (R.EMPRESA  = A.EMPRESA AND
                                                              R.REVENDA  = A.REVENDA AND
                                                              R.VENDEDOR_AGREGADO = A.VENDEDOR)
                                                    LEFT OUTER JOIN VEI_VEICULO V
                                                          ON (P.EMPRESA = V.EMPRESA AND
                                                              P.VEICULO = V.VEICULO)
                                                    LEFT OUTER JOIN VEI_SITUACAO SI 
                                                          ON (SI.EMPRESA  = V.EMPRESA 
                                                          AND SI.SITUACAO = V.SITUACAO) 
                                                    LEFT OUTER JOIN (SELECT EMPRESA, MODELO, DES_MODELO FROM VEI_MODELO) D
                                                          ON (D.EMPRESA = V.EMPRESA AND
                                                              D.MODELO  = V.MODELO)
                                                    LEFT OUTER JOIN (SELECT EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,
                                                                            TIPO_TRANSACAO, CONTADOR, DTA_ENTRADA_SAIDA,
                                                                            EMPRESA_ORIGEM, REVENDA_ORIGEM
                                                                       FROM FAT_MOVIMENTO_CAPA) M 
                                                          ON (V.EMPRESA_NFSAIDA = M.EMPRESA AND
                                                              V.REVENDA_NFSAIDA = M.REVENDA AND
                                                              V.NUMERO_NOTA_NFSAIDA = M.NUMERO_NOTA_FISCAL AND
                                                              V.SERIE_NOTA_FISCAL_NFSAIDA = M.SERIE_NOTA_FISCAL AND
                                                              V.TIPO_TRANSACAO_NFSAIDA = M.TIPO_TRANSACAO AND
                                                              V.CONTADOR_NFSAIDA = M.CONTADOR)
                                                    LEFT OUTER JOIN (select CI.DES_CONTA, 
                                                                            CI.CONTA, 
                                                                            R1.EMPRESA, 
                                                                            R1.REVENDA, 
                                                                            R1.PROPOSTA, 
                                                                            R1.NEGOCIACAO, 
                                                                            R1.SEQUENCIA, 
                                                                            sum(case when R1.TIPO_LCTO = 'C' then R1.VALOR end) VAL_RECEITA, 
                                                                            sum(case when R1.TIPO_LCTO = 'D' then R1.VALOR end) VAL_DESPESA 
                                                                     from VEI_RETORNO_CONTA R1 
                                                                          LEFT OUTER JOIN VEI_CONTA_FI CI 
                                                                             ON (R1.EMPRESA     = CI.EMPRESA      AND 
                                                                                 R1.CONTA       = CI.CONTA )
                                                                     group by CI.DES_CONTA, CI.CONTA, R1.EMPRESA, R1.REVENDA, R1.PROPOSTA, R1.NEGOCIACAO, R1.SEQUENCIA) RC
                                                          ON (R.EMPRESA      = RC.EMPRESA      AND 
                                                              R.REVENDA      = RC.REVENDA      AND 
                                                              R.PROPOSTA     = RC.PROPOSTA     AND 
                                                              R.NEGOCIACAO   = RC.NEGOCIACAO   AND 
                                                              R.SEQUENCIA    = RC.SEQUENCIA)
                                                    LEFT OUTER JOIN VEI_NEGOCIACAO NEG 
                                                          ON (R.EMPRESA      = NEG.EMPRESA      AND 
                                                              R.REVENDA      = NEG.REVENDA      AND 
                                                              R.PROPOSTA     = NEG.PROPOSTA     AND 
                                                              R.NEGOCIACAO   = NEG.NEGOCIACAO) 
                                                    LEFT OUTER JOIN (select USUARIO, LOGIN from GER_USUARIO) G1 on (G1.USUARIO = E.USUARIO) 
                                                    LEFT OUTER JOIN (select USUARIO, LOGIN from GER_USUARIO) G2 on (G2.USUARIO = A.USUARIO) 
                                                    LEFT OUTER JOIN (SELECT CLIENTE, NOME FROM FAT_CLIENTE) F1 on (F1.CLIENTE = R.CLIENTE)";

    /// <summary>
    /// Select list used when ConcatenarLinhas is 'S'. Date, company and revenda come from exit
    /// invoice M when DTA_NOTIFICACAO_CREDITO is null, and from the vehicle otherwise. Retorno is
    /// receitas minus despesas, with nulls taken as 0. ValorLiq then subtracts commission minus
    /// IRRF: receitas 1000, despesas 200, commission 100 and IRRF 15 give Retorno 800 and ValorLiq
    /// 800 - 85 = 715. ValorVenda sums the payments of the final negotiation, or of negotiation 1
    /// when that is null. ValorEntrada is ValorVenda minus VAL_FINANCIADO. PercentualEntrada is the
    /// entrada share rounded to 2 places: 50000 with 30000 financed gives 40.00.
    /// </summary>
    private const string SQL_CONCATENAR = @"SELECT  V.VEICULO Veiculo,
                                                        V.CHASSI Chassi,
                                                        D.DES_MODELO Modelo,
                                                        V.NOVO_USADO NU,
                                                        V.NUMERO_NOTA_VENDA_DIRETA NFEntrada,
                                                        R.DTA_LANCAMENTO DataLancamento,
                                                        CASE WHEN V.DTA_NOTIFICACAO_CREDITO IS NULL 
                                                                THEN M.DTA_ENTRADA_SAIDA  
                                                                ELSE V.DTA_VENDA 
                                                        END DataVenda,
                                                        CASE WHEN V.DTA_NOTIFICACAO_CREDITO IS NULL 
                                                                THEN M.EMPRESA  
                                                                ELSE V.EMPRESA 
                                                        END Empresa,
                                                        CASE WHEN V.DTA_NOTIFICACAO_CREDITO IS NULL 
                                                                THEN M.REVENDA  
                                                                ELSE V.REVENDA_ORIGEM 
                                                        END Revenda,
                                                        O.DEPARTAMENTO Depto,
                                                        P.PROPOSTA Proposta,
                                                        P.NEGOCIACAO_FINAL Neg,
                                                        E.VENDEDOR Vendedor,
                                                        E.NOME NomeVendedor,
                                                        A.VENDEDOR VendedorAgregado,
                                                        A.NOME NomeVendedorAgregado,
                                                        F1.NOME PrestadorServico,
                                                        L.NOME NomeCliente,
                                                        T.DES_TIPO_RETORNO DesTipoRetorno,
                                                        R.CLIENTE Cliente,
                                                        SI.DES_SITUACAO  Situacao, 
                                                        RC.DES_CONTA Conta,  
                                                        SUM(R.VAL_REFERENCIA) Referencia, 
                                                        sum(RC.VAL_RECEITA) Receitas, 
                                                        SUM(R.VAL_ADIANTAMENTO) Adiantamento, 
                                                        sum(RC.VAL_DESPESA) Despesas, 
                                                        (coalesce(sum(RC.VAL_RECEITA),0)  -  
                                                        coalesce(sum(RC.VAL_DESPESA),0)) Retorno,   
                                                        SUM(R.VAL_COMISSAO) Comissao, 
                                                        SUM(R.VAL_IRRF) Irrf, 
                                                        (coalesce(sum(RC.VAL_RECEITA),0)  - 
                                                        coalesce(sum(RC.VAL_DESPESA),0))  - 
                                                        SUM(COALESCE(R.VAL_COMISSAO,0) - COALESCE(R.VAL_IRRF,0)) ValorLiq , 
                                                        SUM(R.VAL_RECEBIDO) Recebido, 
                                                        SUM(R.VAL_TAC) TAC, 
                                                        SUM(R.VAL_TAC_REC) TACRecebido, 
                                                        'T' Tipo,
                                                        (select sum(VAL_PAGAMENTO) 
                                                            from VEI_PAGAMENTO 
                                                            where EMPRESA = P.EMPRESA 
                                                            and REVENDA = P.REVENDA 
                                                            and PROPOSTA = P.PROPOSTA 
                                                            and NEGOCIACAO = COALESCE(P.NEGOCIACAO_FINAL, 1)) ValorVenda, 
                                                        ((select sum(VAL_PAGAMENTO) 
                                                            from VEI_PAGAMENTO 
                                                            where EMPRESA = P.EMPRESA 
                                                            and REVENDA = P.REVENDA 
                                                            and PROPOSTA = P.PROPOSTA 
                                                            and NEGOCIACAO = COALESCE(P.NEGOCIACAO_FINAL, 1)) - NEG.VAL_FINANCIADO) ValorEntrada, 
                                                        round(((((select sum(VAL_PAGAMENTO) 
                                                                    from VEI_PAGAMENTO 
                                                                    where EMPRESA = P.EMPRESA 
                                                                    and REVENDA = P.REVENDA 
                                                                    and PROPOSTA = P.PROPOSTA 
                                                                    and NEGOCIACAO = COALESCE(P.NEGOCIACAO_FINAL, 1)) - NEG.VAL_FINANCIADO) / 
                                                                (select sum(VAL_PAGAMENTO) 
                                                                    from VEI_PAGAMENTO 
                                                                where EMPRESA = P.EMPRESA 
                                                                    and REVENDA = P.REVENDA 
                                                                    and PROPOSTA = P.PROPOSTA 
                                                                    and NEGOCIACAO = COALESCE(P.NEGOCIACAO_FINAL, 1))) * 100),2) PercentualEntrada, 
                                                        NEG.VAL_PARCELAS ValorParcelas, 
                                                        NEG.TAXA_RETORNO TaxaEfetiva, ";

    /// <summary>
    /// Select list for one line per return. Unlike the concatenated list, it reads NFEntrada from
    /// NUMERO_NOTA_NFENTRADA and returns the real TIPO_RETORNO as Tipo. It also adds the situation
    /// code, due and receipt dates, invoice numbers, control and observation, and names the
    /// situation description DesSituacao. Like the other list it ends in a comma, so the
    /// negotiation column block must always follow it.
    /// </summary>
    private const string SQL_NCONCATENAR = @"SELECT V.VEICULO Veiculo,
                                                        V.CHASSI Chassi,
                                                        D.DES_MODELO Modelo,
                                                        V.NOVO_USADO NU,
                                                        V.NUMERO_NOTA_NFENTRADA  NFEntrada,
                                                        R.DTA_LANCAMENTO DataLancamento,
                                                        CASE WHEN V.DTA_NOTIFICACAO_CREDITO IS NULL 
                                                             THEN M.DTA_ENTRADA_SAIDA  
                                                             ELSE V.DTA_VENDA 
                                                        END DataVenda,
                                                        CASE WHEN V.DTA_NOTIFICACAO_CREDITO IS NULL 
                                                             THEN M.EMPRESA  
                                                             ELSE V.EMPRESA 
                                                        END Empresa,
                                                        CASE WHEN V.DTA_NOTIFICACAO_CREDITO IS NULL 
                                                             THEN M.REVENDA  
                                                             ELSE V.REVENDA_ORIGEM 
                                                        END Revenda,
                                                        O.DEPARTAMENTO Depto,
                                                        P.PROPOSTA Proposta,
                                                        P.NEGOCIACAO_FINAL Neg,
                                                        E.VENDEDOR Vendedor,
                                                        E.NOME NomeVendedor,
                                                        A.VENDEDOR VendedorAgregado,
                                                        A.NOME NomeVendedorAgregado,
                                                        L.CLIENTE Cliente,
                                                        L.NOME NomeCliente,
                                                        R.TIPO_RETORNO Tipo,
                                                        T.DES_TIPO_RETORNO DesTipoRetorno,
                                                        R.CLIENTE Codigo,
                                                        F1.NOME PrestadorServico,
                                                        R.SITUACAO Situacao,
                                                        R.DTA_VENCIMENTO DataVencto,
                                                        R.DTA_RECEBIMENTO DataRecto,
                                                        R.NUMERO_NOTA_FISCAL Nota,
                                                        SI.DES_SITUACAO DesSituacao,
                                                        RC.DES_CONTA Conta, 
                                                        SUM(R.VAL_REFERENCIA) Referencia, 
                                                        sum(RC.VAL_RECEITA) Receitas, 
                                                        SUM(R.VAL_ADIANTAMENTO) Adiantamento, 
                                                        sum(RC.VAL_DESPESA) Despesas, 
                                                        (coalesce(sum(RC.VAL_RECEITA),0)  -  
                                                         coalesce(sum(RC.VAL_DESPESA),0)) Retorno,   
                                                        SUM(R.VAL_COMISSAO) Comissao, 
                                                        SUM(R.VAL_IRRF) Irrf, 
                                                         (coalesce(sum(RC.VAL_RECEITA),0)  - 
                                                         coalesce(sum(RC.VAL_DESPESA),0))  - 
                                                         SUM(COALESCE(R.VAL_COMISSAO,0) - COALESCE(R.VAL_IRRF,0)) ValorLiq,
                                                        SUM(R.VAL_RECEBIDO) Recebido, 
                                                        SUM(R.VAL_TAC) TAC, 
                                                        SUM(R.VAL_TAC_REC) TACRecebido, 
                                                        R.NUMERO_NOTA_FISCAL_TAC NotaTAC,
                                                        R.CONTROLE Controle,
                                                        R.OBSERVACAO Observacao,
                                                         (select sum(VAL_PAGAMENTO) 
                                                          from VEI_PAGAMENTO 
                                                         where EMPRESA = P.EMPRESA 
                                                           and REVENDA = P.REVENDA 
                                                           and PROPOSTA = P.PROPOSTA 
                                                           and NEGOCIACAO = COALESCE(P.NEGOCIACAO_FINAL, 1)) ValorVenda, 
                                                         ((select sum(VAL_PAGAMENTO) 
                                                           from VEI_PAGAMENTO 
                                                          where EMPRESA = P.EMPRESA 
                                                            and REVENDA = P.REVENDA 
                                                            and PROPOSTA = P.PROPOSTA 
                                                            and NEGOCIACAO = COALESCE(P.NEGOCIACAO_FINAL, 1)) - NEG.VAL_FINANCIADO) ValorEntrada, 
                                                         round(((((select sum(VAL_PAGAMENTO) 
                                                                   from VEI_PAGAMENTO 
                                                                  where EMPRESA = P.EMPRESA 
                                                                    and REVENDA = P.REVENDA 
                                                                    and PROPOSTA = P.PROPOSTA 
                                                                    and NEGOCIACAO = COALESCE(P.NEGOCIACAO_FINAL, 1)) - NEG.VAL_FINANCIADO) / 
                                                              (select sum(VAL_PAGAMENTO) 
                                                                 from VEI_PAGAMENTO 
                                                                where EMPRESA = P.EMPRESA 
                                                                  and REVENDA = P.REVENDA 
                                                                  and PROPOSTA = P.PROPOSTA 
                                                                  and NEGOCIACAO = COALESCE(P.NEGOCIACAO_FINAL, 1))) * 100),2) PercentualEntrada,
                                                        NEG.VAL_PARCELAS ValorParcelas, 
                                                        NEG.TAXA_RETORNO TaxaEfetiva, ";

    /// <summary>
    /// Busca a grid principal de veículos com suas respectivas contas
    /// </summary>
    /// <param name="request">Request>Filtros inseridos pelo usuário</param>
    public List<ResumoVeiVendidosFIFiltrosResponseModel> ListarResumoVeiculos(ResumoVeiVendidosFIFiltroRequestModel request, string ordenacao = null)
    {
        // With no ordering given, rows sort by exit invoice date after company and vehicle.
        if (string.IsNullOrEmpty(ordenacao))
        {
            ordenacao = "M.DTA_ENTRADA_SAIDA";
        }

        string tipoRetorno;

        // When IsAny holds for TipoRetornoFinanciamento, factor, financed value and installment
        // count are shown only for returns whose type is in that list, and 0 for the rest. This
        // keeps them off unrelated return types of the same sale. The :TipoRetornoFinanciamento
        // name must then exist in the parameter object that MontaWhereResumoVei builds from the
        // request.
        if (request.TipoRetornoFinanciamento.IsAny())
        {
            tipoRetorno = @" (CASE WHEN R.TIPO_RETORNO IN :TipoRetornoFinanciamento
                                     THEN NEG.FATOR_PARCELA 
                                     ELSE 0 
                                     END) FatorParcela, 
                                    (CASE WHEN R.TIPO_RETORNO in :TipoRetornoFinanciamento
                                     THEN NEG.VAL_FINANCIADO 
                                     ELSE 0 
                                     END) ValorFinanciado , 
                                    (CASE WHEN R.TIPO_RETORNO in :TipoRetornoFinanciamento
                                     THEN NEG.QTD_PARCELAS 
                                     ELSE 0 
                                     END) Parcelas ";
        }
        else
        {
            // Without that list, every row carries the negotiation's values as they are.
            tipoRetorno = @" NEG.FATOR_PARCELA FatorParcela, 
                                      NEG.VAL_FINANCIADO ValorFinanciado, 
                                      NEG.QTD_PARCELAS Parcelas";
        }

        var sqlFrom = SQL_FROM_RESUMO;

        // MontaWhereResumoVei calls Any() on TipoRetorno, so it must not be null. An empty
        // instance adds no return-type filter.
        request.TipoRetorno ??= new();

        // The select list must come first because its trailing comma is closed by the tipoRetorno
        // block appended next.
        var sql = request.ConcatenarLinhas == 'S' ? SQL_CONCATENAR : SQL_NCONCATENAR;
        sql += tipoRetorno;

        sql += sqlFrom;
        // Item1 is the WHERE text, always starting with " where (", and Item2 is the parameter
        // object to run it with.
        var where = MontaWhereResumoVei(request);
        sql += where.Item1;

        if (request.ConcatenarLinhas == 'S')
        {
            // Lists every column the concatenated select uses outside an aggregate. That includes
            // the inputs of its CASE columns and P.EMPRESA/P.REVENDA for the correlated payment
            // subqueries, so a column added to SQL_CONCATENAR must be added here too. Rows still
            // split by return type and account, but returns that differ only in dates, situation
            // or notes merge into one summed row.
            sql += @" GROUP BY V.VEICULO, V.CHASSI,
                                        D.DES_MODELO, V.NOVO_USADO,
                                        V.NUMERO_NOTA_VENDA_DIRETA, R.DTA_LANCAMENTO,
                                        M.EMPRESA, M.REVENDA, O.DEPARTAMENTO,
                                        M.DTA_ENTRADA_SAIDA, 
                                        P.EMPRESA, P.REVENDA, P.PROPOSTA, P.NEGOCIACAO_FINAL,
                                        R.TIPO_RETORNO, 
                                        A.VENDEDOR, E.VENDEDOR, 
                                        A.NOME,  E.NOME,
                                        L.CLIENTE,            L.NOME,
                                        V.DTA_NOTIFICACAO_CREDITO , V.DTA_VENDA, 
                                        V.EMPRESA, V.REVENDA_ORIGEM,
                                        T.DES_TIPO_RETORNO, SI.DES_SITUACAO, RC.DES_CONTA, 
                                        NEG.FATOR_PARCELA, NEG.VAL_FINANCIADO, NEG.QTD_PARCELAS,
                                        R.CLIENTE, 
                                        NEG.VAL_PARCELAS, 
                                        NEG.TAXA_RETORNO, 
                                        G1.LOGIN, G2.LOGIN, F1.NOME";
        }
        else
        {
            // Also groups by the per-return fields, so rows stay about one per return and account.
            sql += @" GROUP BY V.VEICULO, V.CHASSI, 
                                        D.DES_MODELO,         V.NOVO_USADO,
                                        V.NUMERO_NOTA_NFENTRADA, R.DTA_LANCAMENTO,
                                        M.DTA_ENTRADA_SAIDA,  O.DEPARTAMENTO,
                                        M.EMPRESA, M.REVENDA,
                                        P.EMPRESA, P.REVENDA, P.PROPOSTA, P.NEGOCIACAO_FINAL,
                                        R.TIPO_RETORNO, 
                                        A.VENDEDOR, E.VENDEDOR, 
                                        A.NOME,  E.NOME,
                                        L.CLIENTE,            L.NOME,
                                        R.TIPO_RETORNO, T.DES_TIPO_RETORNO,
                                        R.CLIENTE, R.SITUACAO,
                                        R.DTA_VENCIMENTO,     R.DTA_RECEBIMENTO,
                                        R.NUMERO_NOTA_FISCAL, R.NUMERO_NOTA_FISCAL_TAC,
                                        V.DTA_NOTIFICACAO_CREDITO , V.DTA_VENDA,   
                                        V.EMPRESA, V.REVENDA_ORIGEM,
                                        R.CONTROLE, R.OBSERVACAO , SI.DES_SITUACAO, RC.DES_CONTA, NEG.FATOR_PARCELA, NEG.VAL_FINANCIADO, NEG.QTD_PARCELAS,
                                        NEG.VAL_PARCELAS, 
                                        NEG.TAXA_RETORNO, 
                                        G1.LOGIN, G2.LOGIN, F1.NOME";
        }

        // Regra para a ordenação
        sql += $" ORDER BY V.EMPRESA, V.VEICULO, {ordenacao}";

        // Runs the assembled text with the parameters from the WHERE step. The select aliases are
        // the column names of the returned rows.
        List<ResumoVeiVendidosFIFiltrosResponseModel> veiculos = DbContext.ObterLista<ResumoVeiVendidosFIFiltrosResponseModel>(sql, where.Item2);

        // No rows is treated as an error with status 412 rather than an empty list. GerarRelatorio
        // therefore never renders an empty report, and callers must expect the exception.
        if (!veiculos.Any())
        {
            throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", statusCode: 412);
        }

        return veiculos;
    }

    /// <summary>
    /// Sets up a SelRegistro picker over the FI accounts of one company, keyed by Conta. Fields are
    /// separated by "." and records by ",". A null multiplaEscolhaDefault counts as false. Only
    /// index 0 sets columns and a command; any other index runs execute with just the shared
    /// settings.
    /// </summary>
    public SelRegistro SelRegistroReceitasDespesasFI(SelRegistroReceitasDespesasFIModel filtro, int index = 0, bool? multiplaEscolhaDefault = false)
    {
        var selResult = new SelRegistro { fChaveTipoString = false, fSeparadorCampo = ".", fSeparadorRegistro = ",", fMultiplaEscolha = multiplaEscolhaDefault.GetValueOrDefault() };

        if (index == 0)
        {
            selResult.fCampoChave = "Conta";
            selResult.fCampoDescricao = "Descrição";
            selResult.Colunas = new string[] { "Conta", "Descrição" };
            // Lists the accounts of filtro.Empresa in account order, with code and description in
            // the two picker columns.
            selResult.fCommandText = $@" SELECT CONTA, DES_CONTA 
                                                     FROM VEI_CONTA_FI 
                                                    WHERE EMPRESA = {filtro.Empresa} 
                                                 ORDER BY CONTA";
        }

        selResult.fIndice = 0;
        // Passes the earlier choices on so the picker can show them as selected.
        selResult.fSelecionados = filtro.Selecionados;

        selResult.execute();

        return selResult;
    }

    /// <summary>
    /// Returns the WHERE text and its parameters. The company/revenda clause depends on the mode.
    /// With both direct-sale dates set, it tests the proposal P. Otherwise, when ConsiderarRevenda
    /// isn't 'N', it tests the origin company/revenda on exit invoice M. Otherwise either invoice M
    /// or the vehicle may match. Comparisons against a null M never hold, so in the second mode
    /// rows without an exit invoice drop out.
    /// </summary>
    public ValueTuple<string, object> MontaWhereResumoVei(ResumoVeiVendidosFIFiltroRequestModel request)
    {
        // Direct-sale mode needs both dates. With only one, the mode stays off and WhereDatas
        // never uses that date.
        var vendaDireta = request.DtaNotVendaDiretaIni.HasValue && request.DtaNotVendaDiretaFim.HasValue;

        // Writes back into the request, for example Empresa 1 and Revenda 3 become "1.3". A later
        // call with the same request sees the value already set.
        if (string.IsNullOrEmpty(request.EmpresaRevenda))
            request.EmpresaRevenda = $"{request.Empresa.ToString()}.{request.Revenda.ToString()}";

        var tipoVei = "";
        // The parameter object is threaded through each GetSqlInClauseEmpresaRevenda call and
        // replaced by what it returns. Parameters from earlier calls are kept that way.
        var parameters = CNPUtils.GetExpandibleObject(request);

        SqlEmpresaRevendaResult empRevResult = null;

        if (vendaDireta)
        {
            empRevResult = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, $"P.EMPRESA", $"P.REVENDA", parameters);
            tipoVei = $" where ({empRevResult.Command})";
            parameters = empRevResult.Parameter;
        }
        else if (request.ConsiderarRevenda != 'N')
        {
            empRevResult = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, $"M.EMPRESA_ORIGEM", "M.REVENDA_ORIGEM", parameters);
            tipoVei = $" where ({empRevResult.Command})";
            parameters = empRevResult.Parameter;
        }
        else
        {
            empRevResult = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, $"M.EMPRESA", "M.REVENDA", parameters);
            // Starts from the first call's parameters so both clauses' values end up in the one
            // object kept below.
            var empRevVeiResult = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "V.EMPRESA", "V.REVENDA_ORIGEM", empRevResult.Parameter);

            // The OR lets a row pass when either the invoice company/revenda or the vehicle's
            // matches the selection.
            tipoVei = $" where (({empRevResult.Command}) \n                                            OR ({empRevVeiResult.Command}))";
            parameters = empRevVeiResult.Parameter;
        }

        #region Verificações
        // Each further condition starts with " AND", which relies on every branch above having
        // opened the text with " where (...)".
        tipoVei += WhereDatas(request, vendaDireta);

        // An empty TipoRetorno adds nothing, so all return types pass.
        if (request.TipoRetorno.Any())
        {
            tipoVei += @" AND R.TIPO_RETORNO in :TipoRetorno";
        }

        if (request.Departamento.HasValue())
        {
            tipoVei += @" AND O.DEPARTAMENTO = :Departamento";
        }

        if (request.Vendedores.HasValue())
        {
            // Matches the aggregated seller when there is one, else the proposal's seller. The ids
            // are inlined through SQLHigenizaInParametroInt under the name "Vendedores".
            tipoVei += $" AND coalesce(A.VENDEDOR, E.VENDEDOR) in ({CNPUtils.SQLHigenizaInParametroInt(request.Vendedores, "Vendedores")})";
        }

        if (request.ContasReceitasDespesasFI.HasValue())
        {
            // RC is a left join, so with this filter on, returns without account lines are
            // dropped.
            tipoVei += $" AND RC.CONTA in ({CNPUtils.SQLHigenizaInParametroInt(request.ContasReceitasDespesasFI, "ContasReceitasDespesasFI")})";
        }

        // 'T' means no filter, here and for NovoUsado below.
        if (request.Situacao != 'T')
        {
            tipoVei += " AND R.SITUACAO = :Situacao";
        }

        if (request.NovoUsado != 'T')
        {
            tipoVei += " AND V.NOVO_USADO = :NovoUsado";
        }

        if (request.PrestadorServico.HasValue())
        {
            // Matches the same R.CLIENTE whose name the select lists show as PrestadorServico
            // through F1.
            tipoVei += " AND R.CLIENTE = :PrestadorServico";
        }

        #endregion

        return new(tipoVei, parameters);
    }

    /// <summary>
    /// Each bound is added on its own, so a range may be open at either end. Only
    /// DtaVencimentoFIIni set adds just the "&gt;=" test, and nothing set returns "".
    /// </summary>
    public string WhereDatas(ResumoVeiVendidosFIFiltroRequestModel request, bool vendaDireta)
    {
        string where = "";

        if (request.DtaVencimentoFIIni != null)
        {
            where += " AND R.DTA_VENCIMENTO >= :DtaVencimentoFIIni ";
        }
        if (request.DtaVencimentoFIFim != null)
        {
            where += " AND R.DTA_VENCIMENTO <= :DtaVencimentoFIFim ";
        }
        if (request.DtaLancamentoFIIni != null)
        {
            where += " AND R.DTA_LANCAMENTO >= :DtaLancamentoFIIni ";
        }
        if (request.DtaLancamentoFIFim != null)
        {
            where += " AND R.DTA_LANCAMENTO <= :DtaLancamentoFIFim ";
        }
        // TipoVendedores 'A' keeps only returns with an aggregated seller. Other values add
        // nothing here.
        if (request.TipoVendedores == 'A')
        {
            where += " AND R.VENDEDOR_AGREGADO is not null ";
        }
        // Filters on the exit invoice date, so rows without an invoice M drop out once either
        // bound is set.
        if (request.DtaNotaVendaVeiculoIni != null)
        {
            where += " AND M.DTA_ENTRADA_SAIDA >= :DtaNotaVendaVeiculoIni ";
        }
        if (request.DtaNotaVendaVeiculoFim != null)
        {
            where += " AND M.DTA_ENTRADA_SAIDA <= :DtaNotaVendaVeiculoFim ";
        }
        // SQL's AND binds tighter than OR, so this passes when either the launch date or the
        // vehicle's credit notification date lies in the range. With the range 1 to 31 March, a
        // launch on 5 March passes even if the notification is in April.
        if (vendaDireta)
        {
            where += @" AND (R.DTA_LANCAMENTO >= :DtaNotVendaDiretaIni
                                    AND R.DTA_LANCAMENTO <= :DtaNotVendaDiretaFim
                                    OR V.DTA_NOTIFICACAO_CREDITO >= :DtaNotVendaDiretaIni
                         AND V.DTA_NOTIFICACAO_CREDITO <= :DtaNotVendaDiretaFim)";
            // Without permission 394, users see only returns whose aggregated seller's user, or
            // failing that the seller's user, is them. This only applies in direct-sale mode.
            if (!new FuncoesGerais().PermissaoFuncao(request.Usuario, 394))
            {
                where += "  and coalesce(A.USUARIO, E.USUARIO) = :Usuario";
            }
            // The sale-type ORs are wrapped in parentheses so they can't escape the surrounding
            // ANDs. An empty result adds no filter.
            var tipoVenda = WhereTipoVenda(request);
            where += tipoVenda.HasValue() ? $"  and ( {tipoVenda})" : "";
        }

        return where;
    }

    /// <summary>
    /// Builds an OR of V.TIPO_VENDA tests for the flags set to 'S'. With all three 'S', or none, it
    /// returns "" and the sale type isn't filtered. With Frotista and Normal set, it returns "
    /// (V.TIPO_VENDA = 'F') OR (V.TIPO_VENDA = 'N')". The first term gets a single space in front
    /// and later ones " OR ".
    /// </summary>
    public string WhereTipoVenda(ResumoVeiVendidosFIFiltroRequestModel request)
    {
        #region  WHERE
        string where = String.Empty;
        string and = " ";
        if (!(request.TipoFrotista == 'S' && request.TipoDireta == 'S' && request.TipoNormal == 'S'))
        {
            if (request.TipoFrotista == 'S')
            {
                where += " (V.TIPO_VENDA = 'F')";
                and = " OR ";
            }
            if (request.TipoDireta == 'S')
            {
                where += $"{and}(V.TIPO_VENDA = 'D')";
                and = " OR ";
            }
            if (request.TipoNormal == 'S')
            {
                where += $"{and}(V.TIPO_VENDA = 'N')";
            }
        }
        #endregion
        return where;
    }


    /// <summary>
    /// Both grid levels start hidden. PermissaoFuncao284 carries the user's permission check for
    /// function 284.
    /// </summary>
    public ResumoVeiVendidosFITelaParamResponseModel ObterParametrosTela(int usuario)
    {
        return new ResumoVeiVendidosFITelaParamResponseModel()
        {
            GrdRetornoLevel1Visible = false,
            GrdRetornoLevel2Visible = false,
            PermissaoFuncao284 = new FuncoesGerais().PermissaoFuncao(usuario, 284)
        };
    }
    #region Relatório

    /// <summary>
    /// Builds the report bytes. It runs the listing with the report's ordering and totals each row
    /// in list order. It then blanks repeated vehicle data for display and derives the overall
    /// averages. The order of the loop steps matters: totals read each row's values before they are
    /// blanked.
    /// </summary>
    public byte[] GerarRelatorio(RelatorioResumoVeiVendidosFIRequestModel request)
    {
        string tpRet = string.Empty;
        string novo = string.Empty;

        var parans = new ParametroTotalizadores()
        {
            Totalizadores = new ResumoVeiVendidosFIRelTotalModel(),
            ListaResumo = new List<ResumoVeiVendidosFIRelTotalModel>()
        };

        // Any NovoUsado other than 'N', 'U' or 'T' leaves the header's new/used text empty.
        switch (request.Filtros.NovoUsado)
        {
            case 'N': novo = "NOVOS"; break;
            case 'U': novo = "USADOS"; break;
            case 'T': novo = "TODOS"; break;
        }

        var dados = new ResumoVeiVendidosFIDadosRelModel
        {
            Empresa = request.Filtros.Empresa,
            Revenda = request.Filtros.Revenda,
            NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(request.Filtros.Usuario),
            NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(request.Filtros.Empresa, request.Filtros.Revenda),
            Filtros = $"TIPO DE RETORNO: {(tpRet.IsAny() ? string.Join(',', tpRet) : "TODOS")}  NOVO/USADO: {novo}"
        };

        // An empty tail makes ListarResumoVeiculos fall back to the exit invoice date.
        string ordenacaoFormatada = OrdenacaoFormatada(request);

        List<ResumoVeiVendidosFIFiltrosResponseModel> resumoVeiculos = ListarResumoVeiculos(request.Filtros, ordenacaoFormatada);

        // Every row gets the filter's company/revenda, not the one its own select returned.
        var empresaRevenda = $"{request.Filtros.Empresa.ToString()}.{request.Filtros.Revenda.ToString()}";
        // Holds the previous row's vehicle. The start value "0000" makes the first row count as a
        // new vehicle unless its vehicle is "0000".
        string veiDesc = "0000";

        // Rows arrive sorted by company then vehicle, so rows of one vehicle are adjacent. The
        // first row of each vehicle counts it, with its financed value and installments. Retorno,
        // commission and IRRF are added for every row. A vehicle with two account rows adds 1 to
        // the count and both rows' returns.
        resumoVeiculos.ForEach(veiculo =>
        {
            veiculo.EmpresaRevenda = empresaRevenda;

            // Rows without a joined vehicle (null NU) get no group label and add nothing to any
            // total.
            if (veiculo.NU != null)
            {
                veiculo.GrupoRelatorio = MoveCabecalho(request.Totalizacao, request.Filtros.TipoVendedores, veiculo);

                // The "new vehicle" test must run before veiDesc is updated at the end of this
                // body, or every row would look repeated.
                TotalizaVeiculo(!veiDesc.Equals(veiculo.Veiculo), veiculo, parans);
            }

            // Rewriting Situacao here doesn't affect grouping, since MoveCabecalho reads
            // DesSituacao.
            PopulaDadosVeiculo(veiculo, request);

            // For a repeated vehicle, the identity and per-vehicle values are blanked so the
            // report shows them once. This happens after totalling, so the totals already hold the
            // real values.
            if (string.Equals(veiculo.Veiculo, veiDesc))
            {
                veiculo.Veiculo = string.Empty;
                veiculo.EmpresaRevenda = string.Empty;
                veiculo.NU = ' ';
                veiculo.Comissao = null;
                veiculo.Irrf = null;
                veiculo.ValorFinanciado = null;
                veiculo.FatorParcela = null;
            }
            else
            {
                veiDesc = veiculo.Veiculo;
            }
        });

        // The overall average is installments per counted vehicle, guarded against a zero count.
        // Three new vehicles with 12, 24 and 36 installments give 72 / 3 = 24.
        if(parans.Totalizadores.TotalN > 0)
            parans.Totalizadores.MediaN = (decimal)parans.Totalizadores.TotalGQtdParcelasN / parans.Totalizadores.TotalN;

        if(parans.Totalizadores.TotalU > 0)
            parans.Totalizadores.MediaU = (decimal)parans.Totalizadores.TotalGQtdParcelasU / parans.Totalizadores.TotalU;


        // The rendering module gets the adjusted rows, the header data, the overall totals and the
        // per-group list.
        var rel = new RelatorioResumoVeiVendidosFIModulo(resumoVeiVendidosFI: resumoVeiculos, dadosGerais: dados, totalizadores: parans.Totalizadores, listaResumo: parans.ListaResumo);
        return rel.GeraRelatorio();
    }

    /// <summary>
    /// Gives a row's group label for a Totalizacao code. An unknown code gives "", which makes
    /// TotalizaVeiculo leave the group list alone. Dates not after 01/01/1900 show as "Data em
    /// branco", which covers unset dates. "VN" uses the aggregated seller's name when
    /// TipoVendedores is 'A', and the seller's name otherwise.
    /// </summary>
    public string MoveCabecalho(string totalizacao, char tipoVendedores, ResumoVeiVendidosFIFiltrosResponseModel resumoVeiculo)
    {
        return totalizacao switch
        {
            "ER" => $"Empresa/Revenda: {resumoVeiculo.Empresa} - {resumoVeiculo.Revenda}",
            "DV" => "Data Venda: " + (resumoVeiculo.DataVenda > "01/01/1900".ToDate() ? resumoVeiculo.DataVenda.ToShortDateString() : "Data em branco"),
            "DL" => "Data Lançamento: " + (resumoVeiculo.DataLancamento > "01/01/1900".ToDate() ? resumoVeiculo.DataLancamento.ToShortDateString() : "Data em branco"),
            "TS" => "Tipo Serviço: " + resumoVeiculo.DesTipoRetorno.Trim(),
            "CL" => "Cliente: " + resumoVeiculo.NomeCliente,
            "PR" => "Prestador: " + resumoVeiculo.PrestadorServico,
            "ST" => "Situação: " + resumoVeiculo.DesSituacao,
            "VN" => tipoVendedores == 'A' ? "Vendedor: " + resumoVeiculo.NomeVendedorAgregado : "Vendedor: " + resumoVeiculo.NomeVendedor,
            "CT" => "Conta: " + resumoVeiculo.Conta,
            _ => string.Empty
        };
    }

    public void PopulaDadosVeiculo(ResumoVeiVendidosFIFiltrosResponseModel veiculo, RelatorioResumoVeiVendidosFIRequestModel request)
    {
        if (request.Filtros.ConcatenarLinhas == 'S')
        {
            veiculo.DesTipoRetorno = "TODOS";
            return;
        }

        // 'A' clears the seller's name and 'N' the aggregated seller's. Any other value keeps
        // both.
        switch (request.Filtros.TipoVendedores)
        {
            case 'A': veiculo.NomeVendedor = string.Empty; break;
            case 'N': veiculo.NomeVendedorAgregado = string.Empty; break;
        }

        // Expands the one-letter return situation into code plus label. Unknown codes stay as they
        // are.
        switch (veiculo.Situacao)
        {
            case "A": veiculo.Situacao = "A-Aberto"; break;
            case "F": veiculo.Situacao = "F-Fechado"; break;
            case "C": veiculo.Situacao = "C-Cancelado"; break;
            case "P": veiculo.Situacao = "P-Pendente"; break;
            case "M": veiculo.Situacao = "M-Baixado"; break;
        }
    }

    /// <summary>
    /// Per-group counterpart of TotalizaVeiculo. NU 'N' goes to the new side, and every other
    /// value, including ' ', to the used side. conta limits the count, financed value and
    /// installments to a vehicle's first row. The average is recomputed only when Parcelas &gt; 0.
    /// Vehicles with 12, 0 and 24 installments give averages of 12, still 12 (not recomputed at
    /// count 2), then 36 / 3 = 12.
    /// </summary>
    public void PopulaItemResumo(bool conta, ResumoVeiVendidosFIFiltrosResponseModel veiculo, ResumoVeiVendidosFIRelTotalModel item)
    {
        if (veiculo.NU == 'N')
        {
            if (conta)
            {
                item.TotalN++;
                item.TotalVlFinanciadoN += veiculo.ValorFinanciado ?? 0;
                if (veiculo.Parcelas > 0)
                {
                    item.TotalQtdParcelasN += veiculo.Parcelas;
                    item.MediaN = (decimal)item.TotalQtdParcelasN / item.TotalN;
                }
            }
            item.TotalRetornoN += veiculo.Retorno;
            item.TotalComissaoN += veiculo.Comissao ?? 0;
            item.TotalIrrfN += veiculo.Irrf ?? 0;
            // Net here is Retorno plus commission plus IRRF, the same sum TotalizaVeiculo uses. It
            // isn't the ValorLiq column from the query.
            item.TotalLiquidoN += veiculo.Retorno + (veiculo.Comissao ?? 0) + (veiculo.Irrf ?? 0);
        }
        else
        {
            if (conta)
            {
                item.TotalU++;
                item.TotalVlFinanciadoU += veiculo.ValorFinanciado ?? 0;
                if (veiculo.Parcelas > 0)
                {
                    item.TotalQtdParcelasU += veiculo.Parcelas;
                    item.MediaU = (decimal)item.TotalQtdParcelasU / item.TotalU;
                }
            }
            item.TotalRetornoU += veiculo.Retorno;
            item.TotalComissaoU += veiculo.Comissao ?? 0;
            item.TotalIrrfU += veiculo.Irrf ?? 0;
            item.TotalLiquidoU += veiculo.Retorno + (veiculo.Comissao ?? 0) + (veiculo.Irrf ?? 0);
        }
    }

    /// <summary>
    /// Adds one row to both the Total* and the TotalG* totals, which get the same amounts here. It
    /// then updates or creates the group item whose Descricao equals the row's GrupoRelatorio.
    /// </summary>
    public void TotalizaVeiculo(bool conta, ResumoVeiVendidosFIFiltrosResponseModel veiculo, ParametroTotalizadores paransTot)
    {
        decimal totalLiq = 0, totalRet = 0, totalCom = 0, totalIrrf = 0, totalVlFin = 0;
        int totalQtdParcelas = 0;
        var novoUsado = veiculo.NU;

        // Null commission and IRRF count as 0 in the net sum.
        totalLiq = veiculo.Retorno + (veiculo.Comissao ?? 0) + (veiculo.Irrf ?? 0);

        totalRet = veiculo.Retorno;
        totalCom = veiculo.Comissao ?? 0;
        totalIrrf = veiculo.Irrf ?? 0;

        // Financed value and installment count are taken only on a vehicle's first row. On other
        // rows they stay 0.
        if (conta)
        {
            totalVlFin = veiculo.ValorFinanciado ?? 0;
            totalQtdParcelas = veiculo.Parcelas;
        }

        // Any NU other than 'N' is totalled as used.
        if (novoUsado == 'N')
        {
            paransTot.Totalizadores.TotalLiquidoN += totalLiq;
            paransTot.Totalizadores.TotalRetornoN += totalRet;
            paransTot.Totalizadores.TotalComissaoN += totalCom;
            paransTot.Totalizadores.TotalIrrfN += totalIrrf;
            paransTot.Totalizadores.TotalVlFinanciadoN += totalVlFin;
            paransTot.Totalizadores.TotalQtdParcelasN += totalQtdParcelas;

            paransTot.Totalizadores.TotalGLiquidoN += totalLiq;
            paransTot.Totalizadores.TotalGRetornoN += totalRet;
            paransTot.Totalizadores.TotalGComissaoN += totalCom;
            paransTot.Totalizadores.TotalGIrrfN += totalIrrf;
            paransTot.Totalizadores.TotalGVlFinanciadoN += totalVlFin;
            paransTot.Totalizadores.TotalGQtdParcelasN += totalQtdParcelas;

            if (conta)
            {
                paransTot.Totalizadores.TotalN++;
                paransTot.Totalizadores.TotalGN++;
            }
        }
        else
        {
            paransTot.Totalizadores.TotalLiquidoU += totalLiq;
            paransTot.Totalizadores.TotalRetornoU += totalRet;
            paransTot.Totalizadores.TotalComissaoU += totalCom;
            paransTot.Totalizadores.TotalIrrfU += totalIrrf;
            paransTot.Totalizadores.TotalVlFinanciadoU += totalVlFin;
            paransTot.Totalizadores.TotalQtdParcelasU += totalQtdParcelas;

            paransTot.Totalizadores.TotalGLiquidoU += totalLiq;
            paransTot.Totalizadores.TotalGRetornoU += totalRet;
            paransTot.Totalizadores.TotalGComissaoU += totalCom;
            paransTot.Totalizadores.TotalGIrrfU += totalIrrf;
            paransTot.Totalizadores.TotalGVlFinanciadoU += totalVlFin;
            paransTot.Totalizadores.TotalGQtdParcelasU += totalQtdParcelas;

            if (conta)
            {
                paransTot.Totalizadores.TotalU++;
                paransTot.Totalizadores.TotalGU++;
            }
        }

        // Rows with no group label change only the overall totals.
        if (!veiculo.GrupoRelatorio.IsNullOrEmpty())
        {
            // Groups are matched by exact description text, so labels that differ only in spacing
            // make separate groups.
            var index = paransTot.ListaResumo.FindIndex(e => e.Descricao == veiculo.GrupoRelatorio);
            if (index > -1)
            {
                PopulaItemResumo(conta, veiculo, paransTot.ListaResumo[index]);
                // An existing group was updated, so no new item is created.
                return;
            }

            // New groups start at zero, get this row's values and are appended. The list keeps the
            // order in which groups first appear.
            var createInd = new ResumoVeiVendidosFIRelTotalModel()
            {
                Descricao = veiculo.GrupoRelatorio,
                TotalN = 0,
                TotalRetornoN = 0,
                TotalComissaoN = 0,
                TotalVlFinanciadoN = 0,
                TotalIrrfN = 0,
                TotalLiquidoN = 0,
                MediaN = 0,
                TotalU = 0,
                TotalRetornoU = 0,
                TotalComissaoU = 0,
                TotalVlFinanciadoU = 0,
                TotalIrrfU = 0,
                TotalLiquidoU = 0,
                MediaU = 0
            };
            PopulaItemResumo(conta, veiculo, createInd);
            paransTot.ListaResumo.Add(createInd);
        }
    }

    /// <summary>
    /// Keys "2" and "3" are always allowed. Keys "1" and "4" to "10" are allowed unless they sort
    /// by what is being totalled: ER, DV, TS, CL, VN, PR, ST and CT in that order. Any other key
    /// returns false, and "DL" blocks no key.
    /// </summary>
    public bool OrdemTotValida(string ordem, string totalizacao)
    {
        var retorno = false;
        if (new[] { "2", "3" }.Contains(ordem)) return true;

        //não deixar ordenar pelo mesmo que está totalizado
        if (ordem == "1" && totalizacao != "ER" ||
            ordem == "4" && totalizacao != "DV" ||
            ordem == "5" && totalizacao != "TS" ||
            ordem == "6" && totalizacao != "CL" ||
            ordem == "7" && totalizacao != "VN" ||
            ordem == "8" && totalizacao != "PR" ||
            ordem == "9" && totalizacao != "ST" ||
            ordem == "10" && totalizacao != "CT")
            retorno = true;

        return retorno;
    }

    /// <summary>
    /// Com a ordenação vinda do cliente, mapeia o nome do campo db na select
    /// </summary>
    /// <param name="request">Request</param>
    /// <returns>String de ordenação que será inserida na order by</returns>
    public string OrdenacaoFormatada(RelatorioResumoVeiVendidosFIRequestModel request)
    {
        // Turns the comma-separated keys in request.Ordenacao into ORDER BY aliases. "2,6,4" with
        // Totalizacao "CL" gives " VEICULO, DATAVENDA", because 6 is rejected. Keys aren't
        // trimmed, so " 6" matches no key and is dropped.
        string ordenacaoFormatada = string.Empty;

        // The first accepted term gets a single space in front and later ones ", ", so the result
        // can follow the fixed ORDER BY columns directly.
        string sep = " ";
        if (!string.IsNullOrEmpty(request.Ordenacao))
        {
            request.Ordenacao.Split(',').ToList().ForEach(ordem =>
            {
                if (OrdemTotValida(ordem, request.Totalizacao))
                {
                    switch (ordem)
                    {
                        case "1":
                            ordenacaoFormatada += $"{sep}EMPRESA, REVENDA";
                            sep = ", ";
                            break;
                        case "2":
                            ordenacaoFormatada += $"{sep}VEICULO";
                            sep = ", ";
                            break;
                        case "3":
                            ordenacaoFormatada += $"{sep}NU";
                            sep = ", ";
                            break;
                        case "4":
                            ordenacaoFormatada += $"{sep}DATAVENDA";
                            sep = ", ";
                            break;
                        case "5":
                            ordenacaoFormatada += $"{sep}DESTIPORETORNO";
                            sep = ", ";
                            break;
                        case "6":
                            ordenacaoFormatada += $"{sep}NOMECLIENTE";
                            sep = ", ";
                            break;
                        case "7":
                            // Key 7 sorts by the seller name that PopulaDadosVeiculo keeps for the
                            // same TipoVendedores.
                            if (request.Filtros.TipoVendedores == 'A')
                            {
                                ordenacaoFormatada += $"{sep}NOMEVENDEDORAGREGADO";
                            }
                            else
                            {
                                ordenacaoFormatada += $"{sep}NOMEVENDEDOR";
                            }
                            sep = ", ";
                            break;
                        case "8":
                            ordenacaoFormatada += $"{sep}PRESTADORSERVICO";
                            sep = ", ";
                            break;
                        case "9":
                            ordenacaoFormatada += $"{sep}SITUACAO";
                            sep = ", ";
                            break;
                        case "10":
                            ordenacaoFormatada += $"{sep}CONTA";
                            sep = ", ";
                            break;
                        default:
                            break;
                    }
                }
            });
        }

        // Empty when no ordering was sent or every key was rejected. ListarResumoVeiculos then
        // uses its default.
        return ordenacaoFormatada;
    }
    #endregion
}
