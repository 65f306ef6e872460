/*
 * Saves vehicle price negotiations (simulations) to VEI_FORMACAO and its accessory and
 * payment-condition child tables, and looks up prices and bank simulation data for them.
 * GravarSimulacao is the save path. It validates totals through ValidarInformacoes, which can
 * recompute the down payment through ValEntradaExit and SaldoFinanciar. It then writes the header
 * row and replaces the child rows inside one transaction, which informacoesConsorcio also uses.
 * ProcurarSimulacao guards ProcuraValorVeiculoFormacaoPreco, which derives base and sale prices,
 * and CarregarSimulacaoBancoVW turns a stored bank simulation into installment data. Validation
 * failures surface as BeltaroException carrying the accumulated messages.
 */
using System;
using System.Data;
using System.Diagnostics;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.Extensions;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.Infra.Modulos;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// All database work goes through the DbContext inherited from BaseModulo. GravarSimulacao
    /// begins a transaction and passes it on to informacoesConsorcio; the lookup methods query
    /// without one.
    /// </summary>
    public class FormacaoPrecoModulo : BaseModulo
    {
        /// <summary>
        /// Runs in this order: validates the input, creates or updates the negotiation header,
        /// replaces its accessories and payment conditions, optionally notifies CRM, then commits.
        /// Returns the sequence and contact. Validation errors are thrown before the transaction
        /// starts. A failing child write rolls back and throws.
        /// </summary>
        public ResultadoNegociacaoFAA GravarSimulacao(DTO.Models.Veiculo.DadosGravarSimulacao dados, ICacContatoModulo cacContatoModulo = null)
        {
            ResultadoNegociacaoFAA resultado = new ResultadoNegociacaoFAA();

            string query;
            string errorMensagem = "";
            decimal sdoFinanciar = 0;
            // Starts from the caller's entry percentage, or 0 when none is sent.
            // ValidarInformacoes can overwrite it by ref before it is stored in PerEntrada.
            double dPerEntrada = dados.Parametros.PerEntrada.HasValue ? dados.Parametros.PerEntrada.Value : 0;
            int atualizaAgendamento = 0;

            // A contact of zero or less is turned into null, so the count queries and the saved
            // row treat it as "no contact" instead of matching contact 0.
            dados.Contato = dados.Contato > 0 ? dados.Contato : null;

            GerRevendaModulo revendaModulo = new GerRevendaModulo(dados.Empresa, dados.Revenda);

            // For RALRETOR, CHRY and JEEP dealers, count this contact's negotiations before saving.
            // The count is checked again inside the transaction to tell whether this save is the
            // contact's first negotiation.
            if (revendaModulo.Marca.Equals("RALRETOR") || revendaModulo.Marca.Equals("CHRY") || revendaModulo.Marca.Equals("JEEP"))
            {
                query = "SELECT COUNT(CONTATO) TOTAL \n" +
                               "FROM VEI_FORMACAO\n" +
                              "WHERE EMPRESA = :Empresa\n" +
                                "AND REVENDA = :Revenda\n" +
                                "AND CONTATO = :Contato";

                atualizaAgendamento = DbContext.ExecuteScalar<int>(query, new { Empresa = dados.Empresa, Revenda = dados.Revenda, Contato = dados.Contato });
            }

            // Returns every failed rule joined into one string; an empty string means all checks
            // passed. sdoFinanciar and dPerEntrada are passed by ref and may be recomputed inside.
            errorMensagem = ValidarInformacoes(dados.Empresa, dados.Revenda, dados.Sequencia, ref sdoFinanciar, ref dPerEntrada, dados.Parametros);

            if (!string.IsNullOrEmpty(errorMensagem))
            {
                throw new BeltaroException(errorMensagem);
            }

            // Reads the balance already stored for this sequence, so it can be compared with the
            // balance the caller is sending now.
            var consulta = "SELECT SALDO_FINANCIAR as SaldoFinanciar FROM VEI_FORMACAO WHERE EMPRESA = :empresa and REVENDA = :revenda and SEQUENCIA = :sequencia";

            var result = DbContext.Obter<MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta.ValidaSaldoResult>(consulta, new { empresa = dados.Empresa, revenda = dados.Revenda, sequencia = dados.Sequencia });

            // Prazo.ToString() is empty only when the nullable Prazo has no value, so this block
            // runs when a stored row exists, its balance is nonzero and a term was supplied.
            if (result != null && !result.SaldoFinanciar.Value.IsEqual(0) && !string.IsNullOrEmpty(dados.Parametros.Prazo.ToString())) {

                // Example: the stored balance is 70000, Prazo is 24 and the caller sends 65000.
                // The values differ, so the save is rejected and the financing data must be
                // redone. With Prazo 0 the difference is accepted.
                if (dados.Parametros.Prazo != 0 && !((double)dados.Parametros.SaldoFinanciar.Value).IsEqual(result.SaldoFinanciar.Value)) {

                    throw new BeltaroException("Houve alteração no Saldo a Financiar. Os dados do financiamento serão zerados.");
                }
            }
            
            //*********************** VALIDAÇÃO DO DRABETIX DEALER INTEGRATION ******************. 
            if (new NisParametroModulo().UtilizaDrabetixDi(dados.Empresa, dados.Revenda))
            {
                // A missing model fills errorMensagem, which is then thrown below.
                if (string.IsNullOrEmpty(dados.Parametros.Modelo))
                {
                    errorMensagem = "Atenção:\n" +
                                "Essa empresa utiliza o Processo Drabetix Dealer Integration.\n" +
                                "Não é possível prosseguir pois o Modelo do veículo não foi informado.";
                }
                else if ((dados.Parametros.AnoModelo != null && dados.Parametros.AnoModelo >= 2013) || string.IsNullOrEmpty(dados.Parametros.Veiculo))
                {
                    // The model check runs for model year 2013 or later, or when no specific
                    // vehicle code is given. For example, AnoModelo 2012 with a Veiculo code skips
                    // it.
                    VerificaModeloFichaEvtanix(dados.Empresa, dados.Parametros.Modelo, true);
                }

                if (!string.IsNullOrEmpty(errorMensagem))
                {
                    throw new BeltaroException(errorMensagem);
                }
            }
            //*********************** FIM DA VALIDAÇÃO DO DRABETIX DEALER INTEGRATION *********** 

            if (dados.Parametros.TotalEntrada != dados.Parametros.ValTotal &&
                dados.Parametros.ValEntrada == 0 && dados.Parametros.TotalEntrada > 0)
            {
                // Example: ValTotal is 100000, TotalEntrada is 30000 and ValEntrada is 0. The down
                // payment is taken from the payment conditions' total, so ValEntrada becomes
                // 30000.
                dados.Parametros.ValEntrada = dados.Parametros.TotalEntrada;
            }

            if (dados.Sequencia == 0)
            {
                // Sequence 0 means a new negotiation, so a fresh VEI_FORMACAO sequence number is
                // allocated before the lookup below.
                dados.Sequencia = new FuncoesGerais().BuscaProximoNumero(1, 1, "VEI_FORMACAO", "SEQUENCIA", 1, "", 0);
            }

            query = @"SELECT SEQUENCIA Sequencia,
	                             CLIENTE Cliente,
	                             USUARIO Usuario,
	                             DTA_FORMACAO DtaFormacao,
	                             EMPRESA Empresa,
	                             REVENDA Revenda,
	                             CONTATO Contato,
	                             PROPOSTA Proposta,
	                             VEICULO Veiculo,
	                             MODELO Modelo,
	                             PACOTE Pacote,
       	                         VAL_MODELO ValModelo,
	                             VAL_PACOTE ValPacote,
	                             VAL_BASE ValBase,
	                             PER_DESCONTO PerDesconto,
	                             VAL_DESCONTO ValDesconto,
	                             VAL_FRETE ValFrete,
	                             VAL_SEGURO ValSeguro,
	                             PER_ENTRADA PerEntrada,
	                             SALDO_FINANCIAR SaldoFinanciar,
	                             PRAZO Prazo,
        	                     FATOR Fator,
	                             VAL_PARCELAS ValParcelas,
	                             VAL_RETORNO ValRetorno,
	                             ANO_MODELO AnoModelo,
	                             NOVO_USADO NovoUsado,
	                             TIPO Tipo,
	                             FINANCEIRA Financeira,
	                             OBSERVACAO Observacao, 
	                             VAL_OUTROS_RET_FIN ValOutrosRetFin,
	                             COMISSAO_VENDEDOR_FIN ComissaoVendedorFin,
	                             VAL_RET_TAC_FIN ValRetTacFin,
	                             VAL_PLUS_FIN ValPlusFin,
	                             VAL_SEGURO_FIN ValSeguroFin,
	                             TAXA_FINANC TaxaFinanc,
	                             TAXA_RETORNO TaxaRetorno,
	                             TABELA_RETORNO TabelaRetorno,
	                             COD_TABELA_FIN CodTabelaFin,
	                             CODIGO Codigo,
	                             VERIFICADOR Verificador,
	                             OBSERVACAO_INTERNA ObservacaoInterna,
 	                             SEM_VEICULO SemVeiculo,
   	                             VAL_BONUS ValBonus,
	                             ID_CREDLINE IdCredline,
	                             ID_BANCOVW IdBancovw,
	                             COD_SPF_BANCOVW CodSpfBancovw
                           FROM VEI_FORMACAO
                          WHERE SEQUENCIA = :Sequencia";

            // A row found for this sequence means update; null means insert. The same model object
            // is then filled from the request in both cases.
            var veiFormacao = DbContext.Obter<VeiFormacaoModel>(query, new {Sequencia = dados.Sequencia});

            // Indicador para alteração ou inclusão.
            bool existe = true;

            if (veiFormacao == null)
            {
                existe = false;
                // Client, user and creation date are set only on insert, so an update keeps the
                // original values of these fields.
                veiFormacao = new DTO.Models.Veiculo.VeiFormacaoModel();
                veiFormacao.Sequencia = dados.Sequencia;
                veiFormacao.Cliente = dados.Parametros.Cliente;
                veiFormacao.Usuario = dados.UsuarioAplicacao;
                veiFormacao.DtaFormacao = DateTime.Now;
            }

            veiFormacao.Empresa = dados.Empresa;
            veiFormacao.Revenda = dados.Revenda;

            // Empty strings are stored as null, so blank vehicle, model or package fields are
            // written as no value.
            veiFormacao.Veiculo = string.IsNullOrEmpty(dados.Parametros.Veiculo) ? null : dados.Parametros.Veiculo;
            veiFormacao.Modelo = string.IsNullOrEmpty(dados.Parametros.Modelo) ? null : dados.Parametros.Modelo;
            veiFormacao.Pacote = string.IsNullOrEmpty(dados.Parametros.Pacote) ? null : dados.Parametros.Pacote;
            veiFormacao.Contato = dados.Contato > 0 ? dados.Contato : null;

            // Takes the highest CAC_PROVIDENCIA number for the contact. When there is none, MAX
            // gives null and Verificador keeps its loaded or default value.
            long? verificador = DbContext.ExecuteScalar<long?>("SELECT MAX(PROVIDENCIA) " +
                                                              "FROM CAC_PROVIDENCIA " +
                                                              "WHERE EMPRESA = :Empresa " +
                                                              "AND REVENDA = :Revenda " +
                                                              "AND CONTATO = :Contato", new { Empresa = dados.Empresa, Revenda = dados.Revenda, Contato = dados.Contato });

            if (verificador.HasValue)
            {
                veiFormacao.Verificador = (int)verificador.Value;
            }

            veiFormacao.ValModelo = dados.Parametros.ValModelo;
            veiFormacao.ValPacote = dados.Parametros.ValPacote;
            veiFormacao.ValBase = dados.Parametros.ValBase;
            veiFormacao.PerDesconto = dados.Parametros.PerDesconto;
            veiFormacao.ValDesconto = dados.Parametros.ValDesconto;
            veiFormacao.ValFrete = dados.Parametros.ValFrete;
            veiFormacao.ValBonus = dados.Parametros.ValBonus;
            veiFormacao.ValSeguro = dados.Parametros.ValSeguro;
            // Convert.ToInt32 rounds a double to the nearest integer, with ties going to the even
            // number. For example, 25.5 is stored as 26 and 24.5 as 24.
            veiFormacao.PerEntrada = Convert.ToInt32(dPerEntrada);
            veiFormacao.ValEntrada = dados.Parametros.ValEntrada;
            veiFormacao.SaldoFinanciar = dados.Parametros.SaldoFinanciar;
            // Missing term, factor or installment values are stored as 0 instead of null.
            veiFormacao.Prazo = dados.Parametros.Prazo ?? 0;
            veiFormacao.Fator = dados.Parametros.Fator ?? 0;
            veiFormacao.ValParcelas = dados.Parametros.ValParcelas ?? 0;
            veiFormacao.AnoModelo = dados.Parametros.AnoModelo;

            // Maps 0 to new ('N') and 1 to used ('U'). Any other code also falls back to 'N'.
            switch (dados.Parametros.NovoUsado)
            {
                case 0:
                    veiFormacao.NovoUsado = 'N';
                    break;

                case 1:
                    veiFormacao.NovoUsado = 'U';
                    break;

                default:
                    veiFormacao.NovoUsado = 'N';
                    break;
            }

            veiFormacao.Tipo = dados.Parametros.Tipo;
            veiFormacao.Financeira = dados.Parametros.Financeira != null ? dados.Parametros.Financeira : null;
            veiFormacao.Observacao = dados.Parametros.Observacoes;
            veiFormacao.ObservacaoInterna = dados.Parametros.ObservacaoInterna;
            // The boolean is stored as the character flag 'S' or 'N'.
            veiFormacao.SemVeiculo = dados.Parametros.PropostaSemVeiculo ? 'S' : 'N';

            // The returned transaction is passed to every child-table write below and to
            // informacoesConsorcio. It is committed only after the CRM step.
            var conexao = DbContext.BeginTrasaction();

            if (existe == true)
            {
                // The existe flag chosen from the lookup above decides between updating and
                // inserting the header row.
                new VeiFormacaoModulo().AtualizaVeiFormacao(veiFormacao);
            }
            else
            {
                new VeiFormacaoModulo().InserirVeiFormacao(veiFormacao);
            }

            try
            {
                // Accessories are replaced, not merged. All rows for the sequence are deleted,
                // then the request's list is inserted, so an empty or null list leaves no
                // accessories.
                DbContext.Execute("DELETE FROM VEI_FORMACAO_ACESSORIO WHERE SEQUENCIA = :Sequencia", new { Sequencia = veiFormacao.Sequencia }, conexao, true);
            }
            catch
            {
                // The transaction is rolled back before throwing. The thrown message does not
                // carry the original database exception.
                DbContext.RollbackTransaction();
                throw new BeltaroException("Ocorreu um erro ao deletar os dados da tabela VEI_FORMACAO_ACESSORIO!");
            }

            if (dados.Parametros.Acessorios != null)
            {
                // Each accessory becomes one row keyed by sequence and company, keeping its value
                // and the Somar flag as sent.
                foreach (ParametrosAcessorioModel item in dados.Parametros.Acessorios)
                {
                    var veiFormacaoAcessorio = new VeiFormacaoAcessorioModel();
                    veiFormacaoAcessorio.Sequencia = veiFormacao.Sequencia;
                    veiFormacaoAcessorio.Acessorio = item.Acessorio;
                    veiFormacaoAcessorio.Empresa = dados.Empresa;
                    veiFormacaoAcessorio.ValAcessorio = item.Valor;
                    veiFormacaoAcessorio.Somar = item.Somar;

                    query = @"INSERT INTO VEI_FORMACAO_ACESSORIO (SEQUENCIA, EMPRESA, ACESSORIO, VAL_ACESSORIO, SOMAR)
                                 VALUES (:Sequencia, :Empresa, :Acessorio, :ValAcessorio, :Somar)";

                    try
                    {
                        DbContext.Execute(query, new
                        {
                            Sequencia = veiFormacaoAcessorio.Sequencia,
                            Empresa = veiFormacaoAcessorio.Empresa,
                            Acessorio = veiFormacaoAcessorio.Acessorio,
                            ValAcessorio = veiFormacaoAcessorio.ValAcessorio,
                            Somar = veiFormacaoAcessorio.Somar,
                        }, conexao, true, false);
                    }
                    catch
                    {
                        DbContext.RollbackTransaction();
                        throw new BeltaroException("Ocorreu um erro ao inserir os dados na tabela VEI_FORMACAO_ACESSORIO");
                    }
                }
            }

            try
            {
                DbContext.Execute("DELETE FROM VEI_FORMACAO_CONDICAO WHERE SEQUENCIA = :Sequencia", new { Sequencia = veiFormacao.Sequencia }, conexao, true);
            }
            catch
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Ocorreu um erro ao deletar os dados da tabela VEI_FORMACAO_CONDICAO!");
            }

            if (dados.Parametros.CondicoesPagamentos != null)
            {
                // Payment numbers are assigned 1, 2, 3… in list order, so each save renumbers the
                // conditions from scratch after the delete above.
                int pagamento = 0;

                foreach (ParametrosCondicaoPagamentoModel item in dados.Parametros.CondicoesPagamentos)
                {
                    pagamento++;
                    var veiFormacaoCondicao = new VeiFormacaoCondicaoModel();
                    veiFormacaoCondicao.Sequencia = veiFormacao.Sequencia;
                    veiFormacaoCondicao.Pagamento = pagamento;
                    veiFormacaoCondicao.Empresa = dados.Empresa;
                    veiFormacaoCondicao.Condicao = item.Condicao;
                    veiFormacaoCondicao.ValPagamento = item.ValorPagamento.GetValueOrDefault();
                    // Avaliacao is copied only when positive. Otherwise the model's default value
                    // is written.
                    if (item.Avaliacao > 0)
                    {
                        veiFormacaoCondicao.Avaliacao = item.Avaliacao;
                    }
                    // The insert has no column list, so the six values must match the column order
                    // of VEI_FORMACAO_CONDICAO exactly.
                    query = @"INSERT INTO VEI_FORMACAO_CONDICAO
                             VALUES (:Sequencia, :Pagamento, :Empresa, :Condicao, :ValPagamento, :Avaliacao)";

                    try
                    {
                        DbContext.Execute(query, new
                        {
                            Sequencia = veiFormacaoCondicao.Sequencia,
                            Pagamento = veiFormacaoCondicao.Pagamento,
                            Empresa = veiFormacaoCondicao.Empresa,
                            Condicao = veiFormacaoCondicao.Condicao,
                            ValPagamento = veiFormacaoCondicao.ValPagamento,
                            Avaliacao = veiFormacaoCondicao.Avaliacao
                        }, conexao, true, false);
                    }
                    catch
                    {
                        DbContext.RollbackTransaction();
                        throw new BeltaroException("Ocorreu um erro ao inserir dados na tabela VEI_FORMACAO_CONDICAO!");
                    }
                }
                // Runs only when a condition list was sent. Each condition overwrites the same
                // header columns, so the last condition's consortium data is what remains.
                informacoesConsorcio(dados, conexao);
            }

            if (revendaModulo.Marca.Equals("RALRETOR") || revendaModulo.Marca.Equals("CHRY") || revendaModulo.Marca.Equals("JEEP"))
            {
                // The CRM step applies only when the pre-save count was 0 and a contact exists.
                // Example: a contact's first save counts 0 before and 1 here, so CRM is updated. A
                // later save counts at least 1 up front and skips this.
                if (atualizaAgendamento == 0 && dados.Contato > 0)
                {
                    query = @"SELECT COUNT(CONTATO) TOTAL 
                               FROM VEI_FORMACAO
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND CONTATO = :Contato";

                    // Passing the open transaction lets the count see the header row written
                    // above, which is not yet committed.
                    atualizaAgendamento = DbContext.ExecuteScalar<int>(query, new { Empresa = dados.Empresa, Revenda = dados.Revenda, Contato = dados.Contato }, conexao);
                    if (atualizaAgendamento > 0)
                    {
                        var atualizaCrm = new VeiAtualizaCRMFCAModel()
                        {
                            Empresa = dados.Empresa,
                            Revenda = dados.Revenda,
                            Contato = dados.Contato ?? 0,
                            CodigoStatus = 5,
                            Usuario = dados.UsuarioAplicacao,
                            CodigoMotivo = 0,
                            Providencia = 0,
                            FormaContato = 0,
                            Cliente = 0,
                            ProdutoComprado = "",
                            Chassi = "",
                            Descricao = "INCLUSÃO DE NEGOCIAÇÃO."
                        };

                        // Records status code 5 with the description "INCLUSÃO DE NEGOCIAÇÃO." for
                        // the contact. Zero and empty values fill the fields that are not used
                        // here.
                        new LanreriaParametroModulo().AtualizaCRMFCA(atualizaCrm);
                    }
                }
            }

            // Commits the header, the child rows, the consortium updates and any CRM change
            // together.
            DbContext.CommitTransaction();

            // The sequence is filled in when it is positive. After the allocation above, that
            // covers both new and existing negotiations.
            if (dados.Sequencia > 0)
            {
                resultado.Sequencia = dados.Sequencia;
            }

            resultado.Contato = dados.Contato;
            resultado.Mensagem = "Negociação gerada com sucesso.";

            return resultado;
        }

        /// <summary>
        /// Collects error messages instead of throwing. The checks cover: the client is present,
        /// entry plus balance equals the total, the entry matches the sum of the payment
        /// conditions, the entry percentage is at most 100, and negative stored payments use an
        /// advance-type condition.
        /// </summary>
        public string ValidarInformacoes(int empresa, int revenda, int sequencia, ref decimal saldoRestante, ref double dPerEntrada, ParametrosGravarSimulacao parametros)
        {
            decimal valSomaR = 0;
            string erroMsg = "";
            string query;
            bool usaItau = UsaIntegracaoFinItau(empresa, revenda);

            // valSomaR is the part of the entry above the total. Example: ValEntrada 120000 and
            // ValTotal 100000 give 20000. It is 0 when the entry does not exceed the total.
            if (parametros.ValEntrada > parametros.ValTotal)
            {
                valSomaR = parametros.ValEntrada.GetValueOrDefault(0) - parametros.ValTotal.GetValueOrDefault(0);
            }

            // When no entry value is sent but conditions exist, the entry is taken from the
            // conditions. ValEntradaExit then recomputes the percentage, TotalEntrada and the
            // remaining balance.
            if (parametros.TotalEntrada != parametros.ValEntrada && parametros.ValEntrada == 0 && parametros.TotalEntrada > 0)
            {
                parametros.ValEntrada = parametros.TotalEntrada;
                ValEntradaExit(empresa, ref saldoRestante, ref dPerEntrada, usaItau, ref parametros);
            }

                if (parametros.Cliente == 0)
            {
                erroMsg += "Cliente não informado.\n";
            }

            // Both sums are rounded to two decimals before comparison. Example: total 100000,
            // entry 30000, conditions total 30000 and balance 70000 pass both checks. With entry
            // 120000, the balance must be 0 and the conditions total must be 100000.
            if ((CNPUtils.CompareValue(Math.Round(parametros.ValTotal.GetValueOrDefault(0), 2) + Math.Round(valSomaR, 2),
                 Math.Round(parametros.ValEntrada.GetValueOrDefault(0), 2) +
                 Math.Round(parametros.SaldoFinanciar.GetValueOrDefault(0), 2)) != 0) ||
                 (CNPUtils.CompareValue(Math.Round(parametros.ValTotal.GetValueOrDefault(0), 2),
                 Math.Round(parametros.TotalEntrada.GetValueOrDefault(0), 2) + Math.Round(parametros.SaldoFinanciar.GetValueOrDefault(0), 2)) != 0))
            {
                erroMsg += "Somatório das formas de pagamento diferente do valor negociado.\n";
            }

            if (parametros.TotalEntrada > 0)
            {
                // Continuing that example: 120000 must equal 100000 plus valSomaR 20000. This
                // check runs only when there is a conditions total.
                if (parametros.ValEntrada != (parametros.TotalEntrada + valSomaR))
                {
                    erroMsg += "Somatório das formas de pagamento diferente do valor negociado.\n";
                }
            }

            // The rule only applies when PerEntrada has a value; a null percentage passes.
            if (parametros.PerEntrada > 100)
            {
                erroMsg += "O percentual de entrada deve ser menor ou igual a 100%.";
            }

            query = "SELECT SEQUENCIA Sequencia,\n" +
                                "PAGAMENTO Pagamento,\n" +
                                "EMPRESA Empresa,\n" +
                                "CONDICAO Condicao,\n" +
                                "VAL_PAGAMENTO ValPagamento,\n" +
                                "AVALIACAO Avaliacao\n" +
                           "FROM VEI_FORMACAO_CONDICAO\n" +
                          "WHERE EMPRESA = :empresa \n" +
                            "AND SEQUENCIA = :sequencia ";

            // Reads the conditions already stored for this sequence, not the ones in the current
            // request. A new sequence 0 finds none.
            var formacaoCondicao = DbContext.ObterLista<VeiFormacaoCondicaoModel>(query, new {empresa, sequencia});

            if (formacaoCondicao != null) {
                foreach (VeiFormacaoCondicaoModel item in formacaoCondicao)
                {
                    // A negative stored payment is allowed only when its condition's TIPO_PAGTO is
                    // "A". An unknown condition gives "" and is reported.
                    if (item.ValPagamento < (decimal)0 && (BuscaTipoPagto(empresa, item.Condicao, "T").Equals("A") == false))
                    {
                        erroMsg += "Valor negativo requer uma condição de ADIANTAMENTO.\n";
                    }
                }
            }

            return erroMsg;
        }

        /// <summary>
        /// Recomputes the entry percentage, the entry total and the remaining balance, and writes
        /// them back through the ref parameters.
        /// </summary>
        public void ValEntradaExit(int empresa, ref decimal saldoRestante, ref double dPerEntrada, bool usaItau, ref ParametrosGravarSimulacao parametros)
        {
            decimal totalEntrada;
            string query;
            decimal valSaldoFinanciar = 0;

            if (parametros.ValEntrada > 0)
            {
                // The entry is expressed as a percentage of the total. Example: 25000 of 100000
                // gives 25 before CNPUtils.RoundToCNP is applied.
                dPerEntrada = CNPUtils.RoundToCNP((double)parametros.ValEntrada.Value * 100 / (double)parametros.ValTotal.Value, -2);
            }

            totalEntrada = 0;

            query = "SELECT SEQUENCIA Sequencia,\n" +
                                "PAGAMENTO Pagamento,\n" +
                                "EMPRESA Empresa,\n" +
                                "CONDICAO Condicao,\n" +
                                "VAL_PAGAMENTO ValPagamento,\n" +
                                "AVALIACAO Avaliacao\n" +
                           "FROM VEI_FORMACAO_CONDICAO\n" +
                          "WHERE EMPRESA = :empresa";

            // The query filters on EMPRESA only, so TotalEntrada becomes the sum of VAL_PAGAMENTO
            // over every stored condition row of the company.
            var formacaoCondicao = DbContext.ObterLista<VeiFormacaoCondicaoModel>(query, new {empresa});

            if (formacaoCondicao != null) {
                foreach (VeiFormacaoCondicaoModel item in formacaoCondicao) {
                    totalEntrada += item.ValPagamento;
                }
            }
            parametros.TotalEntrada = totalEntrada;

            SaldoFinanciar(parametros.ValEntrada ?? 0, parametros.ValTotal ?? 0, ref valSaldoFinanciar);

            // Remaining balance = total − entry total + valSaldoFinanciar. Example: total 100000,
            // entry total 30000 and a positive entry that does not exceed the total leave
            // valSaldoFinanciar at 0, giving 70000.
            saldoRestante = Convert.ToDecimal(parametros.ValTotal - parametros.TotalEntrada + valSaldoFinanciar);
        }

        /// <summary>
        /// Looks up one column of a payment condition: "T" returns TIPO_PAGTO and "D" returns
        /// DES_CONDICAO. Any other command, a missing condition or an empty value gives "".
        /// </summary>
        public string BuscaTipoPagto(int empresa, int condicao, string comando)
        {
            if (comando.Equals("T"))
            {
                var query = @"SELECT TIPO_PAGTO
                                      FROM FAT_CONDICAO_PAGAMENTO
                                     WHERE EMPRESA = :empresa
                                       AND CONDICAO = :condicao";

                var tipoPagto = DbContext.ExecuteScalar<string>(query, new {empresa, condicao});

                if (!string.IsNullOrEmpty(tipoPagto))
                {
                    return tipoPagto;
                }
                return "";
            }

            if (comando.Equals("D"))
            {
                var query = @"SELECT DES_CONDICAO
                                      FROM FAT_CONDICAO_PAGAMENTO
                                     WHERE EMPRESA = :empresa
                                       AND CONDICAO = :condicao";

                var dscCondicao = DbContext.ExecuteScalar<string>(query, new {empresa, condicao});

                if (!string.IsNullOrEmpty(dscCondicao))
                {
                    return dscCondicao;
                }
                return "";
            }
            return "";
        }

        /// <summary>
        /// Changes saldoFinanciar only in two cases. A zero entry sets it to the total. An entry
        /// above the total sets it to total + (entry − total) − entry, which is 0; for example
        /// 100000 + 20000 − 120000. A positive entry at or below the total, or a negative entry,
        /// leaves the incoming value unchanged.
        /// </summary>
        public void SaldoFinanciar(decimal valEntrada, decimal valTotal, ref decimal saldoFinanciar) 
        {
            if (valEntrada > 0)
            {
                if (valEntrada > valTotal)
                {
                    decimal resultado = valEntrada - valTotal;
                    saldoFinanciar = valTotal + resultado - valEntrada;
                }
            }
            else if (valEntrada == 0) 
            {
                saldoFinanciar = valTotal;
            }
        }

        public bool UsaIntegracaoFinItau(int empresa, int revenda)
        {
            var query = @"SELECT USA_INTEGRACAO_FINAN_ITAU 
                                  FROM GER_REVENDA 
                                 WHERE EMPRESA = :empresa 
                                   AND REVENDA = :revenda";

            // Only the exact value "S" in USA_INTEGRACAO_FINAN_ITAU for the dealer returns true;
            // any other string returns false.
            string usaIntegracao = DbContext.ExecuteScalar<string>(query, new {empresa, revenda});

            bool usa = usaIntegracao.Equals("S");

            return usa;
        }

        /// <summary>
        /// Returns false only when the model's brand is DRABETIX and no Drabetix DI vehicle is linked
        /// to it. Throws in that case only when retornaErro is false; other brands or an unknown
        /// brand always return true.
        /// </summary>
        public bool VerificaModeloFichaEvtanix(int empresa, string modelo, bool retornaErro)
        {
            bool retorno = true;

            var query = @"SELECT GM.NOME_MARCA 
                                  FROM VEI_MODELO VM
                             LEFT JOIN VEI_FAMILIA VF ON (VF.FAMILIA = VM.FAMILIA AND VF.EMPRESA = VM.EMPRESA)
                             LEFT JOIN GER_MARCA GM ON (GM.MARCA = VF.MARCA)
                                 WHERE VM.EMPRESA = :empresa
                                   AND VM.MODELO = :modelo";

            // The left joins let the query return a null brand when the model has no family or
            // brand. A null brand never triggers the failure below.
            string GmMarca = DbContext.ExecuteScalar<string>(query, new {empresa, modelo});

            query = @"SELECT NDV.ID 
                            FROM NIS_DI_VEICULO NDV
                      INNER JOIN NIS_DI_FICHA_EVTANIX NDFG ON (NDFG.ID_NISDIVEI = NDV.ID)
                      INNER JOIN NIS_DI_RESUMO_RETORNO NDRR ON (NDRR.ID = NDFG.ID_NISDIRESRET)
                      INNER JOIN NIS_DI_PARAMETRO_INTEGRACAO NDPI ON (NDPI.ID = NDRR.ID_NISDIPARINT)
                      INNER JOIN VEI_MODELO VM ON (VM.MODELO = NDV.CODIGO_EIM_VEICULO_DRABETIX AND VM.EMPRESA = NDPI.EMPRESA)
                           WHERE VM.EMPRESA = :empresa
                             AND VM.MODELO = :modelo";

            // Looks for any Drabetix DI vehicle whose factory model code equals this model for the
            // same company, through the form, return-summary and integration-parameter chain.
            var niVei = DbContext.ExecuteScalar<long?>(query, new { empresa, modelo });

            // The brand is compared in upper case, so "Drabetix" and "DRABETIX" both count.
            if (niVei == null && !string.IsNullOrEmpty(GmMarca) && GmMarca.ToUpper().Equals("DRABETIX"))
            {
                retorno = false;
                string mensagemErro = "Modelo Não Atende ao Padrão da Ficha Evtanix Veículos Drabetix. Necessita ser Alterado.";
                if (!retornaErro)
                {
                    throw new BeltaroException(mensagemErro);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Rejects already-sold vehicles before any pricing is done. For TOYO dealers, it also
        /// rejects new vehicles after pricing when a vehicle code was given.
        /// </summary>
        public ProcurarSimulacaoResult ProcurarSimulacao(ProcurarSimulacaoRequest request)
        {
            if(new VeiVeiculoModulo().VeiculoJaVendido(request.Empresa, request.Veiculo)) throw new BeltaroException("Veículo já vendido!");

            var result = ProcuraValorVeiculoFormacaoPreco(request);
            // Result.InfoVeiculo is read here, so this rule relies on the vehicle having been
            // found by the pricing step.
            if (!string.IsNullOrEmpty(request.Veiculo) && new GerRevendaModulo(request.Empresa, request.Revenda).Marca == "TOYO" && result.InfoVeiculo.NovoUsado == 'N')
                throw new BeltaroException("Essa Operação com Veículos Novos é Somente Pelo [MelveLinVendas].");
            return result;
        }

        /// <summary>
        /// Returns the vehicle data with its sale price and its base price, which is the sale price
        /// minus the optionals. When the vehicle is not found, only a null InfoVeiculo is returned,
        /// with both prices left at their defaults.
        /// </summary>
        public ProcurarSimulacaoResult ProcuraValorVeiculoFormacaoPreco(ProcurarSimulacaoRequest request)
        {
            ProcurarSimulacaoResult resultado = new ProcurarSimulacaoResult();

            DateTime dataAtual = DateTime.Now.Date;
            VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo();
            VeiParametroGeralModel parametros = new VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda);
            var infoVeiculo = veiVeiculoModulo.ProcurarVeiculoNegociacao(request.Empresa, request.Veiculo);

            resultado.InfoVeiculo = infoVeiculo;

            if (infoVeiculo != null)
            {
                var acessoriosVeiculos = veiVeiculoModulo.ObterOpcionaisVeiculo(request.Empresa, request.Veiculo);

                decimal valorAcessorios = 0;
                foreach(ParametrosOpcionaisModel it in acessoriosVeiculos)
                {
                    // Optionals with no value add 0 to the total.
                    valorAcessorios += it.ValorOpcional.GetValueOrDefault(0);
                }
                VeiculoCompartilhadoModulo compartilhadoModulo = new VeiculoCompartilhadoModulo();
                // Parameters and vehicle are loaded into this module instance before
                // CalculoValorVenda is called on it.
                compartilhadoModulo.LerParametro(request.Empresa, request.Revenda);
                compartilhadoModulo.LerVeiculo(request.Empresa, request.Veiculo, true);
                //calcula o valor base do veículo
                decimal valorVenda = 0;

                // The price type is '1' for new vehicles and '2' for any other NovoUsado value.
                // The edition and package pricing flags are on only when the parameter holds 'S'.
                if (infoVeiculo.NovoUsado == 'N')
                {
                        valorVenda = compartilhadoModulo.CalculoValorVenda(request.Empresa, request.Revenda, '1', request.Veiculo, dataAtual, parametros.UtilizaPrecoEdicao == 'S', parametros.UtilizaPrecoPacote == 'S');
                }
                else
                {
                        valorVenda = compartilhadoModulo.CalculoValorVenda(request.Empresa, request.Revenda, '2', request.Veiculo, dataAtual, parametros.UtilizaPrecoEdicao == 'S', parametros.UtilizaPrecoPacote == 'S');
                }
                // Example: sale price 100000 with optionals of 5000 and 3000 gives a base price of
                // 92000.
                var valorBase = valorVenda - valorAcessorios;
                resultado.ValorBase = valorBase;
                resultado.ValorVenda = valorVenda;
            }

            return resultado;
        }

        /// <summary>
        /// Requires a stored bank simulation ID for the sequence and a configured finance company
        /// code. It loads the simulation from the bank module and maps term, installment, model
        /// year, company label and a derived factor.
        /// </summary>
        public CarregarSimulacaoBancoVWNegociacaoResponse CarregarSimulacaoBancoVW(CarregarSimulacaoBancoVWNegociacaoRequest model)
        {

            CarregarSimulacao request = new CarregarSimulacao();

            // VALVIVIA dealers only change the portal name shown in messages; the same bank module is
            // used for every brand.
            string marca = new GerRevendaModulo().ObterMarca(model.Empresa, model.Revenda);

            string nomePortal = "Portal Digital Banco Teltara";

            if (marca == "VALVIVIA")
            {
                nomePortal = "Portal Digital Valvivia Financial Services";
            }

            // An empty ID means no simulation was run for this negotiation, so the method stops
            // with the portal-specific message.
            string idBancoVw = new VeiFormacaoModulo().ObterIdBancoVW(model.Sequencia);

            if (string.IsNullOrEmpty(idBancoVw))
            {
                throw new BeltaroException("A simulação do " + nomePortal + " não foi realizada.");
            }

            // The dealer's vehicle parameters must name the finance company; otherwise the method
            // throws before contacting the bank module.
            int? codFinanciera = new VeiParametroModulo().ObterVeiParametro(model.Empresa, model.Revenda).CodFinanceiraBancovw;

            if (!codFinanciera.HasValue)
            {
                throw new BeltaroException("Financeira de " + nomePortal + " não cadastrada, acesse os parametros de veículo na aba Financiamento");
            }

            string desFinanceira = new FatClienteModulo().ObterClienteNome(codFinanciera.Value);

                request.IdSimulacao = idBancoVw;
                // Only the simulation ID is set on the request. The company code is passed as a
                // string, and the last argument is false.
                var response = new MelveLin.Fabrica.VW.Modulo.BancoVWModulo().CarregarSimulacao(request, codFinanciera.HasValue ? codFinanciera.Value.ToString() : null, false);

            // Fator = (1 + rate/100)^term / term. Example: rate 1.5 and term 24 give 1.015^24 ≈
            // 1.4295, divided by 24 ≈ 0.0596. DesFinanceira reads "code - name".
            return new CarregarSimulacaoBancoVWNegociacaoResponse
            {
                Prazo = response.Prazo,
                ValorParcela = response.ValorParcela,
                AnoModelo = response.AnoModelo,
                DesFinanceira = codFinanciera + " - " + desFinanceira,
                Fator = Math.Pow(((response.TaxaFinanciamento + 100) / 100), response.Prazo) / response.Prazo

            };
        }

        /// <summary>
        /// Writes the consortium group, quota and administrator from each payment condition onto
        /// the negotiation header, using the caller's transaction. It expects CondicoesPagamentos
        /// to be non-null; GravarSimulacao calls it only in that case.
        /// </summary>
        public void informacoesConsorcio(DadosGravarSimulacao dados, IDbTransaction conexao) {
            string query;
            foreach (ParametrosCondicaoPagamentoModel item in dados.Parametros.CondicoesPagamentos)
            {
                var veiFormaCons = new VeiFormacaoConsorcioModel();

                veiFormaCons.Sequencia = dados.Sequencia;
                veiFormaCons.Grupo = item.Grupo;
                veiFormaCons.Cota = item.Cota;
                veiFormaCons.Administradora = item.Administradora;

                query = @"UPDATE VEI_FORMACAO
                        SET GRUPO_CONSORCIO_NEGOC = :Grupo,
                            COTA_CONSORCIO_NEGOC = :Cota,
                            ADMINISTRADORA_CONSORCIO_NEGOC = :Administradora
                        WHERE SEQUENCIA = :Sequencia";

                try
                {
                    // The consortium model itself is the parameter object, so its Grupo, Cota,
                    // Administradora and Sequencia properties bind to the named placeholders.
                    DbContext.Execute(query, veiFormaCons, conexao, true);
                }
                catch (Exception ex)
                {
                    // Rolls back the shared transaction, so the header and child rows written
                    // earlier are undone. The exception message, stack trace, HTTP 500 status,
                    // query and parameters are attached to the thrown error.
                    DbContext.RollbackTransaction();
                    throw new BeltaroException("Ocorreu um erro ao inserir dados de condição na tabela VEI_FORMACAO!" + ex.Message, new StackTrace(true),
                        StatusCodes.Status500InternalServerError, query, veiFormaCons);
                }
            }
        }
    }
}
