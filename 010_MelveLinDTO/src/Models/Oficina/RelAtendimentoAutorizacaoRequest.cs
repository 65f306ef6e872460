/*
 * Input and data sections for an attendance authorization report. The request names Empresa,
 * Revenda, Contato and Cliente. Three result classes hold the company header with its CNPJ and
 * state registration, the client's address and phone, and the vehicle with its contact date and
 * seller name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RelAtendimentoAutorizacaoRequest
    {
        [Required(ErrorMessage = "Informe o campo Empresa")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "Informe o campo Revenda")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "Informe o campo Contato")]
        public long Contato { get; set; }

        [Required(ErrorMessage = "Informe o campo Cliente")]
        public int Cliente { get; set; }
    }

    public class RelAutorizacaoDadosIniciais
    {
        public string RazaoSocial { get; set; }

        public string Endereco { get; set; }

        /// <summary>
        /// Numero is an int, so a building number containing letters cannot be held here.
        /// </summary>
        public int Numero { get; set; }

        public string Cidade { get; set; }

        public string CNPJ { get; set; }

        public string InscricaoEstadual { get; set; }

        public long Contato { get; set; }
    }

    public class RelAutorizacaoDadosCliente
    {
        public int Cliente { get; set; }

        public string Nome { get; set; }

        public string Logradouro { get; set; }

        public string Complemento { get; set; }

        public string Bairro { get; set; }

        /// <summary>
        /// Cep, Ramal, DDD and Telefone are plain ints, so leading zeros are not kept and an absent
        /// value reads as 0.
        /// </summary>
        public int Cep { get; set; }

        public string Municipio { get; set; }

        public string UF { get; set; }

        public int Ramal { get; set; }

        public int DDD { get; set; }

        public int Telefone { get; set; }
    }

    public class RelAutorizacaoDadosVeiculo
    {
        public string Chassi { get; set; }

        public string Modelo { get; set; }

        public string CodFrota { get; set; }

        public string Placa { get; set; }

        public int Km { get; set; }

        public int AnoFabricacao { get; set; }

        public int AnoModelo { get; set; }

        public string DesCor { get; set; }

        public string DesModelo { get; set; }

        /// <summary>
        /// The contact date travels with the vehicle section rather than with the header.
        /// </summary>
        public DateTime DtaContato { get; set; }

        public string NomeVendedor { get; set; }
    }
}
