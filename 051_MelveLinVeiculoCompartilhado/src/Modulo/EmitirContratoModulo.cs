/*
 * Fills a text contract template with the data of one vehicle sale and writes the result as an
 * .rtf file. GeraContrato first gathers every record it needs: the vehicle (looked up by code, or
 * assembled from the proposal), the dealership, the negotiation, payments, trade-in valuations,
 * the customer, spouse, references, bank account, seller and manager. Each record comes from a
 * private helper that runs one parameterized query through DbContext, and most record helpers
 * return an empty object or a one-item list instead of null, so the template loop can read their
 * properties without checks. The template path and the output location come from a GER_DOCUMENTO
 * row. Every template line is then searched for angle-bracket placeholders, the values are
 * substituted, and the lines are written out in code page 1252. RetornaGerDocumento is a separate
 * public query that lists the templates of one type.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Every query in this class goes through DbContext, with colon-prefixed names in the SQL bound
    /// to the same-named properties of an anonymous object. Because of this, renaming a property in
    /// those objects breaks the binding even though it still compiles.
    /// </summary>
    public class EmitirContratoModulo : BaseModulo
    {
        /// <summary>
        /// Builds one contract from the request's keys (empresa, revenda, proposta, negociacao,
        /// cliente, vendedor, documento) plus values that are printed as given, such as ValorTotal
        /// and Observacao. Record lookups run before the template is read. Only the street-type
        /// lookup and the payment-type lookups run inside the line loop, once for each line that
        /// needs them. The method returns a fixed success message, and any failure reaches the
        /// caller as an exception.
        /// </summary>
        public string GeraContrato(EmitirContratoModel request)
        {
            // Slot counter for the trade-in placeholders. It is reset to 1 on every template line
            // and is left past 3 when three or more valuations exist.
            int i = 0;
            double totAdiantamento = 0;
            // The strings from here down to profissao describe the owner of the first evaluated
            // trade-in. They are filled once, before the line loop, and stay empty when the
            // valuation has no owner id.
            string nomeProprietario = "";
            string ierg = "";
            string rg = "";
            string cpfProprietario = "";
            string end = "";
            string bairro = "";
            string cep = "";
            string cidade = "";
            string estado = "";
            string telefone = "";
            string celular = "";
            string nacionalidade = "";
            string estadoCivil = "";
            string profissao = "";
            // The strings from here down to orgaoExpedidorCliente describe the buyer. They are
            // filled from RetornoCliente only when cls.Cliente is positive, and they remain empty
            // otherwise.
            string estadoCivilCliente = "";
            string cpfCliente = "";
            string cgcCpfCliente = "";
            string identidadeCliente = "";
            string ierCliente = "";
            string dataNascCliente = "";
            string emailCasaCliente = "";
            string nacionalidadeCliente = "";
            string tempoResidencia = "";
            string tipoResidencia = "";
            string nomeMaeCliente = "";
            string nomePaiCliente = "";
            string empregoAtualCliente = "";
            string cargo = "";
            string dtaAdmissao = "";
            string logradouro_empregoAtual = "";
            string profissaoCliente = "";
            // The incomes start at 0 rather than null, so the currency formatting in the loop gets
            // a number even when the buyer block never runs.
            decimal? rendaMensal = 0;
            decimal? outrosRendas = 0;
            string orgaoExpedidorCliente = "";
            // Starts as an empty record and is reused: first it holds the trade-in owner, then it
            // holds the buyer. The owner's values are copied into strings before the reuse, so
            // overwriting the variable does not change them.
            RetornaCliente proprietario = new RetornaCliente();

            // Provides Chassi, Modelo, Cor, CategoriaVeiculo and the note and sale fields for the
            // rest of the method.
            VeiVeiculoModel veiculoWms;
            if (!string.IsNullOrWhiteSpace(request.Veiculo))
                veiculoWms = new VeiVeiculoModulo().ObterVeiculo(request.Empresa, request.Veiculo, null);
            else
            {
                // A missing proposal becomes an empty model, so Modelo and Cor fall to empty text
                // and the later lookups run with those empty keys.
                var proposta = new VeiPropostaVeiculoModulo(null).ObterVeiPropostaVeiculo(request.Empresa, request.Revenda, request.Proposta) ?? new VeiPropostaVeiculoModel();

                // Chassi is set to empty here. Because of that, the follow-up record lookup runs
                // with an empty chassis, and <COD_SEG_CRV> is skipped because its test requires a
                // chassis.
                veiculoWms = new VeiVeiculoModel()
                {
                    Empresa = request.Empresa,
                    Chassi = "",
                    Modelo = proposta.Modelo ?? "",
                    Cor = proposta.Cor ?? "",
                    CategoriaVeiculo = proposta.CategoriaVeiculo,
                    NovoUsado = proposta.NovoUsado,
                };
            }

            // Both calls run the same SQL. veiAv keeps a single row, which decides the owner
            // block, while listAv keeps every row for the trade-in slots.
            var veiAv = RetornoAvaliacao(request.Empresa, request.Revenda, request.Proposta);
            List<RetornoAvaliacao> listAv = RetornoAvaliacaoLista(request.Empresa, request.Revenda, request.Proposta);
            // Unlike the other helpers, RetornaFatCliente has no fallback, so cls is whatever
            // DbContext.Obter returns for this customer.
            FatClienteModel cls = RetornaFatCliente(request.Cliente);

            RetornoGerRevenda revenda = RetornaRevenda(request.Empresa, request.Revenda);
            // Keyed only by chassis. When the chassis is empty or unknown, the helper returns an
            // object whose fields are all null, with zero years.
            RetornaFichaSeguimento ficha = RetornaOfiSeguimento(veiculoWms.Chassi);
            RetornaNegociacao neg = RetornaNegociacao(request.Empresa, request.Revenda, request.Proposta, request.Negociacao);
            RetornaDependente conjuge = RetornaFatClienteDependente(request.Cliente);
            List<RetornaFatReferente> clientereferencia = RetornaFatClienteReferencia(request.Cliente);
            RetornaFatClienteBanco clibanco = RetornoFatClienteBanco(request.Cliente);
            RetornaDadosVendedor vendedor = RetornaDadosVendedor(request.Vendedor, request.Empresa, request.Revenda);
            List<RetornaDadosPagamento> contaCorrente = RetornaDadosPagamento(request.Empresa, request.Revenda, request.Proposta, request.Negociacao);
            // The model record also carries Familia, which is the key for the make lookup two
            // lines below.
            RetornaDadosModelo ven = RetornaDadosModelo(request.Empresa, request.Revenda, veiculoWms.Modelo);
            RetornaCor cor = RetornaCor(request.Empresa, veiculoWms.Cor);
            string categoria = RetornaDescricaoCategoriaVeiculo(request.Empresa, veiculoWms.CategoriaVeiculo);
            string marca = RetornaMarcaFamiliaVeiculo(request.Empresa, ven.Familia);
            // A fuel code stored on the vehicle record wins; when it is null, including when the
            // record was not found, the request's Combustivel is used instead.
            string desCombustivel = RetornaCombustivelVeiculo(ficha.Combustivel.GetValueOrDefault(request.Combustivel));
            string desPacoteVeiculo = RetornaPacoteVeiculo(request.Empresa, ficha.Pacote);
            // The manager is found through the seller's user id. When the seller is not found, the
            // fallback seller's default Usuario is used for this lookup.
            string gerente = RetornaGerente(vendedor.Usuario);
            // Pads the proposal to at least seven digits, so 1234 becomes "0001234". A longer
            // number such as 12345678 is kept whole. The padded text is used for the contract
            // number placeholders and the output file name.
            var numProposta = request.Proposta.ToString("0000000");
            // The dealership's own customer record supplies its phone number. This value is read
            // with null-conditional access later in the loop.
            var clsRevenda = RetornaFatCliente(revenda.Cliente);
            // Selects one template definition by company and document code. Only ArquivoEntrada,
            // DiretorioSaida and NomeArqSaida are used by this method.
            string query =
                @"SELECT EMPRESA Empresa,
						         DOCUMENTO Documento,
						         DESCRICAO Descricao,
						         TIPO Tipo,
						         ARQUIVO_ENTRADA ArquivoEntrada,
						         DIRETORIO_SAIDA DiretorioSaida,
						         NOME_ARQ_SAIDA NomeArqSaida,
						         EDITAR_ARQUIVO_SAIDA EditarArquivoSaida,
						         USA_MICROSOFT_WORD UsaMicrosoftWord
				        	FROM GER_DOCUMENTO
						   WHERE EMPRESA = :empresa
                             and DOCUMENTO = :documento";
            // The document row gives the template to read and the folder and base name for the
            // output.
            var documento = DbContext.Obter<RetornoGerDocumento>(query, new { empresa = request.Empresa, documento = request.Documento });

            string strArquivo = documento.ArquivoEntrada;

            // Stops with status 412 before any output is written when the configured template path
            // does not exist on this machine.
            if (!File.Exists(strArquivo))
                throw new MelveLin.ExceptionManager.BeltaroException("Arquivo não encontrado: " + strArquivo, null, 412);

            // The whole template is loaded and processed one line at a time, so every placeholder
            // must lie within a single line to be matched.
            string[] lines = System.IO.File.ReadAllLines(strArquivo);

            // Proprietario is nullable, and a null compares as not greater than 0. So a trade-in
            // with no owner, or no trade-in at all (whose fallback sets it to null), skips this
            // block.
            if (veiAv.Proprietario > 0)
            {
                // The owner id is narrowed to int to fit RetornoCliente. That helper returns an
                // empty record for an unknown id, so the null check below passes and every field
                // becomes "Não possui".
                proprietario = RetornoCliente((int)veiAv.Proprietario);

                if (proprietario != null)
                {
                    // Each field falls back to the text "Não possui" when missing. The comparisons
                    // later in this method test for that exact text.
                    nomeProprietario = !string.IsNullOrEmpty(proprietario.Nome) ? proprietario.Nome : "Não possui";
                    ierg = !string.IsNullOrEmpty(proprietario.InscricaoEstadual) ? proprietario.InscricaoEstadual : "Não possui";
                    rg = !string.IsNullOrEmpty(proprietario.Identidade) ? proprietario.Identidade : "Não possui";
                    // Numeric fields are tested through their text form. A value whose text is
                    // empty is shown as "Não possui", and any other value is shown as its digits.
                    cpfProprietario = string.IsNullOrEmpty((proprietario.Cpf).ToString()) ? "Não possui" : proprietario.Cpf.ToString();
                    string logradouro = !string.IsNullOrEmpty(proprietario.LogradouroEntrega) ? proprietario.LogradouroEntrega : "Não possui";
                    string complemento = !string.IsNullOrEmpty(proprietario.ComplementoEntrega) ? proprietario.ComplementoEntrega : "Não possui";
                    // Joins the street and the complement with " - ". For example, "Rua A" and
                    // "Sala 2" give "Rua A - Sala 2". With no complement the result is "Rua A -
                    // Não possui", and with no street the whole address becomes "Não possui".
                    end = !string.IsNullOrEmpty(proprietario.LogradouroEntrega) ? logradouro + " - " + complemento : "Não possui";
                    bairro = !string.IsNullOrEmpty(proprietario.BairroEntrega) ? proprietario.BairroEntrega : "Não possui";
                    cep = string.IsNullOrEmpty(proprietario.CepEntrega.ToString()) ? "Não possui" : proprietario.CepEntrega.ToString();
                    cidade = !string.IsNullOrEmpty(proprietario.MunicipioEntrega) ? proprietario.MunicipioEntrega : "Não possui";
                    estado = !string.IsNullOrEmpty(proprietario.UfEntrega) ? proprietario.UfEntrega : "Não possui";
                    string dddTel = string.IsNullOrEmpty((proprietario.DddTelefone).ToString()) ? "Não possui" : proprietario.DddTelefone.ToString();
                    string tel = string.IsNullOrEmpty((proprietario.Telefone).ToString()) ? "Não possui" : proprietario.Telefone.ToString();
                    // dddTel is never empty at this point, because it holds either digits or "Não
                    // possui". So this always concatenates area code and number with no separator;
                    // for example, 11 and 33334444 give "1133334444".
                    telefone = !string.IsNullOrEmpty(dddTel.ToString()) ? dddTel + tel : "Não possui";
                    string dddCel = string.IsNullOrEmpty((proprietario.DddCelular).ToString()) ? "Não possui" : proprietario.DddCelular.ToString();
                    string cel = string.IsNullOrEmpty((proprietario.Celular).ToString()) ? "Não possui" : proprietario.Celular.ToString();
                    // The mobile number joins area code and number with a slash, so 11 and
                    // 999990000 give "11/999990000". When the area code text is empty, the whole
                    // field is "Não possui".
                    celular = !string.IsNullOrEmpty((proprietario.DddCelular).ToString()) ? dddCel + "/" + cel : "Não possui";
                    nacionalidade = !string.IsNullOrEmpty(proprietario.Nacionalidade) ? proprietario.Nacionalidade : "Não possui";
                    profissao = !string.IsNullOrEmpty(proprietario.Profissao) ? proprietario.Profissao : "Não possui";
                    // Marital status is stored as a code from 1 to 9. Any other value, or a null,
                    // leaves the field at its initial empty text, and the placeholder is then
                    // replaced with nothing.
                    if (proprietario.EstadoCivil != null)

                        switch ((int)proprietario.EstadoCivil)
                        {
                            case 1:
                                estadoCivil = "Solteiro"; break;
                            case 2:
                                estadoCivil = "CASADO COM COMUNHÃO DE BENS"; break;
                            case 3:
                                estadoCivil = "CASADO COM COMUNHÃO PARCIAL DE BENS"; break;
                            case 4:
                                estadoCivil = "CASADO COM SEPARAÇÃO DE BENS"; break;
                            case 5:
                                estadoCivil = "VÍUVO"; break;
                            case 6:
                                estadoCivil = "DESQUITADO"; break;
                            case 7:
                                estadoCivil = "DIVORCIADO"; break;
                            case 8:
                                estadoCivil = "SEPARADO"; break;
                            case 9:
                                estadoCivil = "OUTROS"; break;
                        }
                }
            }

            // The buyer's detailed data is loaded only when the customer record exists with a
            // positive id. Otherwise every buyer string stays empty.
            if (cls.Cliente > 0)
            {
                // The buyer is loaded by request.Cliente, the same id that cls was read with,
                // using the query that joins physical and legal person data.
                proprietario = RetornoCliente(request.Cliente);
                if (proprietario != null)
                {
                    cpfCliente = string.IsNullOrEmpty((proprietario.Cpf).ToString()) ? "Não possui" : proprietario.Cpf.ToString();
                    cgcCpfCliente = !string.IsNullOrEmpty(proprietario.Cgc) ? proprietario.Cgc : "Não possui";
                    identidadeCliente = !string.IsNullOrEmpty(proprietario.Identidade) ? proprietario.Identidade : "Não possui";
                    ierCliente = !string.IsNullOrEmpty(proprietario.InscricaoEstadual) ? proprietario.InscricaoEstadual : "Não possui";
                    // Dates are printed as day/month/year with a four-digit year.
                    dataNascCliente = (proprietario.DtaNascimento == null) ? "Não possui" : ((DateTime)proprietario.DtaNascimento).ToString("dd/MM/yyyy");
                    orgaoExpedidorCliente = !string.IsNullOrEmpty(proprietario.OrgaoExpedidorId) ? proprietario.OrgaoExpedidorId : "Não possui";
                    emailCasaCliente = !string.IsNullOrEmpty(proprietario.EmailCasa) ? proprietario.EmailCasa : "Não possui";
                    nacionalidadeCliente = !string.IsNullOrEmpty(proprietario.Nacionalidade) ? proprietario.Nacionalidade : "Não possui";
                    tempoResidencia = !string.IsNullOrEmpty(proprietario.TempoResidencia) ? proprietario.TempoResidencia : "Não possui";
                    // This is the default when the residence code is null or not one of the three
                    // letters handled below.
                    tipoResidencia = "NÃO INFORMADA";
                    nomeMaeCliente = !string.IsNullOrEmpty(proprietario.NomeMae) ? proprietario.NomeMae : "Não possui";
                    nomePaiCliente = !string.IsNullOrEmpty(proprietario.NomePai) ? proprietario.NomePai : "Não possui";
                    empregoAtualCliente = !string.IsNullOrEmpty(proprietario.EmpregoAtual) ? proprietario.EmpregoAtual : "Não possui";
                    cargo = !string.IsNullOrEmpty(proprietario.Cargo) ? proprietario.Cargo : "Não possui";
                    profissaoCliente = !string.IsNullOrEmpty(proprietario.Profissao) ? proprietario.Profissao : "Não possui";
                    // The format string is applied to the nullable date, which has already been
                    // checked for a value.
                    dtaAdmissao = (proprietario.DtaAdmissao == null ? "Não possui" : $"{proprietario.DtaAdmissao:dd/MM/yyyy}");
                    logradouro_empregoAtual = !string.IsNullOrEmpty(proprietario.LogradouroEmpregoAtual) ? proprietario.LogradouroEmpregoAtual : "Não possui";
                    // A missing income becomes 0, so <RENDA-MENSAL> prints zero rather than "Não
                    // possui".
                    rendaMensal = proprietario.ValRendaMensal == null ? 0 : proprietario.ValRendaMensal;
                    outrosRendas = proprietario.ValRendaOutra == null ? 0 : proprietario.ValRendaOutra;

                    if (proprietario.EstadoCivil != null)

                        switch ((int)proprietario.EstadoCivil)
                        {
                            case 1:
                                estadoCivilCliente = "Solteiro"; break;
                            case 2:
                                estadoCivilCliente = "CASADO COM COMUNHÃO DE BENS"; break;
                            case 3:
                                estadoCivilCliente = "CASADO COM COMUNHÃO PARCIAL DE BENS"; break;
                            case 4:
                                estadoCivilCliente = "CASADO COM SEPARAÇÃO DE BENS"; break;
                            case 5:
                                estadoCivilCliente = "VÍUVO"; break;
                            case 6:
                                estadoCivilCliente = "DESQUITADO"; break;
                            case 7:
                                estadoCivilCliente = "DIVORCIADO"; break;
                            case 8:
                                estadoCivilCliente = "SEPARADO"; break;
                            case 9:
                                estadoCivilCliente = "OUTROS"; break;
                        }

                    // The residence type is a one-letter code: 'A', 'F' and 'P' map to rented,
                    // financed and owned. Other letters keep "NÃO INFORMADA".
                    if (proprietario.TipoResidencia != null)
                    {
                        switch (proprietario.TipoResidencia)
                        {
                            case 'A':
                                tipoResidencia = "ALUGADA"; break;
                            case 'F':
                                tipoResidencia = "FINANCIADA"; break;
                            case 'P':
                                tipoResidencia = "PRÓPRIA"; break;
                        }
                    }
                }
            }

            // Collects the finished lines in template order. It is written out only after the last
            // line is processed.
            List<String> retorno = new List<String>();
            //Bloco para gerador de arquivo
            foreach (String line in lines)
            {
                // textoSubstituir collects every replacement for this line. The tests below run in
                // a fixed order on the already-changed text, so a value inserted earlier that
                // itself contains a later placeholder would also be replaced.
                var textoSubstituir = line.ToString();
                //Dados da revenda
                if (textoSubstituir.Contains("<NOME-REVENDA>"))
                    textoSubstituir = textoSubstituir.Replace("<NOME-REVENDA>", !string.IsNullOrEmpty(revenda.RazaoSocial) ? revenda.RazaoSocial : "Não possui");

                // Each placeholder is tested with Contains and then swapped with Replace, which
                // changes every occurrence on the line, not just the first.
                if (textoSubstituir.Contains("<ENDERECO-REVENDA>"))
                {
                    // Street and number are joined with a space, for example "Av. Central 100".
                    var enderecoRevenda = $"{revenda.Endereco} {revenda.NroEndereco}";
                    textoSubstituir = textoSubstituir.Replace("<ENDERECO-REVENDA>", !string.IsNullOrEmpty(enderecoRevenda) ? enderecoRevenda : "Não possui");
                }
                if (textoSubstituir.Contains("<BAIRRO-REVENDA>"))
                    textoSubstituir = textoSubstituir.Replace("<BAIRRO-REVENDA>", !string.IsNullOrEmpty(revenda.Bairro) ? revenda.Bairro : "Não possui");
                // The postal code is padded to eight digits with a hyphen after the fifth. For
                // example, 1310100 becomes "01310-100", and the fallback dealership with Cep 0
                // prints "00000-000".
                if (textoSubstituir.Contains("<CEP-REVENDA>"))
                    textoSubstituir = textoSubstituir.Replace("<CEP-REVENDA>", string.IsNullOrEmpty(revenda.Cep.ToString()) ? "Não possui" : Convert.ToUInt64(revenda.Cep).ToString("00000\\-000"));
                if (textoSubstituir.Contains("<UF-REVENDA>"))
                    textoSubstituir = textoSubstituir.Replace("<UF-REVENDA>", !string.IsNullOrEmpty(revenda.Uf) ? revenda.Uf : "Não possui");
                if (textoSubstituir.Contains("<CIDADE-REVENDA>"))
                    textoSubstituir = textoSubstituir.Replace("<CIDADE-REVENDA>", !string.IsNullOrEmpty(revenda.Cidade) ? revenda.Cidade : "Não possui");
                // The company number is printed with the standard mask, so 12345678000195 becomes
                // "12.345.678/0001-95". Cnpj must hold digits only, because Convert.ToUInt64
                // throws on any other character.
                if (textoSubstituir.Contains("<CGC-REVENDA>"))
                    textoSubstituir = textoSubstituir.Replace("<CGC-REVENDA>", string.IsNullOrEmpty(revenda.Cnpj) ? "Não possui" : Convert.ToUInt64(revenda.Cnpj).ToString("00\\.000\\.000\\/0000\\-00"));
                if (textoSubstituir.Contains("<IE-REVENDA>"))
                    textoSubstituir = textoSubstituir.Replace("<IE-REVENDA>", !string.IsNullOrEmpty(revenda.InscEstadual) ? revenda.InscEstadual : "Não possui");
                // The mileage comes from the follow-up record. When there is none, its text is
                // empty and "Não possui" is used.
                if (textoSubstituir.Contains("<KM>"))
                    textoSubstituir = textoSubstituir.Replace("<KM>", string.IsNullOrEmpty(ficha.KmAtual.ToString()) ? "Não possui" : ficha.KmAtual.ToString());
                if (textoSubstituir.Contains("<TELEFONE-REVENDA>"))
                {
                    // The null-conditional access makes the whole expression null when clsRevenda
                    // is null. In that case both parts become "Não possui" instead of throwing.
                    var dddRevenda = string.IsNullOrEmpty(clsRevenda?.DddTelefone.ToString()) ? "Não possui" : clsRevenda.DddTelefone.ToString();
                    var telefoneRevenda = string.IsNullOrEmpty(clsRevenda?.Telefone.ToString()) ? "Não possui" : clsRevenda.Telefone.ToString();
                    // Area code and number are joined with a slash, for example "11/33334444".
                    textoSubstituir = textoSubstituir.Replace("<TELEFONE-REVENDA>", dddRevenda + "/" + telefoneRevenda);
                }
                // The negotiation date is the contract date. The fallback negotiation has a null
                // date, which prints "Não possui".
                if (textoSubstituir.Contains("<DATA-CONTRATO>"))
                    textoSubstituir = textoSubstituir.Replace("<DATA-CONTRATO>", neg.DtaNegociacao == null ? "Não possui" : ((DateTime)neg.DtaNegociacao).ToString("dd/MM/yyyy"));
                if (textoSubstituir.Contains("<DATA-COMPLETA-CONTRATO>"))
                {
                    // The month's text comes from the NomeMes extension. The "Não possui" marker
                    // is passed to the next line so that the whole phrase can be replaced.
                    var diaMesAno = neg.DtaNegociacao == null ? "Não possui" : neg.DtaNegociacao.NomeMes();
                    // Builds "<day> de <month> de <year>" from the negotiation date. The day is
                    // not zero-padded.
                    var retornoDate = diaMesAno == "Não possui" ? "Não possui" : $"{neg.DtaNegociacao.Value.Date.Day} de {diaMesAno} de {neg.DtaNegociacao.Value.Date.Year}";
                    textoSubstituir = textoSubstituir.Replace("<DATA-COMPLETA-CONTRATO>", retornoDate);
                }
                //Dados do cliente
                if (textoSubstituir.Contains("<NOME-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<NOME-CLIENTE>", !string.IsNullOrEmpty(cls.Nome) ? cls.Nome : "Não possui");
                // The buyer's address comes from cls, not from the detailed buyer record loaded
                // above.
                if (textoSubstituir.Contains("<ENDERECO-CLIENTE>"))
                {
                    var logradouro = !string.IsNullOrEmpty(cls.LogradouroEntrega) ? cls.LogradouroEntrega : "";
                    var complemento = !string.IsNullOrEmpty(cls.ComplementoEntrega) ? cls.ComplementoEntrega.ToString() : "";
                    // Street and complement are joined with a space. A missing complement leaves a
                    // trailing space, and a missing street gives "Não possui" even when a
                    // complement exists.
                    var endereco = !string.IsNullOrEmpty(cls.LogradouroEntrega) ? logradouro + " " + complemento : "Não possui";
                    textoSubstituir = textoSubstituir.Replace("<ENDERECO-CLIENTE>", endereco);
                }
                // The street type is stored as a code and resolved to its description with a query
                // on GER_TIPOVIA. That query runs once for each line that contains the
                // placeholder.
                if (textoSubstituir.Contains("<TIPO-VIA-CLIENTE>"))
                {
                    // With a code present, a description that comes back empty leaves the
                    // placeholder in the line. With no code, the else branch replaces it with "Não
                    // possui".
                    if (!string.IsNullOrEmpty(cls.TipoviaEntrega))
                    {
                        var tipoViaEntrega = DbContext.Obter<string>(@"
												  SELECT DES_TIPOVIA
													FROM GER_TIPOVIA 
												   where TIPOVIA = :tipoViaEntrega", new { tipoViaEntrega = cls.TipoviaEntrega });
                        if (!string.IsNullOrEmpty(tipoViaEntrega))
                        {
                            textoSubstituir = textoSubstituir.Replace("<TIPO-VIA-CLIENTE>", !string.IsNullOrEmpty(tipoViaEntrega) ? tipoViaEntrega : "Não possui");
                        }
                    }
                    else
                        textoSubstituir = textoSubstituir.Replace("<TIPO-VIA-CLIENTE>", !string.IsNullOrEmpty(cls.TipoviaEntrega) ? cls.TipoviaEntrega : "Não possui");
                }
                if (textoSubstituir.Contains("<BAIRRO-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<BAIRRO-CLIENTE>", !string.IsNullOrEmpty(cls.BairroEntrega) ? cls.BairroEntrega : "Não possui");
                // The buyer's postal code uses the same eight-digit hyphen mask as the
                // dealership's.
                if (textoSubstituir.Contains("<CEP-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<CEP-CLIENTE>", string.IsNullOrEmpty(cls.CepEntrega.ToString()) ? "Não possui" : Convert.ToUInt64(cls.CepEntrega).ToString("00000\\-000"));
                if (textoSubstituir.Contains("<CIDADE-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<CIDADE-CLIENTE>", !string.IsNullOrEmpty(cls.MunicipioEntrega) ? cls.MunicipioEntrega : "Não possui");
                if (textoSubstituir.Contains("<UF-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<UF-CLIENTE>", !string.IsNullOrEmpty(cls.UfEntrega) ? cls.UfEntrega : "Não possui");
                // The home and work e-mail addresses come from cls and fall back to "Não possui".
                if (textoSubstituir.Contains("<EMAIL-CASA-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<EMAIL-CASA-CLIENTE>", !string.IsNullOrEmpty(cls.EMailCasa) ? cls.EMailCasa : "Não possui");
                if (textoSubstituir.Contains("<EMAIL-TRABALHO-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<EMAIL-TRABALHO-CLIENTE>", !string.IsNullOrEmpty(cls.EMailTrabalho) ? cls.EMailTrabalho : "Não possui");
                //Ficha de seguimento
                if ((textoSubstituir.Contains("<COD_SEG_CRV>")) && !string.IsNullOrEmpty(veiculoWms.Chassi))
                    textoSubstituir = textoSubstituir.Replace("<COD_SEG_CRV>", !string.IsNullOrEmpty(ficha.CodSegCRV) ? ficha.CodSegCRV : "Não possui");
                // The company number is tried before the personal one, and each gets its own mask.
                // If neither value parses as a number, the placeholder is left unchanged.
                if (textoSubstituir.Contains("<CGCCPF-CLIENTE>"))
                {
                    // cgcCpfCliente holds "Não possui" when there is no company number, and that
                    // fails to parse, so control moves to the CPF. For example, a CPF of
                    // 12345678901 prints as "123.456.789-01".
                    if (long.TryParse(cgcCpfCliente, out long parsedCpf))
                        textoSubstituir = textoSubstituir.Replace("<CGCCPF-CLIENTE>", parsedCpf.ToString("00\\.000\\.000\\/0000\\-00"));
                    else if (long.TryParse(cpfCliente, out long parsedCnpj))
                        textoSubstituir = textoSubstituir.Replace("<CGCCPF-CLIENTE>", parsedCnpj.ToString("000\\.000\\.000\\-00"));
                }
                // The state registration is preferred, then the identity document, then "Não
                // possui". The tests rely on the exact "Não possui" text set in the buyer block.
                if (textoSubstituir.Contains("<IERG-CLIENTE>"))
                {
                    if (ierCliente != "Não possui")
                    {
                        textoSubstituir = textoSubstituir.Replace("<IERG-CLIENTE>", ierCliente);
                    }
                    else if (identidadeCliente != "Não possui")
                    {
                        textoSubstituir = textoSubstituir.Replace("<IERG-CLIENTE>", identidadeCliente);
                    }
                    else
                    {
                        textoSubstituir = textoSubstituir.Replace("<IERG-CLIENTE>", "Não possui");
                    }
                }
                // The placeholders from here down to <OUTROS-RENDIMENTOS> use the buyer strings
                // prepared before the loop. When the buyer block did not run, they are replaced
                // with empty text.
                if (textoSubstituir.Contains("<DATA-NASC-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<DATA-NASC-CLIENTE>", dataNascCliente);
                if (textoSubstituir.Contains("<ORGAO-EXPEDIDOR-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<ORGAO-EXPEDIDOR-CLIENTE>", orgaoExpedidorCliente);
                if (textoSubstituir.Contains("<EMAIL-CASA-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<EMAIL-CASA-CLIENTE>", emailCasaCliente);
                // Empty when the stored marital status code was outside 1 to 9.
                if (textoSubstituir.Contains("<ESTADO-CIVIL-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<ESTADO-CIVIL-CLIENTE>", estadoCivilCliente);
                if (textoSubstituir.Contains("<NACIONALIDADE-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<NACIONALIDADE-CLIENTE>", nacionalidadeCliente);
                if (textoSubstituir.Contains("<TEMPO-RESIDENCIA>"))
                    textoSubstituir = textoSubstituir.Replace("<TEMPO-RESIDENCIA>", tempoResidencia);
                if (textoSubstituir.Contains("<TIPO-RESIDENCIA>"))
                    textoSubstituir = textoSubstituir.Replace("<TIPO-RESIDENCIA>", tipoResidencia);
                if (textoSubstituir.Contains("<NOME-MAE-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<NOME-MAE-CLIENTE>", nomeMaeCliente);
                if (textoSubstituir.Contains("<NOME-PAI-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<NOME-PAI-CLIENTE>", nomePaiCliente);
                if (textoSubstituir.Contains("<EMPREGO-ATUAL-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<EMPREGO-ATUAL-CLIENTE>", empregoAtualCliente);
                if (textoSubstituir.Contains("<CARGO>"))
                    textoSubstituir = textoSubstituir.Replace("<CARGO>", cargo);
                if (textoSubstituir.Contains("<PROFISSAO-CLIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<PROFISSAO-CLIENTE>", profissaoCliente);
                if (textoSubstituir.Contains("<DATA-ADMISSAO>"))
                    textoSubstituir = textoSubstituir.Replace("<DATA-ADMISSAO>", dtaAdmissao);
                if (textoSubstituir.Contains("<LOGRADOURO_EMPREGO_ATUAL>"))
                    textoSubstituir = textoSubstituir.Replace("<LOGRADOURO_EMPREGO_ATUAL>", logradouro_empregoAtual);
                // The income keeps its cents, with grouping taken from the current culture. For
                // example, 2500 prints as "2,500.00" in a culture that uses comma groups and a
                // decimal point.
                if (textoSubstituir.Contains("<RENDA-MENSAL>"))
                    textoSubstituir = textoSubstituir.Replace("<RENDA-MENSAL>", Convert.ToDecimal(rendaMensal).ToString("##,###,###,##0.00"));
                if (textoSubstituir.Contains("<OUTROS-RENDIMENTOS>"))
                    textoSubstituir = textoSubstituir.Replace("<OUTROS-RENDIMENTOS>", Convert.ToDecimal(outrosRendas).ToString("##,###,###,##0.00"));

                //ficha de seguimento fim

                if (conjuge != null)
                {
                    // RetornaFatClienteDependente never returns null, so this spouse block runs
                    // even when no spouse exists. Each field then falls to its own default.
                    if (textoSubstituir.Contains("<NOME-CONJUGE>"))
                        textoSubstituir = textoSubstituir.Replace("<NOME-CONJUGE>", conjuge.Nome);
                    // The spouse's CPF is converted to a number and printed with the CPF mask, so
                    // 12345678901 becomes "123.456.789-01".
                    if (textoSubstituir.Contains("<CPF-CONJUGE>"))
                        textoSubstituir = textoSubstituir.Replace("<CPF-CONJUGE>", Convert.ToUInt64(conjuge.Cpf).ToString("000\\.000\\.000\\-00"));
                    // The spouse's birth date uses the same day/month/year format as the buyer's.
                    if (textoSubstituir.Contains("<DATA-NASC-CONJUGE>"))
                        textoSubstituir = textoSubstituir.Replace("<DATA-NASC-CONJUGE>", conjuge.DtaNascimento == null ? "Não possui" : ((DateTime)conjuge.DtaNascimento).ToString("dd/MM/yyyy"));
                    if (textoSubstituir.Contains("<IDENTIDADE-CONJUGE>"))
                        textoSubstituir = textoSubstituir.Replace("<IDENTIDADE-CONJUGE>", !string.IsNullOrEmpty(conjuge.Identidade) ? conjuge.Identidade : "Não possui");
                    if (textoSubstituir.Contains("<EMPREGO-ATUAL-CONJUGE>"))
                        textoSubstituir = textoSubstituir.Replace("<EMPREGO-ATUAL-CONJUGE>", !string.IsNullOrEmpty(conjuge.EmpregoAtual) ? conjuge.EmpregoAtual : "Não possui");
                    if (textoSubstituir.Contains("<CARGO-CONJUGE>"))
                        textoSubstituir = textoSubstituir.Replace("<CARGO-CONJUGE>", !string.IsNullOrEmpty(conjuge.Cargo) ? conjuge.Cargo : "Não possui");
                    // Convert.ToDecimal turns a null income into 0, so a spouse without income
                    // data prints "0.00".
                    if (textoSubstituir.Contains("<RENDA-MENSAL-CONJUGE>"))
                        textoSubstituir = textoSubstituir.Replace("<RENDA-MENSAL-CONJUGE>", Convert.ToDecimal(conjuge.RendaMensal).ToString("##,###,###,##0.00"));
                    if (textoSubstituir.Contains("<OUTROS-RENDIMENTO-CONJUGE>"))
                        textoSubstituir = textoSubstituir.Replace("<OUTROS-RENDIMENTO-CONJUGE>", Convert.ToDecimal(conjuge.OutrosRendimentos).ToString("##,###,###,##0.00"));
                }

                // The reference helper returns at least a one-item list when the query gives null,
                // so this check only guards against nothing from that path.
                if (clientereferencia != null)
                {
                    // The slot number restarts at 1 on every template line, so each line maps the
                    // references from the first one onward.
                    int indReferencia = 1;
                    // The reference loop runs only when the line holds a placeholder for slot 1 or
                    // slot 2.
                    if (textoSubstituir.Contains("<REF-PESSOAIS-NOME1>") || textoSubstituir.Contains("<REF-PESSOAIS-NOME2>")
                        || textoSubstituir.Contains("<REF-PESSOAIS-TELEFONE1>") || textoSubstituir.Contains("<REF-PESSOAIS-TELEFONE2>"))
                    {
                        // References fill slots in query order: the first goes to NOME1 and
                        // TELEFONE1, the second to the slots ending in 2. With only one reference,
                        // the slot-2 placeholders remain in the line.
                        foreach (var item in clientereferencia)
                        {
                            string ddd = string.IsNullOrEmpty(item.Ddd.ToString()) ? "Não possui" : item.Ddd.ToString();
                            string telefoneReferencia = string.IsNullOrEmpty(item.Telefone.ToString()) ? "Não possui" : item.Telefone.ToString();
                            // The reference phone is area code and number joined with a slash, for
                            // example "11/33334444".
                            string telefoneFinal = ddd + "/" + telefoneReferencia;

                            textoSubstituir = textoSubstituir.Replace("<REF-PESSOAIS-NOME" + indReferencia + ">", !string.IsNullOrEmpty(item.Nome) ? item.Nome : "Não possui");
                            textoSubstituir = textoSubstituir.Replace("<REF-PESSOAIS-TELEFONE" + indReferencia + ">", telefoneFinal);

                            indReferencia++;
                        }
                    }
                }

                // The bank helper returns an empty record rather than null, so the bank
                // placeholders are filled here with "Não possui" for any field that is missing.
                if (clibanco != null)
                {
                    if (textoSubstituir.Contains("<REF-BANC-BANCO>"))
                        textoSubstituir = textoSubstituir.Replace("<REF-BANC-BANCO>", !string.IsNullOrEmpty(clibanco.DesBanco) ? clibanco.DesBanco : "Não possui");
                    if (textoSubstituir.Contains("<REF-BANC-AGENCIA>"))
                        textoSubstituir = textoSubstituir.Replace("<REF-BANC-AGENCIA>", !string.IsNullOrEmpty(clibanco.DesAgencia) ? clibanco.DesAgencia : "Não possui");
                    if (textoSubstituir.Contains("<REF-BANC-CONTA>"))
                    {
                        // A check digit is appended only when both the account and the digit are
                        // present, so "12345" and "6" give "12345 - 6". An account without a digit
                        // prints alone.
                        if (!string.IsNullOrEmpty(clibanco.DigitoConta) && !string.IsNullOrEmpty(clibanco.ContaCorrente))
                        {
                            var conta = clibanco.ContaCorrente + " - " + clibanco.DigitoConta;
                            textoSubstituir = textoSubstituir.Replace("<REF-BANC-CONTA>", conta);
                        }
                        else if (!string.IsNullOrEmpty(clibanco.ContaCorrente))
                        {
                            var conta = clibanco.ContaCorrente;
                            textoSubstituir = textoSubstituir.Replace("<REF-BANC-CONTA>", conta);
                        }
                        else
                            textoSubstituir = textoSubstituir.Replace("<REF-BANC-CONTA>", "Não possui");
                    }
                }
                else
                {
                    if (textoSubstituir.Contains("<REF-BANC-BANCO>"))
                        textoSubstituir = textoSubstituir.Replace("<REF-BANC-BANCO>", "Não possui");
                    if (textoSubstituir.Contains("<REF-BANC-AGENCIA>"))
                        textoSubstituir = textoSubstituir.Replace("<REF-BANC-AGENCIA>", "Não possui");
                    if (textoSubstituir.Contains("<REF-BANC-CONTA>"))
                        textoSubstituir = textoSubstituir.Replace("<REF-BANC-CONTA>", "Não possui");

                }

                if (textoSubstituir.Contains("<TELEFONE-CLIENTE>"))
                {
                    // The buyer's landline uses the same "area/number" pattern as the dealership,
                    // with "Não possui" for either part when its text is empty.
                    var ddd = string.IsNullOrEmpty(cls.DddTelefone.ToString()) ? "Não possui" : cls.DddTelefone.ToString();
                    var telefoneCliente = string.IsNullOrEmpty(cls.Telefone.ToString()) ? "Não possui" : cls.Telefone.ToString();
                    var retornoTelefone = ddd + "/" + telefoneCliente;
                    textoSubstituir = textoSubstituir.Replace("<TELEFONE-CLIENTE>", retornoTelefone);
                }
                if (textoSubstituir.Contains("<CELULAR-CLIENTE>"))
                {
                    // The mobile number is area code and number separated by a space. Null parts
                    // become empty text in the concatenation.
                    var retornoCelular = cls.DddCelular + " " + cls.Celular;
                    textoSubstituir = textoSubstituir.Replace("<CELULAR-CLIENTE>", retornoCelular);
                }
                // The seller comes from FAT_VENDEDOR for the request's vendedor, company and
                // dealership. A seller who is not found has a null name and prints "Não possui".
                if (textoSubstituir.Contains("<NOME-VENDEDOR>"))
                    textoSubstituir = textoSubstituir.Replace("<NOME-VENDEDOR>", !string.IsNullOrEmpty(vendedor.Nome) ? vendedor.Nome : "Não possui");
                // The seller's CPF is printed with the eleven-digit mask, for example
                // "123.456.789-01".
                if (textoSubstituir.Contains("<CPF-VENDEDOR>"))
                    textoSubstituir = textoSubstituir.Replace("<CPF-VENDEDOR>", string.IsNullOrEmpty(vendedor.Cpf.ToString()) ? "Não possui" : Convert.ToUInt64(vendedor.Cpf).ToString("000\\.000\\.000\\-00"));
                // Both sale-value placeholders are filled only when ValorTotal is set, and
                // otherwise stay in the line. The amount is printed as a formatted number, for
                // example 80000 becomes "80,000.00".
                if (textoSubstituir.Contains("<VALOR-VENDA>") && request.ValorTotal != null)
                    textoSubstituir = textoSubstituir.Replace("<VALOR-VENDA>", request.ValorTotal == null ? "Não possui" : Convert.ToDecimal(request.ValorTotal).ToString("##,###,###,##0.00"));
                if (textoSubstituir.Contains("<VALOR-VENDA-EXTENSO>") && request.ValorTotal != null)
                    textoSubstituir = textoSubstituir.Replace("<VALOR-VENDA-EXTENSO>", request.ValorTotal == null ? "Não possui" : Convert.ToDecimal(request.ValorTotal).ToString("##,###,###,##0.00"));
                // A missing observation becomes empty text rather than "Não possui".
                if (textoSubstituir.Contains("<OBSERVACAO>"))
                    textoSubstituir = textoSubstituir.Replace("<OBSERVACAO>", !string.IsNullOrEmpty(request.Observacao) ? request.Observacao : "");
                // All payments of the negotiation are written into this single placeholder, one
                // entry each, ending with a newline character.
                if (textoSubstituir.Contains("<CONDICAO-PAGAMENTO>"))
                {
                    // When the payment list is empty, the placeholder is replaced with empty text.
                    String textoContaCorrente = "";
                    foreach (var item in contaCorrente)
                    {
                        string numeroPagamento = string.IsNullOrEmpty(item.NumeroPagamento.ToString()) ? "Não possui" : item.NumeroPagamento.ToString();
                        string desPagamento = !string.IsNullOrEmpty(item.DesPagamento?.ToString()) ? item.DesPagamento.ToString() : "Não possui";
                        string identificacao = !string.IsNullOrEmpty(item.Identificacao?.ToString()) ? item.Identificacao.ToString() : "Não possui";
                        // The payment value keeps its cents, and the due date includes a time of
                        // day.
                        string valPagamento = string.IsNullOrEmpty(item.ValPagamento.ToString()) ? "Não possui" : Convert.ToDecimal(item.ValPagamento).ToString("##,###,###,##0.00");
                        string dtaVencimento = (item.DtaVencimento == null) ? "Não possui" : ((DateTime)item.DtaVencimento).ToString("dd/MM/yyyy HH:mm:ss");

                        // Each entry reads "number - Condição: description - identification -
                        // Valor: amount - Vencimento: due date", followed by a newline, which
                        // splits the entry onto its own line in the output file.
                        textoContaCorrente = textoContaCorrente + $"{numeroPagamento} - Condição: {desPagamento} - {identificacao} - Valor: {valPagamento} - Vencimento: {dtaVencimento} \n";
                    }
                    textoSubstituir = textoSubstituir.Replace("<CONDICAO-PAGAMENTO>", textoContaCorrente);
                }
                // The installment factor is printed with seven decimals, so 0.0321 becomes
                // "0.0321000".
                if (textoSubstituir.Contains("<NEGOCIO-COEFICIENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<NEGOCIO-COEFICIENTE>", neg.FatorParcela == null ? "Não possui" : Convert.ToDecimal(neg.FatorParcela).ToString("#0.0000000"));
                // Shows the request's ValorTotal, not a value stored on the negotiation.
                if (textoSubstituir.Contains("<NEGOCIO-VALOR>"))
                    textoSubstituir = textoSubstituir.Replace("<NEGOCIO-VALOR>", request.ValorTotal == null ? "Não possui" : Convert.ToDecimal(request.ValorTotal).ToString("##,###,###,##0.00"));
                if (textoSubstituir.Contains("<NEGOCIO-ENTRADA>"))
                {
                    var valorFinanciado = neg.ValorFinanciado == null ? 0 : (double)neg.ValorFinanciado;
                    // The down payment is derived as the sale total minus the financed amount,
                    // with a missing financed amount taken as 0. For example, 80000 - 50000 prints
                    // "30,000.00". A financed amount above the total gives a negative number.
                    textoSubstituir = textoSubstituir.Replace("<NEGOCIO-ENTRADA>", request.ValorTotal == null ? "Não possui" : Convert.ToDecimal((request.ValorTotal - valorFinanciado)).ToString("##,###,###,##0.00"));
                }
                // This is guarded by request.ValorTotal, not by neg.ValorFinanciado. When the
                // negotiation has no financed amount, Convert.ToDecimal(null) yields 0 and "0.00"
                // is printed.
                if (textoSubstituir.Contains("<NEGOCIO-VALOR-FINANCIADO>"))
                    textoSubstituir = textoSubstituir.Replace("<NEGOCIO-VALOR-FINANCIADO>", request.ValorTotal == null ? "Não possui" : Convert.ToDecimal(neg.ValorFinanciado).ToString("##,###,###,##0.00"));
                if (textoSubstituir.Contains("<NEGOCIO-PRAZO>"))
                    textoSubstituir = textoSubstituir.Replace("<NEGOCIO-PRAZO>", neg.QtdParcelas == null ? "Não possui" : Convert.ToUInt64(neg.QtdParcelas).ToString("##,###,###,##0.00"));
                // The installment amount comes from VAL_PARCELAS of the negotiation, or "Não
                // possui" when it is null.
                if (textoSubstituir.Contains("<NEGOCIO-PRESTACAO>"))
                    textoSubstituir = textoSubstituir.Replace("<NEGOCIO-PRESTACAO>", neg.ValorParcelas == null ? "Não possui" : Convert.ToDecimal(neg.ValorParcelas).ToString("##,###,###,##0.00"));
                // The model's code and its description come from VEI_MODELO. An unknown model
                // prints "Não possui" for both.
                if (textoSubstituir.Contains("<CODIGO-MODELO>"))
                    textoSubstituir = textoSubstituir.Replace("<CODIGO-MODELO>", !string.IsNullOrEmpty(ven.Modelo) ? ven.Modelo : "Não possui");
                if (textoSubstituir.Contains("<MODELO>"))
                    textoSubstituir = textoSubstituir.Replace("<MODELO>", !string.IsNullOrEmpty(ven.DesModelo) ? ven.DesModelo : "Não possui");
                if (textoSubstituir.Contains("<RENAVAM>"))
                    textoSubstituir = textoSubstituir.Replace("<RENAVAM>", !string.IsNullOrEmpty(ficha.Renavam) ? ficha.Renavam : "Não possui");
                if (textoSubstituir.Contains("<MOTOR>"))
                    textoSubstituir = textoSubstituir.Replace("<MOTOR>", !string.IsNullOrEmpty(ficha.Motor) ? ficha.Motor : "Não possui");
                if (textoSubstituir.Contains("<CODIGO-COR>"))
                    textoSubstituir = textoSubstituir.Replace("<CODIGO-COR>", !string.IsNullOrEmpty(cor.Cor) ? cor.Cor : "Não possui");
                if (textoSubstituir.Contains("<DESCRICAO-COR>"))
                    textoSubstituir = textoSubstituir.Replace("<DESCRICAO-COR>", !string.IsNullOrEmpty(cor.DesCor) ? cor.DesCor : "Não possui");
                // The chassis shown is the vehicle's own. It is empty when the vehicle was built
                // from the proposal, so the placeholder then prints "Não possui".
                if (textoSubstituir.Contains("<CHASSI>"))
                    textoSubstituir = textoSubstituir.Replace("<CHASSI>", !string.IsNullOrEmpty(veiculoWms.Chassi) ? veiculoWms.Chassi : "Não possui");
                // Several of the vehicle placeholders below are replaced only when their source
                // field has a value. When it does not, the placeholder text stays in the output
                // line instead of being replaced with "Não possui".
                if (textoSubstituir.Contains("<IDENTIFICACAO>") && !string.IsNullOrEmpty(ficha.Identificacao))
                    textoSubstituir = textoSubstituir.Replace("<IDENTIFICACAO>", !string.IsNullOrEmpty(ficha.Identificacao) ? ficha.Identificacao : "Não possui");
                // Years come from the follow-up record. A record that is not found gives 0, which
                // prints as "0".
                if (textoSubstituir.Contains("<ANO-FABRICACAO>"))
                {
                    if (!string.IsNullOrEmpty(ficha.AnoFabricacao.ToString()))
                        textoSubstituir = textoSubstituir.Replace("<ANO-FABRICACAO>", string.IsNullOrEmpty(ficha.AnoFabricacao.ToString()) ? "Não possui" : ficha.AnoFabricacao.ToString());
                }
                if (textoSubstituir.Contains("<ANO-MODELO>"))
                {
                    if (!string.IsNullOrEmpty(ficha.AnoModelo.ToString()))
                        textoSubstituir = textoSubstituir.Replace("<ANO-MODELO>", string.IsNullOrEmpty(ficha.AnoModelo.ToString()) ? "Não possui" : ficha.AnoModelo.ToString());
                }
                // The category description is resolved from the vehicle's CategoriaVeiculo code,
                // using the query in RetornaDescricaoCategoriaVeiculo.
                if (textoSubstituir.Contains("<CATEGORIA>") && !string.IsNullOrEmpty(categoria))
                    textoSubstituir = textoSubstituir.Replace("<CATEGORIA>", !string.IsNullOrEmpty(categoria) ? categoria : "Não possui");
                if (textoSubstituir.Contains("<NRO-PORTAS>") && !string.IsNullOrEmpty(ficha.Motor))
                    textoSubstituir = textoSubstituir.Replace("<NRO-PORTAS>", ficha.Portas == null ? "Não possui" : ficha.Portas.ToString());
                // The make comes from VEI_FAMILIA through the model's family.
                if (textoSubstituir.Contains("<MARCA>"))
                    textoSubstituir = textoSubstituir.Replace("<MARCA>", !string.IsNullOrEmpty(marca) ? marca : "Não possui");
                if (textoSubstituir.Contains("<ACABAMENTO>") && !string.IsNullOrEmpty(ficha.Acabamento))
                    textoSubstituir = textoSubstituir.Replace("<ACABAMENTO>", !string.IsNullOrEmpty(ficha.Acabamento) ? ficha.Acabamento : "Não possui");
                // The fuel description comes from VEI_COMBUSTIVEL for the code chosen before the
                // loop.
                if (textoSubstituir.Contains("<COMBUSTIVEL>"))
                    textoSubstituir = textoSubstituir.Replace("<COMBUSTIVEL>", !string.IsNullOrEmpty(desCombustivel) ? desCombustivel : "Não possui");
                if (textoSubstituir.Contains("<GUIA-IMPORTACAO>") && !string.IsNullOrEmpty(ficha.GuiaImportacao))
                    textoSubstituir = textoSubstituir.Replace("<GUIA-IMPORTACAO>", !string.IsNullOrEmpty(ficha.GuiaImportacao) ? ficha.GuiaImportacao : "Não possui");
                if (textoSubstituir.Contains("<DOC-IMPORTACAO>") && !string.IsNullOrEmpty(ficha.DocImportacao))
                    textoSubstituir = textoSubstituir.Replace("<DOC-IMPORTACAO>", !string.IsNullOrEmpty(ficha.DocImportacao) ? ficha.DocImportacao : "Não possui");
                if (textoSubstituir.Contains("<DATA-GUIA-IMPORTACAO>") && !string.IsNullOrEmpty(ficha.DocImportacao))
                    textoSubstituir = textoSubstituir.Replace("<DATA-GUIA-IMPORTACAO>", (ficha.DtaGuiaImportacao == null) ? "Não possui" : ((DateTime)ficha.DtaGuiaImportacao).ToString("dd/MM/yyyy HH:mm:ss"));
                // The import date is replaced only when it has a value, and it is printed with its
                // time of day.
                if (textoSubstituir.Contains("<DATA-IMPORTACAO>"))
                {
                    if (ficha.DtaImportacao != null)
                        textoSubstituir = textoSubstituir.Replace("<DATA-IMPORTACAO>", (ficha.DtaImportacao == null) ? "Não possui" : ((DateTime)ficha.DtaImportacao).ToString("dd/MM/yyyy HH:mm:ss"));

                }
                if (textoSubstituir.Contains("<PAIS-ORIGEM>") && !string.IsNullOrEmpty(ficha.PaisOrigem))
                    textoSubstituir = textoSubstituir.Replace("<PAIS-ORIGEM>", !string.IsNullOrEmpty(ficha.PaisOrigem) ? ficha.PaisOrigem : "Não possui");
                if (textoSubstituir.Contains("<CHASSI-PAIS-ORIGEM>") && !string.IsNullOrEmpty(ficha.ChassiPaisOrigem))
                    textoSubstituir = textoSubstituir.Replace("<CHASSI-PAIS-ORIGEM>", !string.IsNullOrEmpty(ficha.ChassiPaisOrigem) ? ficha.ChassiPaisOrigem : "Não possui");
                // The plate comes from the follow-up record, not from the vehicle record.
                if (textoSubstituir.Contains("<PLACA>"))
                    textoSubstituir = textoSubstituir.Replace("<PLACA>", !string.IsNullOrEmpty(ficha.Placa) ? ficha.Placa : "Não possui");
                if (textoSubstituir.Contains("<CILINDRADA>") && !string.IsNullOrEmpty(ficha.Cilindrada))
                    textoSubstituir = textoSubstituir.Replace("<CILINDRADA>", !string.IsNullOrEmpty(ficha.Cilindrada) ? ficha.Cilindrada : "Não possui");
                // <PACOTE> prints the raw package code, while <DES-PACOTE> prints its description
                // from VEI_PACOTE.
                if (textoSubstituir.Contains("<PACOTE>"))
                    textoSubstituir = textoSubstituir.Replace("<PACOTE>", !string.IsNullOrEmpty(ficha.Pacote) ? ficha.Pacote : "Não possui");
                if (textoSubstituir.Contains("<DES-PACOTE>") && !string.IsNullOrEmpty(ficha.Pacote))
                    textoSubstituir = textoSubstituir.Replace("<DES-PACOTE>", !string.IsNullOrEmpty(desPacoteVeiculo) ? desPacoteVeiculo : "Não possui");
                // The entry invoice number is read from the vehicle. When its text is empty, "Não
                // possui" is printed.
                if (textoSubstituir.Contains("<NOTA-ENTRADA>"))
                    textoSubstituir = textoSubstituir.Replace("<NOTA-ENTRADA>", string.IsNullOrEmpty(veiculoWms.NumeroNotaNfentrada.ToString()) ? "Não possui" : veiculoWms.NumeroNotaNfentrada.ToString());
                // The entry and sale dates are replaced only when present. Otherwise their
                // placeholders stay in the line.
                if (textoSubstituir.Contains("<DATA-ENTRADA>"))
                {
                    if (veiculoWms.DtaEntrada != null)
                        textoSubstituir = textoSubstituir.Replace("<DATA-ENTRADA>", (veiculoWms.DtaEntrada == null) ? "Não possui" : ((DateTime)veiculoWms.DtaEntrada).ToString("dd/MM/yyyy"));
                }
                if (textoSubstituir.Contains("<NOTA-VENDA>"))
                    textoSubstituir = textoSubstituir.Replace("<NOTA-VENDA>", veiculoWms.NumeroNotaNfsaida == null ? "Não possui" : veiculoWms.NumeroNotaNfsaida.ToString());
                if (textoSubstituir.Contains("<DATA-NOTA-VENDA>"))
                {
                    if (veiculoWms.DtaVenda != null)
                        textoSubstituir = textoSubstituir.Replace("<DATA-NOTA-VENDA>", (veiculoWms.DtaVenda == null) ? "Não possui" : ((DateTime)veiculoWms.DtaVenda).ToString("dd/MM/yyyy"));
                }
                // The current date is read on every line that holds the placeholder.
                if (textoSubstituir.Contains("<DATA-ATUAL>"))
                    textoSubstituir = textoSubstituir.Replace("<DATA-ATUAL>", $"{DateTime.Now.Date:dd/MM/yyyy}");
                if (textoSubstituir.Contains("<DATA-ATUAL-COMPLETA>"))
                {
                    // Uses the same "<day> de <month> de <year>" form as the contract date, built
                    // from today's date.
                    var dia = DateTime.Now.Date.NomeMes();
                    textoSubstituir = textoSubstituir.Replace("<DATA-ATUAL-COMPLETA>",
                                                               $"{DateTime.Now.Date.Day} de {dia} de {DateTime.Now.Date.Year}");
                }

                // The contract number and the proposal placeholder both print the seven-digit
                // padded proposal, or "Não possui" when the proposal is not positive.
                if (textoSubstituir.Contains("<NUMERO-CONTRATO>"))
                    textoSubstituir = textoSubstituir.Replace("<NUMERO-CONTRATO>", (request.Proposta > 0 ? numProposta : "Não possui"));
                if (textoSubstituir.Contains("<PROPOSTA>"))
                    textoSubstituir = textoSubstituir.Replace("<PROPOSTA>", (request.Proposta > 0 ? numProposta : "Não possui"));
                // The text of a null nullable id is empty, so the owner placeholders are replaced
                // only when the first valuation has an owner id. Without one, they remain in the
                // line.
                if (!string.IsNullOrEmpty(veiAv.Proprietario.ToString()))
                {
                    if (textoSubstituir.Contains("<NOME-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<NOME-PROPRIETARIO>", nomeProprietario);
                    if (textoSubstituir.Contains("<IERG-PROPRIETARIO>"))
                    {
                        // The state registration is preferred over the identity document. Both
                        // hold "Não possui" when missing, so the first test succeeds whenever the
                        // owner was loaded.
                        if (!string.IsNullOrEmpty(ierg))
                            textoSubstituir = textoSubstituir.Replace("<IERG-PROPRIETARIO>", ierg);
                        else if (!string.IsNullOrEmpty(rg))
                            textoSubstituir = textoSubstituir.Replace("<IERG-PROPRIETARIO>", rg);
                    }
                    if (textoSubstituir.Contains("<CPF-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<CPF-PROPRIETARIO>", (cpfProprietario == "Não possui" ? cpfProprietario : Convert.ToUInt64(cpfProprietario).ToString("00\\.000\\.000\\/0000\\-00")));
                    if (textoSubstituir.Contains("<ENDERECO-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<ENDERECO-PROPRIETARIO>", end);
                    if (textoSubstituir.Contains("<BAIRRO-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<BAIRRO-PROPRIETARIO>", bairro);
                    // The owner's postal code is masked unless it already holds "Não possui". For
                    // example, 1310100 becomes "01310-100".
                    if (textoSubstituir.Contains("<CEP-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<CEP-PROPRIETARIO>", (cep == "Não possui" ? cep : Convert.ToUInt64(cep).ToString("00000\\-000")));
                    if (textoSubstituir.Contains("<CIDADE-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<CIDADE-PROPRIETARIO>", cidade);
                    if (textoSubstituir.Contains("<ESTADO-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<ESTADO-PROPRIETARIO>", estado);
                    if (textoSubstituir.Contains("<TELEFONE-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<TELEFONE-PROPRIETARIO>", telefone);
                    if (textoSubstituir.Contains("<CELULAR-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<CELULAR-PROPRIETARIO>", celular);
                    if (textoSubstituir.Contains("<NACIONALIDADE-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<NACIONALIDADE-PROPRIETARIO>", nacionalidade);
                    if (textoSubstituir.Contains("<ESTADO-CIVIL-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<ESTADO-CIVIL-PROPRIETARIO>", estadoCivil);
                    if (textoSubstituir.Contains("<PROFISSAO-PROPRIETARIO>"))
                        textoSubstituir = textoSubstituir.Replace("<PROFISSAO-PROPRIETARIO>", profissao);
                }
                // Trade-in slots are numbered 1 to 3, following the order of listAv.
                i = 1;
                foreach (RetornoAvaliacao item in listAv)
                {
                    // Only the first three valuations fill slots, while i keeps counting for every
                    // item. With two valuations, slots 1 and 2 are filled and i ends at 3. With
                    // five, i ends at 6 and the clearing loop below does nothing.
                    if (i <= 3)
                    {
                        // Each slot placeholder is replaced without a Contains test. Replace
                        // leaves the line unchanged when the text is absent.
                        textoSubstituir = textoSubstituir.Replace($"<PLACA-USADO-TROCA{i}>", !string.IsNullOrEmpty(item.Placa) ? item.Placa : "Não possui");
                        textoSubstituir = textoSubstituir.Replace($"<MODELO-USADO-TROCA{i}>", !string.IsNullOrEmpty(item.Modelo) ? item.Modelo : "Não possui");
                        textoSubstituir = textoSubstituir.Replace($"<COR-USADO-TROCA{i}>", !string.IsNullOrEmpty(item.DesCor) ? item.DesCor : "Não possui");
                        textoSubstituir = textoSubstituir.Replace($"<ANO-MOD-USADO-TROCA{i}>", string.IsNullOrEmpty(item.AnoModelo.ToString()) ? "Não possui" : item.AnoModelo.ToString());
                        textoSubstituir = textoSubstituir.Replace($"<ANO-FAB-USADO-TROCA{i}>", string.IsNullOrEmpty(item.AnoFabricacao.ToString()) ? "Não possui" : item.AnoFabricacao.ToString());
                        textoSubstituir = textoSubstituir.Replace($"<COMB-USADO-TROCA{i}>", !string.IsNullOrEmpty(item.DesCombustivel) ? item.DesCombustivel : "Não possui");
                        // The valuation keeps its cents, so 35499.60 prints as "35,499.60". The
                        // format has no thousands group beyond the one shown, so the grouping
                        // follows the current culture's separators.
                        textoSubstituir = textoSubstituir.Replace($"<AVALIACAO-USADO-TROCA{i}>", Convert.ToDecimal(item.ValAvaliacao).ToString("###,###,#0.00"));
                        textoSubstituir = textoSubstituir.Replace($"<CHASSI-USADO-TROCA{i}>", !string.IsNullOrEmpty(item.Chassi) ? item.Chassi : "Não possui");
                        // Mileage, year and valuation number print their numeric text, or "Não
                        // possui" when that text is empty.
                        textoSubstituir = textoSubstituir.Replace($"<KM-USADO-TROCA{i}>", string.IsNullOrEmpty(item.Km.ToString()) ? "Não possui" : item.Km.ToString());
                        textoSubstituir = textoSubstituir.Replace($"<VERSAO-USADO-TROCA{i}>", !string.IsNullOrEmpty(item.Versao) ? item.Versao : "Não possui");
                        textoSubstituir = textoSubstituir.Replace($"<RENAVAM-USADO-TROCA{i}>", !string.IsNullOrEmpty(item.Renavam) ? item.Renavam : "Não possui");
                        textoSubstituir = textoSubstituir.Replace($"<NRO-AVALIACAO{i}>", string.IsNullOrEmpty(item.Avaliacao.ToString()) ? "Não possui" : item.Avaliacao.ToString());
                    }
                    // Incremented for every valuation, so the count continues beyond 3.
                    i++;
                }
                // Slots with no valuation get empty text rather than "Não possui", so a contract
                // with one trade-in shows blanks in slots 2 and 3.
                for (; i <= 3; i++)
                {
                    textoSubstituir = textoSubstituir.Replace($"<PLACA-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<MODELO-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<COR-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<ANO-MOD-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<ANO-FAB-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<COMB-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<AVALIACAO-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<CHASSI-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<KM-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<VERSAO-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<RENAVAM-USADO-TROCA{i}>", "");
                    textoSubstituir = textoSubstituir.Replace($"<NRO-AVALIACAO{i}>", "");
                }
                // The manager's name is resolved once, before the loop. It is "Não possui gerente"
                // when the seller's user has no manager.
                if (textoSubstituir.Contains("<NOME_GERENTE>"))
                    textoSubstituir = textoSubstituir.Replace("<NOME_GERENTE>", gerente);
                // totAdiantamento is declared outside the line loop and reset on every line that
                // holds <VAL_ADIANTAMENTO>, so each such line shows the same advance total.
                if (textoSubstituir.Contains("<VAL_ADIANTAMENTO>"))
                {
                    totAdiantamento = 0;
                    foreach (var item in contaCorrente)
                    {
                        // One payment-type query runs for each payment every time a line holds
                        // this placeholder. Only condition type "A" with a value above zero adds
                        // to the total.
                        if (RetornaTipoPagamento(request.Empresa, item.Condicao) == "A" && item.ValPagamento > 0)
                        {
                            //Adiciona ao total do adiantamento os pagamentos que tem valor maior que 0 e condicao do tipo adiantamento
                            totAdiantamento += item.ValPagamento.ToDouble();
                        }
                    }
                    // The total keeps its cents. For example, 1500.40 plus 200.30 gives 1700.70,
                    // which prints "1,700.70".
                    textoSubstituir = textoSubstituir.Replace("<VAL_ADIANTAMENTO>", Convert.ToDecimal(totAdiantamento).ToString("##,###,###,##0.00"));
                }
                //Fim bloco textoSubstituir
                retorno.Add(textoSubstituir);
            }
            // The output name is the configured base name, a hyphen, the padded proposal and
            // ".rtf". For example, base name "contrato" and proposal 1234 give
            // "contrato-0001234.rtf" inside DiretorioSaida, so generating the same proposal again
            // targets the same file.
            string strArquivoSaida = Path.Combine(documento.DiretorioSaida, documento.NomeArqSaida + "-" + numProposta + ".rtf");

            lines = retorno.ToArray();

            // Lines are written with Windows code page 1252, replacing any file already at that
            // path, and each line gets a line terminator.
            System.IO.File.WriteAllLines(strArquivoSaida, lines, Encoding.GetEncoding(1252));

            // Reached only after the file is written. Errors from queries, parsing or file access
            // propagate as exceptions instead of a different message.
            return "Documento gerado com sucesso";
        }

        /// <summary>
        /// Reads TIPO_PAGTO for a payment condition of the company. The advance total compares the
        /// result with "A" and counts nothing else.
        /// </summary>
        private string RetornaTipoPagamento(int empresa, int condicao)
        {
            var sqlConta =
                $@"SELECT TIPO_PAGTO from FAT_CONDICAO_PAGAMENTO where EMPRESA = :empresa and CONDICAO = :condicao";
            return DbContext.Obter<string>(sqlConta, new { empresa, condicao });
        }
        /// <summary>
        /// Resolves the manager in two steps within GER_USUARIO. The seller's user row gives the
        /// manager's user id in GERENTE, and a second query on that id gives the manager's name.
        /// </summary>
        private string RetornaGerente(int usuario)
        {
            var sqlGerente = @"SELECT GERENTE FROM GER_USUARIO WHERE USUARIO = :usuario";
            var gerente = DbContext.Obter<string>(sqlGerente, new { usuario });

            // An empty GERENTE returns the fixed text at once, without running the name query.
            if (string.IsNullOrEmpty(gerente))
            {
                return "Não possui gerente";
            }

            var sqlRetornoGerente = "SELECT NOME from GER_USUARIO where USUARIO = :retornoGerente";
            // No fallback text is applied here, so whatever the name query returns is inserted
            // into <NOME_GERENTE>.
            return DbContext.Obter<string>(sqlRetornoGerente, new { retornoGerente = gerente });
        }

        /// <summary>
        /// Turns a package code into its description for one company. Called once before the loop,
        /// even when the code is null.
        /// </summary>
        private string RetornaPacoteVeiculo(int empresa, string pacote)
        {
            var sqlPacote = @"SELECT DES_PACOTE FROM VEI_PACOTE WHERE EMPRESA = :empresa and PACOTE = :pacote";
            return DbContext.Obter<string>(sqlPacote, new { empresa, pacote });
        }

        /// <summary>
        /// The fuel code is a single character and is the only key. The lookup is not limited to a
        /// company.
        /// </summary>
        private string RetornaCombustivelVeiculo(char combustivel)
        {
            var sqlCombustivel = @"SELECT DES_COMBUSTIVEL FROM VEI_COMBUSTIVEL WHERE COMBUSTIVEL = :combustivel";
            return DbContext.Obter<string>(sqlCombustivel, new { combustivel });
        }

        /// <summary>
        /// Reads the make of a model family for the company. An unknown model passes its default
        /// family value.
        /// </summary>
        private string RetornaMarcaFamiliaVeiculo(int empresa, int familia)
        {
            var sqlFamilia = @"SELECT MARCA FROM VEI_FAMILIA WHERE EMPRESA = :empresa and FAMILIA = :familia";
            return DbContext.Obter<string>(sqlFamilia, new { empresa, familia });
        }
        /// <summary>
        /// Reads the category description for a category code of the company.
        /// </summary>
        private string RetornaDescricaoCategoriaVeiculo(int empresa, int categoria)
        {

            var sqlCor = @"SELECT DES_CATEGORIA_VEICULO from VEI_CATEGORIA_VEICULO WHERE EMPRESA = :empresa and CATEGORIA_VEICULO = :categoria";
            return DbContext.Obter<string>(sqlCor, new { empresa, categoria });
        }

        /// <summary>
        /// Reads a color's code and description. An unknown color gives an empty object, so both
        /// color placeholders print "Não possui".
        /// </summary>
        private RetornaCor RetornaCor(int empresa, string cor)
        {
            var sqlCor = @"  SELECT  COR Cor,
                                                            DES_COR DesCor
                                                    FROM    VEI_COR
                                                    WHERE   EMPRESA = :empresa
                                                    AND     COR = :cor";
            var consultaCor = DbContext.Obter<RetornaCor>(sqlCor, new { empresa, cor });
            if (consultaCor == null)
                return new RetornaCor();
            else
                return consultaCor;
        }

        /// <summary>
        /// Reads model data, using the dealership's own prices when a VEI_MODELO_PRECO row exists
        /// for this revenda and the model's general prices otherwise. For example, a dealership
        /// price of 90000 and a model price of 95000 give PrecoPublicoRevenda 90000, or 95000
        /// without the dealership row. GeraContrato itself uses only Modelo, DesModelo and Familia.
        /// </summary>
        private RetornaDadosModelo RetornaDadosModelo(int empresa, int revenda, string modelo)
        {
            const string sql = @"
										  SELECT coalesce(P.PRECO_PUBLICO, M.PRECO_PUBLICO) PrecoPublicoRevenda,
												 coalesce(P.VAL_PINTURA_M, M.VAL_PINTURA_M) ValPinturaMRevenda,
												 coalesce(P.VAL_PINTURA_P, M.VAL_PINTURA_P) ValPinturaPRevenda,
												 coalesce(P.VAL_PINTURA_E, M.VAL_PINTURA_E) ValPinturaERevenda,
												 M.MODELO Modelo,
												 M.DES_MODELO DesModelo,
												 M.FAMILIA Familia
											FROM VEI_MODELO M
											left outer join VEI_MODELO_PRECO P
											  on (P.EMPRESA = M.EMPRESA and
											  P.MODELO = M.MODELO and
											  P.REVENDA = :revenda
											  )		  
									   WHERE M.EMPRESA = :empresa
										 and M.MODELO = :modelo
									   order by M.DES_MODELO";

            // The anonymous object's property names, not their order, bind to :revenda, :empresa
            // and :modelo.
            var retModelo = DbContext.Obter<RetornaDadosModelo>(sql, new { revenda, empresa, modelo });
            if (retModelo == null)
            {
                // An unknown model gets zero prices. Modelo, DesModelo and Familia keep their
                // defaults, so the model placeholders print "Não possui".
                RetornaDadosModelo dadosModelo = new RetornaDadosModelo();
                decimal v = new decimal();
                v = 0;
                dadosModelo.PrecoPublicoRevenda = v;
                dadosModelo.ValPinturaMRevenda = v;
                dadosModelo.ValPinturaPRevenda = v;
                dadosModelo.ValPinturaERevenda = v;
                return dadosModelo;
            }

            return retModelo;
        }

        /// <summary>
        /// Reads every payment of one negotiation. These rows feed both the payment-condition text
        /// and the advance total.
        /// </summary>
        private List<RetornaDadosPagamento> RetornaDadosPagamento(int empresa, int revenda, int proposta, int negociacao)
        {
            const string sql = @"
										  SELECT NUMERO_PAGAMENTO NumeroPagamento,
											     DES_PAGAMENTO DesPagamento,
												IDENTIFICACAO Identificacao,
												VAL_PAGAMENTO ValPagamento,
												DTA_VENCIMENTO DtaVencimento,
                                                CONDICAO Condicao
											FROM VEI_PAGAMENTO
											   WHERE EMPRESA = :empresa
												 AND REVENDA = :revenda
												 AND PROPOSTA = :proposta
												 AND NEGOCIACAO = :negociacao";

            var retDadosPagamento =
                DbContext.ObterLista<RetornaDadosPagamento>(sql, new { empresa, revenda, proposta, negociacao });
            // When ObterLista gives null, a single zeroed payment is returned.
            // <CONDICAO-PAGAMENTO> then prints one entry showing number 0, "Não possui" fields and
            // value "0.00", and the advance total stays 0 because the value is not positive.
            if (retDadosPagamento == null)
            {
                RetornaDadosPagamento retDado = new RetornaDadosPagamento
                {
                    NumeroPagamento = 0,
                    DesPagamento = null,
                    Identificacao = null,
                    ValPagamento = 0,
                    DtaVencimento = null,
                    Condicao = 0
                };
                retDadosPagamento = new List<RetornaDadosPagamento>();
                retDadosPagamento.Add(retDado);
            }

            return retDadosPagamento;
        }

        /// <summary>
        /// Reads the seller's name, CPF and user id by seller, company and dealership. The user id
        /// drives the manager lookup.
        /// </summary>
        private RetornaDadosVendedor RetornaDadosVendedor(int vendedor, int empresa, int revenda)
        {
            const string sql = @"
										  SELECT NOME Nome,
											     CPF Cpf,
                                                 USUARIO Usuario
											FROM FAT_VENDEDOR
											   where VENDEDOR = :vendedor
											 and EMPRESA = :empresa
											 and REVENDA = :revenda";

            var retDadosVendedor = DbContext.Obter<RetornaDadosVendedor>(sql, new { vendedor, empresa, revenda });
            // A missing seller yields null name and CPF. Usuario keeps its default, and that
            // default is what the manager lookup receives.
            if (retDadosVendedor == null)
            {
                return new RetornaDadosVendedor
                {
                    Nome = null,
                    Cpf = null,
                };
            }

            return retDadosVendedor;
        }

        /// <summary>
        /// Reads the buyer's bank account from FAT_CLIENTE_BANCO.
        /// </summary>
        private RetornaFatClienteBanco RetornoFatClienteBanco(int cliente)
        {
            const string sql = @"
										  SELECT CONTA_CORRENTE ContaCorrente,
											     DIGITO_CONTA DigitoConta,
												DES_BANCO DesBanco,
												DES_AGENCIA DesAgencia
											FROM FAT_CLIENTE_BANCO
											   where CLIENTE = :cliente";

            var consulta = DbContext.Obter<RetornaFatClienteBanco>(sql, new { cliente });
            // A missing account returns all fields null, so the three bank placeholders print "Não
            // possui".
            if (consulta == null)
            {
                return new RetornaFatClienteBanco
                {
                    ContaCorrente = null,
                    DigitoConta = null,
                    DesBanco = null,
                    DesAgencia = null,
                };
            }

            return consulta;
        }

        /// <summary>
        /// Reads only the reference rows with TIPO 'P' for the buyer. Their order decides which
        /// numbered slot each one fills.
        /// </summary>
        private List<RetornaFatReferente> RetornaFatClienteReferencia(int cliente)
        {
            const string sql = @"
										  SELECT NOME Nome,
											     DDD Ddd,
												TELEFONE Telefone
											FROM FAT_CLIENTE_REFERENCIA
											   where CLIENTE = :cliente
											     and TIPO = 'P'";
            var consulta = DbContext.ObterLista<RetornaFatReferente>(sql, new { cliente });
            // When the query gives null, one reference with no values is returned, so slot 1 is
            // filled from that item.
            if (consulta == null)
            {
                RetornaFatReferente retDado = new RetornaFatReferente
                {
                    Nome = null,
                    Ddd = null,
                    Telefone = null,
                };
                consulta = new List<RetornaFatReferente>();
                consulta.Add(retDado);
            }

            return consulta;
        }

        /// <summary>
        /// Finds the dependent of the buyer whose TIPO_DEPENDENTE is 'C'. The outer join keeps the
        /// dependent's name even when no FAT_PESSOA_FISICA row exists, in which case CPF, dates and
        /// incomes are null.
        /// </summary>
        private RetornaDependente RetornaFatClienteDependente(int cliente)
        {
            const string sql = @"
										  SELECT CL.NOME Nome,
											     PF.CPF Cpf,
												PF.IDENTIDADE Identidade,
												PF.DTA_NASCIMENTO DtaNascimento,
												PF.EMPREGO_ATUAL EmpregoAtual,
												PF.CARGO Cargo,
												PF.VAL_RENDA_MENSAL RendaMensal,
												PF.VAL_RENDA_OUTRA OutrosRendimentos
											FROM FAT_CLIENTE CL
											left outer join FAT_PESSOA_FISICA PF
											  on (PF.CLIENTE = CL.CLIENTE)
											   where CL.CLIENTE_TITULAR = :cliente
											     and CL.TIPO_DEPENDENTE = 'C'";
            var clientedependente = DbContext.Obter<RetornaDependente>(sql, new { cliente });
            // Returning an empty dependent instead of null is what lets the spouse block in
            // GeraContrato run without a record.
            if (clientedependente == null)
            {
                return new RetornaDependente
                {
                    Nome = null,
                    Cpf = null,
                    Identidade = null,
                    DtaNascimento = null,
                    EmpregoAtual = null,
                    Cargo = null,
                    RendaMensal = null,
                    OutrosRendimentos = null,
                };
            }

            return clientedependente;
        }

        /// <summary>
        /// Reads the negotiation by proposal, company, dealership and negotiation number. It
        /// supplies the contract date, installment factor, financed amount and installment value.
        /// </summary>
        private RetornaNegociacao RetornaNegociacao(int empresa, int revenda, int proposta, int negociacao)
        {
            const string sql = @"
										  SELECT DTA_NEGOCIACAO DtaNegociacao,
												FATOR_PARCELA FatorParcela,
											     VAL_FINANCIADO ValorFinanciado,
												VAL_PARCELAS ValorParcelas
											FROM VEI_NEGOCIACAO 
											   where PROPOSTA = :proposta
												 and EMPRESA = :empresa 
												 and REVENDA = :revenda
												 and NEGOCIACAO = :negociacao";

            var negocicao = DbContext.Obter<RetornaNegociacao>(sql, new { empresa, revenda, proposta, negociacao });
            // The fallback negotiation has every field null, so the date and financing
            // placeholders print "Não possui", except those guarded by other values.
            if (negocicao == null)
            {
                return new RetornaNegociacao
                {
                    DtaNegociacao = null,
                    FatorParcela = null,
                    ValorFinanciado = null,
                    ValorParcelas = null,
                };
            }

            return negocicao;
        }

        /// <summary>
        /// Reads the vehicle's follow-up record by chassis alone, without a company filter.
        /// Mileage, documents, years, import data, plate, package and fuel code all come from this
        /// single row.
        /// </summary>
        private RetornaFichaSeguimento RetornaOfiSeguimento(string chassi)
        {
            const string sql =
            @"
										  SELECT KM_ATUAL KmAtual,
											     COD_SEG_CRV CodSegCRV,
												RENAVAM Renavam,
												MOTOR Motor,
												IDENTIFICACAO Identificacao,
											     ANO_FABRICACAO AnoFabricacao,
												ANO_MODELO AnoModelo,
												PORTAS Portas,
											     ACABAMENTO Acabamento,
												GUIA_IMPORTACAO GuiaImportacao,
												DOC_IMPORTACAO DocImportacao,
												DTA_GUIA_IMPORTACAO DtaGuiaImportacao,
												DTA_IMPORTACAO DtaImportacao,
											     PAIS_ORIGEM PaisOrigem,
												CHASSI_PAIS_ORIGEM ChassiPaisOrigem,
												CILINDRADA Cilindrada,
												PACOTE Pacote,
                                                PLACA Placa,
                                                COMBUSTIVEL Combustivel
											FROM OFI_FICHA_SEGUIMENTO 
											   where chassi = :chassi";

            var fichaSeguimento = DbContext.Obter<RetornaFichaSeguimento>(sql, new { chassi });
            // The fallback uses 0 for both years and null for everything else. The fuel fallback
            // at the call site depends on Combustivel being null here.
            if (fichaSeguimento == null)
            {
                return new RetornaFichaSeguimento
                {
                    KmAtual = null,
                    CodSegCRV = null,
                    Renavam = null,
                    Motor = null,
                    Identificacao = null,
                    AnoFabricacao = 0,
                    AnoModelo = 0,
                    Portas = null,
                    Acabamento = null,
                    GuiaImportacao = null,
                    DocImportacao = null,
                    DtaGuiaImportacao = null,
                    DtaImportacao = null,
                    PaisOrigem = null,
                    ChassiPaisOrigem = null,
                    Cilindrada = null,
                    Pacote = null,
                    Placa = null,
                    Combustivel = null
                };
            }

            return fichaSeguimento;
        }

        /// <summary>
        /// Reads the dealership's name, address, company number, state registration and its own
        /// customer id.
        /// </summary>
        private RetornoGerRevenda RetornaRevenda(int empresa, int revenda)
        {
            const string sql =
                     @"SELECT RAZAO_SOCIAL RazaoSocial, 
								 ENDERECO Endereco, 
								 NRO_ENDERECO NroEndereco, 
								 BAIRRO Bairro, 
								 CEP Cep, 
								 UF Uf,
								 CIDADE Cidade, 
								 CNPJ Cnpj, 
							 	 INSC_ESTADUAL InscEstadual,
                                 CLIENTE Cliente
							from GER_REVENDA
							   WHERE EMPRESA = :empresa
							 AND REVENDA = :revenda ";

            var retRevenda = DbContext.Obter<RetornoGerRevenda>(sql, new { empresa, revenda });
            // The fallback sets Cep to 0, so the postal code prints "00000-000", while a null Cnpj
            // prints "Não possui". Cliente is left at its default for the phone lookup.
            if (retRevenda == null)
            {
                return new RetornoGerRevenda
                {
                    RazaoSocial = null,
                    Endereco = null,
                    NroEndereco = 0,
                    Bairro = null,
                    Cep = 0,
                    Uf = null,
                    Cidade = null,
                    Cnpj = null,
                    InscEstadual = null,
                };
            }

            return retRevenda;
        }

        /// <summary>
        /// Reads one customer with its physical-person, legal-person and profession data through
        /// outer joins. A customer with no row in a joined table still comes back, with those
        /// columns null. It is used for both the trade-in owner and the buyer.
        /// </summary>
        private RetornaCliente RetornoCliente(int proprietario)
        {
            // The profession is coalesced to empty text, which the callers then turn into "Não
            // possui".
            const string sql =
                @"SELECT C.NOME Nome,
                                        C.LOGRADOURO_ENTREGA LogradouroEntrega,
                                        C.COMPLEMENTO_ENTREGA ComplementoEntrega,
                                        C.BAIRRO_ENTREGA BairroEntrega,
                                        C.UF_ENTREGA UfEntrega,
                                        C.CEP_ENTREGA CepEntrega,
                                        C.MUNICIPIO_ENTREGA MunicipioEntrega,
                                        F.CPF Cpf,
                                        C.TELEFONE Telefone,
                                        C.DDD_TELEFONE DddTelefone,
                                        C.CELULAR Celular,
                                        C.DDD_CELULAR DddCelular,
                                        F.IDENTIDADE Identidade,
                                        J.CGC Cgc,
                                        J.INSCRICAO_ESTADUAL InscricaoEstadual,
                                        coalesce(P.DES_PROFISSAO, '') Profissao,
                                        F.NACIONALIDADE Nacionalidade,
                                        F.ESTADO_CIVIL EstadoCivil,
										F.DTA_NASCIMENTO DtaNascimento,
										F.ORGAO_EXPEDIDOR_ID OrgaoExpedidorId,
										C.E_MAIL_CASA EmailCasa,
										F.TEMPO_RESIDENCIA TempoResidencia,
										F.TIPO_RESIDENCIA TipoResidencia,
										F.NOME_MAE NomeMae,
										F.NOME_PAI NomePai,
										F.EMPREGO_ATUAL EmpregoAtual,
										F.CARGO Cargo,
										F.DTA_ADMISSAO DtaAdmissao,
										F.LOGRADOURO_EMPREGO_ATUAL LogradouroEmpregoAtual,
										F.VAL_RENDA_MENSAL ValRendaMensal,
										F.VAL_RENDA_OUTRA ValRendaOutra
                                   from FAT_CLIENTE C
                                        left outer join FAT_PESSOA_FISICA F ON (C.CLIENTE = F.CLIENTE)
                                        left outer join FAT_PESSOA_JURIDICA J ON (C.CLIENTE = J.CLIENTE)
                                        left outer join FAT_PROFISSAO P ON (F.PROFISSAO = P.PROFISSAO)
                                  where C.CLIENTE = :proprietario";
            var cliente = DbContext.Obter<RetornaCliente>(sql, new { proprietario });
            // An unknown id returns a record with every field null instead of null itself, so
            // callers that check for null still proceed and fill "Não possui" throughout.
            if (cliente == null)
            {
                return new RetornaCliente
                {
                    Nome = null,
                    LogradouroEntrega = null,
                    ComplementoEntrega = null,
                    BairroEntrega = null,
                    UfEntrega = null,
                    CepEntrega = null,
                    MunicipioEntrega = null,
                    Cpf = null,
                    Telefone = null,
                    DddTelefone = null,
                    Celular = null,
                    DddCelular = null,
                    Identidade = null,
                    Cgc = null,
                    InscricaoEstadual = null,
                    Profissao = null,
                    Nacionalidade = null,
                    EstadoCivil = null,
                    DtaNascimento = null,
                    OrgaoExpedidorId = null,
                    EmailCasa = null,
                    TempoResidencia = null,
                    TipoResidencia = null,
                    NomeMae = null,
                    NomePai = null,
                    EmpregoAtual = null,
                    Cargo = null,
                    DtaAdmissao = null,
                    LogradouroEmpregoAtual = null,
                    ValRendaMensal = null,
                    ValRendaOutra = null
                };
            }

            return cliente;
        }

        /// <summary>
        /// This SQL is shared by the single-row and list helpers, so a column added here reaches
        /// both. Valuations are linked to the proposal through VEI_AVALIACAO_PROPOSTA, and the
        /// color and fuel descriptions are outer-joined, so missing descriptions come back null
        /// rather than dropping the valuation.
        /// </summary>
        private string RetornoSqlAvaliacao()
        {
            return @"SELECT A.PLACA Placa,
						                         A.MODELO Modelo,
							                     A.ANO_MODELO AnoModelo,
							                     A.ANO_FABRICACAO AnoFabricacao,
							                     A.VAL_AVALIACAO ValAvaliacao,
							                     A.CHASSI Chassi,
							                     A.KILOMETRAGEM Km,
							                     A.VERSAO Versao,
							                     A.RENAVAM Renavam,
							                     A.AVALIACAO Avaliacao,
                                                 A.PROPRIETARIO Proprietario,
                                                 C.DES_COR DesCor,
                                                 B.DES_COMBUSTIVEL DesCombustivel
                                            FROM VEI_AVALIACAO_PROPOSTA P,
                                                 VEI_AVALIACAO A
                                            LEFT OUTER JOIN VEI_COR C
                                              ON A.EMPRESA = C.EMPRESA AND
                                                 A.COR = C.COR
                                            LEFT OUTER JOIN VEI_COMBUSTIVEL B
                                              ON A.COMBUSTIVEL = B.COMBUSTIVEL
                                           WHERE P.EMPRESA = A.EMPRESA
                                             AND P.AVALIACAO = A.AVALIACAO
                                             AND P.EMPRESA = :empresa
                                             AND P.REVENDA = :revenda
                                             AND P.PROPOSTA = :proposta";
        }

        /// <summary>
        /// Keeps only the row that Obter returns, and that row's Proprietario decides whether the
        /// owner block runs.
        /// </summary>
        private RetornoAvaliacao RetornoAvaliacao(int empresa, int revenda, int proposta)
        {
            var sql = RetornoSqlAvaliacao();

            var retAv = DbContext.Obter<RetornoAvaliacao>(sql,
                                    new { empresa, revenda, proposta });
            // With no valuation, Proprietario is null, which skips both the owner block and the
            // owner placeholders.
            if (retAv == null)
            {
                return new RetornoAvaliacao
                {
                    Modelo = null,
                    AnoModelo = 0,
                    AnoFabricacao = 0,
                    ValAvaliacao = (decimal)0,
                    Chassi = null,
                    Km = 0,
                    Versao = null,
                    Renavam = null,
                    Avaliacao = 0,
                    Proprietario = null,
                    DesCombustivel = null,
                    DesCor = null
                };
            }
            return retAv;
        }

        /// <summary>
        /// Returns every valuation of the proposal for the trade-in slots.
        /// </summary>
        private List<RetornoAvaliacao> RetornoAvaliacaoLista(int empresa, int revenda, int proposta)
        {
            var sql = RetornoSqlAvaliacao();

            var retAv = DbContext.ObterLista<RetornoAvaliacao>(sql,
                                    new { empresa, revenda, proposta });
            // A null result becomes one empty valuation, which fills slot 1 with "Não possui" and
            // zeros. An empty list instead leaves all three slots cleared to blanks.
            if (retAv == null)
            {
                RetornoAvaliacao dados = new RetornoAvaliacao
                {
                    Modelo = null,
                    AnoModelo = 0,
                    AnoFabricacao = 0,
                    ValAvaliacao = (decimal)0,
                    Chassi = null,
                    Km = 0,
                    Versao = null,
                    Renavam = null,
                    Avaliacao = 0,
                    Proprietario = null,
                    DesCombustivel = null,
                    DesCor = null
                };
                retAv = new List<RetornoAvaliacao>();
                retAv.Add(dados);
            }
            return retAv;
        }

        /// <summary>
        /// Lists all templates of one type for a company, with the same columns that GeraContrato
        /// reads for a single document.
        /// </summary>
        public List<RetornoGerDocumento> RetornaGerDocumento(int empresa, char tipo)
        {
            var query =
                @"SELECT EMPRESA Empresa,
						         DOCUMENTO Documento,
						         DESCRICAO Descricao,
						         TIPO Tipo,
						         ARQUIVO_ENTRADA ArquivoEntrada,
						         DIRETORIO_SAIDA DiretorioSaida,
						         NOME_ARQ_SAIDA NomeArqSaida,
						         EDITAR_ARQUIVO_SAIDA EditarArquivoSaida,
						         USA_MICROSOFT_WORD UsaMicrosoftWord
				        	FROM GER_DOCUMENTO
						   WHERE EMPRESA = :empresa
                             and TIPO = :tipo";
            return DbContext.ObterLista<RetornoGerDocumento>(query, new { empresa, tipo });
        }

        /// <summary>
        /// Reads the full customer row and does not replace a missing row with an empty object.
        /// Cgccpf is taken from the legal-person table when FISJUR is 'J' and from the
        /// physical-person table otherwise, cast to text, with the one :cliente value bound at all
        /// three places.
        /// </summary>
        private FatClienteModel RetornaFatCliente(int cliente)
           => DbContext.Obter<FatClienteModel>(
                                  @"select Cliente,
					NOME Nome,
					FISJUR Fisjur,
					CLIFOR Clifor,
					SITUACAO_CREDITO SituacaoCredito,
					TIPOCLI Tipocli,
					TIPOVIA_ENTREGA TipoviaEntrega,
					TIPOVIA_COBRANCA TipoviaCobranca,
					USUARIO Usuario,
					CATEGORIA Categoria,
					PRODUTOR_RURAL ProdutorRural,
					LOGRADOURO_ENTREGA LogradouroEntrega,
					COMPLEMENTO_ENTREGA ComplementoEntrega,
					BAIRRO_ENTREGA BairroEntrega,
					MUNICIPIO_ENTREGA MunicipioEntrega,
					UF_ENTREGA UfEntrega,
					LOGRADOURO_COBRANCA LogradouroCobranca,
					COMPLEMENTO_COBRANCA ComplementoCobranca,
					BAIRRO_COBRANCA BairroCobranca,
					MUNICIPIO_COBRANCA MunicipioCobranca,
					UF_COBRANCA UfCobranca,
					ENDERECO_MALA EnderecoMala,
					ENDERECO_COBRANCA EnderecoCobranca,
					RAMAL Ramal,
					SALDO_ANTERIOR_PAGAR SaldoAnteriorPagar,
					SALDO_ANTERIOR_RECEBER SaldoAnteriorReceber,
					INFLUENCIA_COMPRA1 InfluenciaCompra1,
					TELEFONE Telefone,
					BLOQUEIO_CREDITO BloqueioCredito,
					CLASSIFICACAO_ABC ClassificacaoAbc,
					CLASSIFICACAO_ABC_RENNOTIA ClassificacaoAbcRennotia,
					CONCEITO Conceito,
					CAIXA_POSTAL CaixaPostal,
					CELULAR Celular,
					DTA_CADASTRO DtaCadastro,
					DTA_MAIOR_FATURA DtaMaiorFatura,
					DDD_TELEFONE DddTelefone,
					DTA_ULTIMO_MOVIMENTO DtaUltimoMovimento,
					DTA_ULTIMA_FATURA DtaUltimaFatura,
					E_MAIL_TRABALHO EMailTrabalho,
					E_MAIL_CASA EMailCasa,
					FAX Fax,
					DDD_CELULAR DddCelular,
					DEBITOS Debitos,
					VAL_PRIMEIRA_FATURA ValPrimeiraFatura,
					DTA_INICIO_ATIVIDADES DtaInicioAtividades,
					DTA_APROVACAO_CREDITO DtaAprovacaoCredito,
					DTA_PRIMEIRA_FATURA DtaPrimeiraFatura,
					VAL_MAIOR_COMPRA ValMaiorCompra,
					VAL_ULTIMA_COMPRA ValUltimaCompra,
					VAL_MAIOR_FATURA ValMaiorFatura,
					FANTASIA Fantasia,
					VAL_ULTIMA_FATURA ValUltimaFatura,
					INFLUENCIA_COMPRA2 InfluenciaCompra2,
					ISENTAR_ISS IsentarIss,
					LIMITE_CREDITO LimiteCredito,
					OBSERVACAO Observacao,
					RECEBE_EMAIL RecebeEmail,
					RECEBE_MALADIRETA RecebeMaladireta,
					ORIGEM Origem,
					CODIGO_CLIENTE_FILIAL CodigoClienteFilial,
					REGIAO Regiao,
					PCT_DESCONTO PctDesconto,
					NUMERO_COBRANCA NumeroCobranca,
					NUMERO_ENTREGA NumeroEntrega,
					PRECO_GARANTIA_PECAS PrecoGarantiaPecas,
					CALCULA_ICMRET_VENDA_DE CalculaIcmretVendaDe,
					DDD_FAX DddFax,
					RAMAL_FAX RamalFax,
					TIPO_COBRANCA TipoCobranca,
					AVALISTA Avalista,
					DTA_ULTIMA_ALTERACAO DtaUltimaAlteracao,
					TITULO_PREVISAO TituloPrevisao,
					COD_ATIV_SERVICO_MUNIC CodAtivServicoMunic,
					COBRA_TAXA CobraTaxa,
					SEGMENTO Segmento,
					CLIENTE_ESTRANGEIRO ClienteEstrangeiro,
					TRANSPORTADORA Transportadora,
					HORARIO_COLETA HorarioColeta,
					MAILING Mailing,
					CODIGO_ORGID CodigoOrgid,
					CODIGO_TPID CodigoTpid,
					CODIGO_UNIDADE_OPERACIONAL CodigoUnidadeOperacional,
					CLIENTE_VIP ClienteVip,
					USU_INDICOU_VIP UsuIndicouVip,
					DTA_INDICACAO_VIP DtaIndicacaoVip,
					DTA_INCLUSAO_ESPECIAL DtaInclusaoEspecial,
					CLIENTE_SINCRONIZACAO ClienteSincronizacao,
					ENQUADRADO_NO_SIMPLES EnquadradoNoSimples,
					NUMERO_TRANSPORTADORA NumeroTransportadora,
					TRANSP_AEREO TranspAereo,
					TRANSP_RODOVIARIO TranspRodoviario,
					TRANSP_MARITIMO TranspMaritimo,
					RETER_INSS ReterInss,
					ICMS_COMO_DESCONTO IcmsComoDesconto,
					SISTEMATICA Sistematica,
					DTA_CADASTRO_SISTEMATICA DtaCadastroSistematica,
					DISPONIBILIDADE_CREDITO DisponibilidadeCredito,
					DISPONIBILIDADE_CREDITO_OUT DisponibilidadeCreditoOut,
					FP_AVISTA FpAvista,
					FP_LEASING FpLeasing,
					FP_CDC FpCdc,
					FP_FINAME FpFiname,
					FP_CONSORCIO FpConsorcio,
					GRAU_DIF_APROV_CRED GrauDifAprovCred,
					GARANTIA_EST GarantiaEst,
					CONTRATO_MANUT ContratoManut,
					OFICINA_PROPRIA OficinaPropria,
					ESTOQUE_PROPRIO EstoqueProprio,
					REVISAO Revisao,
					SEGURO_RENNOTIA SeguroRennotia,
					SEGURO_OUT SeguroOut,
					QTD_SEGURADOS QtdSegurados,
					BOLSAO Bolsao,
					CODIGO_PAIS CodigoPais,
					NOME_PAIS NomePais,
					HOME_PAGE HomePage,
					DESC_OPERACOES DescOperacoes,
					DTA_CONFIRMACAO DtaConfirmacao,
					PECAS_GENUINAS_MB PecasGenuinasMb,
					RENOV Renov,
					TREINAMENTO_OPERACAO TreinamentoOperacao,
					AVALIACAO_ATEND_OFICINA AvaliacaoAtendOficina,
					ACEITA_CONTATADO AceitaContatado,
					CLIENTE_FORD ClienteFord,
					COD_ARI CodAri,
					COD_ATIV_ECO_ANP CodAtivEcoAnp,
					COD_INSTALACAO_ANP CodInstalacaoAnp,
					MIDIA_TV_RENNOTIA MidiaTvRennotia,
					MIDIA_INTERNET_RENNOTIA MidiaInternetRennotia,
					MIDIA_REVISTAS_RENNOTIA MidiaRevistasRennotia,
					MIDIA_JORNAIS_RENNOTIA MidiaJornaisRennotia,
					MIDIA_RADIO_RENNOTIA MidiaRadioRennotia,
					MIDIA_OUTROS_RENNOTIA MidiaOutrosRennotia,
					MIDIA_OUTROS_DESC_RENNOTIA MidiaOutrosDescRennotia,
					OBS_ENTREVISTA_CONS_RENNOTIA ObsEntrevistaConsRennotia,
					DTA_ENTREVISTA_CONS_RENNOTIA DtaEntrevistaConsRennotia,
					EMPRESA_ORIGEM EmpresaOrigem,
					REVENDA_ORIGEM RevendaOrigem,
					ENVIADO_H3S EnviadoH3s,
					GRUPO_CLIENTE GrupoCliente,
					ACEITA_SMS AceitaSms,
					PAIS_CELULAR PaisCelular,
					ATRIBUTO_ESTILO AtributoEstilo,
					ATRIBUTO_CONFORTO AtributoConforto,
					ATRIBUTO_DESEMPENHO AtributoDesempenho,
					ATRIBUTO_PRECO AtributoPreco,
					ATRIBUTO_DESIGN AtributoDesign,
					ATRIBUTO_SEGURANCA AtributoSeguranca,
					ATRIBUTO_OUTROS AtributoOutros,
					ATRIBUTO_OUTROS_DESC AtributoOutrosDesc,
					VEI_PREFERIDO_SEDAN VeiPreferidoSedan,
					VEI_PREFERIDO_AMG VeiPreferidoAmg,
					VEI_PREFERIDO_ALLROAD VeiPreferidoAllroad,
					VEI_PREFERIDO_ROADSTER VeiPreferidoRoadster,
					VEI_PREFERIDO_COUPE VeiPreferidoCoupe,
					VEI_PREFERIDO_SPORTOURER VeiPreferidoSportourer,
					PARECER_CREDITO ParecerCredito,
					DTA_ULTIMA_CLASSIFICACAO DtaUltimaClassificacao,
					RETER_IR ReterIr,
					POLITICA_PRECO PoliticaPreco,
					CLIENTE_TITULAR ClienteTitular,
					TIPO_DEPENDENTE TipoDependente,
					FONE_PRINCIPAL FonePrincipal,
					IMPRIMIR_LIQUIDO_NF ImprimirLiquidoNf,
					ENVIADO_SERASA EnviadoSerasa,
					OBS_ISS_RETIDO ObsIssRetido,
					NOTA_SOMENTE_XML NotaSomenteXml,
					PCT_ISSQN_RETIDO PctIssqnRetido,
					PROCON Procon,
					TWITTER Twitter,
					FACEBOOK Facebook,
					CADEIRANTE Cadeirante,
					CONTATO_DOMINGO ContatoDomingo,
					CONTATO_SEGUNDA ContatoSegunda,
					CONTATO_TERCA ContatoTerca,
					CONTATO_QUARTA ContatoQuarta,
					CONTATO_QUINTA ContatoQuinta,
					CONTATO_SEXTA ContatoSexta,
					CONTATO_SABADO ContatoSabado,
					CONTATO_HORARIO_INI ContatoHorarioIni,
					CONTATO_HORARIO_FIM ContatoHorarioFim,
					INATIVO_CONSULTAS InativoConsultas,
					DTA_TRANSM_DBM DtaTransmDbm,
					ENVIADO_DBM EnviadoDbm,
					COD_CLIENTE_SAP CodClienteSap,
					CARTAO_FIDELIDADE_BEMATECH CartaoFidelidadeBematech,
					CODIGO_ANTT CodigoAntt,
					EH_ZONA_FRANCA_MANAUS EhZonaFrancaManaus,
					HOG Hog,
					EMITE_CUPOM EmiteCupom,
					EMITE_NOTAS_FISCAIS EmiteNotasFiscais,
					CONSIDERA_NFE_B2B ConsideraNfeB2b,
					PCT_IR_PECA PctIrPeca,
					PCT_IR_SERVICO PctIrServico,
					CLIENTE_CITROEN ClienteCitroen,
					CLIENTE_SALES ClienteSales,
					PCT_CARGA_TRIB_MEDIA PctCargaTribMedia,
					SEPARA_TITULO SeparaTitulo,
					TIPO_TRIBUTACAO_SERVICOS TipoTributacaoServicos,
					NRO_PASSAPORTE NroPassaporte,
					CEP_COBRANCA CepCobranca,
					CEP_ENTREGA CepEntrega,
					HOG_PER_DESC HogPerDesc,
					DTA_SERASA_RELATO DtaSerasaRelato,
					COMO_ABATER_TITULOS_DEVOLUCAO ComoAbaterTitulosDevolucao,
					DTA_VALIDADE_CARTAO_HOG DtaValidadeCartaoHog,
					PESSOA_POLITICAMENTE_EXPOSTA PessoaPoliticamenteExposta,
					PRODUTOR_RURAL_SEM_CONTRA_NOTA ProdutorRuralSemContraNota,
					SITUACAO_IRREGULAR SituacaoIrregular,
					DEFICIENCIA Deficiencia,
					RELACIONAMENTO_DEALER RelacionamentoDealer,
					MOTIVO_NAO_RELACAO MotivoNaoRelacao,
					CONTATO_PREFERENCIAL ContatoPreferencial,
					CONTROLAR_GARAGEM ControlarGaragem,
					ENDERECO_PREFERENCIAL EnderecoPreferencial,
					PONTO_REFERENCIA_ENTREGA PontoReferenciaEntrega,
					PONTO_REFERENCIA_COBRANCA PontoReferenciaCobranca,
					E_MAIL_PREFERENCIAL EMailPreferencial,
					LINKEDIN Linkedin,
					PINTEREST Pinterest,
					INSTAGRAM Instagram,
					DATA_LIMITE_CREDITO DataLimiteCredito,
					PCT_IR_VEICULOS PctIrVeiculos,
					EH_MEI EhMei,
					PCT_SOMA_MEI PctSomaMei,
					POLITICA_PECAS_BALCAO PoliticaPecasBalcao,
					POLITICA_PECAS_OFICINA PoliticaPecasOficina,
					OBJETIVO_VENDA ObjetivoVenda,
					FIDELIDADE Fidelidade,
					PCT_IR_LUBRIFICANTES PctIrLubrificantes,
					RETEM_PIS_COFINS RetemPisCofins,
					FAIXA_SALARIAL_FAMILIAR FaixaSalarialFamiliar,
					SEGMENTO_PADRAO SegmentoPadrao,
					CLIFOR_INATIVO CliforInativo,
					PCT_IR_ACESSORIO PctIrAcessorio,
					PCT_IR_COMBUSTIVEL PctIrCombustivel,
					PCT_IR_OUTROS PctIrOutros,
					INDICADOR_IE IndicadorIe,
					FORMA_CONTATO_PREFERIDA FormaContatoPreferida,
					ACEITA_ALTERACAO_XML AceitaAlteracaoXml,
					USAR_CTRL_EXPEDICAO_FCX UsarCtrlExpedicaoFcx,
					INDICATIVO_CPRB_REINF IndicativoCprbReinf,
					CODIGOS_PAGTO_IR_REINF CodigosPagtoIrReinf,
					CODIGOS_PAGTO_PCC_REINF CodigosPagtoPccReinf,
					TIPO_SERVICO_REINF TipoServicoReinf,
					ENVIADO_DATALAKE EnviadoDatalake,
					DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
					INF_SOLICITACAO_SERVICO InfSolicitacaoServico,
					CODIGO_CFDF CodigoCfdf,
				   (case FISJUR
                     when 'J' then
                      (Select cast(CGC as varchar(14))
                         from FAT_PESSOA_JURIDICA
                        where CLIENTE = :cliente)
                     else
                      (select cast(CPF as varchar(11))
                         from FAT_PESSOA_FISICA
                        where CLIENTE = :cliente)
                    end) Cgccpf,
					RELACAO_MOTIVO_NAO_RETENCAO RelacaoMotivoNaoRetencao,
					FORMA_CONTATO_VENDA FormaContatoVenda,
					FORMA_CONTATO_POS_VENDA FormaContatoPosVenda,
					URL_RASTREAMENTO UrlRastreamento,
					CLIENTE_SELROZO ClienteSelrozo,
					CLIENTE_TRANSPORTADORA ClienteTransportadora,
					DIASFAT_RECON DiasfatRecon,
					DIASAVISO_RECON DiasavisoRecon,
					DTA_ULTIMO_ENVIO_ALVODOR DtaUltimoEnvioAlvodor,
					CODIGO_CLIENTE_ALVODOR CodigoClienteAlvodor,
					CLIENTE_RECAPAGEM_ALVODOR ClienteRecapagemAlvodor,
					STATUS_ENVIO_ALVODOR StatusEnvioAlvodor,
					DTA_ULTIMO_ENVIO_LC_ALVODOR DtaUltimoEnvioLcAlvodor,
					ANONIMIZADO Anonimizado,
					TIPO_TRANSACAO_OFICINA TipoTransacaoOficina,
					UTILIZA_GALRAREN UtilizaGalraren,
					ID_RESHOP IdReshop,
					CUSTOMER_ID_RESHOP CustomerIdReshop 
                    from FAT_CLIENTE  
                    where CLIENTE = :cliente", new { cliente });
    }
}
