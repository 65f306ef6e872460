/*
 * Defines JSON shapes for client registration, lead creation and proposal listing, with
 * Newtonsoft.Json JsonProperty attributes mapping the Portuguese property names to snake_case
 * keys. CredereClienteModel wraps a ClientModel under "client", which nests personal data, jobs,
 * addresses, documents, references and guarantors, and FiadorModel repeats the client keys for
 * each guarantor. CredereLeadsModel wraps a flatter LeadModel under "lead", and
 * CrederePropostaModel lists proposals under "proposals". Value-type fields fall back to 0, false
 * or DateTime.MinValue when absent, while lists and nested objects stay null because no
 * constructor creates them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Parcerias
{

    /// <summary>
    /// Top-level body of a client request; its JSON object has the single key "client".
    /// </summary>
    public class CredereClienteModel
    {
        [JsonProperty(PropertyName = "client")]
        public ClientModel Cliente { get; set; }
    }


    /// <summary>
    /// Client record whose keys match FiadorModel's except for "guarantors", so a guarantor cannot
    /// list further guarantors.
    /// </summary>
    public class ClientModel
    {
        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "nickname")]
        public string NomeSocial { get; set; }

        /// <summary>
        /// Non-nullable, so an unset date is written as DateTime.MinValue (0001-01-01T00:00:00)
        /// rather than left out; LeadModel uses DateTime? for the same key.
        /// </summary>
        [JsonProperty(PropertyName = "birthdate")]
        public DateTime DataNascimento { get; set; }

        [JsonProperty(PropertyName = "phone_main")]
        public string TelefonePrincipal { get; set; }

        [JsonProperty(PropertyName = "phone_alternative")]
        public string Telefone2 { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        /// <summary>
        /// Reads as false when the key is missing from incoming JSON.
        /// </summary>
        [JsonProperty(PropertyName = "accept_bank_slip")]
        public bool AceitaBoleto { get; set; }

        [JsonProperty(PropertyName = "credit_cards")]
        public string CartoesCredito { get; set; }

        [JsonProperty(PropertyName = "note")]
        public string Anotacoes { get; set; }


        /// <summary>
        /// Bank code kept as a string, like BankAccountModel.CodigoBanco, so a value such as "001"
        /// keeps its leading zeros.
        /// </summary>
        [JsonProperty(PropertyName = "previous_funding_bank_febraban_code")]
        public string CodBancoFinanciamentoAnterior { get; set; }


        /// <summary>
        /// One string carries either kind of identifier; no format check is done here.
        /// </summary>
        [JsonProperty(PropertyName = "cpf_cnpj")]
        public string CpfCnpj { get; set; }

        [JsonProperty(PropertyName = "accountant")]
        public AccountantModel Contador { get; set; }

        /// <summary>
        /// This and the lists below are null unless assigned and, with default serializer settings,
        /// are written as null rather than as an empty array.
        /// </summary>
        [JsonProperty(PropertyName = "documents")]
        public List<DocumentsModel> Documentos { get; set; }

        [JsonProperty(PropertyName = "addresses")]
        public List<TypeAddressesModel> Enderecos { get; set; }
        [JsonProperty(PropertyName = "references")]
        public List<ReferenciaModel> Referencias { get; set; }

        /// <summary>
        /// Personal details including the spouse block; FiadorModel reuses the same type.
        /// </summary>
        [JsonProperty(PropertyName = "client_pf")]
        public ClientePFModel ClientePF { get; set; }

        /// <summary>
        /// Current job; ProfissaoAnterior below uses a smaller type that adds a dismissal date.
        /// </summary>
        [JsonProperty(PropertyName = "professional")]
        public ProfissaoModel Profissao { get; set; }

        [JsonProperty(PropertyName = "previous_professional")]
        public ProfissaoAntModel ProfissaoAnterior { get; set; }


        /// <summary>
        /// Each guarantor is a FiadorModel.
        /// </summary>
        [JsonProperty(PropertyName = "guarantors")]
        public List<FiadorModel> Fiador { get; set; }

    }

    /// <summary>
    /// Personal data block; its retrieve_* codes are ints here, while LeadModel sends
    /// retrieve_gender as a string.
    /// </summary>
    public class ClientePFModel
    {
        [JsonProperty(PropertyName = "brazilian_nationality")]
        public bool Brasileiro { get; set; }

        [JsonProperty(PropertyName = "birth_city")]
        public string CidadeNascimento { get; set; }

        /// <summary>
        /// Birth state is a string here, but DocumentsModel.UfEmissao is an int, so one cannot be
        /// assigned to the other directly.
        /// </summary>
        [JsonProperty(PropertyName = "birth_uf")]
        public string UfNascimento { get; set; }


        [JsonProperty(PropertyName = "mother_name")]
        public string NomeMae { get; set; }

        [JsonProperty(PropertyName = "father_name")]
        public string NomePai { get; set; }

        /// <summary>
        /// Income fields are int and carry no cents: a value of 2500.75 must be cast first, and
        /// (int)2500.75 gives 2500.
        /// </summary>
        [JsonProperty(PropertyName = "monthly_income")]
        public int RendaMensal { get; set; }

        [JsonProperty(PropertyName = "monthly_supplementary_income")]
        public int RendaComplementar { get; set; }

        [JsonProperty(PropertyName = "retrieve_gender")]
        public int Genero { get; set; }

        [JsonProperty(PropertyName = "retrieve_scholarity")]
        public int Escolaridade { get; set; }

        [JsonProperty(PropertyName = "retrieve_marital_status")]
        public int EstadoCivil { get; set; }

        [JsonProperty(PropertyName = "retrieve_supplementary_income_type")]
        public int TipoRendaComplementar { get; set; }

        [JsonProperty(PropertyName = "retrieve_wealth")]
        public int ClasseSocial { get; set; }


        /// <summary>
        /// Optional spouse block; null when not set.
        /// </summary>
        [JsonProperty(PropertyName = "spouse")]
        public SpouseModel Conjuje { get; set; }

    }

    /// <summary>
    /// Previous job: keeps company name, phone and admission date and adds a dismissal date, but
    /// has none of Cnpj, Departamento, PrimeiroEmprego or the code fields of ProfissaoModel.
    /// </summary>
    public class ProfissaoAntModel
    {
        [JsonProperty(PropertyName = "company_name")]
        public string NomeEmpresa { get; set; }

        [JsonProperty(PropertyName = "company_admission_date")]
        public DateTime DataAdimissao { get; set; }

        /// <summary>
        /// When unset, this becomes DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "company_dismission_date")]
        public DateTime DataDemissao { get; set; }

        [JsonProperty(PropertyName = "company_phone")]
        public string Telefone { get; set; }


    }

    /// <summary>
    /// Spouse data, reusing ProfissaoModel for the spouse's job.
    /// </summary>
    public class SpouseModel
    {
        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "birthdate")]
        public DateTime DataNascimento { get; set; }

        [JsonProperty(PropertyName = "cpf")]
        public string Cpf { get; set; }

        [JsonProperty(PropertyName = "monthly_income")]
        public int RendaMensal { get; set; }

        [JsonProperty(PropertyName = "professional")]
        public ProfissaoModel Profissao { get; set; }


    }

    /// <summary>
    /// Job data shared by the client, guarantor and spouse blocks; the three retrieve_* codes
    /// default to 0 when absent.
    /// </summary>
    public class ProfissaoModel
    {
        [JsonProperty(PropertyName = "company_name")]
        public string NomeEmpresa { get; set; }

        [JsonProperty(PropertyName = "company_cnpj")]
        public string Cnpj { get; set; }

        [JsonProperty(PropertyName = "company_phone")]
        public string Telefone { get; set; }

        [JsonProperty(PropertyName = "company_admission_date")]
        public DateTime DataAdimissao { get; set; }

        [JsonProperty(PropertyName = "department")]
        public string Departamento { get; set; }

        /// <summary>
        /// Reads as false when absent.
        /// </summary>
        [JsonProperty(PropertyName = "first_job")]
        public bool PrimeiroEmprego { get; set; }

        [JsonProperty(PropertyName = "retrieve_occupation")]
        public int Ocupacao { get; set; }

        [JsonProperty(PropertyName = "retrieve_profession")]
        public int Profissao { get; set; }

        [JsonProperty(PropertyName = "retrieve_company_activity")]
        public int AtividadeEmpresa { get; set; }

    }

    /// <summary>
    /// Personal reference with an optional bank account; relation_id and retrieve_relation are two
    /// separate int keys.
    /// </summary>
    public class ReferenciaModel
    {
        [JsonProperty(PropertyName = "relation_id")]
        public int IdRelacionamento { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "city")]
        public string Cidade { get; set; }

        [JsonProperty(PropertyName = "phone")]
        public string Telefone { get; set; }

        [JsonProperty(PropertyName = "retrieve_relation")]
        public int Relacionamento { get; set; }

        [JsonProperty(PropertyName = "bank_account")]
        public BankAccountModel ContaBancaria { get; set; }

    }

    /// <summary>
    /// Bank account attached to a reference; the dates and codes follow the same defaults as
    /// elsewhere.
    /// </summary>
    public class BankAccountModel
    {
        [JsonProperty(PropertyName = "account_number")]
        public string NumConta { get; set; }

        [JsonProperty(PropertyName = "agency")]
        public string Agencia { get; set; }

        [JsonProperty(PropertyName = "has_overdraft")]
        public bool ChequeEspecial { get; set; }

        [JsonProperty(PropertyName = "opened_at")]
        public DateTime DataAbertura { get; set; }

        [JsonProperty(PropertyName = "bank_febraban_code")]
        public string CodigoBanco { get; set; }
    }
    /// <summary>
    /// One entry of the addresses list, wrapping an AddressModel with type codes, a main-address
    /// flag, an amount and a since date.
    /// </summary>
    public class TypeAddressesModel
    {
        [JsonProperty(PropertyName = "type_id")]
        public int TipoEndereco { get; set; }

        /// <summary>
        /// Sent under rent_or_financing_amount; being int, it holds whole amounts only.
        /// </summary>
        [JsonProperty(PropertyName = "rent_or_financing_amount")]
        public int ValorAvaliado { get; set; }

        [JsonProperty(PropertyName = "main")]
        public bool EnderecoPrincipal { get; set; }

        [JsonProperty(PropertyName = "since")]
        public DateTime DataAquisicao { get; set; }

        [JsonProperty(PropertyName = "retrieve_type")]
        public int TipoRetorno { get; set; }

        [JsonProperty(PropertyName = "retrieve_residence_type")]
        public int TipoResidenciaRetorno { get; set; }

        [JsonProperty(PropertyName = "address")]
        public AddressModel Endereco { get; set; }

    }


    /// <summary>
    /// Identity document entry; its code fields default to 0 and its dates to DateTime.MinValue
    /// when absent.
    /// </summary>
    public class DocumentsModel
    {
        [JsonProperty(PropertyName = "value")]
        public string Numero { get; set; }

        [JsonProperty(PropertyName = "issuing_agency")]
        public int OrgaoEmissor { get; set; }

        [JsonProperty(PropertyName = "issue_date")]
        public DateTime DataEmissao { get; set; }

        [JsonProperty(PropertyName = "issue_uf")]
        public int UfEmissao { get; set; }

        [JsonProperty(PropertyName = "valid_until")]
        public DateTime Validade { get; set; }

        [JsonProperty(PropertyName = "retrieve_type")]
        public int TipoRetorno { get; set; }

        [JsonProperty(PropertyName = "retrieve_category")]
        public int CategoriaRetorno { get; set; }
    }

    /// <summary>
    /// Accountant contact. Its city is int, while AddressModel uses string.
    /// </summary>
    public class AccountantModel
    {
        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "city")]
        public int Cidade { get; set; }

        [JsonProperty(PropertyName = "phone")]
        public string Telefone { get; set; }
    }



    /// <summary>
    /// Guarantor record with the same keys and types as ClientModel minus "guarantors"; the two
    /// classes are separate, so a key added to one does not appear in the other.
    /// </summary>
    public class FiadorModel
    {
        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "nickname")]
        public string NomeSocial { get; set; }

        [JsonProperty(PropertyName = "birthdate")]
        public DateTime DataNascimento { get; set; }

        [JsonProperty(PropertyName = "phone_main")]
        public string TelefonePrincipal { get; set; }

        [JsonProperty(PropertyName = "phone_alternative")]
        public string Telefone2 { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "accept_bank_slip")]
        public bool AceitaBoleto { get; set; }

        [JsonProperty(PropertyName = "credit_cards")]
        public string CartoesCredito { get; set; }

        [JsonProperty(PropertyName = "note")]
        public string Anotacoes { get; set; }


        [JsonProperty(PropertyName = "previous_funding_bank_febraban_code")]
        public string CodBancoFinanciamentoAnterior { get; set; }


        [JsonProperty(PropertyName = "cpf_cnpj")]
        public string CpfCnpj { get; set; }

        [JsonProperty(PropertyName = "accountant")]
        public AccountantModel Contador { get; set; }

        [JsonProperty(PropertyName = "documents")]
        public List<DocumentsModel> Documentos { get; set; }

        [JsonProperty(PropertyName = "addresses")]
        public List<TypeAddressesModel> Enderecos { get; set; }
        [JsonProperty(PropertyName = "references")]
        public List<ReferenciaModel> Referencias { get; set; }

        [JsonProperty(PropertyName = "client_pf")]
        public ClientePFModel ClientePF { get; set; }

        [JsonProperty(PropertyName = "professional")]
        public ProfissaoModel Profissao { get; set; }

        [JsonProperty(PropertyName = "previous_professional")]
        public ProfissaoAntModel ProfissaoAnterior { get; set; }

    }


    /// <summary>
    /// Top-level body of a lead request, with the single key "lead".
    /// </summary>
    public class CredereLeadsModel
    {
        [JsonProperty(PropertyName = "lead")]
        public LeadModel Contato { get; set; }
    }

    /// <summary>
    /// Lead data: the birthdate is nullable here, and the retrieve_* codes are strings, unlike the
    /// int codes in ClientePFModel and ProfissaoModel.
    /// </summary>
    public class LeadModel
    {
        [JsonProperty(PropertyName = "cpf_cnpj")]
        public string CpfCnpj { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }

        /// <summary>
        /// Null when unknown; with default settings it is written as JSON null.
        /// </summary>
        [JsonProperty(PropertyName = "birthdate")]
        public DateTime? DataNascimento { get; set; }

        [JsonProperty(PropertyName = "mother_name")]
        public string NomeMae { get; set; }

        [JsonProperty(PropertyName = "retrieve_gender")]
        public string Genero { get; set; }

        [JsonProperty(PropertyName = "retrieve_occupation")]
        public string Ocupacao { get; set; }

        [JsonProperty(PropertyName = "retrieve_profession")]
        public string Profissao { get; set; }

        [JsonProperty(PropertyName = "monthly_income")]
        public int RendaMensal { get; set; }

        [JsonProperty(PropertyName = "phone_number")]
        public string Telefone { get; set; }

        /// <summary>
        /// Reads as false when absent.
        /// </summary>
        [JsonProperty(PropertyName = "has_cnh")]
        public bool PossuiCnh { get; set; }


        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        /// <summary>
        /// Store and user ids attached to the lead.
        /// </summary>
        [JsonProperty(PropertyName = "payload")]
        public PayloadModel Payload { get; set; }

        /// <summary>
        /// Address given directly, without the TypeAddressesModel wrapper used for clients.
        /// </summary>
        [JsonProperty(PropertyName = "address")]
        public AddressModel Endereco { get; set; }
    }


    public class PayloadModel
    {
        /// <summary>
        /// Both ids are int and default to 0 when not set.
        /// </summary>
        [JsonProperty(PropertyName = "store_id")]
        public int Loja { get; set; }

        [JsonProperty(PropertyName = "user_id")]
        public int Usuario { get; set; }
    }

    /// <summary>
    /// Every field is a string, so Cep and Numero keep leading zeros and any letters.
    /// </summary>
    public class AddressModel
    {
        [JsonProperty(PropertyName = "zip_code")]
        public string Cep { get; set; }

        [JsonProperty(PropertyName = "street")]
        public string Rua { get; set; }

        [JsonProperty(PropertyName = "district")]
        public string Distrito { get; set; }

        [JsonProperty(PropertyName = "number")]
        public string Numero { get; set; }

        [JsonProperty(PropertyName = "complement")]
        public string Complemento { get; set; }

        [JsonProperty(PropertyName = "city")]
        public string Cidade { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string Uf { get; set; }

        [JsonProperty(PropertyName = "reference")]
        public string Referencia { get; set; }
    }

    /// <summary>
    /// No JsonProperty attributes, so under the serializer's default naming the JSON keys are
    /// IdCredere and NomeCredere as written.
    /// </summary>
    public class IdNomeCredereModel
    {
        public int IdCredere { get; set; }

        public string NomeCredere { get; set; }
    }

    /// <summary>
    /// Wraps the proposal list under "proposals"; it stays null when that key is missing.
    /// </summary>
    public class CrederePropostaModel
    {
        [JsonProperty(PropertyName = "proposals")]
        public List<ProposalModel> Proposta { get; set; }
    }


    /// <summary>
    /// One proposal: integer id, state string, attempt details, and creation and update timestamps.
    /// </summary>
    public class ProposalModel
    {
        [JsonProperty(PropertyName = "id")]
        public int IdProposta { get; set; }

        /// <summary>
        /// The "state" key maps to Status; being a string, it takes whatever value the JSON sends.
        /// </summary>
        [JsonProperty(PropertyName = "state")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "proposal_attempt")]
        public ProposalAttempModel NegociacaoProposta { get; set; }

        /// <summary>
        /// created_at maps to DataEnvio and updated_at to DataAtualizacao.
        /// </summary>
        [JsonProperty(PropertyName = "created_at")]
        public DateTime DataEnvio { get; set; }

        [JsonProperty(PropertyName = "updated_at")]
        public DateTime DataAtualizacao { get; set; }

    }

}
