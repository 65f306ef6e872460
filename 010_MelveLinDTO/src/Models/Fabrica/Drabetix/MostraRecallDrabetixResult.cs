/*
 * Result shapes for the recall lookup. ConsultaVeiculosDrabetixIntegracaoResult pairs the
 * deserialized VeiculoResultModel with DadosExtraVeiculoModel, and MostraRecallDrabetixResult
 * nests that pair beside flat year, model, plate and color fields. DadosExtraVeiculoModel keeps a
 * plate and a plating date from each of two sources side by side, all nullable.
 * AtualizarFichaSeguimentoDrabetixRequest carries a chassi, a plate and an optional date as update
 * input.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class ConsultaVeiculosDrabetixIntegracaoResult
    {
        public VeiculoResultModel Veiculo { get; set; }
        public DadosExtraVeiculoModel DadosEmplacamento { get; set; }
    }

    public class MostraRecallDrabetixResult
    {
        public ConsultaVeiculosDrabetixIntegracaoResult DadosDrabetix { get; set; }
        public int AnoFabricao { get; set; }
        public int AnoModelo { get; set; }
        public string Modelo { get; set; }
        public string Placa { get; set; }
        public string Cor { get; set; }
    }

    public class DadosExtraVeiculoModel
    {
        public string? PlacaDrabetix { get; set; }
        public DateTime? DataEmplacamentoDrabetix { get; set; }
        public string? PlacaBeltaro { get; set; }
        public DateTime? DataEmplacamentoBeltaro { get; set; }
    }
    public class AtualizarFichaSeguimentoDrabetixRequest
    {
        public string? Chassi { get; set; }
        public DateTime? DtaEmplacamento { get; set; }
        public string Placa { get; set; }
    }
}
