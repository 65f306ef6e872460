/*
 * Full vehicle record covering model, dates, NFe entry data, pricing and costs. Only Veiculo,
 * DesVeiculo and Chassi carry [Required] and MaxLength, with caps of 20, 900 and 17 characters,
 * the same Chassi and DesVeiculo limits used in CaracteristicasVeiculoModel.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiVeiculoDadosModel
    {
        /// <summary>
        /// Empresa has no attribute, so unlike the three strings below it, it is never validated.
        /// </summary>
        public int Empresa { get; set; }

        [Required()]
        [MaxLength(20)]
        public string Veiculo { get; set; }

        [Required()]
        [MaxLength(900)]
        public string DesVeiculo { get; set; }

        [Required()]
        [MaxLength(17)]
        public string Chassi { get; set; }
        public int RevendaOrigem { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public char? Edicao { get; set; }
        public string DesCor { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public int DiasEst { get; set; }
        public string Combustivel { get; set; }
        public string Renavan { get; set; }
        /// <summary>
        /// NovoUsado and SitLocalizacao are non-nullable chars, so an unset value is '\0' rather
        /// than null.
        /// </summary>
        public char NovoUsado { get; set; }
        public string DesCategoria { get; set; }
        public int Categoria { get; set; }
        public string Identificacao { get; set; }
        public string Observacao { get; set; }
        public string TipoPintura { get; set; }
        public decimal ValorVenda { get; set; }
        public char SitLocalizacao { get; set; }
        public string DesSituacao { get; set; }
        public string Situacao { get; set; }
        /// <summary>
        /// DataFatura through DataFim are DateTime?, so each can stay null independently.
        /// </summary>
        public DateTime? DataFatura { get; set; }
        public DateTime? DataEntrada { get; set; }
        public DateTime? DataVenda { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public float NrComunicacao { get; set; }
        public string Localizacao { get; set; }
        public int Portas { get; set; }
        public string Pacote { get; set; }
        /// <summary>
        /// EmpresaNFeEntrada, RevendaNFeEntrada, NumeroNFeEntrada, SerieNFeEntrada and
        /// TipoTransacaoNFeEntrada together describe one entry invoice; NumeroNFeEntrada is a long.
        /// </summary>
        public int EmpresaNFeEntrada { get; set; }
        public int RevendaNFeEntrada { get; set; }
        public long NumeroNFeEntrada { get; set; }
        public int Contador { get; set; }
        public string SerieNFeEntrada { get; set; }
        public string TipoTransacaoNFeEntrada { get; set; }
        public string Opcionais { get; set; }
        public string ItensSerie { get; set; }
        public int? Pedido { get; }
        public decimal ValorPresente { get; }
        public decimal Frete { get; set; }
        public decimal Seguro { get; set; }
        public decimal PrecoReposicao { get; set; }
        /// <summary>
        /// PerPrecoMinimo is the only nullable decimal among the pricing fields; Frete, Seguro,
        /// PrecoReposicao and PercentualLucro read 0 when unset.
        /// </summary>
        public decimal? PerPrecoMinimo { get; set; }
        public string Formula { get; set; }
        public decimal PercentualLucro { get; set; }
    }
}
