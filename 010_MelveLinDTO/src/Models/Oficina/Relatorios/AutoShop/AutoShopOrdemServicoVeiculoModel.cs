/*
 * Holds vehicle values, member for member the same as AutoShopOrcamentoVeiculoModel. Numbers read
 * as 0 when unset, and Cor and DescricaoMotor are the only strings not marked nullable.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrdemServicoVeiculoModel
    {
        public string? Versao { get; set; }

        public int AnoFabricacao { get; set; }

        public int AnoModelo { get; set; }

        public long Km { get; set; }

        public string? Combustivel { get; set; }

        public string? Chassi { get; set; }

        public string? Modelo { get; set; }

        public string? DesModelo { get; set; }

        public string? Marca { get; set; }

        public string? Placa { get; set; }

        public string Cor { get; set; }

        public int Vendedor { get; set; }

        public string DescricaoMotor { get; set; }
    }
}
