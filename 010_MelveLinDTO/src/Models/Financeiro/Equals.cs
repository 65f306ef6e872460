/*
 * Data shapes for a client-registration exchange and its replies. CadastroClienteEqualsModel is
 * the full request, with company data, a registered and a correspondence address, a sales channel
 * with two contacts, operators with term acceptances, establishments, and lists of integer codes.
 * ClienteEqualsResponse reports whether a new registration or an overlap is allowed or done and
 * can point to an existing client. ClienteResponse returns ids created for the client, addresses,
 * operators and establishments. Two error models describe field-level errors and access errors.
 * Properties are mostly lowercase with no serializer attributes, so the key names follow the
 * declared names.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro {
    /// <summary>
    /// A sales channel that carries both a seller and an executive seller contact.
    /// </summary>
    public class EqualsCanalDeVendaModel {
        public int id {
            get;
            set;
        }
        public string polo {
            get;
            set;
        }
        public string distrito {
            get;
            set;
        }
        public Vendedor vendedor {
            get;
            set;
        }
        public VendedorExecutivo vendedorExecutivo {
            get;
            set;
        }
    }

    /// <summary>
    /// Vendedor and VendedorExecutivo have the same three fields but are distinct types, so copying
    /// one into the other has to be done field by field.
    /// </summary>
    public class Vendedor {
        public string dsNome {
            get;
            set;
        }
        public string dsEmail {
            get;
            set;
        }
        public string dsTelefone {
            get;
            set;
        }
    }

    public class VendedorExecutivo {
        public string dsNome {
            get;
            set;
        }
        public string dsEmail {
            get;
            set;
        }
        public string dsTelefone {
            get;
            set;
        }
    }

    /// <summary>
    /// The three flags default to false when absent from the reply.
    /// </summary>
    public class ClienteEqualsResponse {
        public bool permiteNovoCadastro {
            get;
            set;
        }
        public bool permiteOverlap {
            get;
            set;
        }
        public bool overlapRealizado {
            get;
            set;
        }
        public string mensagem {
            get;
            set;
        }
        /// <summary>
        /// Null when the reply names no existing client; otherwise it gives that client's id and
        /// trade name.
        /// </summary>
        public ClienteCadastradoEquals existente {
            get;
            set;
        }
    }

    public class ClienteCadastradoEquals {
        public int idCliente {
            get;
            set;
        }
        public string dsNomeFantasia {
            get;
            set;
        }
    }

    public class CadastroClienteEqualsModel {
        public int id {
            get;
            set;
        }
        public string dsNomeFantasia {
            get;
            set;
        }
        public string dsRazaoSocial {
            get;
            set;
        }
        public string nrCpfCnpj {
            get;
            set;
        }
        public string nrInscricaoEstadual {
            get;
            set;
        }
        public string nrInscricaoMunicipal {
            get;
            set;
        }
        public string cdCnae {
            get;
            set;
        }
        /// <summary>
        /// Non-nullable, so an unset signing date is DateTime.MinValue and is sent as such.
        /// </summary>
        public DateTime dataAssinatura {
            get;
            set;
        }
        public Endereco endereco {
            get;
            set;
        }
        /// <summary>
        /// Same fields as Endereco but a separate class, so an Endereco instance cannot be assigned
        /// here directly.
        /// </summary>
        public EnderecoCorrespondencia enderecoCorrespondencia {
            get;
            set;
        }
        public EqualsCanalDeVendaModel canalDeVenda {
            get;
            set;
        }
        public IList<EqualsOperadoresModel> operadores {
            get;
            set;
        }
        /// <summary>
        /// tiposDeNegocio and produtosContratados are lists of integer codes; InformacaoCadastro
        /// holds a single int for each, so building this request from it means wrapping each value
        /// in a one-item list.
        /// </summary>
        public IList<int> tiposDeNegocio {
            get;
            set;
        }
        public IList<EqualsEstabelecimentosModel> estabelecimentos {
            get;
            set;
        }
        public IList<int> produtosContratados {
            get;
            set;
        }
    }

    public class Endereco {
        public int id {
            get;
            set;
        }
        public string dsEndereco {
            get;
            set;
        }
        /// <summary>
        /// The street number is an int, so it defaults to 0 and cannot hold letters; the postal
        /// code is a string, so it keeps any leading zeros.
        /// </summary>
        public int nrNro {
            get;
            set;
        }
        public string dsComplemento {
            get;
            set;
        }
        public string dsCidade {
            get;
            set;
        }
        public string sgUf {
            get;
            set;
        }
        public string dsCep {
            get;
            set;
        }
        public string dsBairro {
            get;
            set;
        }
    }
    public class EnderecoCorrespondencia {
        public int id {
            get;
            set;
        }
        public string dsEndereco {
            get;
            set;
        }
        public int nrNro {
            get;
            set;
        }
        public string dsComplemento {
            get;
            set;
        }
        public string dsCidade {
            get;
            set;
        }
        public string sgUf {
            get;
            set;
        }
        public string dsCep {
            get;
            set;
        }
        public string dsBairro {
            get;
            set;
        }
    }

    /// <summary>
    /// A flatter summary that combines company data, one contact (Nome, Email, Telefone), one
    /// address and establishments, with PascalCase names unlike the other models here.
    /// </summary>
    public class InformacaoCadastro {
        public string NomeFantasia {
            get;
            set;
        }
        public string CpfCnpj {
            get;
            set;
        }
        public int ProdutosContratados {
            get;
            set;
        }
        public Endereco Endereco {
            get;
            set;
        }
        public string Nome {
            get;
            set;
        }
        public string Email {
            get;
            set;
        }
        public string Telefone {
            get;
            set;
        }
        public int TiposDeNegocio {
            get;
            set;
        }
        public IList<EqualsEstabelecimentosModel> Estabelecimentos {
            get;
            set;
        }
    }

    public class ClienteResponse {
        public int id {
            get;
            set;
        }
        public bool realizadoOverlap {
            get;
            set;
        }
        public int enderecoId {
            get;
            set;
        }
        /// <summary>
        /// Nullable, since a client may have no separate correspondence address, while enderecoId
        /// is always present and defaults to 0.
        /// </summary>
        public int? enderecoCorrespondenciaId {
            get;
            set;
        }
        public IList<EqualsOperadoresModel> operadores {
            get;
            set;
        }
        public IList<EqualsEstabelecimentosModel> estabelecimentos {
            get;
            set;
        }
    }

    /// <summary>
    /// Usuario starts with a fixed default from its initializer, and any assignment replaces it.
    /// </summary>
    public class EqualsAcesso {
        public string Usuario {
            get;
            set;
        } = "integracao@fornecedor.example";
    }
    public class EqualsErrorModel {
        public string tipo {
            get;
            set;
        }
        /// <summary>
        /// Field-level errors as field/message pairs; the other members describe errors that are
        /// not tied to one field.
        /// </summary>
        public IList<CampoComErro> camposComErro {
            get;
            set;
        }
        public string requisitoComErro {
            get;
            set;
        }
        public string filiacoesComErro {
            get;
            set;
        }
        public string codigo {
            get;
            set;
        }
        public string mensagem {
            get;
            set;
        }
    }

    public class EqualsErrorAcessoModel {
        public string status {
            get;
            set;
        }
        public string statusCode {
            get;
            set;
        }
        public string message {
            get;
            set;
        }
        /// <summary>
        /// Typed as object, so any JSON shape is accepted and the caller must inspect it at run
        /// time.
        /// </summary>
        public object errors {
            get;
            set;
        }
    }

    public class CampoComErro {
        public string campo {
            get;
            set;
        }
        public string mensagem {
            get;
            set;
        }
    }

    public class EqualsEstabelecimentosModel {
        public int id {
            get;
            set;
        }
        public string dsNomeFantasia {
            get;
            set;
        }
        public string dsRazaoSocial {
            get;
            set;
        }
        public string nrCpfCnpj {
            get;
            set;
        }
        public int nrTipo {
            get;
            set;
        }
        /// <summary>
        /// Nullable and PascalCase, unlike the rest of this class; it stays null until a client id
        /// is associated.
        /// </summary>
        public int? IdClienteEquals {
            get;
            set;
        }
    }

    public class EqualsOperadoresModel {
        public int id {
            get;
            set;
        }
        public string dsNome {
            get;
            set;
        }
        public string dsEmail {
            get;
            set;
        }
        public string dsTelefone {
            get;
            set;
        }
        public bool flUsuarioMaster {
            get;
            set;
        }
        /// <summary>
        /// Carries the operator's password as a plain string in the payload.
        /// </summary>
        public string dsSenha {
            get;
            set;
        }
        public IList<TermosAceite> termosAceite {
            get;
            set;
        }
    }

    public class TermosAceite {
        /// <summary>
        /// An int rather than a bool, so acceptance is sent as a number.
        /// </summary>
        public int flAceite {
            get;
            set;
        }
        public int idTermoUsoVersao {
            get;
            set;
        }
    }
}
