/*
 * Models one stock vehicle for output. Database character flags (NovoBD, ReservadoBD, PedidoBD)
 * are hidden from JSON and turned into bool properties. Cost and pricing fields are hidden as
 * well, so the JSON carries only the listing data. The revenda field is renamed, and the
 * collections and Disponibilidade are created up front so they start non-null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Veiculo
{
    public class VeiVeiculoEstoqueModel
    {
        public string Veiculo { get; set; }
        public string PedidoFabrica { get; set; }
        [JsonIgnore]
        public char NovoBD { get; set; }
        /// <summary>
        /// True only when NovoBD is 'N'. For example, 'N' gives true, while 'U' or an unset '\0'
        /// gives false. Unlike NovoBD, this property is serialized.
        /// </summary>
        public bool Novo { get { return NovoBD == 'N'; } }
        public string Chassi { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        [JsonIgnore]
        public char ReservadoBD { get; set; }
        /// <summary>
        /// True only for 'S'. It is also hidden, so the reservation state never reaches the JSON.
        /// </summary>
        [JsonIgnore]
        public bool Reservado { get { return ReservadoBD == 'S'; } }

        public string Modelo { get; set; }
        public string DescricaoModelo { get; set; }
        public decimal? PrecoPublico { get; set; }
        public long Quilometragem { get; set; }
        [JsonIgnore]
        public DateTime? DtaFimReserva { get; set; }
        public string DescricaoCor { get; set; }
        public string RazaoSocialRevenda { get; set; }
        [JsonIgnore]
        public DateTime? DtaVenda { get; set; }
        /// <summary>
        /// Non-nullable, so it holds DateTime.MinValue when not loaded.
        /// </summary>
        [JsonIgnore]
        public DateTime DtaInicioCorrecao { get; set; }

        [JsonIgnore]
        public DateTime DtaFatFabrica { get; set; }

        [JsonIgnore]
        public DateTime DtaEntrada { get; set; }

        [JsonIgnore]
        public string Pacote { get; set; }

        public int Empresa { get; set; }

        public string DescricaoMarca { get; set; }

        public string DescricaoFamilia { get; set; }

        public string DescricaoCombustivel { get; set; }

        public string Placa { get; set; }

        /// <summary>
        /// Written to JSON under the key "Revenda".
        /// </summary>
        [JsonProperty("Revenda")]
        public int RevendaOrigem { get; set; }

        /// <summary>
        /// Created up front so Descricao and Cor can be set without a null check.
        /// </summary>
        public VeiVeiculoEstoqueDisponibilidadeModel Disponibilidade { get; set; } = new VeiVeiculoEstoqueDisponibilidadeModel();

        /// <summary>
        /// Starts empty, so an unfilled list is written as [] rather than null.
        /// </summary>
        public List<string> DescricaoOpcionais { get; set; } = new List<string>();

        public string DescricaoSituacao { get; set; }

        public string Localizacao { get; set; }

        public int DiasEstoque { get; set; }

        /// <summary>
        /// From here the pricing and cost fields are hidden, so they stay on the server side of
        /// serialization.
        /// </summary>
        [JsonIgnore]
        public decimal? PrecoConcessionaria { get; set; }

        [JsonIgnore]
        public decimal PercentualLucro { get; set; }

        [JsonIgnore]
        public char? EdicaoModelo { get; set; }

        [JsonIgnore]
        public char? TipoPintura { get; set; }

        [JsonIgnore]
        public decimal? FreteVenda { get; set; }

        [JsonIgnore]
        public decimal? ValSeguro { get; set; }

        [JsonIgnore]
        public int FormulaCusteio { get; set; }

        [JsonIgnore]
        public decimal ValCompra { get; set; }

        [JsonIgnore]
        public int? Proposta { get; set; }

        [JsonIgnore]
        public char PedidoBD { get; set; }
        /// <summary>
        /// True only for 'S' and hidden from JSON, like Reservado.
        /// </summary>
        [JsonIgnore]
        public bool Pedido { get { return PedidoBD == 'S'; } }
        public long FotoCapa { get; set; }
        /// <summary>
        /// Starts empty, like DescricaoOpcionais.
        /// </summary>
        public List<long> FotosVeiculo { get; set; } = new List<long>();
    }

    public class VeiVeiculoEstoqueDisponibilidadeModel
    {
        public string Descricao { get; set; }
        public string Cor { get; set; }
    }
}
