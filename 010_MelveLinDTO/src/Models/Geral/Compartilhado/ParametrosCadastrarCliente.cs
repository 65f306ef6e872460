/*
 * Parameter set for registering a client. It carries documents, address parts, phones split into
 * DDD and number, emails, classification codes, the seller, company and Revenda, and flags that
 * turn checks or automatic CEP registration on or off. Nullable members let unset values be told
 * apart from zero. TipoPessoa starts at -1 rather than 0.
 */
using System;
using System.ComponentModel;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ParametrosCadastrarCliente
    {
        public bool ObrigaCPFCNPJ { get; set; }

        public string CPFCNPJ { get; set; }

        public string Identidade { get; set; }

        public int? CEP { get; set; }

        public string Cidade { get; set; }

        public string UF { get; set; }

        public string InscricaoEstadual { get; set; }

        /// <summary>
        /// DefaultValue only records -1 as metadata for serializers and designers; the initializer
        /// is what actually sets it. Both read the same constant, so they stay in step.
        /// </summary>
        [DefaultValue(ValorDefaultTipoPessoa)]
        public int TipoPessoa { get; set; } = ValorDefaultTipoPessoa;

        public string Nome { get; set; }

        public long? Celular { get; set; }

        public bool VerificaTelefone { get; set; }

        public long? Telefone { get; set; }

        public bool BPVCategoria { get; set; }

        public int? Categoria { get; set; }

        public string TipoVia { get; set; }

        public int? DDD { get; set; }

        public int? DDDCelular { get; set; }

        public string EmailCasa { get; set; }

        public string EmailTrabalho { get; set; }

        public char Tipo { get; set; }

        public long? CNH { get; set; }

        public int? RamoAtividade { get; set; }

        public int? Ramal { get; set; }

        public int? PaisCelular { get; set; }

        public string Endereco { get; set; }

        public string Complemento { get; set; }

        public string Bairro { get; set; }

        public int? Regiao { get; set; }

        public string OrigemCadastro { get; set; }

        public int? Segmento { get; set; }

        /// <summary>
        /// UsuarioVendedor, Empresa and Revenda are non-nullable, so a value that is never assigned
        /// reads as 0.
        /// </summary>
        public int UsuarioVendedor { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int? Departamento { get; set; }

        public DateTime? DataNascimento { get; set; }

        public int EstadoCivil { get; set; }

        public int? Cliente { get; set; }

        public string Fantasia { get; set; }

        public bool? ValidarCamposObrigatorios { get; set; }

        public char? Clifor { get; set; }

        public int? EnderecoCobranca { get; set; }

        public char? BloqueioCredito { get; set; }

        public string CaixaPostal { get; set; }

        public long? Fax { get; set; }

        public int? DDDFax { get; set; }

        public string Observacao { get; set; }

        public char? Origem { get; set; }

        public string InscricaoMunicipal { get; set; }

        public bool CadastraCepAutomaticamente { get; set; }

        public bool NaoValidarCepCadastroAutomatico { get; set; }

        public string ClienteEstrangeiro { get; set; }
        public string NroPassaporte { get; set; }
        public int? IndicadorInscricaoEstadual { get; set; }
        /// <summary>
        /// This is a private const shared by the attribute and the initializer. Attribute arguments
        /// must be compile-time constants, which is why it is a const and not a field.
        /// </summary>
        private const int ValorDefaultTipoPessoa = -1;
    }
}
