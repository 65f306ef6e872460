/*
 * Data preloaded before an evaluation: optional model data, the vehicle type id and description,
 * and a validity date.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class PreCarregamentoAvaliacaoModel
    {
        public DadosPreAvaliacao? DadosVeiModelo { get; set; }
        public string TipoVeiculoDesc { get; set; }
        public int IdTipoVeiculo { get; set; }
        public DateTime DtaValidade { get; set; }
    }
}
