/*
 * Payload for saving a client. SalvarDadosClienteRequest groups a general record, an individual
 * record and a company record, each mapped to lowercase JSON keys. Nothing links the three parts
 * in code, and each carries its own Cliente number. Nullable members stay null when their key is
 * absent, while non-nullable ones such as Cliente, Contador and BloqueioCredito fall back to 0.
 * MaxLength limits are checked only when a DataAnnotations validator runs, not during Json.NET
 * binding.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento
{
    public class SalvarDadosClienteRequest
    {
        /// <summary>
        /// None of the three parts is created by a constructor, so any of them may be null.
        /// </summary>
        public DadosClienteRequest Cliente { get; set; }
        public DadosPessoaFisicaRequest DadosPessoaFisica { get; set; }
        public DadosPessoaJuridicaRequest DadosPessoaJuridica { get; set; }
    }

    public class DadosClienteRequest
    {
        /// <summary>
        /// Empresa, Revenda and UsuarioLogado are nullable, so a missing key leaves null, unlike
        /// Cliente below.
        /// </summary>
        [JsonProperty("empresa")]
        public int? Empresa { get; set; }

        [JsonProperty("revenda")]
        public int? Revenda { get; set; }

        [JsonProperty("usuario_logado")]
        public int? UsuarioLogado { get; set; }

        /// <summary>
        /// Not nullable: a missing "cliente" key gives 0, which cannot be told apart from an
        /// explicit 0.
        /// </summary>
        [JsonProperty("cliente")]
        public int Cliente { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("fantasia")]
        public string Fantasia { get; set; }

        [JsonProperty("clifor")]
        public string Clifor { get; set; }

        [JsonProperty("fisjur")]
        public string Fisjur { get; set; }

        /// <summary>
        /// Area code and number are split, with DDD fields as int? and number fields as long?, so a
        /// number keeps no leading zeros.
        /// </summary>
        [JsonProperty("ddd_telefone")]
        public int? DddTelefone { get; set; }

        [JsonProperty("telefone")]
        public long? Telefone { get; set; }

        [JsonProperty("ddd_celular")]
        public int? DddCelular { get; set; }

        [JsonProperty("celular")]
        public long? Celular { get; set; }

        [JsonProperty("ddd_fax")]
        public int? DddFax { get; set; }

        [JsonProperty("fax")]
        public long? Fax { get; set; }

        [JsonProperty("categoria")]
        public int? Categoria { get; set; }

        [JsonProperty("e_mail_casa")]
        public string EmailCasa { get; set; }

        [JsonProperty("e_mail_trabalho")]
        public string EmailTrabalho { get; set; }

        [JsonProperty("tipocli")]
        public string Tipocli { get; set; }

        /// <summary>
        /// Each char? flag holds one character or null; no set of allowed values is enforced.
        /// </summary>
        [JsonProperty("cadeirante")]
        public char? Cadeirante { get; set; }

        [JsonProperty("facebook")]
        public string Facebook { get; set; }

        [JsonProperty("twitter")]
        public string Twitter { get; set; }

        [JsonProperty("procon")]
        public char? Procon { get; set; }

        [JsonProperty("aceita_contatado")]
        public char? AceitaContatado { get; set; }

        [JsonProperty("recebe_email")]
        public char? RecebeEmail { get; set; }

        /// <summary>
        /// CodigoPais is numeric and NomePais is free text; nothing ties the two together.
        /// </summary>
        [JsonProperty("codigo_pais")]
        public int? CodigoPais { get; set; }

        [JsonProperty("nome_pais")]
        public string NomePais { get; set; }


        [JsonProperty("cliente_estrangeiro")]
        public string ClienteEstrangeiro { get; set; }

        /// <summary>
        /// One contact flag per weekday, Sunday through Saturday.
        /// </summary>
        [JsonProperty("contato_domingo")]
        public char? ContatoDomingo { get; set; }

        [JsonProperty("contato_segunda")]
        public char? ContatoSegunda { get; set; }

        [JsonProperty("contato_terca")]
        public char? ContatoTerca { get; set; }

        [JsonProperty("contato_quarta")]
        public char? ContatoQuarta { get; set; }

        [JsonProperty("contato_quinta")]
        public char? ContatoQuinta { get; set; }

        [JsonProperty("contato_sexta")]
        public char? ContatoSexta { get; set; }

        [JsonProperty("contato_sabado")]
        public char? ContatoSabado { get; set; }

        /// <summary>
        /// The contact window appears twice, as strings here and as DateTime? below; the two pairs
        /// are independent and nothing keeps them consistent.
        /// </summary>
        [JsonProperty("contato_horario_ini")]
        public string ContatoHorarioIni { get; set; }

        [JsonProperty("contato_horario_fim")]
        public string ContatoHorarioFim { get; set; }

        /// <summary>
        /// Json.NET parses these from ISO 8601 date strings by default, and an absent key leaves
        /// null.
        /// </summary>
        [JsonProperty("dta_contato_horario_fim")]
        public DateTime? DtaContatoHorarioFim { get; set; }

        [JsonProperty("dta_contato_horario_ini")]
        public DateTime? DtaContatoHorarioIni { get; set; }

        [JsonProperty("produtor_rural")]
        public char? ProdutorRural { get; set; }

        /// <summary>
        /// MaxLength counts characters, so a two-letter value passes and a value such as "ABC"
        /// fails validation.
        /// </summary>
        [MaxLength(2)]
        [JsonProperty("uf_cobranca")]
        public string UfCobranca { get; set; }

        /// <summary>
        /// Unlike logradouro_cobranca, this key has no MaxLength, so only the billing street is
        /// length-checked.
        /// </summary>
        [JsonProperty("logradouro_entrega")]
        public string LogradouroEntrega { get; set; }

        [MaxLength(70)]
        [JsonProperty("logradouro_cobranca")]
        public string LogradouroCobranca { get; set; }

        [MaxLength(10)]
        [JsonProperty("tipovia_entrega")]
        public string TipoviaEntrega { get; set; }

        [MaxLength(10)]
        [JsonProperty("tipovia_cobranca")]
        public string TipoviaCobranca { get; set; }

        [MaxLength(60)]
        [JsonProperty("complemento_entrega")]
        public string ComplementoEntrega { get; set; }

        [MaxLength(60)]
        [JsonProperty("complemento_cobranca")]
        public string ComplementoCobranca { get; set; }

        /// <summary>
        /// bairro_cobranca has no limit, while bairro_entrega below is capped at 50 characters.
        /// </summary>
        [JsonProperty("bairro_cobranca")]
        public string BairroCobranca { get; set; }

        [MaxLength(50)]
        [JsonProperty("bairro_entrega")]
        public string BairroEntrega { get; set; }

        /// <summary>
        /// CEPs are int?, so a code that starts with 0, such as 01310100, is held as 1310100 and
        /// must be padded back to eight digits to restore it.
        /// </summary>
        [JsonProperty("cep_entrega")]
        public int? CepEntrega { get; set; }
        [JsonProperty("cep_cobranca")]
        public int? CepCobranca { get; set; }

        [JsonProperty("municipio_entrega")]
        public string MunicipioEntrega { get; set; }

        [JsonProperty("dta_ultima_alteracao")]
        public DateTime? DtaUltimaAlteracao { get; set; }

        [JsonProperty("municipio_cobranca")]
        public string MunicipioCobranca { get; set; }

        [MaxLength(2)]
        [JsonProperty("uf_entrega")]
        public string UfEntrega { get; set; }

        /// <summary>
        /// EnderecoMala and EnderecoCobranca are int? values, separate from the address text fields
        /// above.
        /// </summary>
        [JsonProperty("endereco_mala")]
        public int? EnderecoMala { get; set; }

        [JsonProperty("endereco_cobranca")]
        public int? EnderecoCobranca { get; set; }

        [JsonProperty("fone_principal")]
        public string FonePrincipal { get; set; }

        [JsonProperty("aceita_sms")]
        public char? AceitaSms { get; set; }

        [JsonProperty("regiao")]
        public int? Regiao { get; set; }

        /// <summary>
        /// BloqueioCredito is a non-nullable long, so it reads 0 when absent, unlike the nullable
        /// LimiteCredito.
        /// </summary>
        [JsonProperty("bloqueio_credito")]
        public long BloqueioCredito { get; set; }

        [JsonProperty("situacao_irregular")]
        public string SituacaoIrregular { get; set; }

        [JsonProperty("calcula_icmret_venda_de")]
        public char? CalculaIcmretVendaDe { get; set; }

        /// <summary>
        /// Monetary values here are decimal?, while ValRendaMensal and FaturamentoMensal in the
        /// person records are double?.
        /// </summary>
        [JsonProperty("limite_credito")]
        public decimal? LimiteCredito { get; set; }

        [JsonProperty("grupo_cliente")]
        public int? GrupoCliente { get; set; }

        [JsonProperty("val_ultima_fatura")]
        public decimal? ValUltimaFatura { get; set; }

        [JsonProperty("dta_ultima_fatura")]
        public DateTime? DtaUltimaFatura { get; set; }

        [JsonProperty("data_limite_credito")]
        public DateTime? DataLimiteCredito { get; set; }

        [JsonProperty("segmento_padrao")]
        public int? SegmentoPadrao { get; set; }

        [JsonProperty("forma_contato_preferida")]
        public int? FormaContatoPreferida { get; set; }

        [JsonProperty("produtor_rural_opt_folha_pag")]
        public char? ProdutorRuralOptFolhapag { get; set; }

        /// <summary>
        /// Capped at 10 characters when validated.
        /// </summary>
        [MaxLength(10)]
        [JsonProperty("scrm_id")]
        public string ScrmId { get; set; }

        [JsonProperty("icms_como_desconto")]
        public char? IcmsComoDesconto { get; set; }
    }

    /// <summary>
    /// Individual record. Cliente and Contador are non-nullable ints, so both read 0 when their
    /// keys are missing.
    /// </summary>
    public class DadosPessoaFisicaRequest
    {
        [JsonProperty("cliente")]
        public int Cliente { get; set; }

        [JsonProperty("sexo")]
        public char? Sexo { get; set; }

        [MaxLength(2)]
        [JsonProperty("tratamento_pessoa")]
        public string TratamentoPessoa { get; set; }

        [JsonProperty("dta_nascimento")]
        public DateTime? DtaNascimento { get; set; }

        [JsonProperty("estado_civil")]
        public int? EstadoCivil { get; set; }

        /// <summary>
        /// Cpf is long?, so leading zeros are dropped: 01234567890 is held as 1234567890. Cgc in
        /// DadosPessoaJuridicaRequest is a string and keeps them.
        /// </summary>
        [JsonProperty("cpf")]
        public long? Cpf { get; set; }

        [JsonProperty("identidade")]
        public string Identidade { get; set; }

        [JsonProperty("orgao_expedidor_id")]
        public string OrgaoExpedidorId { get; set; }

        [JsonProperty("ddd_comercial")]
        public int? DddComercial { get; set; }

        /// <summary>
        /// TelefoneComercial is int?, capped at 2,147,483,647, while Telefone and Celular in
        /// DadosClienteRequest are long?.
        /// </summary>
        [JsonProperty("telefone_comercial")]
        public int? TelefoneComercial { get; set; }

        [JsonProperty("contador")]
        public int Contador { get; set; }

        /// <summary>
        /// Being long?, CarteiraHabilitacao keeps no leading zeros.
        /// </summary>
        [JsonProperty("carteira_habilitacao")]
        public long? CarteiraHabilitacao { get; set; }

        [MaxLength(50)]
        [JsonProperty("emprego_atual")]
        public string EmpregoAtual { get; set; }

        [MaxLength(30)]
        [JsonProperty("cargo")]
        public string Cargo { get; set; }

        [JsonProperty("carteira_habilitacao_validade")]
        public DateTime? CarteiraHabilitacaoValidade { get; set; }

        [JsonProperty("cpf_conjuge")]
        public long? CpfConjuge { get; set; }

        [JsonProperty("formacao_academica")]
        public int? FormacaoAcademica { get; set; }

        [MaxLength(50)]
        [JsonProperty("nome_pai")]
        public string NomePai { get; set; }

        [MaxLength(50)]
        [JsonProperty("nome_mae")]
        public string NomeMae { get; set; }

        /// <summary>
        /// Profissao is a string limited to 5 characters when validated.
        /// </summary>
        [MaxLength(5)]
        [JsonProperty("profissao")]
        public string Profissao { get; set; }

        /// <summary>
        /// A double? cannot hold every decimal fraction exactly; 0.1 is stored as the nearest
        /// binary value.
        /// </summary>
        [JsonProperty("val_renda_mensal")]
        public double? ValRendaMensal { get; set; }
    }

    /// <summary>
    /// Company record that, like the individual one, repeats Cliente and Contador as non-nullable
    /// ints.
    /// </summary>
    public class DadosPessoaJuridicaRequest
    {
        [JsonProperty("cliente")]
        public int Cliente { get; set; }

        [JsonProperty("ddd_locador")]
        public int? DddLocador { get; set; }

        /// <summary>
        /// TelefoneLocador is int?, so it holds at most 2,147,483,647.
        /// </summary>
        [JsonProperty("telefone_locador")]
        public int? TelefoneLocador { get; set; }

        [JsonProperty("contador")]
        public int Contador { get; set; }
        
        [JsonProperty("inscricao_estadual")]
        public string InscricaoEstadual { get; set; }

        /// <summary>
        /// Cgc and InscricaoEstadual are strings, so separators and leading zeros pass through as
        /// sent.
        /// </summary>
        [JsonProperty("cgc")]
        public string Cgc { get; set; }

        [JsonProperty("inscricao_municipal")]
        public string InscricaoMunicipal { get; set; }

        /// <summary>
        /// TamanhoFrota is text capped at 3 characters, not a number.
        /// </summary>
        [MaxLength(3)]
        [JsonProperty("tamanho_frota")]
        public string TamanhoFrota { get; set; }

        [JsonProperty("responsavel")]
        public string Responsavel { get; set; }

        [JsonProperty("codigo_cnae")]
        public string CodigoCnae { get; set; }

        [JsonProperty("numero_empregados")]
        public int? NumeroEmpregados { get; set; }

        [JsonProperty("faturamento_mensal")]
        public double? FaturamentoMensal { get; set; }

        [JsonProperty("dta_fundacao")]
        public DateTime? DtaFundacao { get; set; }

        [JsonProperty("troca_frota")]
        public string TrocaFrota { get; set; }
    }

    /// <summary>
    /// Plain string settings with no attributes; they serialize under their C# names and none is
    /// validated.
    /// </summary>
    public class VendedorVwbParametroRequest
    {
        public string Cpf { get; set; }
        public string NumeroDn { get; set; }
        public string UsernameSob { get; set; }
        public string PassSob { get; set; }
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
    }
}
