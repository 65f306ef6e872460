/*
 * Holds flat header values for a printed report about one machine and its engine, with no logic.
 * The nullable numbers and DtaAprovacao let a missing value stay null instead of becoming zero.
 * Logo carries raw bytes just as they are assigned.
 */
using System;

namespace MelveLin.DTO.Models.Oficina.RelatorioImprOs
{
    public class DadosCabecalhoModel
    {
        public int NroRelatorio { get; set; }
        public int NroOs { get; set; }
        public string NomeEmpresa { get; set; }
        public string Proprietario { get; set; }
        public string Cidade { get; set; }
        public string LocalInspecao { get; set; }
        public string Mecanico { get; set; }
        public string ContatoCliente { get; set; }
        public string MaquinaMarca { get; set; }
        public string MaquinaModelo { get; set; }
        public string MaquinaSerie { get; set; }
        /// <summary>
        /// MaquinaHorimetro and MotorHorimetro are nullable ints, so a missing reading is null
        /// rather than 0.
        /// </summary>
        public int? MaquinaHorimetro { get; set; }
        public string MotorMarca { get; set; }
        public string MotorModelo { get; set; }
        public string MotorSerie { get; set; }
        public int? MotorHorimetro { get; set; }
        public string RetiradaLeituraMatris { get; set; }
        public string ObsLeituraMatris { get; set; }
        public string InterpretadoLeituraMatris { get; set; }
        public string DetalheLeituraMatris { get; set; }
        public string EnviaLeituraMatrisCliente { get; set; }
        public string ObsEnvioLeitura { get; set; }
        public string AnaliseOleo { get; set; }
        public string DetalheAnaliseOleo { get; set; }
        /// <summary>
        /// HoraTrabalhada and TempoDeslocamento are nullable doubles, so fractions are kept.
        /// KmPercorrida is a nullable whole number.
        /// </summary>
        public double? HoraTrabalhada { get; set; }
        public double? TempoDeslocamento { get; set; }
        public int? KmPercorrida { get; set; }
        public byte[] Logo { get; set; }
        public DateTime? DtaAprovacao { get; set; }
    }
}
