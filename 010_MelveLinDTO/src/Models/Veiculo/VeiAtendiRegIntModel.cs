/*
 * Carries a vehicle detail record and a vehicle list row that both pair a Placa with owner and
 * Empresa data. The two classes overlap but use different names and types for some of the same
 * fields.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAtendiRegIntDetalheModel
    {
        public int Empresa { get; set; }
        public string Placa { get; set; }
        public int Revenda { get; set; }
        public int Proprietario { get; set; }
        public string Cor { get; set; }
        public string Modelo { get; set; }
        public int Familia { get; set; }
        public string Situacao { get; set; }
        public int AnoModelo { get; set; }
        public char Combustivel { get; set; }
        public DateTime DataBolsa { get; set; }
        public decimal ValorPretendido { get; set; }
        /// <summary>
        /// AnoFabricacao is int here but string in VeiAtendiRegIntVeiculosModel, and mileage is KM
        /// here but Kilometragem there. Mapping between the two classes needs both a rename and a
        /// conversion.
        /// </summary>
        public int AnoFabricacao { get; set; }
        public string DesVeiculo { get; set; }
        public DateTime DataAquisicao { get; set; }
        public int KM { get; set; }
    }

    public class VeiAtendiRegIntVeiculosModel
    {
        public string Modelo { get; set; }
        public int AnoModelo { get; set; }
        public string AnoFabricacao { get; set; }
        public string Cor { get; set; }
        public string CorDesc { get; set; }
        public char Combustivel { get; set; }
        public string Placa { get; set; }
        public string Cadastro { get; set; }
        public DateTime DataAquisicao { get; set; }
        public int Kilometragem { get; set; }
        public int Cliente { get; set; }
        /// <summary>
        /// ProprietarioAtual is a non-nullable char, so an unset instance holds '\0'. The owner id
        /// itself is the separate int Proprietario.
        /// </summary>
        public char ProprietarioAtual { get; set; }
        public int Empresa { get; set; }
        public int Proprietario { get; set; }
    }
}
