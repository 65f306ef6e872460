/*
 * Holds an Autoshop client record. It has the required company and Revenda, an optional client
 * code, phone and mobile numbers with their own DDDs, documents, address parts, email, observation
 * and several flags. Most numeric and char fields are nullable, so an unset value can be told
 * apart from zero. Clone returns a field-by-field copy.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ClienteAutoshopModel : ICloneable
    {
        [Required()]
        public int Empresa { get; set; }
        [Required()]
        public int Revenda { get; set; }
        public int? Cliente { get; set; }
        public int TipoPessoa { get; set; }
        public int? PaisCelular { get; set; }
        public long? Telefone { get; set; }
        public int? DDD { get; set; }
        public long? Celular { get; set; }
        public int? DDDCelular { get; set; }
        public string CPFCNPJ { get; set; }
        public string Identidade { get; set; }
        public string InscricaoEstadual { get; set; }
        public int? CEP { get; set; }
        public string TipoVia { get; set; }
        public string UF { get; set; }
        public string Cidade { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string Nome { get; set; }
        public string Complemento { get; set; }
        public string EmailCasa { get; set; }
        public string Observacao { get; set; }
        public string CPF { get; set; }
        public string CNPJ { get; set; }
        public char? AceitaContatado { get; set; }
        public int? Categoria { get; set; }
        public int? EnderecoCobranca { get; set; }
        public char? EmiteNotasFiscais { get; set; }

        /// <summary>
        /// MemberwiseClone copies every field. All fields here are value types, nullable value
        /// types or immutable strings, so the copy shares nothing mutable with the original and can
        /// be edited independently.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
