/*
 * Content of a WhatsApp message for a client. DadosCelularCliente splits the phone into country,
 * area code and number. MensagemWhatsAppModel gathers title, greeting, service and part lines,
 * payments and closing notes. RetornoWhatsAppModel reports success and a URL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class DadosCelularCliente
    {

        public int CodigoCliente { get; set; }
        public int? PaisCelular { get; set; }
        public int? DDDCelular { get; set; }
        public long? NumeroCelular { get; set; }
    }
    public class MensagemWhatsAppModel
    {
        public DadosCelularCliente dadosCelularCliente { get; set; }

        /// <summary>
        /// Text fields start empty and the lists start as empty collections, so a new message can
        /// be filled by adding items without null checks.
        /// </summary>
        public string Titulo { get; set; } = "";

        public string Saudacao { get; set; } = "";

        public List<ProdutoServicoWhatsappModel> Servicos { get; set; } = new List<ProdutoServicoWhatsappModel>();

        public List<ProdutoServicoWhatsappModel> Pecas { get; set; } = new List<ProdutoServicoWhatsappModel>();

        public List<PagamentoWhatsappModel> Pagamentos { get; set; } = new List<PagamentoWhatsappModel>();

        public string ObservacoesFinalMensagem { get; set; } = "";

        /// <summary>
        /// The phone data passed in is stored as given, including null.
        /// </summary>
        public MensagemWhatsAppModel(DadosCelularCliente _dadosCelularCliente)
        {
            this.dadosCelularCliente = _dadosCelularCliente;
        }
    }
    public class ProdutoServicoWhatsappModel
    {
        public String Codigo { get; set; }
        public String Descricao { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        /// <summary>
        /// Only ValorDesconto is nullable; ValorDescontoFranquia and the other amounts read 0 when
        /// unset.
        /// </summary>
        public double? ValorDesconto { get; set; }
        public double ValorDescontoFranquia { get; set; }
        public double ValorTotal { get; set; }
        /// <summary>
        /// A plain char, so it reads '\0' until set.
        /// </summary>
        public char Aprovado { get; set; }
    }
    public class PagamentoWhatsappModel
    {
        public String Descricao { get; set; }
        public double Valor { get; set; }
    }

    public class RetornoWhatsAppModel
    {
        public bool Sucesso { get; set; }
        public String Url { get; set; }
    }
}
