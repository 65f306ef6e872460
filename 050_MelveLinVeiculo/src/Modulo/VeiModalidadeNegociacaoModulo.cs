/*
 * Reads and writes the payment-modality rows of a vehicle proposal negotiation in
 * VEI_MODALIDADE_NEGOCIACAO, and keeps the proposal's observation texts and card-return records in
 * step with them. SelModalidadeAjuste builds an unsaved row from a modality's configuration,
 * taking its sequence as one above the current maximum and asking a yes/no question by throwing
 * when the modality requires one. Insert and update both pass the record through
 * AjustaModalidadePostPut before writing it. That method rewrites the observation texts, updates
 * VEI_PROPOSTA and, when it detects a change, calls MovimentaRetornoCartao and the
 * payment-condition deletion. MovimentaRetornoCartao does its reads and writes in one transaction
 * that is rolled back on any exception.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data-access module that uses the DbContext inherited from BaseModulo; every SQL statement
    /// binds colon-prefixed named parameters from an object by property name.
    /// </summary>
    public class VeiModalidadeNegociacaoModulo : BaseModulo
    {
        /// <summary>
        /// Always filters on empresa and revenda; the proposta and negociacao conditions are added
        /// only when those arguments are non-null. The parameter object carries all four values
        /// either way, and the column aliases match the model's property names.
        /// </summary>
        public List<VeiModalidadeNegociacaoModel> ObterListaVeiModalidadeNegociacao(int empresa, int revenda,
                int? proposta = null, int? negociacao = null)
        {
            var sql = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					PROPOSTA Proposta,
					NEGOCIACAO Negociacao,
					SEQUENCIA Sequencia,
					COD_MODALIDADE CodModalidade,
					DES_MODALIDADE DesModalidade,
					VALOR Valor,
					OBSERVACAO Observacao,
					OBSERVACAO_INTERNA ObservacaoInterna,
					COND_PAGAMENTO CondPagamento,
					CONTA_FI ContaFi,
					RESPOTA_PERGUNTA RespotaPergunta FROM VEI_MODALIDADE_NEGOCIACAO  
				WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            if (proposta != null)
            {
                sql += " AND PROPOSTA = :proposta ";
            }
            if (negociacao != null)
            {
                sql += " AND NEGOCIACAO = :negociacao ";
            }

            return DbContext.ObterLista<VeiModalidadeNegociacaoModel>(sql, new { empresa, revenda, proposta, negociacao });
        }

        /// <summary>
        /// Returns true only when UTILIZA_MODALIDADE is exactly "S"; any other value, including a
        /// null result, gives false.
        /// </summary>
        public bool ValidaAbaModalidade(int empresa, int revenda)
        {
            var sql = @"SELECT UTILIZA_MODALIDADE from VEI_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";
            var lancaModalidade = DbContext.Obter<string>(sql, new { empresa, revenda });

            return lancaModalidade == "S" ? true : false;
        }
        /// <summary>
        /// Next sequence is MAX(SEQUENCIA) + 1 within one negotiation, so gaps are not reused: with
        /// sequences 1, 2 and 4 the result is 5.
        /// </summary>
        public int BrirazoSequenciaVeiModalidadeNegociacao(int empresa, int revenda, int proposta, int negociacao)
        {
            var sql = @"SELECT MAX(SEQUENCIA)
						FROM VEI_MODALIDADE_NEGOCIACAO  
						WHERE EMPRESA = :empresa 
						AND REVENDA = :revenda 
						AND PROPOSTA = :proposta 
						AND NEGOCIACAO = :negociacao ";
            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, proposta, negociacao }) + 1;
        }

        /// <summary>
        /// The record goes through AjustaModalidadePostPut first, so the proposal texts and
        /// card-return side effects are applied, and the record's observations replaced, before the
        /// row is inserted.
        /// </summary>
        public void CriaRegistroVeiModalidadeNegociacao(VeiModalidadeNegociacaoModel registro)
        {
            registro = AjustaModalidadePostPut(registro);
            string sql = @"INSERT INTO VEI_MODALIDADE_NEGOCIACAO (EMPRESA,
					REVENDA,
					PROPOSTA,
					NEGOCIACAO,
					SEQUENCIA,
					COD_MODALIDADE,
					DES_MODALIDADE,
					VALOR,
					OBSERVACAO,
					OBSERVACAO_INTERNA,
					COND_PAGAMENTO,
					CONTA_FI,
					RESPOTA_PERGUNTA) VALUES (:Empresa,
					:Revenda,
					:Proposta,
					:Negociacao,
					:Sequencia,
					:CodModalidade,
					:DesModalidade,
					:Valor,
					:Observacao,
					:ObservacaoInterna,
					:CondPagamento,
					:ContaFi,
					:RespotaPergunta)";
            DbContext.Execute(sql, registro);
        }

        /// <summary>
        /// CodModalidadeOriginal is passed separately because registro already carries the new
        /// code; the WHERE matches the row by its key columns plus the old code, so the modality
        /// code itself can be changed by this update.
        /// </summary>
        public void AlteraRegistroVeiModalidadeNegociacao(VeiModalidadeNegociacaoModel registro, long CodModalidadeOriginal)
        {
            registro = AjustaModalidadePostPut(registro);
            string sql = @"UPDATE VEI_MODALIDADE_NEGOCIACAO SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					PROPOSTA = :Proposta,
					NEGOCIACAO = :Negociacao,
					SEQUENCIA = :Sequencia,
					COD_MODALIDADE = :CodModalidade,
					DES_MODALIDADE = :DesModalidade,
					VALOR = :Valor,
					OBSERVACAO = :Observacao,
					OBSERVACAO_INTERNA = :ObservacaoInterna,
					COND_PAGAMENTO = :CondPagamento,
					CONTA_FI = :ContaFi,
					RESPOTA_PERGUNTA = :RespotaPergunta 
			WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PROPOSTA = :Proposta
					AND NEGOCIACAO = :Negociacao
					AND SEQUENCIA = :Sequencia
					AND COD_MODALIDADE = :CodModalidadeOriginal";
            // Built by hand rather than passing registro so the extra CodModalidadeOriginal
            // parameter can sit beside the record's fields.
            DbContext.Execute(sql, new
            {
                registro.Empresa,
                registro.Revenda,
                registro.Proposta,
                registro.Negociacao,
                registro.Sequencia,
                registro.CodModalidade,
                registro.DesModalidade,
                registro.Valor,
                registro.Observacao,
                registro.ObservacaoInterna,
                registro.CondPagamento,
                registro.ContaFi,
                registro.RespotaPergunta,
                CodModalidadeOriginal
            });
        }
        /// <summary>
        /// Removes one row matched on its full key plus modality code; unlike insert and update, it
        /// does not touch the proposal texts or card returns.
        /// </summary>
        public void ExcluiRegistroVeiModalidadeNegociacao(int Empresa, int Revenda, int Proposta, int Negociacao,
                int Sequencia, long CodModalidade)
        {
            string sql = @"DELETE FROM VEI_MODALIDADE_NEGOCIACAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PROPOSTA = :Proposta
					AND NEGOCIACAO = :Negociacao
					AND SEQUENCIA = :Sequencia
					AND COD_MODALIDADE = :CodModalidade";
            DbContext.Execute(sql, new
            {
                Empresa,
                Revenda,
                Proposta,
                Negociacao,
                Sequencia,
                CodModalidade
            });
        }

        /// <summary>
        /// Two-pass flow: when the modality asks a question and the request has no answer yet, a
        /// BeltaroException carrying a yes/no dialog is thrown; the caller repeats the call with
        /// the answer. Flags on the modality are 'S'/'N' chars. The returned row is not saved here.
        /// </summary>
        public SelModalidadeAjusteResult SelModalidadeAjuste(SelModalidadeAjusteRequest request)
        {
            string Observacao = "";
            string ObservacaoInterna = "";
            string perguntaModel = "";
            string perguntaModalidade = "";
            string RespostaModalidade = "";
            int? CodigoCondPagto = null;
            int? CodigoFI = null;

            SelModalidadeAjusteResult resultado = new SelModalidadeAjusteResult();
            resultado.Modalidade = new VeiModalidadeNegociacaoModel();

            // Uses the first modality matching the company and the requested code.
            VeiModalidadeModel modalidade = new VeiModalidadeModulo().Get(request.Empresa, request.Modalidade).First();

            if (modalidade != null)
            {
                // Observation texts are copied only when their print flag is 'S'; otherwise they
                // stay empty.
                if (modalidade.ImprimirObservacao == 'S')
                {
                    Observacao = modalidade.Observacao;
                }
                if (modalidade.ImprimirObservacaoInterna == 'S')
                {
                    ObservacaoInterna = modalidade.ObservacaoInterna;
                }
                if (modalidade.PermiteAlterarValor == 'S')
                {
                    resultado.PermiteAlterarValor = true;
                }
                // A required observation typed by the user is appended to each text whose print
                // flag is on. Example: Observacao "Entrada" with input "ok" becomes " Entrada ok".
                if (modalidade.SolicitarObservacao == 'S')
                {
                    perguntaModel += request.memObservacaoObrigatoria;

                    if (modalidade.ImprimirObservacao == 'S' && !string.IsNullOrEmpty(perguntaModel))
                    {
                        Observacao = " " + Observacao + " " + perguntaModel;
                    }

                    if (modalidade.ImprimirObservacaoInterna == 'S' && !string.IsNullOrEmpty(perguntaModel))
                    {
                        ObservacaoInterna = " " + ObservacaoInterna + " " + perguntaModel;
                    }
                }

                // A nonzero configured value is appended as a tag; a Valor of 1500 adds " Valor:
                // 1500." using the current culture's number format.
                if (modalidade.ImprimirValorNaObservacao == 'S' && modalidade.Valor != 0)
                {
                    Observacao += " Valor: " + modalidade.Valor + ".";
                }

                if (modalidade.ImprimirValorNaObservacaoInterna == 'S' && modalidade.Valor != 0)
                {
                    ObservacaoInterna += " Valor: " + modalidade.Valor + ".";
                }

                // The question is only asked when the flag is on and the modality has a
                // description to use as its text.
                if (modalidade.RealizarPergunta == 'S' && !string.IsNullOrEmpty(modalidade.Descricao))
                {
                    if (request.Modalidade != null)
                    {
                        perguntaModalidade = modalidade.Descricao;

                        // Throwing here stops before anything is written, so repeating the call
                        // with the chosen answer is harmless.
                        if (string.IsNullOrEmpty(request.PerguntaModalidadeSelecionada))
                        {
                            var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao(perguntaModalidade);
                            throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogo);
                        }

                        // Any answer other than "S" is recorded as No.
                        if (request.PerguntaModalidadeSelecionada == "S")
                        {
                            RespostaModalidade = "Sim";
                        }
                        else
                        {
                            RespostaModalidade = "Não";
                        }

                        // These appends change the loaded modality object; its texts were copied
                        // into the local Observacao and ObservacaoInterna earlier, and those
                        // locals are what go into resultado.
                        if (modalidade.ImprimirObservacao == 'S')
                        {
                            // An empty or blank text gets the question and answer directly;
                            // otherwise they go on a new CRLF line, e.g. "Obs" becomes
                            // "Obs\r\nPergunta? Sim".
                            if (string.IsNullOrEmpty(modalidade.Observacao.Trim()))
                            {
                                modalidade.Observacao = modalidade.Observacao + perguntaModalidade + " " + RespostaModalidade;
                            }
                            else
                            {
                                modalidade.Observacao += "\r\n" + perguntaModalidade + " " + RespostaModalidade;
                            }
                        }
                        if (modalidade.ImprimirObservacaoInterna == 'S')
                        {
                            if (string.IsNullOrEmpty(modalidade.ObservacaoInterna.Trim()))
                            {
                                modalidade.ObservacaoInterna = modalidade.ObservacaoInterna + perguntaModalidade + " " + RespostaModalidade;
                            }
                            else
                            {
                                modalidade.ObservacaoInterna += "\r\n" + perguntaModalidade + " " + RespostaModalidade;
                            }
                        }
                        // Converted back to "S" or "N" for storage in RespotaPergunta; when no
                        // question was asked RespostaModalidade stays empty.
                        if (RespostaModalidade == "Sim")
                        {
                            RespostaModalidade = "S";
                        }
                        else
                        {
                            RespostaModalidade = "N";
                        }
                    }
                }

                if (modalidade.LancarCondicaoDePagamento == 'S')
                {
                    if (modalidade.CondicaoDePagamento > 0)
                    {
                        CodigoCondPagto = modalidade.CondicaoDePagamento;
                    }
                }

                if (modalidade.LancarFI == 'S')
                {
                    if (modalidade.ContaFI > 0)
                    {
                        CodigoFI = modalidade.ContaFI;
                    }
                }

                // Keys come from the request and the rest from the modality; the sequence is read
                // now, so another insert for the same negotiation before this row is saved would
                // get the same number.
                resultado.Modalidade.Empresa = request.Empresa;
                resultado.Modalidade.Revenda = request.Revenda;
                resultado.Modalidade.Proposta = request.Proposta;
                resultado.Modalidade.Negociacao = request.Negociacao;
                resultado.Modalidade.Valor = modalidade.Valor;
                resultado.Modalidade.Sequencia = BrirazoSequenciaVeiModalidadeNegociacao(request.Empresa, request.Revenda,
                    request.Proposta, request.Negociacao);
                resultado.Modalidade.DesModalidade = modalidade.Descricao;
                resultado.Modalidade.CodModalidade = modalidade.Codigo;
                resultado.Modalidade.Observacao = Observacao;
                resultado.Modalidade.ObservacaoInterna = ObservacaoInterna;
                resultado.Modalidade.CondPagamento = CodigoCondPagto;
                resultado.Modalidade.ContaFi = CodigoFI;
                resultado.Modalidade.RespotaPergunta = RespostaModalidade.Truncate(1).ToChar();

                return resultado;
            }

            // Reached only when no modality was obtained.
            throw new BeltaroException("Modalidade não escolhida!");
        }

        /// <summary>
        /// Loads the first existing row of the negotiation and the proposal, decides whether the
        /// modality changed, rebuilds both observation texts from the modality's print flags,
        /// writes merged texts into VEI_PROPOSTA and returns the same registro instance with its
        /// observations replaced.
        /// </summary>
        public VeiModalidadeNegociacaoModel AjustaModalidadePostPut(VeiModalidadeNegociacaoModel registro)
        {
            string observacao = "", observacaoInterna = "";
            long t_CodModalidade = 0;
            string anteriorObservacao = "", anteriorObservacaoInterna = "";
            int posIndex;
            bool modalidadeAlterada = false;
            decimal valorAntigo;
            string resultObservacao = "";
            string resultObservacaoInterna = "";
            // No sequence filter is used, so comparisons below are made against whichever row of
            // the negotiation the query returns first.
            var modalidadeNegociacao = ObterListaVeiModalidadeNegociacao(registro.Empresa, registro.Revenda, registro.Proposta, registro.Negociacao)
                .FirstOrDefault();
            var proposta = new VeiPropostaModulo().GetVeiProposta(registro.Empresa, registro.Revenda, registro.Proposta);

            if ((registro.CondPagamento != null || registro.ContaFi != null) && registro.Valor == 0)
            {
                throw new BeltaroException("Não é Possível realizar o lançamento de F&I/Cond. Pagamento com o valor Zerado");
            }

            // Value changes count only when a stored row has a nonzero value. The values are equal
            // only when both the exact comparison and CNPUtils.CompareValue with tolerance 0.001
            // agree; a change is flagged only when they differ and the new value does not compare
            // equal to zero, so old 1000 and new 1200 is a change but a new 0 is not.
            valorAntigo = modalidadeNegociacao?.Valor ?? 0;
            if (valorAntigo != 0)
            {
                bool valorIgual = valorAntigo == registro.Valor &&
                                  CNPUtils.CompareValue(valorAntigo, registro.Valor.GetValueOrDefault(), 0.001) == 0;
                if (!valorIgual && CNPUtils.CompareValue(registro.Valor.GetValueOrDefault(), 0, 0.001) != 0)
                {
                    modalidadeAlterada = true;
                }
            }

            observacao = registro.Observacao;
            observacaoInterna = registro.ObservacaoInterna;
            // Any difference in either observation text from the stored row also marks the
            // modality as changed.
            if (modalidadeNegociacao != null)
            {
                if (observacao != modalidadeNegociacao.Observacao || observacaoInterna != modalidadeNegociacao.ObservacaoInterna)
                {
                    modalidadeAlterada = true;
                }
            }
            var modalidade = new VeiModalidadeModulo().Get(registro.Empresa, registro.CodModalidade).First();
            if (modalidade != null)
            {
                // A print flag of 'N' clears the text; otherwise the incoming text is used again,
                // undoing nothing done above.
                if (modalidade.ImprimirObservacao == 'N')
                {
                    observacao = "";
                }
                else
                {
                    observacao = registro.Observacao;
                }
                if (modalidade.ImprimirObservacaoInterna == 'N')
                {
                    observacaoInterna = "";
                }
                else
                {
                    observacaoInterna = registro.ObservacaoInterna;
                }
                // Adds the value tag only if the text has none yet, so repeated saves don't stack
                // tags.
                if (modalidade.ImprimirValorNaObservacao == 'S')
                {
                    if (modalidade.PermiteAlterarValor == 'S' && modalidade.Valor != null)
                    {
                        if (!observacao.Contains("Valor:"))
                        {
                            observacao += $" Valor: {modalidade.Valor}.";
                        }
                    }
                }
                // On a change, the text and the position of "Valor:" are passed to CNPUtils.Copy
                // and a fresh tag is appended; the tag uses the modality's configured Valor, not
                // registro.Valor.
                if ((modalidade.ImprimirValorNaObservacao == 'S' && modalidade.PermiteAlterarValor == 'S' &&
                     modalidade.Valor != null)
                    && modalidadeAlterada)
                {
                    posIndex = observacao.IndexOf("Valor:");
                    observacao = CNPUtils.Copy(observacao, 0, posIndex);
                    observacao += $" Valor: {modalidade.Valor}.";
                }
                // The internal text gets the same treatment, gated by ImprimirObservacaoInterna
                // rather than a value-in-internal-text flag.
                if (modalidade.ImprimirObservacaoInterna == 'S' && modalidade.PermiteAlterarValor == 'S' &&
                    modalidade.Valor != null && modalidadeAlterada)
                {
                    posIndex = observacaoInterna.IndexOf("Valor:");
                    observacaoInterna = CNPUtils.Copy(observacaoInterna, 0, posIndex);
                    observacaoInterna += $" Valor: {modalidade.Valor}.";
                }
                // Changed: the stored row's old text is replaced inside the proposal text.
                // Example: proposal "A // X", old "X", new "Y" gives "A // Y". An empty new text
                // sets the result to "", which the update below writes over the whole proposal
                // observation.
                if (modalidadeAlterada)
                {
                    registro.Observacao = observacao;
                    registro.ObservacaoInterna = observacaoInterna;
                    anteriorObservacao = modalidadeNegociacao.Observacao;
                    anteriorObservacaoInterna = modalidadeNegociacao.ObservacaoInterna;

                    if (!string.IsNullOrEmpty(observacao))
                    {
                        resultObservacao = proposta.Observacao.ToString().Replace(anteriorObservacao, observacao);
                    }
                    else
                    {
                        resultObservacao = "";
                    }
                    if (!string.IsNullOrEmpty(observacaoInterna))
                    {
                        resultObservacaoInterna = proposta.ObservacaoInterna.Replace(anteriorObservacaoInterna, observacaoInterna);
                    }
                    else
                    {
                        resultObservacaoInterna = "";
                    }
                }
                else
                {
                    // Unchanged: a non-blank new text is appended to the proposal text after " //
                    // ", e.g. "Cliente VIP" becomes "Cliente VIP // Entrada"; a blank text leaves
                    // the result "", which is what gets written.
                    registro.Observacao = observacao;
                    registro.ObservacaoInterna = observacaoInterna;
                    if (!string.IsNullOrEmpty(registro.Observacao.Trim()))
                    {
                        resultObservacao = proposta.Observacao + " // " + registro.Observacao;
                    }
                    if (!string.IsNullOrEmpty(registro.ObservacaoInterna.Trim()))
                    {
                        resultObservacaoInterna = proposta.ObservacaoInterna + " // " + registro.ObservacaoInterna;
                    }
                }
                // On a change, the old side records are removed: the card return with tipo "D",
                // and the payment condition keyed by code plus sequence, e.g. code 12 and sequence
                // 3 give 15.
                if (modalidadeAlterada)
                {
                    //movimenta retorno de cartão
                    if (registro.ContaFi != null)
                    {
                        MovimentaRetornoCartao(registro.Empresa, registro.Revenda, registro.Proposta, registro.Negociacao, registro.ContaFi.Value, registro.Valor.GetValueOrDefault(), "D");
                    }
                    if (registro.CondPagamento != null)
                    {
                        t_CodModalidade = registro.CodModalidade + registro.Sequencia;
                        new VeiPagamentoModulo().DeletaCondicaoPagModalidade(registro.Empresa, registro.Revenda, registro.Proposta, registro.Negociacao, registro.CondPagamento.Value, t_CodModalidade);
                    }
                }
                // Runs whenever the modality was found, overwriting both proposal observation
                // columns with the computed results.
                var sql = @"UPDATE VEI_PROPOSTA SET 
								OBSERVACAO = :edtObservacaoProposta, 
								OBSERVACAO_INTERNA = :edtObservacaoInternaProposta 
							WHERE EMPRESA = :Empresa and REVENDA = :Revenda and PROPOSTA = :Proposta";
                DbContext.Execute(sql, new
                {
                    edtObservacaoProposta = resultObservacao,
                    edtObservacaoInternaProposta = resultObservacaoInterna,
                    registro.Empresa,
                    registro.Revenda,
                    registro.Proposta
                });
            }

            // The same instance is returned; callers reassign it only for clarity.
            return registro;
        }

        /// <summary>
        /// tipo "D" removes the account entry and, in most cases, its return header; any other tipo
        /// updates the entry's value. valorAlterado is used only for tipo "A" and defaults to -1.
        /// The value is used to find the matching return and entry.
        /// </summary>
        public void MovimentaRetornoCartao(int empresa, int revenda, int proposta, int negociacao, int contaCarta, decimal valorRetorno, string tipo, decimal valorAlterado = -1)
        {
            bool newFlag = false;
            string WhereOuSet = "N";
            string sql = "";
            string TipoRetorno = "";
            string sLctipo = "D";
            int seqMax = 0;
            decimal vlrRetorno = new decimal();
            // All reads and writes below share this transaction so a partial card-return change is
            // never committed.
            var trans = DbContext.IniciaTransacao();

            try
            {
                if (tipo == "A")
                {
                    vlrRetorno = valorAlterado;
                }
                else
                {
                    vlrRetorno = valorRetorno;
                }

                sql = @"SELECT TIPO_RETORNO 
							FROM VEI_CONTA_FI 
						   WHERE EMPRESA = :empresa
							 AND CONTA = :contaCarta";
                TipoRetorno = DbContext.ExecuteScalar<string>(sql, new { empresa, contaCarta }, trans);

                sql = @"SELECT TIPO_LCTO 
							FROM VEI_CONTA_FI 
						   WHERE EMPRESA = :empresa
							 AND CONTA = :contaCarta";
                sLctipo = DbContext.ExecuteScalar<string>(sql, new { empresa, contaCarta }, trans);

                sql = @"SELECT MAX(SEQUENCIA) SEQUENCIA FROM VEI_RETORNO
							 WHERE EMPRESA    = :empresa
							   AND REVENDA    = :revenda
							   AND PROPOSTA   = :proposta
							   AND NEGOCIACAO = :negociacao";
                // A negotiation with no returns gives 0, and sequence 0 is then used for every
                // statement below.
                seqMax = DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, proposta, negociacao }, trans) ?? 0;
                // With returns present, the return whose type and value match is chosen; if none
                // matches, newFlag marks that the entry must be found by value instead.
                if (seqMax > 0)
                {
                    sql = @"SELECT SEQUENCIA FROM VEI_RETORNO 
                     WHERE EMPRESA    = :empresa
                       AND REVENDA    = :revenda
                       AND PROPOSTA   = :proposta
                       AND NEGOCIACAO = :negociacao
                       AND TIPO_RETORNO = :tipoRetorno
                       AND VAL_RETORNO = :valor";
                    var sequenciaRetorno = DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, proposta, negociacao, tipoRetorno = TipoRetorno, valor = vlrRetorno }, trans);
                    if (sequenciaRetorno != null)
                    {
                        seqMax = sequenciaRetorno.Value;
                    }
                    else
                    {
                        newFlag = true;
                    }
                }


                // WhereOuSet starts as the requested operation but can switch from delete to
                // update below.
                if (tipo == "D")
                {
                    WhereOuSet = "D";
                }
                else
                {
                    WhereOuSet = "A";
                }

                if (WhereOuSet == "D")
                {
                    // No matching return: the account entry with this value supplies the sequence,
                    // and the path also moves to "A" so the header total is recalculated after the
                    // entry is deleted instead of the header being removed.
                    if (newFlag)
                    {
                        sql = @"SELECT SEQUENCIA FROM VEI_RETORNO_CONTA 
							 WHERE EMPRESA    = :empresa
							   AND REVENDA    = :revenda
							   AND PROPOSTA   = :proposta
							   AND NEGOCIACAO = :negociacao
							   AND CONTA = :contaCarta
							   AND VALOR = :valor";
                        var sequenciaConta = DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, proposta, negociacao, contaCarta, valor = vlrRetorno }, trans);
                        if (sequenciaConta != null)
                        {
                            seqMax = sequenciaConta.Value;
                        }
                        WhereOuSet = "A";
                    }

                    // Deletes only entries of this account and launch type at the chosen sequence.
                    sql = @"DELETE VEI_RETORNO_CONTA 
								 WHERE EMPRESA = :empresa
								   AND REVENDA = :revenda
								   AND PROPOSTA = :proposta
								   AND NEGOCIACAO = :negociacao
								   AND SEQUENCIA = :sequencia
								   AND CONTA = :contaCarta
								   AND TIPO_LCTO = :sLctipo";
                    DbContext.Execute(sql, new { empresa, revenda, proposta, negociacao, sequencia = seqMax, contaCarta, sLctipo }, trans);
                }

                if (WhereOuSet == "A")
                {
                    // The value update runs only when a return matched by value was found; on the
                    // fallback path the entry was already deleted.
                    if (!newFlag)
                    {
                        sql = @"UPDATE VEI_RETORNO_CONTA 
								 SET VALOR = :valorRetorno
							   WHERE EMPRESA = :empresa
								 AND REVENDA = :revenda
								 AND PROPOSTA = :proposta
								 AND NEGOCIACAO = :negociacao
								 AND SEQUENCIA = :sequencia
								 AND CONTA = :contaCarta
								 AND TIPO_LCTO = :sLctipo";
                        DbContext.Execute(sql, new { empresa, revenda, proposta, negociacao, sequencia = seqMax, contaCarta, sLctipo, valorRetorno }, trans);
                    }

                    // Recomputes the header total from its entries, counting type 'C' as positive
                    // and all others as negative: C 300 and D 100 give 200.
                    sql = @"update vei_retorno set
                 vei_retorno.val_retorno = (select sum(case when tipo_lcto = 'C' then valor else valor*-1 end) 
                                              from vei_retorno_conta 
                                             where empresa = vei_retorno.empresa 
                                               and revenda = vei_retorno.revenda 
                                              and proposta = vei_retorno.proposta 
                                               and negociacao = vei_retorno.negociacao 
                                               and sequencia = vei_retorno.sequencia)
                     where vei_retorno.empresa = :empresa
                       and vei_retorno.revenda = :revenda
                       and vei_retorno.proposta = :proposta
                       and vei_retorno.negociacao = :negociacao
                       and vei_retorno.sequencia = :sequencia
                       and vei_retorno.tipo_retorno = :tipoRetorno";
                    DbContext.Execute(sql, new { empresa, revenda, proposta, negociacao, sequencia = seqMax, tipoRetorno = TipoRetorno }, trans);
                }

                // Still "D" only when a matching return was found; the header is deleted using the
                // revenda's client from GerRevendaModulo.
                if (WhereOuSet == "D")
                {
                    sql = @"DELETE VEI_RETORNO 
								 WHERE EMPRESA = :empresa
								   AND REVENDA = :revenda
								   AND PROPOSTA = :proposta
								   AND NEGOCIACAO = :negociacao
								   AND SEQUENCIA = :sequencia
								   AND TIPO_RETORNO = :tipoRetorno
								   AND CLIENTE = :cliente";
                    DbContext.Execute(sql, new { empresa, revenda, proposta, negociacao, sequencia = seqMax, tipoRetorno = TipoRetorno, cliente = new GerRevendaModulo().ClienteRevenda(empresa, revenda) }, trans);
                }

                // Commit only after every step succeeded; the catch rolls back and rethrows the
                // original exception with its stack.
                DbContext.CommitTransaction(trans);
            }
            catch (System.Exception)
            {
                DbContext.RollbackTransaction(trans);
                throw;
            }
        }
    }
}
