/*
 * Two data carriers. One is the reply to a client save, holding the saved code and a response
 * object. The other is the full record for storing a prospect client, with company, dealer,
 * seller, contact and delivery-address fields.
 */
using MelveLin.DTO.Models.Geral;
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Modelo para retorno do SalvarCliente 
    /// </summary>
    public class ManterDadosClienteRespostaModel
    {
        //Dados do cliente salvo
        public int CodigoCliente { get; set; }
        /// <summary>
        /// Starts as a new instance, so callers can fill it without checking for null.
        /// </summary>
        public RespostaDelphiModel Resposta { get; set; } = new RespostaDelphiModel();
    }

    /// <summary>
    /// Modelo para salvar informações de clientes prospects
    /// </summary>
    public class ClienteProspectModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroCliente { get; set; }
        public int? Categoria { get; set; }
        public string TipoCliente { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime DtaProcessamento { get; set; }
        public int CodigoUsuario { get; set; }
        public int Vendedor { get; set; }
        public string DDDTelefone { get; set; }
        public string Telefone { get; set; }
        /// <summary>
        /// The extension is numeric while the phone numbers are strings; an unset extension is 0.
        /// </summary>
        public int Ramal { get; set; }
        public string DDDCelular { get; set; }
        public string Celular { get; set; }
        public string CEP { get; set; }
        public string Nome { get; set; }
        public string TipoVia { get; set; }
        public string Endereco { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string UF { get; set; }
        public string EmailTrabalho { get; set; }
        public string EmailCasa { get; set; }
        public int Departamento { get; set; }
    }
}
