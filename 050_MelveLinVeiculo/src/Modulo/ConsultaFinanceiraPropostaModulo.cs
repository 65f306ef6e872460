/*
 * Serves a financial view of vehicle sale proposals and the edits made from that view.
 * ListarPropostas builds one WHERE clause from the request and runs it against a proposal query.
 * It then runs the same text and parameters against a payment query. Each payment is matched to
 * its proposal in memory and resolved against financial titles. That step keeps adding paid
 * amounts to both the proposal and the payment objects. Other public methods replace a proposal's
 * payment conditions inside a transaction (delete all, then reinsert), validate one condition, and
 * record a financial approval that commits only when every matched payment is approved.
 */
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Request;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Faturamento.Modulo;
using MelveLin.ExceptionManager;
using System.Data;
using System.Data.Common;
using System.Dynamic;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Declares no fields. Methods share state only through the DbContext and the model objects
    /// passed between them. The main example is the proposal and payment objects, whose ValorPago,
    /// ValorAReceber, Flag and FlagPre the title-processing methods update in place. Collaborating
    /// modules are created inside each call rather than held.
    /// </summary>
    public class ConsultaFinanceiraPropostaModulo : BaseModulo
    {
        #region Consts

        /// <summary>
        /// Base proposal query, without its client join. The select list reads CL.NOME, but the
        /// FROM clause has no CL, so ListarPropostas must append the FAT_CLIENTE join before any
        /// WHERE text. NE is the proposal's final negotiation, or negotiation 1 when
        /// NEGOCIACAO_FINAL is null. PG sums that negotiation's payments into Valor. Model and
        /// NovoUsado fall back to the proposal-vehicle row when no registered vehicle matches. Sit
        /// is NULL for situation '8' or a zero Valor, 'PT' for TIPO_VENDA 'N', and NULL otherwise.
        /// </summary>
        private const string SQL_SELECT = @"SELECT PP.EMPRESA Empresa, 
                                                   PP.REVENDA Revenda, 
                                                   PP.PROPOSTA Proposta, 
                                                   PP.DTA_EMISSAO DtaEmissao,
                                                   PP.VEICULO Veiculo, 
                                                   VV.CHASSI Chassi, 
                                                   VD.NOME Vendedor,
                                                   CL.NOME Cliente, 
                                                   NE.APR_GERENCIAL AG, 
                                                   NE.APR_FINANCEIRA AF,
                                                   CASE WHEN PP.TIPO_VENDA = 'N'
                                                     THEN 'Normal'
                                                     ELSE 'Direta'
                                                   END TipoVenda,
                                                   CASE WHEN VV.NOVO_USADO is null
                                                     THEN PV.NOVO_USADO
                                                     ELSE VV.NOVO_USADO
                                                   END NovoUsado,
                                                   CASE WHEN MD.DES_MODELO is null
                                                     THEN PV.DES_MODELO
                                                     ELSE MD.DES_MODELO
                                                   END Modelo,
                                                   PP.SITUACAO Situacao,
                                                   CASE PP.SITUACAO
                                                     WHEN '0' THEN 'Aberta'
                                                     WHEN '1' THEN 'Pendente'
                                                     WHEN '2' THEN 'Aprovada(Ger)'
                                                     WHEN '5' THEN 'Aprovada(Fin) '
                                                     WHEN '7' THEN 'Nota Fiscal '
                                                     WHEN '8' THEN 'Cancelada'
                                                     WHEN '9' THEN 'Encerrada '
                                                   END DesSituacao,
                                                   NV.OPERACAO Operacao,
                                                   NV.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                                   NV.DTA_ENTRADA_SAIDA DataEntradaSaida,
                                                   VV.NUMERO_NOTA_VENDA_DIRETA NumeroVenda,
                                                   VV.DTA_VENDA DataVenda,                                                    
                                                   PG.VALOR Valor,
                                                   CC.CONTATO Contato,
                                                   NE.NEGOCIACAO Negociacao,
                                                   VD.USUARIO UsuarioVendedor,
                                                   OFS.PLACA Placa,
                                                   CASE 
                                                     WHEN PP.SITUACAO = '8' OR VALOR = 0 THEN NULL
                                                     WHEN PP.TIPO_VENDA = 'N' THEN 'PT'
                                                   END Sit,
                                                   'A' Flag
                                              FROM VEI_PROPOSTA PP 
                                                   INNER JOIN FAT_VENDEDOR VD ON (VD.EMPRESA = PP.EMPRESA 
                                                                                  AND VD.REVENDA = PP.REVENDA
                                                                                  AND VD.VENDEDOR = PP.VENDEDOR) 
                                                   INNER JOIN CAC_CONTATO CC on (CC.EMPRESA = PP.EMPRESA
                                                                                 AND CC.REVENDA = PP.REVENDA
                                                                                 AND CC.CONTATO = PP.CONTATO) 
                                                   INNER JOIN VEI_NEGOCIACAO NE ON (NE.EMPRESA = PP.EMPRESA
                                                                                    AND NE.REVENDA = PP.REVENDA  
                                                                                    AND NE.PROPOSTA = PP.PROPOSTA  
                                                                                    AND NE.NEGOCIACAO = COALESCE(PP.NEGOCIACAO_FINAL,1)) 
                                                   LEFT OUTER JOIN VEI_VEICULO VV ON (VV.EMPRESA = PP.EMPRESA 
                                                                                      AND VV.VEICULO = PP.VEICULO) 
                                                   LEFT OUTER JOIN VEI_MODELO MD ON (MD.EMPRESA = VV.EMPRESA 
                                                                                     AND MD.MODELO  = VV.MODELO) 
                                                   LEFT OUTER JOIN 
                                                      (SELECT P1.EMPRESA, P1.REVENDA, P1.PROPOSTA, P1.NOVO_USADO, M1.DES_MODELO 
                                                         FROM VEI_PROPOSTA_VEICULO P1, VEI_MODELO M1 
                                                        WHERE P1.EMPRESA = M1.EMPRESA 
                                                          AND P1.MODELO  = M1.MODELO) PV 
                                                      ON (PV.EMPRESA = PP.EMPRESA 
                                                          AND PV.REVENDA = PP.REVENDA 
                                                          AND PV.PROPOSTA = PP.PROPOSTA) 
                                                   LEFT OUTER JOIN FAT_MOVIMENTO_CAPA NV ON (NV.EMPRESA = PP.EMPRESA 
                                                                                             AND NV.REVENDA = PP.REVENDA  
                                                                                             AND NV.CONTATO = PP.CONTATO 
                                                                                             AND NV.STATUS  = 'F') 
                                                   LEFT OUTER JOIN 
                                                      (SELECT EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO, SUM(VAL_PAGAMENTO) VALOR 
                                                         FROM VEI_PAGAMENTO 
                                                        GROUP BY EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO) PG 
                                                      ON (PG.EMPRESA = NE.EMPRESA  
                                                          AND PG.REVENDA = NE.REVENDA  
                                                          AND PG.PROPOSTA = NE.PROPOSTA
                                                          AND PG.NEGOCIACAO = NE.NEGOCIACAO)
                                                   LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = VV.CHASSI) ";
        #endregion

        /// <summary>
        /// Lists proposals for the filter and fills each with its payments and per-title detail.
        /// Payments are loaded once with the same WHERE text and parameters, then matched in memory
        /// by empresa, revenda and proposal number.
        /// </summary>
        public List<ConsultaFinanceiraPropostaModel> ListarPropostas(ConsultaPropostaRequestModel request, IVeiAvaliacaoModulo avaliacaoModulo)
        {
            // One instance serves the portaria check for every proposal in the loop below.
            FuncoesGerais funcoesGerais = new();
            // The revenda's Marca selects which client join is appended next.
            string marca = new GerRevendaModulo(request.Empresa, request.Revenda).Marca;
            string sqlSelectDinamico = SQL_SELECT;
            // For the one Marca value tested, the client comes from PP.CLIENTE_PROPRIETARIO when
            // it is set and falls back to the contact's client. Every other Marca always uses the
            // contact's client. The join must come right after SQL_SELECT, because the WHERE and
            // ORDER BY text follow it.
            sqlSelectDinamico += 
                marca == "TOYO"
                    ?
                    " INNER JOIN FAT_CLIENTE CL ON (COALESCE(PP.CLIENTE_PROPRIETARIO,CC.CLIENTE)  = CL.CLIENTE)"
                    :
                    " INNER JOIN FAT_CLIENTE CL ON (CC.CLIENTE  = CL.CLIENTE) ";

            // The WHERE text and its parameters are built once and reused for the payment query.
            // Both queries therefore filter by the same request.
            string sqlWhere = MontaSqlWhereFiltro(request, out ExpandoObject parameters);
            sqlSelectDinamico += sqlWhere;
            // Ordering by empresa, revenda, proposta and emission date keeps a proposal's rows
            // together in the returned list.
            sqlSelectDinamico += " ORDER BY PP.EMPRESA, PP.REVENDA, PP.PROPOSTA, PP.DTA_EMISSAO";
            var propostas = DbContext.ObterLista<ConsultaFinanceiraPropostaModel>(sqlSelectDinamico, parameters);
            // ListarPagamentos appends its own conditions to its copy of the string. Because
            // strings are immutable, sqlWhere here is not changed by that call.
            var pagamentos = ListarPagamentos(parameters, sqlWhere);
            propostas.ForEach(proposta =>
                {
                    // One portaria lookup is made per proposal, so the number of calls grows with
                    // the result size.
                    var portariaLiberada = funcoesGerais.VerificaPortariaLiberada(proposta.Empresa, proposta.Revenda, proposta.Proposta);
                    proposta.LibPortaria = portariaLiberada.Liberada;
                    if (portariaLiberada.DtaEntregaPrevista.HasValue)
                    {
                        // A predicted delivery date before the year 2020 is ignored, and
                        // PrevEntVeiculo keeps whatever value it was loaded with.
                        if (portariaLiberada.DtaEntregaPrevista.Value.Year >= 2020)
                        {
                            proposta.PrevEntVeiculo = portariaLiberada.DtaEntregaPrevista;
                        }
                    }
                    // A direct-sale note number takes priority over the invoice number. For
                    // example, NumeroVenda 0 with NumeroNotaFiscal 4512 falls to the second
                    // branch, so NFVenda becomes 4512 and DtaEmissao is overwritten with
                    // DataEntradaSaida. With both null or zero, NFVenda and DtaEmissao keep their
                    // query values.
                    if (proposta.NumeroVenda != null && proposta.NumeroVenda.Value > 0)
                    {
                        proposta.NFVenda = proposta.NumeroVenda.Value;
                        proposta.DtaEmissao = proposta.DataVenda.Value;
                    }
                    else if (proposta.NumeroNotaFiscal != null)
                    {
                        if (proposta.NumeroNotaFiscal.Value > 0)
                        {
                            proposta.NFVenda = proposta.NumeroNotaFiscal.Value;
                            proposta.DtaEmissao = proposta.DataEntradaSaida.Value;
                        }
                    }
                    // Payments are matched on the three key fields. A proposal with no payments
                    // gets an empty list, and the loop below does nothing for it.
                    proposta.Pagamentos = pagamentos.Where(p => p.Empresa == proposta.Empresa && p.Revenda == proposta.Revenda && p.Proposta == proposta.Proposta).ToList();
                    foreach (var pagamento in proposta.Pagamentos)
                    {
                        // ConsultaPagamento also adds to this proposal's ValorPago and
                        // ValorAReceber and to the payment's own totals. Totals therefore
                        // accumulate across all payments of one proposal. Because FlagPre is
                        // overwritten per title, the last processed title decides it.
                        pagamento.DetalhePagamento = ConsultaPagamento(proposta, pagamento, avaliacaoModulo);
                    }
                });

            return propostas;
        }

        /// <summary>
        /// A non-zero PfProposta selects exactly one proposal by key. Zero switches to the
        /// optional-filter builder.
        /// </summary>
        private static string MontaSqlWhereFiltro(ConsultaPropostaRequestModel request, out ExpandoObject parameters)
        {
            if (request.PfProposta == 0)
            {
                return MontaSqlWhereFiltroParaPropostaZero(request, out parameters);
            }

            // The request's own properties supply the :Empresa, :Revenda and :PfProposta
            // placeholders used in the clause below.
            parameters = new ExpandoObject();
            parameters = CNPUtils.MergeObjects(request, parameters);

            return $@" WHERE PP.EMPRESA = :Empresa 
                        AND PP.REVENDA = :Revenda
                        AND PP.PROPOSTA = :PfProposta ";
        }

        /// <summary>
        /// The WHERE keyword is always emitted with an always-true condition, so every later
        /// filter can start with " AND ".
        /// </summary>
        private static string MontaSqlWhereFiltroParaPropostaZero(ConsultaPropostaRequestModel request, out ExpandoObject parameters)
        {
            StringBuilder sqlWhere = new StringBuilder(" WHERE 1 = 1 ");
            parameters = new ExpandoObject();

            // When an empresa/revenda list is given, CNPUtils turns it into a clause over
            // PP.EMPRESA and PP.REVENDA. The parameters that clause needs are merged with the
            // request.
            if (!string.IsNullOrEmpty(request.EmpresaRevenda))
            {
                SqlEmpresaRevendaResult sqlInClause = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "PP.EMPRESA", "PP.REVENDA");
                sqlWhere.Append($" AND {sqlInClause.Command}");
                parameters = CNPUtils.MergeObjects(sqlInClause.Parameter, request);
            }

            // The request is merged again so its properties are available as parameters even when
            // no empresa/revenda list was given.
            parameters = CNPUtils.MergeObjects(parameters, request);

            // The helpers below only append text. Their placeholders (:DataPropostaIni, :Proposta,
            // :NovoUsado and others) are bound from the request properties merged above.
            AppendDateFilters(sqlWhere, request);

            AppendSituacaoPropostaFilters(sqlWhere, request);

            AppendOtherFilters(sqlWhere, request);

            return sqlWhere.ToString();
        }
        /// <summary>
        /// Each non-null bound adds one inclusive comparison on PP.DTA_EMISSAO, and any subset may
        /// be set. Only DataPropostaIni set gives an open-ended range from that date. Both proposal
        /// bounds set give a closed range.
        /// </summary>
        private static void AppendDateFilters(StringBuilder sqlWhere, ConsultaPropostaRequestModel request)
        {
            if (request.DataPropostaIni != null)
            {
                sqlWhere.Append(" AND PP.DTA_EMISSAO >= :DataPropostaIni ");
            }
            if (request.DataPropostaFim != null)
            {
                sqlWhere.Append(" AND PP.DTA_EMISSAO <= :DataPropostaFim ");
            }
            if (request.DataVendaIni != null)
            {
                sqlWhere.Append(" AND PP.DTA_EMISSAO >= :DataVendaIni ");
            }
            if (request.DataVendaFim != null)
            {
                sqlWhere.Append(" AND PP.DTA_EMISSAO <= :DataVendaFim ");
            }
        }
        /// <summary>
        /// Each checked situation adds the code that SQL_SELECT's DesSituacao CASE maps to the same
        /// name ('0' Aberta through '9' Encerrada). With none checked, no IN clause is added and
        /// every situation passes.
        /// </summary>
        private static void AppendSituacaoPropostaFilters(StringBuilder sqlWhere, ConsultaPropostaRequestModel request)
        {
            List<string> situacoes = [];
            if (request.SituacaoProposta.Aberta)
            {
                situacoes.Add("0");
            }
            if (request.SituacaoProposta.Pendente)
            {
                situacoes.Add("1");
            }
            if (request.SituacaoProposta.AprovacaoGerencial)
            {
                situacoes.Add("2");
            }
            if (request.SituacaoProposta.AprovacaoFinanceira)
            {
                situacoes.Add("5");
            }
            if (request.SituacaoProposta.NotaEmitida)
            {
                situacoes.Add("7");
            }
            if (request.SituacaoProposta.Cancelada)
            {
                situacoes.Add("8");
            }
            if (request.SituacaoProposta.Encerrada)
            {
                situacoes.Add("9");
            }
            if (situacoes.Any())
            {
                // Aberta and Cancelada checked, for example, join to "0,8", which
                // RetornaFiltroStringParaIn formats into the IN list.
                sqlWhere.Append($" AND PP.SITUACAO IN ({CNPUtils.RetornaFiltroStringParaIn(string.Join(",", situacoes), ',')}) ");
            }
        }
        private static void AppendOtherFilters(StringBuilder sqlWhere, ConsultaPropostaRequestModel request)
        {
            // Department ids are spliced into the text through SQLHigenizaInParametroInt rather
            // than bound as a parameter.
            if (!string.IsNullOrWhiteSpace(request.Departamentos))
            {
                sqlWhere.Append($" AND CC.DEPARTAMENTO IN ({CNPUtils.SQLHigenizaInParametroInt(request.Departamentos, "Departamentos", ",", ",")}) ");
            }
            // This key filter applies only in the PfProposta-zero path and is skipped for null or
            // non-positive values.
            if (request.Proposta != null && request.Proposta > 0)
            {
                sqlWhere.Append(" AND PP.PROPOSTA = :Proposta ");
            }
            // 'T' means no filter on new or used. Because VV is left-joined, any other value also
            // drops proposals that have no registered vehicle.
            if (request.NovoUsado != null && request.NovoUsado != 'T')
            {
                sqlWhere.Append(" AND VV.NOVO_USADO = :NovoUsado ");
            }
            // 'T' means no filter. 'N' matches only 'N'. Any other value matches 'D' or 'F'.
            if (request.TipoVenda != null && request.TipoVenda != 'T')
            {
                var valorIn = request.TipoVenda == 'N' ? " = 'N'" : " IN ('D', 'F') ";
                sqlWhere.Append($" AND PP.TIPO_VENDA {valorIn} ");
            }
        }

        /// <summary>
        /// Receives the WHERE text and parameters built for ListarPropostas. That text refers to
        /// the PP, CC and VV aliases, so both halves of this query must keep those aliases.
        /// </summary>
        public List<PagamentoPropostaModel> ListarPagamentos(ExpandoObject parameters, string sqlWhere)
        {
            // Payment rows with a null PG.TIPO are kept only when the condition's TIPO_PAGTO is
            // 'A' or is neither 'T' nor 'P'. Rows with a non-null type are always kept. This text
            // is appended to each half of the query below.
            sqlWhere += @"AND (PG.TIPO IS NOT NULL 
                OR (PG.TIPO IS NULL AND CP.TIPO_PAGTO = 'A')
                OR (PG.TIPO IS NULL AND CP.TIPO_PAGTO NOT IN ('T', 'P')))";

            // The first half lists the final negotiation's payments directly. A null PG.TIPO on an
            // advance condition ('A') is reported as 'AD', which sends the payment down the
            // advance branch of ConsultaPagamento. For identification 'FINANC' the client comes
            // from the payment row, and otherwise from the contact.
            string sqlSelectDinamico = $@"SELECT PP.EMPRESA Empresa, 
                                        PP.REVENDA Revenda, 
                                        PP.PROPOSTA Proposta, 
                                        PG.NUMERO_PAGAMENTO NrPagamento, 
                                        PG.CONDICAO Condicao, 
                                        PG.RECIBO Recibo, 
                                        PG.IDENTIFICACAO Identificacao, 
                                        PG.DES_PAGAMENTO DesPagamento, 
                                        PG.SITUACAO AF, 
                                        PG.VAL_PAGAMENTO Valor, 
                                        PG.DTA_VENCIMENTO DataVenc, 
                                        PG.TITULO Titulo, 
                                        PG.DUPLICATA Duplicata, 
                                        CASE 
                                            WHEN (PG.TIPO IS NULL AND CP.TIPO_PAGTO = 'A') THEN 'AD' 
                                            ELSE PG.TIPO 
                                        END Tipo,  
                                        CASE 
                                  	        WHEN PG.IDENTIFICACAO = 'FINANC' THEN PG.CLIENTE
                                  	        ELSE CC.CLIENTE
                                  	    END Cliente, 
                                        CASE 
                                            WHEN PG.TITULO IS NULL THEN PG.REVENDA_TITULO
                                            ELSE COALESCE(PG.REVENDA_TITULO, PG.REVENDA)
                                        END RevendaTitulo, 
                                        NV.OPERACAO Operacao, 
                                        CP.DES_CONDICAO Descricao, 
                                        CP.TIPO_PAGTO 
                                   FROM VEI_PROPOSTA PP 
                  inner join CAC_CONTATO CC 
                   on (CC.EMPRESA = PP.EMPRESA and 
                       CC.REVENDA = PP.REVENDA and 
                       CC.CONTATO = PP.CONTATO) 
                 inner join VEI_NEGOCIACAO NE 
                   on (NE.EMPRESA = PP.EMPRESA and 
                       NE.REVENDA = PP.REVENDA and 
                       NE.PROPOSTA = PP.PROPOSTA and 
                       NE.NEGOCIACAO = coalesce(PP.NEGOCIACAO_FINAL,1)) 
                 inner join VEI_PAGAMENTO PG 
                   on (PG.EMPRESA = NE.EMPRESA and 
                       PG.REVENDA = NE.REVENDA and 
                       PG.PROPOSTA = NE.PROPOSTA and 
                       PG.NEGOCIACAO = NE.NEGOCIACAO) 
                 inner join FAT_CONDICAO_PAGAMENTO CP 
                   on (CP.EMPRESA = PG.EMPRESA and 
                       CP.CONDICAO = PG.CONDICAO) 
                  left outer join VEI_VEICULO VV 
                   on (VV.EMPRESA = PP.EMPRESA and 
                       VV.VEICULO = PP.VEICULO) 
                  left outer join 
                      (select EMPRESA, REVENDA, CONTATO, STATUS, OPERACAO, DTA_ENTRADA_SAIDA 
                         from FAT_MOVIMENTO_CAPA) NV 
                   on (NV.EMPRESA = PP.EMPRESA and 
                       NV.REVENDA = PP.REVENDA and 
                       NV.CONTATO = PP.CONTATO and 
                       NV.STATUS  = 'F')";

            // The filtered WHERE text must follow the first half before the UNION, and the same
            // text is appended again after the second half.
            sqlSelectDinamico += sqlWhere;

            // The second half reaches payments through the invoice's FATOPERACAO,
            // FAT_OPERACAO_CONDICAO and FIN_TITULO, keeping only titles of type 'CT' or 'CH'.
            // Title, duplicate and type then come from FIN_TITULO. UNION drops rows that are
            // identical across both halves.
            sqlSelectDinamico += $@" union 
                SELECT PP.EMPRESA Empresa, 
                                      PP.REVENDA Revenda, 
                                      PP.PROPOSTA Proposta, 
                                      PG.NUMERO_PAGAMENTO NrPagamento, 
                                      PG.CONDICAO Condicao, 
                                      PG.RECIBO Recibo, 
                                      PG.IDENTIFICACAO Identificacao, 
                                      PG.DES_PAGAMENTO DesPagamento, 
                                      PG.SITUACAO AF, 
                                      PG.VAL_PAGAMENTO Valor, 
                                      PG.DTA_VENCIMENTO DataVenc, 
                                      FT.TITULO Titulo, 
                                      FT.DUPLICATA Duplicata, 
                                      FT.TIPO Tipo,                                     
                                      CASE 
                                          WHEN PG.IDENTIFICACAO = 'FINANC' THEN PG.CLIENTE
                                  	      ELSE CC.CLIENTE
                                  	      END Cliente, 
                                      CASE 
                                          WHEN FT.TITULO IS NULL THEN PG.REVENDA_TITULO 
                                          ELSE COALESCE(PG.REVENDA_TITULO, PG.REVENDA) 
                                      END Revenda_Titulo, 
                                      NV.OPERACAO Operacao, 
                                      CP.DES_CONDICAO Descricao, 
                                      CP.TIPO_PAGTO
                                 FROM VEI_PROPOSTA PP 
                  inner join CAC_CONTATO CC 
                   on (CC.EMPRESA = PP.EMPRESA and 
                       CC.REVENDA = PP.REVENDA and 
                       CC.CONTATO = PP.CONTATO) 
                 inner join VEI_NEGOCIACAO NE 
                   on (NE.EMPRESA = PP.EMPRESA and 
                       NE.REVENDA = PP.REVENDA and 
                       NE.PROPOSTA = PP.PROPOSTA and 
                       NE.NEGOCIACAO = coalesce(PP.NEGOCIACAO_FINAL,1)) 
                 inner join VEI_PAGAMENTO PG 
                   on (PG.EMPRESA = NE.EMPRESA and 
                       PG.REVENDA = NE.REVENDA and 
                       PG.PROPOSTA = NE.PROPOSTA and 
                       PG.NEGOCIACAO = NE.NEGOCIACAO) 
                 inner join FAT_CONDICAO_PAGAMENTO CP 
                   on (CP.EMPRESA = PG.EMPRESA and 
                       CP.CONDICAO = PG.CONDICAO) 
                  left outer join VEI_VEICULO VV 
                   on (VV.EMPRESA = PP.EMPRESA and 
                       VV.VEICULO = PP.VEICULO) 
                  left outer join (select EMPRESA,          
                                         REVENDA,          
                                         CONTATO,          
                                         STATUS,           
                                         OPERACAO,         
                                         FATOPERACAO,      
                                         DTA_ENTRADA_SAIDA 
                                    from FAT_MOVIMENTO_CAPA) NV 
                   on (NV.EMPRESA = PP.EMPRESA and 
                       NV.REVENDA = PP.REVENDA and 
                       NV.CONTATO = PP.CONTATO and 
                       NV.STATUS  = 'F') 
                 inner join FAT_OPERACAO_CONDICAO FOC 
                   on (FOC.EMPRESA = NV.EMPRESA      and 
                       FOC.REVENDA = NV.REVENDA      and 
                       FOC.OPERACAO = NV.FATOPERACAO and 
                       FOC.CONDICAO = PG.CONDICAO    and 
                       FOC.NUMERO_PAGAMENTO = PG.NUMERO_PAGAMENTO) 
                 inner join (select EMPRESA,   
                                    REVENDA,   
                                    TITULO,    
                                    DUPLICATA, 
                                    TIPO,      
                                    CLIENTE,   
                                    OPERACAO,  
                                    CONDICAO,  
                                    CONTADOR_OPERACAO_CONDICAO 
                               from FIN_TITULO) FT 
                   on (FT.EMPRESA = NV.EMPRESA   and 
                       FT.REVENDA = NV.REVENDA   and 
                       FT.OPERACAO = NV.OPERACAO and 
                      (FT.TIPO = 'CT' or FT.TIPO = 'CH') and 
                       FT.CONDICAO = FOC.CONDICAO and 
                       FT.CONTADOR_OPERACAO_CONDICAO = FOC.CONTADOR)";

            sqlSelectDinamico += sqlWhere;

            // The same parameter object binds the placeholders in both WHERE copies.
            return DbContext.ObterLista<PagamentoPropostaModel>(sqlSelectDinamico, parameters);
        }

        /// <summary>
        /// Builds the screen's start-up state. Two panels start hidden, and each menu flag comes
        /// from a permission lookup for the request's user.
        /// </summary>
        public static ConFinPropostaIniTelaResponseModel InicializaTela(ConFinPropostaIniTelaRequesModel request)
        {
            FuncoesGerais funcoesGerais = new();
                
            return new()
            {
                TabTelasVisible = false,
                GdrResumoLevel2Visible = false,
                MnuAlterarCondPagamentoHabilita = funcoesGerais.PermissaoFuncao(request.Usuario, 597),
                MnuAprovacaoFinanceiraHabilita = funcoesGerais.PermissaoFuncao(request.Usuario, 6),
                MnuVisualizarAutoSaidaHabilita = funcoesGerais.PermissaoMenu(17110, request.Empresa, request.Revenda, request.Usuario),
                MnuRegistraObsPropostaHabilita = funcoesGerais.PermissaoFuncao(request.Usuario, 878),
                SelRegistraObsEmpresaRevendaHabilita = funcoesGerais.PermissaoFuncao(request.Usuario, 284)
            };
        }

        /// <summary>
        /// Situations '0', '1' and '2' (Aberta, Pendente, Aprovada(Ger) in SQL_SELECT) may enable
        /// changing payment conditions. Only '2' may enable financial approval. Any other situation
        /// leaves both flags at their defaults.
        /// </summary>
        public ValidaPermissoesMenuPropostaResult ValidaPermissoesMenuProposta(char situacao, int usuario)
        {
            var result = new ValidaPermissoesMenuPropostaResult();

            if (situacao == '0' ||
                situacao == '1' ||
                situacao == '2')
            {
                result.AlteraCondicoesPagamentoHabilitado = new FuncoesGerais().PermissaoFuncao(usuario, 597);
            }

            if (situacao == '2')
            {
                result.AlteraAprovacaoFinanceiraHabilitado = new FuncoesGerais().PermissaoFuncao(usuario, 6);
            }

            return result;
        }

        /// <summary>
        /// Returns the same list instance it receives, without changes.
        /// </summary>
        public static List<PagamentoPropostaModel> SituacaoPagamento(List<PagamentoPropostaModel> propostas)
        {
            return propostas;
        }

        /// <summary>
        /// Resolves one payment into detail rows and, along the way, updates the proposal and
        /// payment totals through the helpers. A payment may add several rows, one per title found.
        /// The avaliação step then annotates or adds a row.
        /// </summary>
        public List<DetalhePagamentoModel> ConsultaPagamento(ConsultaFinanceiraPropostaModel propostas, PagamentoPropostaModel pagamento, IVeiAvaliacaoModulo avaliacaoModulo)
        {
            var listResultadoModel = new List<DetalhePagamentoModel>();

            var finTituloModulo = new FinTituloModulo();
            // Revenda here carries the payment's RevendaTitulo, and ValidaTitulo binds it to
            // :Revenda.
            var finTituloModel = new FinTituloModel
            {
                Empresa = pagamento.Empresa,
                Revenda = pagamento.RevendaTitulo,
                Proposta = pagamento.Proposta,
                Titulo = pagamento.Titulo,
                Duplicata = pagamento.Duplicata,
                Tipo = pagamento.Tipo,
            };

            // 'AD' is the type the payment query gives advance payments with no stored type.
            if (pagamento.Tipo == "AD")
            {
                ProcessaPagamentosAd(ref listResultadoModel, finTituloModulo, finTituloModel, propostas, pagamento);
            }
            else
            {
                ProcessaOutrosTiposDePagamentos(ref listResultadoModel, finTituloModulo, finTituloModel, propostas, pagamento);
            }

            // The length guard makes the three-character slice valid. Only identifications
            // starting with "AV." reach the avaliação lookup.
            if (pagamento.Identificacao.Length > 2 &&
                pagamento.Identificacao[..3] == "AV.")
            {
                ProcessaPagamentosAv(ref listResultadoModel, avaliacaoModulo, propostas, pagamento);
            }

            return listResultadoModel;
        }

        /// <summary>
        /// Runs only when ValidaTitulo finds a matching title. A null result adds no rows and
        /// changes no totals.
        /// </summary>
        private void ProcessaPagamentosAd(
            ref List<DetalhePagamentoModel> listResultadoModel,
            FinTituloModulo finTituloModulo,
            FinTituloModel finTituloModel,
            ConsultaFinanceiraPropostaModel propostas,
            PagamentoPropostaModel pagamento)
        {
            FinTituloModel encontrado = ValidaTitulo(finTituloModel);

            if (encontrado != null)
            {
                List<FinTituloModel> listaTituloPagamentoModel;

                // A found title with no proposal, and a positive RevendaTitulo, is looked up as an
                // advance. Otherwise the type is switched to "CR" and a credit query runs. The
                // switch changes finTituloModel itself.
                if (encontrado.Proposta == null && pagamento.RevendaTitulo > 0)
                {
                    listaTituloPagamentoModel = finTituloModulo.ObterFinTituloGenerico(finTituloModel, TipoConsultaTitulo.FinTituloAdiantamento);
                }
                else
                {
                    finTituloModel.Tipo = "CR";
                    listaTituloPagamentoModel = finTituloModulo.ObterFinTituloGenerico(finTituloModel, TipoConsultaTitulo.TituloReceberCreditoADM);
                }

                foreach (FinTituloModel targetTituloPagamentoModel in listaTituloPagamentoModel)
                {
                    ProcessaTituloAd(ref listResultadoModel, propostas, pagamento, targetTituloPagamentoModel);
                }
            }
        }

        private void ProcessaTituloAd(ref List<DetalhePagamentoModel> listResultadoModel, ConsultaFinanceiraPropostaModel propostas, PagamentoPropostaModel pagamento, FinTituloModel titulo)
        {
            // The paid amount stays 0 unless the title status is "PP" (ValPagtoNg) or the title is
            // a fully paid "CT" ("PT", using ValTitulo).
            decimal? valorPago = 0;
            if (titulo.Status == "PP")
            {
                valorPago = titulo.ValPagtoNg;
            }
            if (titulo.Status == "PT" && titulo.Tipo == "CT")
            {
                valorPago = titulo.ValTitulo;
            }

            // Two tolerances are used because proposal amounts are decimal and payment amounts are
            // double.
            var maximoDiferencaPermitidaParaArredondamentoCentavos = 0.01M;
            var maximoDiferencaPermitidaParaArredondamentoFrutos = 0.01;

            if (valorPago.GetValueOrDefault() > 0)
            {
                // The amount counted is capped at the payment's value. A title paid 1200 against a
                // payment of 1000 adds only 1000.
                if (pagamento.Tipo == "AD" && pagamento.Valor < (double)valorPago)
                {
                    valorPago = (decimal)pagamento.Valor;
                }

                // With proposal Valor 5000, an earlier ValorPago of 4000 and 1000 counted here,
                // ValorAReceber becomes 0 and Flag becomes 'P'. A remainder of 0.02 would leave
                // Flag 'A'.
                propostas.ValorPago += valorPago.Value;
                propostas.ValorAReceber = propostas.Valor - propostas.ValorPago;
                propostas.Flag = Math.Abs(propostas.ValorAReceber) <= maximoDiferencaPermitidaParaArredondamentoCentavos ? 'P' : 'A';

                pagamento.ValPago += (double)valorPago.Value;
                pagamento.ValReceber = pagamento.Valor - pagamento.ValPago;
                pagamento.Flag = Math.Abs(pagamento.ValReceber) <= maximoDiferencaPermitidaParaArredondamentoFrutos ? 'P' : 'A';
            }

            // From here on, the detail row's Empresa, Revenda, Proposta and NumeroPagamento come
            // from the proposal's first payment. The totals above were already applied to the
            // payment passed in. Pagamentos is non-empty here because the caller is iterating it.
            pagamento = propostas.Pagamentos[0];

            // Cash ("CX") and bank ("BC") titles report their full ValTitulo as paid. Every other
            // type reports ValPagtoNg.
            decimal? valorPagto = titulo.Tipo == "CX" || titulo.Tipo == "BC"
                ? titulo.ValTitulo
                : titulo.ValPagtoNg;

            DetalhePagamentoModel detalhePagamentoModel = new()
            {
                Empresa = pagamento.Empresa,
                Revenda = pagamento.Revenda,
                Proposta = pagamento.Proposta,
                NumeroPagamento = pagamento.NrPagamento,
                RevendaTitulo = titulo.Revenda,
                Titulo = titulo.Titulo,
                Duplicata = titulo.Duplicata,
                Cliente = titulo.Cliente,
                Tipo = titulo.Tipo,
                Status = titulo.Status,
                DataVencimento = titulo.DtaVencimento,
                Valor = (double)titulo.ValTitulo,
                ValorPago = valorPagto,
                ValorAReceber = CNPUtils.RoundToCNPDecimal(titulo.ValTitulo - valorPagto.Value, -2),
                Flag = valorPagto == 0 ? 'P' : 'A',
                Operacao = (decimal)propostas.Operacao,
            };

            listResultadoModel.Add(detalhePagamentoModel);
        }

        /// <summary>
        /// "PP" and "LP" count the amount paid so far, and "PT" counts the whole title. Any other
        /// status counts 0. For example, a "PT" title of 800 returns 800.
        /// </summary>
        private decimal? ValorPago(FinTituloModel titulo)
        {
            if (titulo.Status == "PP" ||
                titulo.Status == "LP")
            {
                return titulo.ValPagtoNg;
            }
            if (titulo.Status == "PT")
            {
                return titulo.ValTitulo;
            }
            decimal valorPago = 0;
            return valorPago;
        }

        /// <summary>
        /// Adds one title's paid amount to the running totals and appends its detail row. The
        /// title's status may also overwrite the proposal's and payment's FlagPre.
        /// </summary>
        private void ProcessaTituloOutros(ref List<DetalhePagamentoModel> listResultadoModel, ConsultaFinanceiraPropostaModel propostas, PagamentoPropostaModel pagamento, FinTituloModel titulo)
        {
            var direcao = -1;

            decimal? valorPago = ValorPago(titulo);

            // Zero or null paid amounts skip the totals. The detail row is still added below.
            if (valorPago > 0)
            {
                // A payable title ('P') has its amount negated, so it reduces the paid total. For
                // example, 300 becomes -300.
                valorPago = titulo.PagarReceber != 'P' ? valorPago : valorPago * direcao;
                propostas.ValorPago += valorPago.Value;
                propostas.ValorAReceber = propostas.Valor - propostas.ValorPago;
                var maximoDiferencaPermitidaParaArredondamentoCentavos = 0.01M;
                // Within 0.01 of zero the proposal is marked 'P', and otherwise 'A'. For example,
                // Valor 1000 with 999.995 paid leaves 0.005 and gives 'P'.
                propostas.Flag = System.Math.Abs(propostas.ValorAReceber) <= maximoDiferencaPermitidaParaArredondamentoCentavos ? 'P' : 'A';

                pagamento.ValPago += (double)valorPago.Value;
                pagamento.ValReceber = pagamento.Valor - pagamento.ValPago;
                var maximoDiferencaPermitidaParaArredondamentoFrutos = 0.01;
                pagamento.Flag = Math.Abs(pagamento.ValReceber) <= maximoDiferencaPermitidaParaArredondamentoFrutos ? 'P' : 'A';
            }

            // Cash and bank titles show the signed amount computed above, so a payable "CX" of 300
            // shows -300. Other types show ValPagtoNg unchanged.
            decimal? valorPagto = titulo.Tipo == "CX" || titulo.Tipo == "BC" 
                ? valorPago
                : titulo.ValPagtoNg;

            decimal valorAReceber = CNPUtils.RoundToCNPDecimal(titulo.ValTitulo - valorPagto.Value, -2);
            DetalhePagamentoModel detalhePagamentoModel = CriarDetalhePagamentoModel(pagamento, titulo, valorPagto.Value, valorAReceber);
            listResultadoModel.Add(detalhePagamentoModel);

            // CriarDetalhePagamentoModel sets no Flag, so 'T' is the only Flag these rows receive
            // here. It applies to "CT" titles with status "EM" or "PP".
            if (titulo.Tipo == "CT" && (titulo.Status == "EM" || titulo.Status == "PP"))
            {
                detalhePagamentoModel.Flag = 'T';
            }
            // Any status other than "PT" overwrites FlagPre on both objects. After all titles and
            // payments, the last such status is what remains.
            if (detalhePagamentoModel.Status != "PT")
            {
                propostas.FlagPre = detalhePagamentoModel.Status;
                pagamento.FlagPre = detalhePagamentoModel.Status;
            }
        }

        private void ProcessaOutrosTiposDePagamentos(ref List<DetalhePagamentoModel> listResultadoModel, FinTituloModulo finTituloModulo, FinTituloModel consultaTituloModel, ConsultaFinanceiraPropostaModel propostas, PagamentoPropostaModel pagamento)
        {
            // The client is written into the shared query model. ObterTitulosFinanceiros later
            // adds operation and other fields to the same object, and those stay set for the
            // fallback queries below.
            consultaTituloModel.Cliente = pagamento.Cliente;

            List<FinTituloModel> listaTituloFinanceiroModel = ObterTitulosFinanceiros(consultaTituloModel, finTituloModulo, propostas, pagamento);

            // Only a null result triggers the generic fallback. An empty list skips it, adds no
            // rows and leaves FlagPre unchanged.
            if (listaTituloFinanceiroModel == null)
            {
                // The sign of the payment chooses between payable and receivable titles. For
                // example, -250 queries payables.
                if (pagamento.Valor < 0)
                {
                    listaTituloFinanceiroModel = finTituloModulo.ObterFinTituloGenerico(consultaTituloModel, TipoConsultaTitulo.TituloPagarGenerico);
                }
                else
                {
                    listaTituloFinanceiroModel = finTituloModulo.ObterFinTituloGenerico(consultaTituloModel, TipoConsultaTitulo.TituloReceberGenerico);
                }
            }

            if (listaTituloFinanceiroModel != null)
            {
                foreach (FinTituloModel capturedSituacaoTituloModel in listaTituloFinanceiroModel)
                {
                    ProcessaTituloOutros(ref listResultadoModel, propostas, pagamento, capturedSituacaoTituloModel);
                }
            }
            else
            {
                // With no titles at all, FlagPre becomes "CA " (with its trailing space) for a
                // cancelled proposal and empty text otherwise.
                propostas.FlagPre = propostas.DesSituacao == "Cancelada" ? "CA " : "";
                pagamento.FlagPre = propostas.DesSituacao == "Cancelada" ? "CA " : "";
            }
        }

        /// <summary>
        /// Attaches avaliação data to the detail rows. When no avaliação is found, the defaults
        /// stay: situation ' ', note 0 and empty plate.
        /// </summary>
        private void ProcessaPagamentosAv(ref List<DetalhePagamentoModel> listResultadoModel, IVeiAvaliacaoModulo avaliacaoModulo, ConsultaFinanceiraPropostaModel propostas, PagamentoPropostaModel pagamento)
        {
            char? situacao = ' ';
            long? numeroNota = 0;
            string placa = "";

            // Identificacao must have at least ten characters, with digits in positions 3 to 9.
            // "AV.0000123", for example, looks up avaliação 123.
            var avaliacaoModel = avaliacaoModulo.ObterVeiAvaliacao(pagamento.Empresa, int.Parse(pagamento.Identificacao.Substring(3, 7)));
            if (avaliacaoModel != null)
            {
                situacao = avaliacaoModel.Situacao;
                placa = avaliacaoModel.Placa;

                VeiVeiculoModel veiculoModel = new()
                {
                    Empresa = pagamento.Empresa,
                    Chassi = avaliacaoModel.Chassi
                };

                // The entry-note number comes from the vehicle found by the avaliação's chassis.
                // Without a vehicle it stays 0.
                var veiculoCapturedNotaModel = new VeiVeiculoModulo().ObterVeiculoNota(veiculoModel);

                if (veiculoCapturedNotaModel != null)
                {
                    numeroNota = veiculoCapturedNotaModel.NumeroNotaNfentrada;
                }
            }

            // Any single field matching is enough, so the first row sharing, for example, the
            // Empresa receives the avaliação data. A new row is added only when no row matches, as
            // with an empty list.
            int index = listResultadoModel.FindIndex(x => x.Empresa == pagamento.Empresa
                                                        || x.Revenda == pagamento.Revenda
                                                        || x.Operacao == (decimal)propostas.Operacao
                                                        || x.NumeroPagamento == pagamento.NrPagamento
                                                        || x.Proposta == pagamento.Proposta);

            if (index > -1)
            {
                listResultadoModel[index].SituacaoAvaliacao = situacao;
                listResultadoModel[index].NotaCompraUsado = numeroNota;
                listResultadoModel[index].Placa = placa;
            }
            else
            {
                // The added row carries only the payment's key, value and operation plus the
                // avaliação fields. Title fields stay unset.
                DetalhePagamentoModel detalhePagamentoModel = new()
                {
                    Empresa = pagamento.Empresa,
                    Revenda = pagamento.Revenda,
                    Proposta = pagamento.Proposta,
                    NumeroPagamento = pagamento.NrPagamento,
                    Valor = pagamento.Valor,
                    Operacao = (decimal)propostas.Operacao,
                    SituacaoAvaliacao = situacao,
                    NotaCompraUsado = numeroNota,
                    Placa = placa
                };
                listResultadoModel.Add(detalhePagamentoModel);
            }
        }

        /// <summary>
        /// Looks up the title a payment points to, with VAL_PAGTO computed as the sum of title
        /// payments minus returned cheques. For example, 1500 paid with 500 returned gives 1000.
        /// All placeholders bind to finTitulo's properties. The one Tipo value fills both T.TIPO =
        /// :Tipo and the NOT IN on the condition's TIPO_PAGTO.
        /// </summary>
        public FinTituloModel ValidaTitulo(FinTituloModel finTitulo)
        {
            string sqlSelectDinamico = @"select T.Proposta, T.Operacao, T.Tipo, 
	                             coalesce((select sum(P.VAL_PAGAMENTO) 
			                                from FIN_TITULO_PAGAMENTO P 
			                               where P.EMPRESA = T.EMPRESA 
				                             and P.REVENDA = T.REVENDA 
				                             and P.TITULO = T.TITULO 
				                             and P.DUPLICATA = T.DUPLICATA 
				                             and P.CLIENTE = T.CLIENTE 
				                             and P.TIPO = T.TIPO), 
			                              0) - coalesce((select sum(D.VAL_DEVOLUCAO) 
							                              from FIN_DEVOLUCAO_CHEQUE D 
							                             where D.EMPRESA = T.EMPRESA 
							                               and D.REVENDA = T.REVENDA 
							                               and D.TITULO = T.TITULO 
							                               and D.DUPLICATA = T.DUPLICATA 
							                               and D.CLIENTE = T.CLIENTE 
							                               and D.TIPO = T.TIPO), 
							                            0) VAL_PAGTO 
				                               from VEI_PAGAMENTO VPGTO 
				                               inner join FAT_CONDICAO_PAGAMENTO FCP on (VPGTO.EMPRESA = FCP.EMPRESA 
							                             and VPGTO.CONDICAO = FCP.CONDICAO 
							                             and FCP.TIPO_PAGTO not in (:Tipo)) 
				                               left join FIN_TITULO T on (T.EMPRESA = VPGTO.EMPRESA 
			                               and T.REVENDA = VPGTO.REVENDA_TITULO 
			                               and T.TITULO = VPGTO.TITULO 
			                               and T.DUPLICATA = VPGTO.DUPLICATA 
			                              and T.CLIENTE = VPGTO.CLIENTE 
			                              and T.TIPO = VPGTO.TIPO) 
				                             where VPGTO.EMPRESA = :Empresa
				                               and VPGTO.REVENDA = :Revenda
				                               and VPGTO.PROPOSTA = :Proposta
                            and T.TITULO= :Titulo 
                            and T.DUPLICATA= :Duplicata
				                               and T.TIPO = :Tipo";

            return this.DbContext.Obter<FinTituloModel>(sqlSelectDinamico, finTitulo);
        }

        /// <summary>
        /// Chooses the title query by the payment's sign. The fields it sets on consultaTituloModel
        /// remain for any later query the caller runs on the same object.
        /// </summary>
        private List<FinTituloModel> ObterTitulosFinanceiros(FinTituloModel consultaTituloModel,
                                                             FinTituloModulo finTituloModulo,
                                                             ConsultaFinanceiraPropostaModel propostas,
                                                             PagamentoPropostaModel pagamento)
        {
            if (pagamento.Valor < 0)
            {
                // Negative payments search titles of the related operation by the absolute amount.
                // For example, -250 sets ValPagtoNg to 250.
                consultaTituloModel.Operacao = (long)propostas.Operacao;
                consultaTituloModel.ValPagtoNg = (decimal)pagamento.Valor * -1;
                return finTituloModulo.ObterFinTituloGenerico(consultaTituloModel, TipoConsultaTitulo.OperacaoRelacionada);
            }

            consultaTituloModel.Operacao = (long)propostas.Operacao;
            consultaTituloModel.Identificacao = pagamento.Identificacao;
            consultaTituloModel.DesPagamento = pagamento.Descricao;
            consultaTituloModel.Condicao = pagamento.Condicao;
            var listCapturedTituloAgrupanado = finTituloModulo.ObterFinTituloGenerico(consultaTituloModel, TipoConsultaTitulo.TituloAgrupado);

            // When no grouped title exists, the search retries as a cash ("CX") title for the
            // proposal's total value, using the payment's revenda. The retry can return null,
            // which sends the caller to its generic fallback.
            if (listCapturedTituloAgrupanado == null || listCapturedTituloAgrupanado.Count == 0)
            {
                consultaTituloModel.ValTitulo = propostas.Valor;
                consultaTituloModel.Tipo = "CX";
                consultaTituloModel.Revenda = pagamento.Revenda;
                return finTituloModulo.ObterFinTituloGenerico(consultaTituloModel, TipoConsultaTitulo.TituloMulta);
            }

            return listCapturedTituloAgrupanado;
        }

        /// <summary>
        /// Operacao comes from the payment row here, while ProcessaTituloAd takes it from the
        /// proposal. The caller sets Flag after creation.
        /// </summary>
        private DetalhePagamentoModel CriarDetalhePagamentoModel(
            PagamentoPropostaModel pagamento, 
            FinTituloModel titulo, 
            decimal valorPago, 
            decimal valorAReceber)
        {
            var detalhePagamentoModel = new DetalhePagamentoModel()
            {
                Empresa = pagamento.Empresa,
                Revenda = pagamento.Revenda,
                Proposta = pagamento.Proposta,
                NumeroPagamento = pagamento.NrPagamento,
                RevendaTitulo = titulo.Revenda,
                Titulo = titulo.Titulo,
                Duplicata = titulo.Duplicata,
                Cliente = titulo.Cliente,
                Tipo = titulo.Tipo,
                Status = titulo.Status,
                DataVencimento = titulo.DtaVencimento,
                Valor = (double)titulo.ValTitulo,
                PagarReceber = titulo.PagarReceber,
                ValorPago = valorPago,
                ValorAReceber = valorAReceber,
                Operacao = (decimal)pagamento.Operacao
            };

            return detalhePagamentoModel;
        }

        /// <summary>
        /// Loads the stored payment conditions once and uses the same list both for display and for
        /// the remaining-balance calculation.
        /// </summary>
        public InicializaCondicaoPagamentoPropostasResult InicializaAlteraFormaPagamento(InicializaCondicaoPagamentoPropostasRequest request)
        {
            var listaPagamentos = new VeiPagamentoModulo().ObterListaCondicaoPagamentoProposta(
                request.Empresa,
                request.Revenda,
                request.Proposta);

            var result = new InicializaCondicaoPagamentoPropostasResult
            {
                ListaCondicaoPagamento = listaPagamentos,
                SaldoAPagarModel = ValidaSaldoRestanteProposta(new ValidaSaldoRestantePropostaModel()
                {
                    ListaCondicaoPagamento = listaPagamentos,
                    ValorTotalProposta = request.ValorProposta
                })
            };

            return result;
        }

        /// <summary>
        /// Adds every condition's value to the amount paid and collects the titles already used by
        /// type. The collected strings are comma-separated, and TrimEnd drops the trailing comma of
        /// each quoted list.
        /// </summary>
        public SaldoAPagarModel ValidaSaldoRestanteProposta(ValidaSaldoRestantePropostaModel model)
        {
            var result = new SaldoAPagarModel();
            decimal saldoPago = 0;
            var tituloADUtilizados = new StringBuilder();
            var tituloADUtilizadosEntreAspas = new StringBuilder();
            var tituloCTUtilizados = new StringBuilder();
            var tituloCHUtilizados = new StringBuilder();
            foreach (var item in model.ListaCondicaoPagamento)
            {
                saldoPago += item.ValPagamento;
                switch (item.Tipo)
                {
                    case "AD":
                        // Each advance adds "RevendaTitulo Cliente Titulo Duplicata" concatenated
                        // without separators. With RevendaTitulo 2, Cliente 345, Titulo 678 and
                        // Duplicata 1, the key is '23456781' in the quoted list. In the full list
                        // the same key is followed by the value padded to 17 digits (400 becomes
                        // 00000000000000400) and the payment's key fields. Each entry ends with
                        // ';', so TrimEnd(',') leaves that list unchanged.
                        tituloADUtilizadosEntreAspas.Append($"'{item.RevendaTitulo}{item.Cliente}{item.Titulo}{item.Duplicata}',");
                        tituloADUtilizados.Append($"{item.RevendaTitulo}{item.Cliente}{item.Titulo}{item.Duplicata},")
                            .Append($"{item.ValPagamento:00000000000000000},")
                            .Append($"{item.Empresa},{item.Revenda},{item.Proposta},{item.Negociacao},{item.NumeroPagamento};");
                        break;

                    case "CH":
                        // Cheque and "CT" entries are quoted title plus duplicate. Titulo 55 with
                        // Duplicata 2 gives '552'.
                        tituloCHUtilizados.Append($"'{item.Titulo}{item.Duplicata}',");
                        break;

                    case "CT":
                        tituloCTUtilizados.Append($"'{item.Titulo}{item.Duplicata}',");
                        break;
                }
            }

            // With a total of 1000 and conditions of 400 and 550, SaldoRestante is 50. Overpayment
            // gives a negative balance.
            result.SaldoRestante = Math.Round(model.ValorTotalProposta - saldoPago, 2);
            result.AdJaUtilizadosLista = tituloADUtilizados.ToString().TrimEnd(',');
            result.AdJaUtilizados = tituloADUtilizadosEntreAspas.ToString().TrimEnd(',');
            result.CtJaUtilizados = tituloCTUtilizados.ToString().TrimEnd(',');
            result.ChJaUtilizados = tituloCHUtilizados.ToString().TrimEnd(',');

            return result;
        }

        /// <summary>
        /// Validations run in this order and the first failure throws a BeltaroException with code
        /// 412. A positive advance stops early with AbreModalAdiantamento set and no success
        /// message.
        /// </summary>
        public ValidaAlteracaoCondicaoPagamentoResult ValidaAlteracaoCondicaoPagamento(RetornaCondicaoPagamentoConsultaPropostaModel item, IFormasPagamentoModulo formasPagamentoModulo)
        {
            var result = new ValidaAlteracaoCondicaoPagamentoResult();

            // TipoPagto must be loaded first because ValidaCamposCondicaoPagamento tests it for
            // negative values.
            item.TipoPagto = new FatCondicaoPagamento(null).ObterTipoPagamento(item.Empresa, item.Condicao);

            ValidaCamposCondicaoPagamento(item);

            // This step relies on ValidaCamposCondicaoPagamento having already rejected a null due
            // date, since it reads DtaVencimento.Value.
            ValidaPrazoLimiteVencimentoDaCondicaoPagamento(item);

            // A PAC number is demanded only for conditions where RequisitarNumeroPac is true.
            if (formasPagamentoModulo.RequisitarNumeroPac(item.Empresa, item.Condicao) && string.IsNullOrEmpty(item.NroPac))
            {
                throw new BeltaroException($"Obrigatório informar o(s) seguinte(s) campo(s): \r\nNro. PAC", null, 412);
            }
            if (item.NumeroPagamento == 0)
            {
                throw new BeltaroException($"Obrigatório informar o(s) seguinte(s) campo(s): \r\nNro. Pagamento", null, 412);
            }
            // Only an advance ('A') with a positive value opens the advance modal. A negative
            // advance passes on to the success message.
            if (item.TipoPagto == 'A' && 
                item.ValPagamento > 0)
            {
                result.AbreModalAdiantamento = true;
                return result;
            }

            result.MensagemSucesso = "Validação realizada com sucesso";

            return result;
        }

        /// <summary>
        /// Checks the condition, sign, due date and value in a fixed order. Negative values pass
        /// only for advance conditions ('A').
        /// </summary>
        private static void ValidaCamposCondicaoPagamento(RetornaCondicaoPagamentoConsultaPropostaModel item)
        {
            if (item.Condicao == 0)
            {
                throw new BeltaroException("Condição de pagamento não selecionada.", null, 412);
            }
            if (item.ValPagamento < 0 &&
                item.TipoPagto != 'A')
            {
                throw new BeltaroException("Valor negativo requer uma condição de ADIANTAMENTO.", null, 412);
            }
            if (item.DtaVencimento == null)
            {
                throw new BeltaroException("Data do vencimento deve ser informada!", null, 412);
            }
            // Only calendar dates are compared, so a due date of today passes whatever the time of
            // day.
            if (item.DtaVencimento.Value.Date < DateTime.Now.Date)
            {
                throw new BeltaroException("[Erro 2414] Data de vencimento menor que a data atual.", null, 412);
            }
            // Negative values have already been limited to advances, so this check only rejects
            // exactly zero.
            if (item.ValPagamento == decimal.Zero)
            {
                throw new BeltaroException("Valor do lançamento não pode ser menor ou igual a zero.", null, 412);
            }
        }

        /// <summary>
        /// Compares the whole days until the due date against the condition's configured minimum
        /// and maximum. A null limit counts as 0.
        /// </summary>
        private void ValidaPrazoLimiteVencimentoDaCondicaoPagamento(RetornaCondicaoPagamentoConsultaPropostaModel item)
        {

            var condicaoPagamento = new FatCondicaoPagamento(null).GetCondicaoPagamento(item.Empresa, item.Condicao);

            var diasMinimo = 0;
            var diasMaximo = 0;

            if (condicaoPagamento.DiasMinimo != null)
            {
                diasMinimo = condicaoPagamento.DiasMinimo.Value;
            }
            if (condicaoPagamento.DiasMaximo != null)
            {
                diasMaximo = condicaoPagamento.DiasMaximo.Value;
            }

            // Days truncates the time difference. A due date at midnight tomorrow, checked at
            // 15:00 today, is 9 hours away and counts as 0 days. With minimum 1 that case throws.
            var intervalo = (item.DtaVencimento.Value - DateTime.Now).Days;

            // When only a maximum is set, the minimum is 0. When only a minimum is set, there is
            // no maximum. With neither set, there is no
            // limit.
            if (diasMinimo > 0 || diasMaximo > 0)
            {
                // With minimum 5 and maximum 0, a due date 3 days away throws while 400 days
                // passes. With minimum 0 and maximum 30, 29 days passes and 31 throws.
                if (intervalo < diasMinimo || (diasMaximo > 0 && intervalo > diasMaximo))
                {
                    throw new BeltaroException("[Erro 2325] Prazo fora dos limites da condição de pagamento", null, 412);
                }
            }
        }

        /// <summary>
        /// Replaces all payment conditions of one negotiation: it validates the total, deletes
        /// every stored payment, then inserts each submitted one. Everything runs in one
        /// transaction, so a failure at any step leaves the stored payments as they were.
        /// </summary>
        public string RealizaAlteracaoCondicaoPagamentoProposta(AlteraCondicaoPagamentoPropostaModel model)
        {
            var veiPagamentoModulo = new VeiPagamentoModulo(DbContext);
            var transaction = DbContext.BeginTrasaction();

            try
            {
                // Validation runs inside the try, so a total mismatch also rolls back the open
                // transaction before the error propagates.
                ValidaTotalPagamentos(model.ValorTotalProposta, model.ListaPagamentos);

                // Stored payments are read within the transaction and deleted one by one by
                // payment number. Submitted numbers may therefore reuse any earlier number.
                foreach (var item in veiPagamentoModulo.ObterVeiPagamentos(model.Empresa, model.Revenda, model.Proposta, model.Negociacao, transaction))
                {
                    veiPagamentoModulo.DeleteVeiPagamento(
                        model.Empresa,
                        model.Revenda,
                        model.Proposta,
                        model.Negociacao,
                        item.NumeroPagamento,
                        transaction);
                }

                foreach (var item in model.ListaPagamentos)
                {
                    // Missing identification and description default to "AUT", and a missing
                    // situation defaults to 'N'. Every other field is copied as submitted.
                    var criaRegistroVeiPagamentoRequestModel = new DTO.Requests.Veiculo.VeiPagamentoModel()
                    {
                        Empresa = item.Empresa,
                        Revenda = item.Revenda,
                        Proposta = item.Proposta,
                        Negociacao = item.Negociacao,
                        NumeroPagamento = item.NumeroPagamento,
                        UsuFinanceiro = item.UsuFinanceiro,
                        DtaAprFinanceiro = item.DtaAprFinanceiro,
                        Condicao = item.Condicao,
                        Recibo = item.Recibo,
                        Identificacao = item.Identificacao ?? "AUT",
                        DesPagamento = item.DesPagamento ?? "AUT",
                        Situacao = item.Situacao ?? 'N',
                        ValPagamento = item.ValPagamento,
                        DtaVencimento = item.DtaVencimento,
                        Titulo = item.Titulo,
                        Duplicata = item.Duplicata,
                        Cliente = item.Cliente,
                        Tipo = item.Tipo,
                        RevendaTitulo = item.RevendaTitulo,
                        IdentificacaoFord = item.IdentificacaoFord,
                        NroPac = item.NroPac,
                        EmpresaAvaliacao = item.EmpresaAvaliacao,
                        UsadoCpEmpresa = item.UsadoCpEmpresa,
                        UsadoCpRevenda = item.UsadoCpRevenda,
                        UsadoCpTitulo = item.UsadoCpTitulo,
                        UsadoCpCliente = item.UsadoCpCliente,
                        UsadoCpDuplicata = item.UsadoCpDuplicata,
                        UsadoCpTipo = item.UsadoCpTipo,
                        ValTaxaAdicional = item.ValTaxaAdicional,
                        ValBasePiscofinsSt = item.ValBasePiscofinsSt,
                        ValPisSt = item.ValPisSt,
                        ValCofinsSt = item.ValCofinsSt,
                        ValBaseCsll = item.ValBaseCsll,
                        FiIntegrado = item.FiIntegrado,
                        ValCustoTaxaCartao = item.ValCustoTaxaCartao,
                        ModalidadeSeq = item.ModalidadeSeq,
                        DtaVinculoAvaliacao = item.DtaVinculoAvaliacao,
                        ValCsll = item.ValCsll,
                        Avaliacao = item.Avaliacao,
                    };

                    veiPagamentoModulo.CriaRegistroVeiPagamento(criaRegistroVeiPagamentoRequestModel, transaction);
                }

                DbContext.CommitTransaction(transaction);

                return "Condições de pagamento alteradas com sucesso.";
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transaction);
                // BeltaroExceptions propagate unchanged. Any other exception is wrapped with its
                // text and a status of 500.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Demands exact decimal equality. Three payments of 333.33 total 999.99 and fail against
        /// 1000. An empty list sums to 0 and passes only for a zero total.
        /// </summary>
        private static void ValidaTotalPagamentos(decimal valorTotalProposta, List<RetornaCondicaoPagamentoConsultaPropostaModel> listaPagamentoAdicionada)
        {
            var valorTotalEnviadoNoRequest = listaPagamentoAdicionada.Sum(item => item.ValPagamento);

            if (valorTotalEnviadoNoRequest != valorTotalProposta)
            {
                throw new BeltaroException("A soma dos pagamentos difere do total a ser pago", null, 412);
            }
        }

        public string RealizaAprovacaoFinanceira(RealizaAprovacaoFinanceiraModel model)
        {
            // Stored payments are read using the first submitted condition's empresa and revenda
            // plus the model's proposal and negotiation.
            var pagamentosGravados = new VeiPagamentoModulo(DbContext).ObterVeiPagamentos(model.ListaCondicaoPagamentoAtualizada[0].Empresa, model.ListaCondicaoPagamentoAtualizada[0].Revenda, model.Proposta, model.Negociacao);

            if (!model.ListaCondicaoPagamentoAtualizada.Any())
            {
                throw new BeltaroException("Nenhuma condicao de pagamento selecionada.", null, 412);
            }

            var condicaoPagamentoModel = model.ListaCondicaoPagamentoAtualizada.FirstOrDefault() 
                                         ?? throw new BeltaroException("Nenhuma condicao de pagamento selecionada.", null, 412);

            // The returned-cheque check is run for the first submitted condition only, using its
            // TipoPagto.
            VerificaAdiantamentocomChequeDevolvido(new VerificaAdiantamentocomChequeDevolvidoModel
            {
                Empresa = condicaoPagamentoModel.Empresa,
                Revenda = condicaoPagamentoModel.Revenda,
                Proposta = condicaoPagamentoModel.Proposta,
                Negociacao = condicaoPagamentoModel.Negociacao,
                NumeroPagamento = condicaoPagamentoModel.NumeroPagamento,
                Cliente = model.Cliente,
                TipoPagto = condicaoPagamentoModel.TipoPagto.Value
            });

            var transaction = DbContext.IniciaTransacao();

            try
            {
                char? aprovado = 'A';
                bool todosPagamentosAprovados = true;
                // One timestamp is shared by every write below, so payments, proposal, negotiation
                // and messages all carry the same approval time.
                var dataAprovacao = DateTime.Now;

                foreach (var pagamento in pagamentosGravados)
                {
                    AtualizaPagamentoAtual(model, ref aprovado, dataAprovacao, pagamento, ref todosPagamentosAprovados);
                }

                // Only when every matched payment is 'A' are the proposal, negotiation and both
                // messages written and the transaction committed. Otherwise only the per-payment
                // status updates are made, and the same success text is returned.
                if (todosPagamentosAprovados)
                {
                    AlteraVeiProposta(model, transaction, dataAprovacao);
                    AlteraVeiNegociacao(model, transaction, dataAprovacao);
                    GravaGerMensagem(model, transaction, dataAprovacao);
                    GravaVeiMensagemProposta(model, transaction, dataAprovacao);
                    DbContext.CommitTransaction(transaction);
                }

                return "Aprovação Realizada com sucesso.";
            }
            catch (Exception ex)
            {
                DbContext.FazRollback(transaction);
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Matches a stored payment to its submitted entry on five key fields. Stored payments with
        /// no submitted entry are neither updated nor counted against full approval.
        /// </summary>
        private void AtualizaPagamentoAtual(RealizaAprovacaoFinanceiraModel model, ref char? aprovado, DateTime dataAprovacao, VeiPagamentoModel pagamento, ref bool todosPagamentosAprovados)
        {
            var condicaoPagamentoModel = model.ListaCondicaoPagamentoAtualizada.Find(p =>
                p.Empresa == pagamento.Empresa
                && p.Revenda == pagamento.Revenda
                && p.Proposta == pagamento.Proposta
                && p.Negociacao == pagamento.Negociacao
                && p.NumeroPagamento == pagamento.NumeroPagamento);

            if (condicaoPagamentoModel != null)
            {
                // The comparison, the value copied and the one tested for 'A'/'R' all use
                // Status. Only 'A' or 'R' stamps the approving user and date. Any
                // other value clears both.
                if (condicaoPagamentoModel.Status != pagamento.Situacao)
                {
                    pagamento.Situacao = condicaoPagamentoModel.Status;

                    if (condicaoPagamentoModel.Status == 'A' ||
                        condicaoPagamentoModel.Status == 'R')
                    {
                        pagamento.UsuFinanceiro = model.Usuario;
                        pagamento.DtaAprFinanceiro = dataAprovacao;
                    }
                    else
                    {
                        pagamento.UsuFinanceiro = null;
                        pagamento.DtaAprFinanceiro = null;
                    }
                }

                // The value persisted is Status, the same value copied above. The user and date
                // come from the stored row, possibly changed above.
                new VeiPagamentoModulo().AtualizaStatusAprovacao(new AtualizaStatusAprovacaoModel()
                {
                    OriginalEmpresa = pagamento.Empresa,
                    OriginalRevenda = pagamento.Revenda,
                    OriginalNegociacao = pagamento.Negociacao,
                    OriginalNumeroPagamento = pagamento.NumeroPagamento,
                    OriginalProposta = pagamento.Proposta,
                    Situacao = condicaoPagamentoModel.Status,
                    DtaAprFinanceiro = pagamento.DtaAprFinanceiro,
                    UsuFinanceiro = pagamento.UsuFinanceiro
                });

                if (condicaoPagamentoModel.Status != 'A')
                {
                    aprovado = condicaoPagamentoModel.Status;
                    todosPagamentosAprovados = false;
                }
            }
        }

        /// <summary>
        /// Moves the proposal to situation '5', which SQL_SELECT shows as Aprovada(Fin), and stamps
        /// the approval date. A proposal not found is skipped without error.
        /// </summary>
        private void AlteraVeiProposta(RealizaAprovacaoFinanceiraModel model, IDbTransaction transaction, DateTime dataAprovacao)
        {
            VeiPropostaModulo propostaModulo = new VeiPropostaModulo(DbContext);

            VeiPropostaModel veiPropostaModel = propostaModulo.GetVeiProposta(model.Empresa, model.Revenda, model.Proposta, transaction);

            if (veiPropostaModel != null)
            {
                veiPropostaModel.Situacao = '5';
                veiPropostaModel.DtaAprovacaoFinanceiro = dataAprovacao;

                var where = new VeiPropostaBaseModel()
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Proposta = model.Proposta,
                };

                propostaModulo.AlteraRegistroVeiProposta(veiPropostaModel, where, transaction);
            }
        }

        /// <summary>
        /// Marks the negotiation of the first submitted condition as financially approved. A
        /// negotiation that is not found is left unwritten.
        /// </summary>
        private void AlteraVeiNegociacao(RealizaAprovacaoFinanceiraModel model, IDbTransaction transaction, DateTime dataAprovacao)
        {
            VeiNegociacaoModulo negociacaoModulo = new(DbContext);

            RetornaCondicaoPagamentoConsultaPropostaModel primeiraCondicaoPagamento = model.ListaCondicaoPagamentoAtualizada.FirstOrDefault();

            if (primeiraCondicaoPagamento == null)
            {
                throw new BeltaroException("Nenhuma condicao de pagamento encontrada.", null, 412);
            }

            VeiNegociacaoModel veiNegociacaoModel = negociacaoModulo.GetVeiNegociacao(
                primeiraCondicaoPagamento.Empresa,
                primeiraCondicaoPagamento.Revenda,
                primeiraCondicaoPagamento.Proposta,
                primeiraCondicaoPagamento.Negociacao);

            if (veiNegociacaoModel != null)
            {
                veiNegociacaoModel.AprFinanceira = 'A';
                veiNegociacaoModel.DtaAprFinanceira = dataAprovacao;

                // Financing is approved too only when the financed value is positive and a
                // financing status exists that is not 'A'. A null AprFinanciamento stays null.
                if (veiNegociacaoModel.ValFinanciado != null)
                {
                    if (veiNegociacaoModel.ValFinanciado > 0)
                    {
                        if (veiNegociacaoModel.AprFinanciamento != null)
                        {
                            if (veiNegociacaoModel.AprFinanciamento != 'A')
                            {
                                veiNegociacaoModel.UsuFinanciamento = model.Usuario;
                                veiNegociacaoModel.AprFinanciamento = 'A';
                                veiNegociacaoModel.DtaAprFinanciamento = dataAprovacao;
                            }
                        }
                    }
                }

                negociacaoModulo.AlteraRegistroVeiNegociacao(veiNegociacaoModel, transaction);
            }
        }

        /// <summary>
        /// Records a proposal message from the approving user to the seller, stamped with the
        /// shared approval time.
        /// </summary>
        private void GravaVeiMensagemProposta(RealizaAprovacaoFinanceiraModel model, IDbTransaction transaction, DateTime dataAprovacao)
        {
            var veiMensagemPropostaModulo = new VeiMensagemPropostaModulo(DbContext, transaction);
            veiMensagemPropostaModulo.PostVeiMensagemProposta(new VeiMensagemPropostaModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Proposta = model.Proposta,
                DtaMensagem = dataAprovacao,
                UsuarioDestino = model.UsuarioVendedor,
                UsuarioOrigem = model.Usuario
            });
        }

        private void GravaGerMensagem(RealizaAprovacaoFinanceiraModel model, IDbTransaction transaction, DateTime dataAprovacao)
        {
            var gerMensagemModulo = new GerMensagemModulo(DbContext);

            // Starts from the record ObterRegistroGerMensagem returns, or from an empty model when
            // it returns null, then overwrites the fields below.
            var gerMensagemCompletoModel = gerMensagemModulo.ObterRegistroGerMensagem(transaction)
                                                            ??
                                                            new GerMensagemCompletoModel();

            gerMensagemCompletoModel.DtaMensagem = dataAprovacao;
            gerMensagemCompletoModel.UsuarioOrigem = model.Usuario;
            gerMensagemCompletoModel.UsuarioDestino = model.UsuarioVendedor;
            // For proposal 1234 the subject is "Cred. Fin. Aprovado - Proposta [ 1234 ]", and the
            // message body repeats it.
            gerMensagemCompletoModel.Assunto = $"Cred. Fin. Aprovado - Proposta [ {model.Proposta} ]";
            gerMensagemCompletoModel.Mensagem = gerMensagemCompletoModel.Assunto;
            gerMensagemCompletoModel.Situacao = 'N';

            gerMensagemModulo.CriaRegistroGerMensagem(gerMensagemCompletoModel, transaction);
        }

        /// <summary>
        /// Lists the payments of the proposal's final negotiation (negotiation 1 when none is set),
        /// ordered by payment number. PG.SITUACAO is returned as Status, the field
        /// AtualizaPagamentoAtual compares and writes back.
        /// </summary>
        public List<RetornaCondicaoPagamentoConsultaPropostaModel> InicializaAprovacaoFinanceira(int empresa, int revenda, int proposta)
        {
            string sqlSelectDinamico = @" select PG.EMPRESA as Empresa,
                               PG.REVENDA as Revenda,
                               PG.PROPOSTA as Proposta,
                               PG.NEGOCIACAO as Negociacao,
                               PG.NUMERO_PAGAMENTO as NumeroPagamento,
                               PG.USU_FINANCEIRO as UsuFinanceiro,
                               PG.DTA_APR_FINANCEIRO as DtaAprFinanceiro,
                               PG.CONDICAO as Condicao,
                               PG.RECIBO as Recibo,
                               PG.IDENTIFICACAO as Identificacao,
                               PG.VAL_PAGAMENTO as ValPagamento,
                               PG.SITUACAO as Status,
                               PG.DTA_VENCIMENTO as DtaVencimento,
                               PG.DES_PAGAMENTO as DesPagamento,
                               PG.TITULO as Titulo,
                               PG.DUPLICATA as Duplicata,
                               PG.CLIENTE as Cliente,
                               PG.TIPO as Tipo,
                               PG.REVENDA_TITULO as RevendaTitulo,
                               PG.IDENTIFICACAO_FORD as IdentificacaoFord,
                               PG.NRO_PAC as NroPac,
                               PG.EMPRESA_AVALIACAO as EmpresaAvaliacao,
                               PG.AVALIACAO as Avaliacao,
                               PG.USADO_CP_EMPRESA as UsadoCpEmpresa,
                               PG.USADO_CP_REVENDA as UsadoCpRevenda,
                               PG.USADO_CP_TITULO as UsadoCpTitulo,
                               PG.USADO_CP_DUPLICATA as UsadoCpDuplicata,
                               PG.USADO_CP_CLIENTE as UsadoCpCliente,
                               PG.USADO_CP_TIPO as UsadoCpTipo,
                               PG.VAL_TAXA_ADICIONAL as ValTaxaAdicional,
                               PG.VAL_BASE_PISCOFINS_ST as ValBasePiscofinsSt,
                               PG.VAL_PIS_ST as ValPisSt,
                               PG.VAL_COFINS_ST as ValCofinsSt,
                               PG.VAL_BASE_CSLL as ValBaseCsll,
                               PG.VAL_CSLL as ValCsll,
                               PG.FI_INTEGRADO as FiIntegrado,
                               PG.VAL_CUSTO_TAXA_CARTAO as ValCustoTaxaCartao,
                               PG.MODALIDADE_SEQ as ModalidadeSeq,
                               PG.DTA_VINCULO_AVALIACAO as DtaVinculoAvaliacao, 
                               CP.DES_CONDICAO DesCondicao, 
                               CP.TIPO_PAGTO TipoPagto 
                  from VEI_PROPOSTA PP 
                 inner join VEI_PAGAMENTO PG 
                   on (PG.EMPRESA = PP.EMPRESA and 
                       PG.REVENDA = PP.REVENDA and 
                       PG.PROPOSTA = PP.PROPOSTA and 
                       PG.NEGOCIACAO = coalesce(PP.NEGOCIACAO_FINAL,1)) 
                 inner join FAT_CONDICAO_PAGAMENTO CP 
                   on (CP.EMPRESA = PG.EMPRESA and 
                       CP.CONDICAO = PG.CONDICAO) 
                 where PG.EMPRESA  =  :empresa
                   and PG.REVENDA  =  :revenda
                   and PG.PROPOSTA =  :proposta
                    order by PG.NUMERO_PAGAMENTO ";

            // The anonymous object's lower-case names match the :empresa, :revenda and :proposta
            // placeholders.
            return this.DbContext.ObterLista<RetornaCondicaoPagamentoConsultaPropostaModel>(sqlSelectDinamico, new { empresa, revenda, proposta });
        }

        // serve para bloquear para adiantamento com titulo devolvido
        public VerificaAdiantamentocomChequeDevolvidoResult VerificaAdiantamentocomChequeDevolvido(VerificaAdiantamentocomChequeDevolvidoModel model)
        {
            // Result stays at its default for anything other than an advance ('A'), or when no
            // operation or status is found.
            VerificaAdiantamentocomChequeDevolvidoResult result = new();

            if (model.TipoPagto == 'A')
            {
                // A missing title number becomes 0 and is still passed to the operation lookup.
                long? tituloPagamento = new VeiPagamentoModulo().RetornaTituloPagamento(model.Empresa, model.Revenda, model.Proposta, model.Negociacao, model.NumeroPagamento) ?? 0;

                long? numeroOperacao = new FinTituloModulo().GetOperacaoTituloPagamento(model.Empresa, model.Revenda, model.Cliente, tituloPagamento.Value);

                if (numeroOperacao != null)
                {
                    long operacao = numeroOperacao.Value;

                    DTO.Models.Financeiro.Compartilhado.StatusTituloPagamentoModel statusTituloPagamentoModel = new FinTituloModulo().RetornaStatusTituloPagamento(model.Empresa, model.Revenda, operacao);

                    // Only a title status of "DE" blocks, and it sets both the message and Result.
                    if (statusTituloPagamentoModel != null && statusTituloPagamentoModel.Status == "DE")
                    {
                        result.Mensagem = $"Cheque de nº [{statusTituloPagamentoModel.Titulo}] do Adiantamento esta devolvivo, voce não conseguirá aprovar.";
                        result.Result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Offers the three statuses 'A', 'R' and 'N'. AtualizaPagamentoAtual stamps the user and
        /// date only for 'A' or 'R'.
        /// </summary>
        public List<ComboBoxAprovacaoPagamentoModel> RetornaRadioButtonAprovacaoPagamento()
        {
            List<ComboBoxAprovacaoPagamentoModel> opcoes = [];

            opcoes.Add(new ComboBoxAprovacaoPagamentoModel() { Descricao = "Aprovado", Valor = "A" });
            opcoes.Add(new ComboBoxAprovacaoPagamentoModel() { Descricao = "Rejeitado", Valor = "R" });
            opcoes.Add(new ComboBoxAprovacaoPagamentoModel() { Descricao = "Não Avaliado", Valor = "N" });

            return opcoes;
        }

        /// <summary>
        /// Builds the selector of payment conditions for the filter's empresa. It narrows the list
        /// to conditions cross-referenced for the revenda's sale transaction type, when that type
        /// is configured.
        /// </summary>
        public SelRegistro SelRegistroFatCondicaoPagamentoPropostaFinanceira(SelRegistroFatCondicaoPagamentoPropostaFinanceiraModel pFiltro)
        {
            VeiParametroGeralModel veiParametroGeral = new VeiParametroModulo().ObterVeiParametro(pFiltro.Empresa, pFiltro.Revenda);

            // Falls back to the filter's own revenda when no accounting-integration revenda is
            // returned.
            int revendaIntegracao = new GerRevendaModulo().RevendaIntegracaoContabil(pFiltro.Empresa, pFiltro.Revenda) ?? pFiltro.Revenda;

            string transacaoModelo = veiParametroGeral.TipoTransacaoVenda;
            string transacaoModeloUsado = veiParametroGeral.TipoTransacaoVendaUsado;

            string commandText = @"select C.CONDICAO, C.DES_CONDICAO from FAT_CONDICAO_PAGAMENTO C
                                            where C.EMPRESA = :Empresa";

            // 'U' uses the used-vehicle transaction type. Any other value, including null, uses
            // the new-vehicle type. An empty type adds no restriction, so every condition of the
            // empresa is listed.
            if (pFiltro.NovoUsado == 'U')
            {
                if (!string.IsNullOrEmpty(transacaoModeloUsado))
                {
                    commandText += @" and exists
                         (select R.CONDICAO
                            from FAT_REFCRUZADA_PAGTO R
                           where R.EMPRESA        = C.EMPRESA
                             and R.CONDICAO       = C.CONDICAO
                             and R.REVENDA        = :RevendaIntegracao
                             and R.TIPO_TRANSACAO IN ( :parTransacaoPadraoUsado )) ";
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(transacaoModelo))
                {
                    commandText += @" and exists
                         (select R.CONDICAO
                            from FAT_REFCRUZADA_PAGTO R
                           where R.EMPRESA        = C.EMPRESA
                             and R.CONDICAO       = C.CONDICAO
                             and R.REVENDA        = :RevendaIntegracao
                             and R.TIPO_TRANSACAO IN ( :parTransacaoPadrao )) ";
                }
            }

            // Both transaction types are always passed as parameters, even though the command text
            // references at most one of them.
            SelRegistro buscaListaCondicaoPagamento = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fMultiplaEscolha = false,
                fCampoDescricao = "Descrição",
                fCaption = "Selecione uma Condição de Pagamento",
                fCommandText = commandText,
                Colunas = ["Código", "Descrição"],
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados,
                Parameters = new
                {
                    pFiltro.Empresa,
                    RevendaIntegracao = revendaIntegracao,
                    parTransacaoPadraoUsado = transacaoModeloUsado,
                    parTransacaoPadrao = transacaoModelo
                }
            };

            // Executa o select
            buscaListaCondicaoPagamento.execute();

            return buscaListaCondicaoPagamento;
        }
    }
}
