/*
 * Defines two shapes: a small request holding two ints, a text code and a client number, and a
 * larger payload built on BaseResultModel that carries a customer record with nested
 * TelefoneResultModel, EnderecoResultModel and RedeResultModel lists.
 */
using MelveLin.DTO.Results.Geral;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Geral
{
    public class ReshopCadastraClienteRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string CodigoLoja { get; set; }
        public int CodigoCliente { get; set; }
    }

    public class ReshopCadastraClientePayload : BaseResultModel
    {
        /// <summary>
        /// Creates all three lists empty so items can be added at once without null checks.
        /// </summary>
        public ReshopCadastraClientePayload()
        {
            Enderecos = new List<EnderecoResultModel>();
            Redes = new List<RedeResultModel>();
            Telefones = new List<TelefoneResultModel>();
        }

        /// <summary>
        /// Nullable, so an absent Id stays distinct from zero.
        /// </summary>
        public int? Id { get; set; }
        public string CodigoLoja { get; set; }        
        public string Documento { get; set; }
        public string Categoria { get; set; }
        public string Nome { get; set; }
        public string Documento2 { get; set; }
        /// <summary>
        /// DataNascimento is not nullable, so if unset it holds DateTime.MinValue.
        /// </summary>
        public DateTime DataNascimento { get; set; }
        public Genero Sexo { get; set; }
        public MaritalState EstadoCivil { get; set; }
        public string Profissao { get; set; }
        public bool Fidelizado { get; set; }
        public string Detail1 { get; set; }
        public string Detail2 { get; set; }
        public bool AtualizacaoCampanha { get; set; }
        public bool SaveByCustomer { get; set; }        
        public List<TelefoneResultModel> Telefones { get; set; }
        public List<EnderecoResultModel> Enderecos { get; set; }
        public List<RedeResultModel> Redes { get; set; }
        public string Pin { get; set; }
    }
}
