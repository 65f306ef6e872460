/*
 * Response returned when a proposal is initialized, flattening into one object the proposal header
 * (seller, department, situation, issue date), the client and phone data, the vehicle data and the
 * VD-suffixed sale values. Non-nullable members such as DataEmissao, AnoFab or Categoria take
 * their type defaults when not filled, while nullable ones stay null. The last members carry an
 * alert message and the data for an advances modal, whose item type comes from the CRM models
 * namespace.
 */
using MelveLin.DTO.Models.CRM;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ReturnInicializaProposta
    {
        public int Proposta { get; set; }
        public int Vendedor { get; set; }
        public int Departamento { get; set; }
        public string Situacao { get; set; }
        /// <summary>
        /// Situacao holds the situation text and CodigoSituacao its code as an int, whereas
        /// VeiPropostaGeralModel keeps the same-named code as a single char.
        /// </summary>
        public int CodigoSituacao { get; set; }
        public DateTime DataEmissao { get; set; }
        public int FormaContato { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        /// <summary>
        /// Only one area code is held for both Telefone and Celular, unlike ClienteContatoModel,
        /// which keeps a separate area code for each number.
        /// </summary>
        public int? DDD { get; set; }
        public long? Telefone { get; set; }
        public int? Ramal { get; set; }
        public long? Celular { get; set; }
        public string CodVeiculo { get; set; }
        public string Modelo { get; set; }
        public char? ED { get; set; }
        public string Cor { get; set; }
        public int AnoFab { get; set; }
        public int AnoMod { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string CodFiname { get; set; }
        public char? NovoUsado { get; set; }
        public int Categoria { get; set; }
        public char? Combustivel { get; set; }
        public char? TipoVenda { get; set; }
        public string Observacoes { get; set; }
        public string ObservacoesInterna { get; set; }
        public int? KmMedia { get; set; }
        public string OrdemCompra { get; set; }
        public string Catalogo { get; set; }
        public string BancoPedido { get; set; }
        public int? TipoUso { get; set; }
        public int? Pedido { get; set; }
        /// <summary>
        /// The VD money and percentage values use double, so they carry binary floating-point
        /// rounding rather than exact decimal cents.
        /// </summary>
        public double? PrecoPublicoVD { get; set; }
        public double? ValorDescontoVD { get; set; }
        public double? PercDescontoVd { get; set; }
        public double? ValorComissaoVd { get; set; }
        public double? PercComissaoVd { get; set; }
        public double? ValorCortesiaVd { get; set; }
        public string NumeroProcessoVd { get; set; }
        public long? NumeroNFVd { get; set; }
        public int? SegmentoVd { get; set; }
        public string Observacao1Vd { get; set; }
        public string Observacao2Vd { get; set; }
        public DateTime? DtaBaixaFabricaVd { get; set; }
        public DateTime? DtaRecebimentoVd { get; set; }
        public DateTime? DtaEntregaVd { get; set; }
        public DateTime? DtaCreditoVd { get; set; }
        public string Comentarios { get; set; }
        public string MensagemAlerta { get; set; }
        /// <summary>
        /// The flag and the list are independent members; the list may be null whether or not the
        /// flag is true.
        /// </summary>
        public bool AbreModalAdiantamentos { get; set; }
        public List<DadosPreviosAdiantamentos> DadosPreviosModalAdiantamentos { get; set; }
    }
}
