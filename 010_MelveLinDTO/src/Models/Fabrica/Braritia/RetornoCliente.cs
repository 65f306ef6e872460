/*
 * Holds one customer record: a numeric Id, a CpfCnpj, a main address, phone, mobile, email and a
 * Cadastro timestamp.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class RetornoCliente
    {
        public Int64 Id { get; set; }
        public String CpfCnpj { get; set; }
        public String Cep { get; set; }
        public String TipoLogradouro { get; set; }
        public String Logradouro { get; set; }
        public String Complemento { get; set; }
        public String Bairro { get; set; }
        public String Cidade { get; set; }
        public String Estado { get; set; }
        /// <summary>
        /// The Cobranca fields repeat the main address layout field for field, and each is set on
        /// its own, so nothing here copies the main address into them.
        /// </summary>
        public String CepCobranca { get; set; }
        public String TipoLogradouroCobranca { get; set; }
        public String LogradouroCobranca { get; set; }
        public String ComplementoCobranca { get; set; }
        public String BairroCobranca { get; set; }
        public String CidadeCobranca { get; set; }
        public String EstadoCobranca { get; set; }
        public String Telefone { get; set; }
        public String Celular { get; set; }
        public String Email { get; set; }
        public DateTime Cadastro { get; set; }
    }
}
