/*
 * Carries vehicle attributes, plus single purchase and sale dates, as filters for a bonus lookup.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class FiltrosBuscaDadosBonusModel
    {
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public char? Edicao { get; set; }
        public string Pacote { get; set; }
        public DateTime DataCompra { get; set; }
        public DateTime DataVenda { get; set; }

        public int Empresa { get; set; }
        public int AnoFab { get; set; }
        public int AnoMod { get; set; }
        public int Portas { get; set; }
        /// <summary>
        /// Bonus is a string here but an int in BonusVeiculoModel, and AnoFab, AnoMod and Portas
        /// are non-nullable, so they default to 0.
        /// </summary>
        public string Bonus { get; set; }
        public int Tipo { get; set; }
    }
}
