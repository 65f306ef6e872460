/*
 * Handles the payment modalities attached to a vehicle proposal negotiation and the financing
 * returns booked for it, all through DbContext queries that accept an optional transaction.
 * VerificaModalidadeObrigatoria compares the company's mandatory modalities with those recorded on
 * the negotiation and raises an error that lists the missing ones. GravaRetornoFin decides whether
 * a finance account value creates a new return, adds a line to an existing return, updates an
 * existing line or does nothing, and then recomputes the return total. CondicaoPagModalidade turns
 * modalities that carry a payment condition into payment rows and calls VerificaCondModalidade to
 * skip those already present. DeletarModalidadeNegociacao and GravarModalidadeNegociacao remove
 * and insert the modality rows themselves.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.CRM;
using System.Collections.Generic;
using MelveLin.DTO.Exceptions;
using System.Data;
using System.Linq;
using MelveLin.Utils;
using System;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Seguranca.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.Reporting.NETCore;
using MelveLin.CRM.Modulo;
using MelveLin.ExceptionManager;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Returns false when every mandatory modality is present on the negotiation, or when the
        /// dealer parameter UTILIZA_MODALIDADE is not "S". Otherwise it throws a BeltaroException,
        /// so callers learn of a gap only through the exception and never through the return value.
        /// </summary>
        public bool VerificaModalidadeObrigatoria(int empresa, int revenda, int codProposta, int negociacao, IDbTransaction transaction = null)
        {
            // Accumulates the mandatory descriptions as a comma-terminated list, for example
            // "A,B,". The negotiation's own descriptions are then cut out of this text.
            string modalidadesObrig = "";

            // Read per company and dealer. Only the value "S" enables the final check, so any
            // other value lets the method return false even when modalities are missing.
            var utilizaModalidade = DbContext.Obter<string>(@"SELECT UTILIZA_MODALIDADE 
                                                                  FROM VEI_PARAMETRO 
                                                                 WHERE EMPRESA = :empresa 
                                                                   AND REVENDA = :revenda", new { empresa, revenda });  

            // Every modality of the company flagged OBRIGA_PROPOSTA = 'S', with no regard to
            // dealer or negotiation.
            var modals = DbContext.ObterListaScalar<string>(@"SELECT DESCRICAO
                                                             FROM VEI_MODALIDADE
                                                            WHERE EMPRESA = :empresa
                                                              AND OBRIGA_PROPOSTA ='S'", new { empresa }, transaction);

            foreach (var item in modals)
            {
                modalidadesObrig += item + ",";
            }

            // DISTINCT descriptions of the mandatory modalities already recorded for this exact
            // proposal and negotiation, joined to VEI_MODALIDADE so that only flagged ones come
            // back.
            var modalidadesNeg = DbContext.ObterListaScalar<string>(
                @"SELECT DISTINCT VMN.DES_MODALIDADE
                                                                         FROM VEI_MODALIDADE_NEGOCIACAO VMN, VEI_MODALIDADE VEM
                                                                         WHERE VMN.EMPRESA = VEM.EMPRESA                       
                                                                         AND   VMN.COD_MODALIDADE = VEM.COD_MODALIDADE                               
                                                                         AND   VMN.EMPRESA = :empresa
                                                                         AND   VMN.REVENDA = :revenda
                                                                         AND   VMN.PROPOSTA = :codProposta
                                                                         AND   VMN.NEGOCIACAO = :negociacao
                                                                       AND VEM.OBRIGA_PROPOSTA = 'S'", new { empresa, revenda, codProposta, negociacao }, transaction);
            // Each recorded description is removed by plain text replacement, and its comma is
            // left behind. With the list "A,B," and "A" recorded, the text becomes ",B,".
            foreach (var item in modalidadesNeg)
            {
                // Empty or null descriptions are skipped because String.Replace throws when the
                // text to replace is empty or null.
                if (!string.IsNullOrEmpty(item))
                {
                    modalidadesObrig = modalidadesObrig.Replace(item, "");
                }
            }

            // Commas and spaces are stripped only for this emptiness test. ",B," still leaves "B",
            // so the error is raised, while "," alone means nothing is missing.
            if (!string.IsNullOrEmpty(modalidadesObrig.Replace(",", "").Trim()) && utilizaModalidade == "S")
            {
                // The leftover list, still carrying its commas, goes through
                // CNPUtils.FiltroVirgula before it is placed in the message.
                modalidadesObrig = CNPUtils.FiltroVirgula(modalidadesObrig);

                // The missing descriptions go into the message, and 412 is passed as the third
                // argument.
                throw new BeltaroException("ATENÇÃO: Modalidade obrigatório [" + modalidadesObrig + "]", null, 412);
            }

            return false;
        }

        /// <summary>
        /// Walks the modalities only when the flag is true. For each one that has both ContaFi and
        /// Valor set, it reads that finance account's description and entry type from VEI_CONTA_FI
        /// for the company.
        /// </summary>
        public void GravaRetornoFIModalidade(int empresa, bool Par_tilizaModalidade, List<VeiModalidadeNegociacaoModel> modalidade, IDbTransaction transaction = null)
        {

            if (Par_tilizaModalidade)
            {
                foreach (var item in modalidade)
                {
                    if (item.ContaFi != null)
                    {
                        if (item.Valor != null)
                        {
                            DbContext.ObterScalar<string>(@"select DES_CONTA 
                                                        from VEI_CONTA_FI     
                                                      where EMPRESA = :empresa
                                                      and CONTA = :ContaFi",
                                                      new { ContaFi = item.ContaFi, empresa }, transaction);


                            if (DbContext.ObterScalar<char>(@"select TIPO_LCTO 
                                                          from VEI_CONTA_FI     
                                                        where EMPRESA = :empresa
                                                      and CONTA = :ContaFi",
                                                         new { ContaFi = item.ContaFi, empresa }, transaction) == 'C')
                            {
                                item.Valor.GetValueOrDefault();
                            }
                            else
                            {
                                (-item.Valor).GetValueOrDefault();
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Books one finance account value against a negotiation's return in VEI_RETORNO and
        /// VEI_RETORNO_CONTA, choosing one of four actions held in acaoExecutar. "I" inserts a new
        /// return and its account line, "D" adds an account line to an existing return, "A"
        /// overwrites the value of a matching line, and "N" changes nothing. sqlText steers the
        /// choice and the integration flag, and the method returns true whenever it completes.
        /// </summary>
        public bool GravaRetornoFin(int empresa, int revenda, int proposta, int negociacao, int financeira, int? contaFi,
                                    string descricaoFi, decimal? valorFi, decimal? comissao, DateTime dataProcessamento, string sqlText,
                                     string sqlEMensage, IDbTransaction transaction = null)
        {
            // Multiplier that turns a negative value into its magnitude.
            int _neg = -1;

            string _lcTipo;

            int _sequencia = 1;
            // Starts as insert. Only the branches below, which are reached when returns already
            // exist, can change it.
            string acaoExecutar = "I";

            var _executouSQL = true;

            // Becomes "S" only for sqlText "FI_INTEGRACAO", and is stored as FIB_INTEGRADO of a
            // newly inserted return.
            var fiIntegradoTaxaAcessorios = "N";

            if (sqlText == "FI_INTEGRACAO")
                fiIntegradoTaxaAcessorios = "S";


            string _tipoRetorno;

            // A negative value is booked as a debit with its sign dropped, so -150 becomes a "D"
            // line of 150. Zero, positive and null values become credits, because a null compares
            // false here.
            if (valorFi < 0)
            {
                _lcTipo = "D";
                valorFi = valorFi * _neg;
            }
            else
            {
                _lcTipo = "C";
            }
            // fornece o tipo de retorno baseado na conta fi escolhida
            _tipoRetorno = DbContext.ObterScalar<string>(@"SELECT TIPO_RETORNO 
                                                                FROM VEI_CONTA_FI 
                                                               WHERE EMPRESA = :empresa
                                                                 AND CONTA = :contaFi", new { contaFi, empresa }, transaction);


            // The next sequence is the highest existing one plus one. For example, a MAX of 3
            // gives 4. When the query yields 0, because no return exists yet, the sequence is 1.
            _sequencia = DbContext.ObterScalar<int>(@"SELECT MAX(SEQUENCIA) SEQUENCIA FROM VEI_RETORNO
						                                 WHERE EMPRESA    = :empresa
						                                   AND REVENDA    = :revenda
						                                   AND PROPOSTA   = :proposta
						                                   AND NEGOCIACAO = :negociacao", new { empresa, revenda, proposta, negociacao }, transaction);

            _sequencia++;
            // A sequence above 1 means some return already exists for the negotiation, so the code
            // first looks for one it can reuse. With none, the new return gets sequence 1 and
            // keeps action "I".
            if (_sequencia > 1)
            {
                // Looks for a return of the account's return type that already holds a line for
                // the same account and entry type, and brings back its sequence and integration
                // flag.
                var _vrt = DbContext.ToDictionary(@"SELECT VRT.SEQUENCIA, VRT.FIB_INTEGRADO FROM VEI_RETORNO VRT, VEI_RETORNO_CONTA VRC 
                                                           WHERE VRT.EMPRESA    = :empresa
                                                             AND VRT.REVENDA    = :revenda
                                                             AND VRT.PROPOSTA   = :proposta
                                                             AND VRT.NEGOCIACAO = :negociacao
                                                             AND VRT.TIPO_RETORNO = :vTipoRetorno
                                                             AND VRT.EMPRESA      = VRC.EMPRESA 
                                                             AND VRT.REVENDA      = VRC.REVENDA 
                                                             AND VRT.PROPOSTA     = VRC.PROPOSTA 
                                                             AND VRT.NEGOCIACAO   = VRC.NEGOCIACAO 
                                                             AND VRT.SEQUENCIA    = VRC.SEQUENCIA
                                                             AND VRC.TIPO_LCTO    = :sLcTipo
                                                             AND VRC.CONTA        =:contaFi"
                                                            ,
                new
                {
                    empresa,
                    revenda,
                    proposta,
                    negociacao,
                    vTipoRetorno = _tipoRetorno,
                    sLcTipo = _lcTipo,
                    contaFi
                }, transaction);

                // A non-null result counts as a match. sqlText and FIB_INTEGRADO then decide among
                // the three outcomes.
                if (_vrt != null)
                {
                    // For card fees a fresh return is inserted and the sequence is raised once
                    // more. With a MAX of 3 the new return therefore gets 5 rather than 4.
                    if (sqlText == "TAXA CARTAO")
                    {
                        acaoExecutar = "I";
                        _sequencia++;
                    }
                    else
                        if (Convert.ToString(_vrt["FIB_INTEGRADO"]) == "S")
                    {
                        // An integrated match is updated in place: the action becomes "A" and the
                        // sequence switches to the matched return's, so the later UPDATE targets
                        // that line.
                        acaoExecutar = "A";
                        _sequencia = Convert.ToInt32(_vrt["SEQUENCIA"]);
                    }
                    else
                    {
                        // A match that is not integrated is left untouched, and the return total
                        // is not recomputed either.
                        acaoExecutar = "N";
                    }
                }
                else
                {
                    // Without a matching account line, the search widens to any return of the same
                    // type for the same client. A financeira of -1 selects a return with no
                    // client.
                    var _sqlEMensagem = @"SELECT SEQUENCIA FROM VEI_RETORNO 
                     WHERE EMPRESA    = :empresa
                       AND REVENDA    = :revenda
                       AND PROPOSTA   = :proposta
                       AND NEGOCIACAO = :negociacao
                       AND TIPO_RETORNO = :vTipoRetorno";

                    if (financeira == -1)
                        _sqlEMensagem += " AND CLIENTE IS NULL ";
                    else
                        _sqlEMensagem += " AND CLIENTE = :financeira";

                    // The financeira parameter is always passed, but it is used only when the
                    // CLIENTE = :financeira filter was appended.
                    var _sequenciaEncontrada = DbContext.ObterScalar<int>(_sqlEMensagem, new { empresa, revenda, proposta, negociacao, vTipoRetorno = _tipoRetorno, financeira }, transaction);
                    // A positive sequence means such a return exists, so the line is added to it
                    // with action "D". A result of 0 keeps the insert of a new return at MAX plus
                    // one.
                    if (_sequenciaEncontrada > 0)
                    {
                        acaoExecutar = "D";
                        _sequencia = _sequenciaEncontrada;
                    }
                }
            }
            if (acaoExecutar == "I")
            {

                // The new return row carries the keys, return type, commission, descricaoFi as
                // OBSERVACAO, SITUACAO "A", the integration flag and today's date. The other
                // columns are passed empty, and VAL_RETORNO is filled by the total update below.
                DbContext.Execute(CNPUtils.FiltroVirgula(@"INSERT INTO VEI_RETORNO (EMPRESA, REVENDA, PROPOSTA,
                       NEGOCIACAO, SEQUENCIA, TIPO_RETORNO, 
                       VAL_REFERENCIA, VAL_ADIANTAMENTO, VAL_RETORNO,
                       VAL_COMISSAO, DTA_VENCIMENTO, DTA_RECEBIMENTO,
                       VAL_RECEBIDO, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,
                       TIPO_TRANSACAO, CONTADOR, PER_IRRF, VAL_IRRF,
                       PER_RETORNO, PER_COMISSAO, CONTROLE, VAL_TAC,
                       VAL_TAC_REC, DTA_TAC_REC, NUMERO_NOTA_FISCAL_TAC,
                       SERIE_NOTA_FISCAL_TAC, TIPO_TRANSACAO_TAC,
                       CONTADOR_TAC, OBSERVACAO, SITUACAO, MOTIVO,
                       FIB_INTEGRADO, DTA_LANCAMENTO) 
                        VALUES (" +
                     CNPUtils.AddSql(Convert.ToString(empresa), "N") +
                     CNPUtils.AddSql(Convert.ToString(revenda), "N") +
                     CNPUtils.AddSql(Convert.ToString(proposta), "N") +
                     CNPUtils.AddSql(Convert.ToString(negociacao), "N") +
                     CNPUtils.AddSql(Convert.ToString(_sequencia), "N") +
                     ":vTipoRetorno," +
                     CNPUtils.AddSql("", "F") +
                     CNPUtils.AddSql("", "F") +
                     CNPUtils.AddSql("", "F") +
                     CNPUtils.AddSql(Convert.ToString(comissao), "F") +
                     CNPUtils.AddSql("", "D") +
                     CNPUtils.AddSql("", "D") +
                     CNPUtils.AddSql("", "F") +
                     CNPUtils.AddSql("", "N") +
                     CNPUtils.AddSql("", "A") +
                     CNPUtils.AddSql("", "A") +
                     CNPUtils.AddSql("", "N") +
                     CNPUtils.AddSql("", "F") +
                     CNPUtils.AddSql("", "F") +
                     CNPUtils.AddSql("", "F") +
                     CNPUtils.AddSql("", "F") +
                     CNPUtils.AddSql("", "A") +
                     CNPUtils.AddSql("", "F") +
                     CNPUtils.AddSql("", "F") +
                     CNPUtils.AddSql("", "D") +
                     CNPUtils.AddSql("", "N") +
                     CNPUtils.AddSql("", "A") +
                     CNPUtils.AddSql("", "A") +
                     CNPUtils.AddSql("", "N") +
                     ":descricaoFi," +
                     CNPUtils.AddSql("A", "A") +
                     CNPUtils.AddSql("", "N") +
                     CNPUtils.AddSql(fiIntegradoTaxaAcessorios, "A") +
                     CNPUtils.AddSql(DateTime.Now.ToString("yyyy-MM-dd"), "D")) + ")", new { vTipoRetorno = _tipoRetorno, descricaoFi }, transaction);
            }
            // The "D" case adds an account line to the return found for this client, under the
            // sequence that query read.
            if ((acaoExecutar == "I") || (acaoExecutar == "D"))
            {

                // The account line stores the entry type and the unsigned value computed at the
                // start, under the sequence chosen above.
                DbContext.Execute(CNPUtils.FiltroVirgula(@"INSERT INTO VEI_RETORNO_CONTA (EMPRESA, REVENDA, PROPOSTA,
                       NEGOCIACAO, SEQUENCIA, CONTA, TIPO_LCTO, VALOR) 
                VALUES (" +
                     CNPUtils.AddSql(Convert.ToString(empresa), "N") +
                     CNPUtils.AddSql(Convert.ToString(revenda), "N") +
                     CNPUtils.AddSql(Convert.ToString(proposta), "N") +
                     CNPUtils.AddSql(Convert.ToString(negociacao), "N") +
                     CNPUtils.AddSql(Convert.ToString(_sequencia), "N") +
                     CNPUtils.AddSql(Convert.ToString(contaFi), "N") +
                     CNPUtils.AddSql(_lcTipo, "A") +
                     CNPUtils.AddSql(Convert.ToString(valorFi), "F")) + ")", null, transaction);
            }
            // Only the value changes. The line is found by its full key plus account and entry
            // type, which is how the earlier lookup matched it.
            if (acaoExecutar == "A")
            {
                DbContext.Execute(@"UPDATE VEI_RETORNO_CONTA 
                                       SET VALOR = :valorFi
                                     WHERE EMPRESA = :empresa
                                       AND REVENDA = :revenda
                                       AND PROPOSTA = :proposta 
                                       AND NEGOCIACAO = :negociacao
                                       AND SEQUENCIA = :vSequencia
                                       AND CONTA = :contaFi
                                       AND TIPO_LCTO = :sLcTipo", new { valorFi, empresa, revenda, proposta, negociacao, vSequencia = _sequencia, contaFi, sLcTipo = _lcTipo }, transaction);

            }
            // For every action except "N", the return total is rebuilt from all its account lines,
            // with credits added and debits subtracted. Lines C 500 and D 150 give a VAL_RETORNO
            // of 350.
            if (acaoExecutar != "N")
            {

                string updateRetorno = @"update vei_retorno set
                 vei_retorno.val_retorno = (select sum(case when tipo_lcto = 'C' then valor else valor*-1 end) 
                                              from vei_retorno_conta 
                                             where empresa = vei_retorno.empresa 
                                               and revenda = vei_retorno.revenda 
                                               and proposta = vei_retorno.proposta 
                                               and negociacao = vei_retorno.negociacao 
                                               and sequencia = vei_retorno.sequencia)";

                // The client is written only for a positive financeira, so -1 leaves CLIENTE as it
                // is.
                if (financeira > 0)
                    updateRetorno += " ,vei_retorno.cliente = :financeira";

                // The commission is written only when it is positive; a null or zero commission
                // leaves VAL_COMISSAO unchanged.
                if (comissao > 0)
                    updateRetorno += ",vei_retorno.val_comissao = :comissao";

                // Limits the update to the single return chosen by sequence and return type.
                updateRetorno += @" where vei_retorno.empresa = :empresa
                       and vei_retorno.revenda = :revenda
                       and vei_retorno.proposta = :proposta
                       and vei_retorno.negociacao = :negociacao
                       and vei_retorno.sequencia = :vSequencia
                       and vei_retorno.tipo_retorno = :vTipoRetorno";

                DbContext.Execute(updateRetorno, new { vTipoRetorno = _tipoRetorno, vSequencia = _sequencia, negociacao, proposta, revenda, empresa, comissao, financeira, sLcTipo = _lcTipo, contaFi, valorFi }, transaction);
            }

            return _executouSQL;
        }

        /// <summary>
        /// Irá verificar qual modalidade foi selecionada para retornar true e após isso usar o metodo 
        /// de pagamento para poder atualiza-lo apenas apartir de modalidades, não será usado com cartão adquirente
        /// </summary>
        public bool VerificaCondModalidade(int Empresa, int Revenda, int Proposta, int Negociacao, VeiModalidadeNegociacaoModel dados)
        {
            // Stays empty when the modality has no payment condition.
            var identificado = "";

            List<VeiPagamentoModel> pagamentos = new VeiPagamentoModulo().ObterVeiPagamentos(Empresa, Revenda, Proposta, Negociacao, null);

            foreach (var item in pagamentos)
            {
                if (dados.CondPagamento != null)
                {
                    // Builds the same text that CondicaoPagModalidade writes into IDENTIFICACAO,
                    // so a payment created from this modality is recognised.
                    identificado = $"MOD.{dados.CondPagamento+dados.Sequencia}";
                }
                // A payment matches either when its ModalidadeSeq equals the modality code plus
                // its sequence, or when its identification equals that text. The first match
                // returns true, and an empty payment list yields false.
                if (item.ModalidadeSeq == (dados.CodModalidade + Convert.ToInt64(dados.Sequencia)) || item.Identificacao == identificado)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a VEI_PAGAMENTO row for each modality that has a payment condition and no
        /// matching payment yet. The new rows are numbered after the payments already stored.
        /// </summary>
        public void CondicaoPagModalidade(int Empresa, int Revenda, int Proposta, int Negociacao, List<VeiModalidadeNegociacaoModel> dados, IDbTransaction transaction = null)
        {
            // Carries the last number used across items, so several new payments get consecutive
            // numbers.
            var ProxPagamento = 0;
            string colunasCondicao = "";
            string valoresCondicao = "";
            var negociacaoFaaModulo = new NegociacaoFaaModulo();
            // The payment list is read once, before the loop, and is not refreshed after the
            // inserts.
            List<VeiPagamentoModel> pagamentos = new VeiPagamentoModulo().ObterVeiPagamentos(Empresa, Revenda, Proposta, Negociacao, null);
            // A null list of modalities ends the method with nothing written.
            if(dados == null)
            {
                return;
            }
            foreach (var item in dados)
            {
                // Skips an item when no payment list was loaded and a matching payment is found.
                if (pagamentos == null && VerificaCondModalidade(Empresa, Revenda, Proposta, Negociacao, item))
                {
                    continue;
                }
                // Only items that have a condition, have no matching payment and have a loaded
                // payment list go on to the insert.
                if (item.CondPagamento != null && VerificaCondModalidade(Empresa, Revenda, Proposta, Negociacao, item) == false && pagamentos != null)
                {
                    // One payment row is inserted, numbered one after the highest payment number
                    // used so far. For example, a highest existing payment 2 yields number 3.
                    foreach (var item2 in pagamentos.OrderByDescending(p => p.NumeroPagamento).Take(1))
                    {
                        // The loop runs at most once, and not at all when no payment exists yet,
                        // so an empty list inserts nothing. Because the list is not reloaded, a
                        // second item gets max(3, 2) + 1 = 4 after the first took 3.
                        ProxPagamento = Math.Max(ProxPagamento, item2.NumeroPagamento) + 1;
                        // The optional column lists are reset for each insert, so the condition
                        // columns never appear twice.
                        colunasCondicao = "";
                        valoresCondicao = "";

                        // Reads the company's payment condition. When it is found, only its code,
                        // description and payment type are copied into the new payment.
                        var condicao = DbContext.ObterScalar<FatCondicaoPagamentoModel>(@"
                                                                            SELECT EMPRESA Empresa,
						                                                        CONDICAO Condicao,
						                                                        DES_CONDICAO DesCondicao,
						                                                        NROPAGAMENTOS Nropagamentos,
						                                                        PERACRESCIMO Peracrescimo,
						                                                        PERDESCONTO Perdesconto,
						                                                        PERDES_ENCARGO PerdesEncargo,
						                                                        TIPO_PAGTO TipoPagto,
						                                                        CODIGO_ECF CodigoEcf,
						                                                        REVENDA_ORIGEM RevendaOrigem,
						                                                        ORIGEM Origem,
						                                                        GRUPO_PAGTO GrupoPagto,
						                                                        VAL_MINIMO_FATURAMENTO ValMinimoFaturamento,
						                                                        BLOQUEIA_CREDITO BloqueiaCredito,
						                                                        DIAS_MINIMO DiasMinimo,
						                                                        DIAS_MAXIMO DiasMaximo,
						                                                        SOLICITA_APROVACAO SolicitaAprovacao,
						                                                        POSICAO_PAGAMENTO_ECF PosicaoPagamentoEcf,
						                                                        CONTRA_APRESENTACAO ContraApresentacao,
						                                                        TIPO_CARTAO TipoCartao,
						                                                        CATEGORIAS_VALIDAS CategoriasValidas,
						                                                        DEVOLUCAO_AUTOMATICA DevolucaoAutomatica,
						                                                        DTA_BASE_PAGAMENTO DtaBasePagamento,
						                                                        PALAVRA_ADIANTAMENTO_NEGATIVO PalavraAdiantamentoNegativo,
						                                                        ADMIN_CARTAO_CRED AdminCartaoCred,
						                                                        CONSIDERA_DEFLACAO ConsideraDeflacao,
						                                                        RESTRICAO_NFE RestricaoNfe,
						                                                        TIPO_DATA_ADIANTAMENTO_CR TipoDataAdiantamentoCr,
						                                                        FINAME Finame,
						                                                        OBSERVACAO_ORCAMENTO ObservacaoOrcamento,
						                                                        BLOQUEAR_DESCONTO BloquearDesconto,
						                                                        REQUISITAR_NRO_PAC RequisitarNroPac,
						                                                        SOLICITA_DDBANCARIOS SolicitaDdbancarios,
						                                                        VERIFICA_AVALIACAO_USADO VerificaAvaliacaoUsado,
						                                                        QTDE_PARCELAS_CARTAO_MIN QtdeParcelasCartaoMin,
						                                                        QTDE_PARCELAS_CARTAO_MAX QtdeParcelasCartaoMax,
						                                                        COD_INSTIT_CONSORCIO CodInstitConsorcio,
						                                                        ENVIA_EMAIL_BOLETO_NF EnviaEmailBoletoNf,
						                                                        IMPRIME_DADOS_CHEQUE_DANFE ImprimeDadosChequeDanfe,
						                                                        COD_OPV CodOpv,
						                                                        UTILIZA_TAXA_ACESSORIOS UtilizaTaxaAcessorios,
						                                                        INDICADOR_TIPO_PAGAMENTO IndicadorTipoPagamento,
						                                                        PER_TAXA_ADICIONAL PerTaxaAdicional,
						                                                        INDICE Indice,
						                                                        INDICE_CUSTO_FINANC IndiceCustoFinanc,
						                                                        USA_LIMITE_DIAS_DESPESAS UsaLimiteDiasDespesas,
						                                                        CONFIRMA_CONDICAO_1VEZ ConfirmaCondicao1vez,
						                                                        USUARIO_APROV_COND_PORTARIA UsuarioAprovCondPortaria,
						                                                        DEVOLUCAO_AUTOMATICA_CARTAO DevolucaoAutomaticaCartao,
						                                                        UTILIZAR_TAXA_CARTAO_CUSTO UtilizarTaxaCartaoCusto,
						                                                        ENVIA_PAYHUB EnviaPayhub,
						                                                        NRO_DIAS_CONDICAO_FINAME NroDiasCondicaoFiname,
						                                                        FINANCIAMENTO_VEICULO FinanciamentoVeiculo,
						                                                        CONSORCIO_VEICULO ConsorcioVeiculo,
						                                                        COD_PART_IP CodPartIp,
                                                                                CONDICAO_PAGAMENTO_AVALIACAO CondicaoPagamentoAvalicao
                                                                                from FAT_CONDICAO_PAGAMENTO 
                                                                                where EMPRESA = :Empresa and CONDICAO = :Condicao"
                                                                            , new
                                                                            {
                                                                                Empresa = Empresa,
                                                                                Condicao = item.CondPagamento
                                                                            }, transaction);

                        // When no condition row exists, the payment is inserted without CONDICAO,
                        // DES_CONDICAO and TIPO_PAGTO.
                        if (condicao != null)
                        {
                            colunasCondicao += ",CONDICAO,DES_CONDICAO,TIPO_PAGTO";
                            valoresCondicao += ",:Condicao,:DesCondicao,:TipoPagto";
                        }
                        // The insertion time is used as DTA_VENCIMENTO.
                        DateTime agora = DateTime.Now;
                        // IDENTIFICACAO and IDENTIFICACAO_FORD both receive "MOD." followed by the
                        // condition plus sequence, and the same sum goes into MODALIDADE_SEQ.
                        // SITUACAO is 'N', NAO_ALTERAR_VALOR is 'S', and the description is
                        // "Modalidade " followed by the modality's description.
                        DbContext.Execute($@"INSERT INTO VEI_PAGAMENTO
                            (EMPRESA,REVENDA,PROPOSTA,NEGOCIACAO,NUMERO_PAGAMENTO,IDENTIFICACAO,IDENTIFICACAO_FORD,VAL_PAGAMENTO,SITUACAO,
                                DTA_VENCIMENTO,DES_PAGAMENTO,MODALIDADE_SEQ,NAO_ALTERAR_VALOR{colunasCondicao})
                            VALUES
                            (:Empresa,:Revenda,:Proposta,:CodNegociacao,:PrxPagamento,'MOD.{item.CondPagamento+item.Sequencia}','MOD.{item.CondPagamento + item.Sequencia}',
                                :Valor,'N',:Agora,:DesPagamento,{item.CondPagamento + item.Sequencia},'S'{valoresCondicao})"
                            , new
                            {
                                Empresa = Empresa,
                                Revenda = Revenda,
                                Proposta = Proposta,
                                CodNegociacao = Negociacao,
                                PrxPagamento = ProxPagamento,
                                Valor = item.Valor,
                                Agora = agora,
                                DesPagamento = "Modalidade " + item.DesModalidade,
                                Condicao = condicao?.Condicao,
                                TipoPagto = condicao?.TipoPagto,
                                DesCondicao = condicao?.DesCondicao
                            }, transaction);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every modality row of the negotiation, across all sequences.
        /// GravarModalidadeNegociacao adds rows back one at a time.
        /// </summary>
        public void DeletarModalidadeNegociacao(int Empresa, int Revenda, int Proposta, int Negociacao, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"Delete VEI_MODALIDADE_NEGOCIACAO 
                                where EMPRESA = :Empresa 
                                and REVENDA = :Revenda 
                                and PROPOSTA = :Proposta
                                and NEGOCIACAO = :Negociacao", new { Empresa, Revenda, Proposta, Negociacao }, transaction);
        }

        /// <summary>
        /// Inserts one modality row for the negotiation from the model's sequence, code,
        /// description, value, notes and RespotaPergunta.
        /// </summary>
        public void GravarModalidadeNegociacao(int Empresa, int Revenda, int Proposta, int Negociacao, VeiModalidadeNegociacaoModel dados, IDbTransaction transaction = null)
        {
            string dadosInsert = "";
            string dadosInsertColuna = "";

            // CONTA_FI and COND_PAGAMENTO are added to the column and value lists only when the
            // model sets them, so a null leaves those columns out of the insert entirely. The
            // parameter object carries both values either way.
            if (dados.ContaFi != null)
            {
                dadosInsert += ",:ContaFi";
                dadosInsertColuna += ",CONTA_FI";
            }
            if (dados.CondPagamento != null)
            {
                dadosInsert += ",:CondPagamento";
                dadosInsertColuna += ",COND_PAGAMENTO";
            }

            DbContext.Execute($@"INSERT into 
                                VEI_MODALIDADE_NEGOCIACAO
                                (EMPRESA,REVENDA,PROPOSTA,NEGOCIACAO,SEQUENCIA,COD_MODALIDADE,DES_MODALIDADE,
                                VALOR,OBSERVACAO,OBSERVACAO_INTERNA,RESPOTA_PERGUNTA{dadosInsertColuna})
                                VALUES
                                (:Empresa,:Revenda,:Proposta,:Negociacao,:Sequencia,:CodModalidade,:DesModalidade,
                                :Valor,:Observacao,:ObservacaoInterna,:RespotaPergunta{dadosInsert})"
                                , new
                                {
                                    Empresa = Empresa,
                                    Revenda = Revenda,
                                    Proposta = Proposta,
                                    Negociacao = Negociacao,
                                    Sequencia = dados.Sequencia,
                                    CodModalidade = dados.CodModalidade,
                                    DesModalidade = dados.DesModalidade,
                                    Valor = dados.Valor,
                                    Observacao = dados.Observacao,
                                    ObservacaoInterna = dados.ObservacaoInterna,
                                    RespotaPergunta = dados.RespotaPergunta,
                                    ContaFi = dados.ContaFi,
                                    CondPagamento = dados.CondPagamento
                                }, transaction);
        }

    }


}
