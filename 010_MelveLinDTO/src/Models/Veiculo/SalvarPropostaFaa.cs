/*
 * Defines the payloads for saving a proposal and its negotiation. SalvarPropostaFaa gathers
 * vehicle, client, contact, direct-sale and SalesForce data and nests a SalvarNegociacaoFaa.
 * NegociacaoFaaRequest carries the inputs for a negotiation on one vehicle, and
 * RetornaNegociacaoFAA returns the Empresa, Revenda, Proposta, Negociacao and Chassi of a
 * negotiation. Within this file, only TipoVenda carries validation attributes.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SalvarPropostaFaa
    {
        // Aba Veículo
        public char? Combustivel { get; set; }
        public int CategoriaVeiculo { get; set; }
        public bool TemAutorizacaoVenda { get; set; }
        /// <summary>
        /// Edicao is a CRM Value object here, while other models in this namespace hold the edition
        /// as char? or string, so values must be converted when copied between them.
        /// </summary>
        public MelveLin.DTO.Models.CRM.Value Edicao { get; set; }
        public string Cor { get; set; }
        public string Concessionaria { get; set; }
        public int? Motivo { get; set; }
        /// <summary>
        /// The list has no initializer, so it stays null when the caller omits it and must be
        /// checked before iterating.
        /// </summary>
        public List<PropostaAvaliacaoModel> Avaliacao { get; set; }
        public char? NovoUsado { get; set; }
        public string BancoPedido { get; set; }
        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so TipoVenda accepts exactly one
        /// of 'D', 'F' or 'N'. A value such as 'd' or 'X' fails with the message listing the three
        /// meanings. A null value passes the pattern check but fails [Required].
        /// </summary>
        [Required]
        [RegularExpression("[DFN]", ErrorMessage = "D -> Venda Direta  F -> Frotista N -> " +
            "Normal")]
        public char? TipoVenda { get; set; }
        public char? Situacao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public string MotivoCompra { get; set; }
        public string Modelo { get; set; }
        public bool IncluirNovaProposta { get; set; }
        public int Departamento { get; set; }
        public int? NroPedido { get; set; }
        public int FormaContato { get; set; }
        public int FormaContatoLoginAutomatico { get; set; }
        public string Chassi { get; set; }

        public bool IncluirVeiculoMesmaCarecteristicas { get; set; }
        public bool BronzeFil { get; set; }
        public int? TipoUsoVeiculo { get; set; }
        public int? KmMedia { get; set; }
        /// <summary>
        /// The direct-sale amounts and percentages are double rather than decimal, so a value such
        /// as 0.1 is held approximately.
        /// </summary>
        public double? VlrCortesiaVD { get; set; }
        public double? PerComissaoVD { get; set; }
        public bool VeiculoPremiacao { get; set; }
        public string Comentarios { get; set; }
        /// <summary>
        /// DtaEmissao is not nullable, so an omitted value arrives as DateTime.MinValue, while the
        /// VD dates below stay null.
        /// </summary>
        public DateTime DtaEmissao { get; set; }
        public double? NroNFVD { get; set; }
        public double? VlrComissaoVD { get; set; }
        public double? PerDescontoVD { get; set; }
        public double? VlrDescontoVD { get; set; }
        public double? PrecoPublicoVD { get; set; }
        public DateTime? DataCreditoVD { get; set; }
        public DateTime? DataEntregaVD { get; set; }
        public DateTime? DataChegadaVD { get; set; }
        public DateTime? DataBaixaVD { get; set; }
        public int? RelacMH { get; set; }
        public int? ClienteUsuarioMH { get; set; }
        public string MemoObs { get; set; }
        public string MemoObservacaoInterna { get; set; }
        public string OrdemCompraCliente { get; set; }
        public string ModeloMoto { get; set; }
        public string Marca { get; set; }
        public string NumeroProcessoVD { get; set; }
        public long? NumeroNFVd { get; set; }
        public int? SegmentoVD { get; set; }
        public string Observacao1VD { get; set; }
        public string Observacao2VD { get; set; }
        /// <summary>
        /// Holds the nested negotiation payload; it is null when absent.
        /// </summary>
        public SalvarNegociacaoFaa Negociacao { get; set; }
        public string DesSituacao { get; set; }
        public string Placa { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public int? DDD { get; set; }
        public long? Telefone { get; set; }
        public int? Ramal { get; set; }
        public long? Celular { get; set; }
        public bool CheckboxEntrega { get; set; }
        /// <summary>
        /// AceitaSMS through RecebeEmail are strings rather than bools, and their accepted values
        /// are not constrained here.
        /// </summary>
        public string AceitaSMS { get; set; }
        public string AceitaWhatsApp { get; set; }
        public string AceitaContatado { get; set; }
        public string RecebeEmail { get; set; }
        public string PerguntaConfirmaNovaProposta { get; set; }
        public int? ModalidadeVendaLorneren { get; set; }
        public int? QtdParcelas { get; set; }
        /// <summary>
        /// The tab flags sit beside three separate SalesForce payloads; any of those payloads may
        /// be null when not sent.
        /// </summary>
        public bool AbaSalesforceVisivel { get; set; }
        public bool AbaSalesforceHabilitada { get; set; }
        public RenSalesPedidoModel DadosSalesForce { get; set; }
        public ChrSalesAtendimentoModel DadosSalesForceChr { get; set; }
        public DadosSalesForceFordModel DadosSalesForceFord { get; set; }
    }

    public class NegociacaoFaaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Cliente { get; set; }
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        /// <summary>
        /// NovoUsado and Edicao are nullable here, so null means the value was not given.
        /// </summary>
        public char? NovoUsado { get; set; }
        public string PerguntaNegociacao { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public char? Edicao { get; set; }
        public string Catalogo { get; set; }
        /// <summary>
        /// The years and door count are plain ints, so an omitted value binds as 0.
        /// </summary>
        public int AnoFab { get; set; }
        public int AnoMod { get; set; } 
        public int QtdPortas { get; set; }
    }

    /// <summary>
    /// Returns only the key fields of a negotiation together with its chassis.
    /// </summary>
    public class RetornaNegociacaoFAA
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public string Chassi { get; set; }
    }
}
