/*
 * One vehicle search result with identification, plates, make and model, years and a first-sale
 * date. Empresa, the years and the date are nullable, so missing values stay null.
 */
using System;
namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class PesquisarResponse
    {
        public int? Empresa { get; set; }
        public string Chassi { get; set; }
        public string Identificacao { get; set; }
        public string Placa { get; set; }
        public string PlacaAnterior { get; set; }
        public string Marca { get; set; }
        public string Modelo { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        /// <summary>
        /// VeiculoTestDrive is a string rather than a bool.
        /// </summary>
        public string VeiculoTestDrive { get; set; }
        public DateTime? DtaPrimeiraVenda { get; set; }
        public string CorVeiculo { get; set; }
        public string Contrato { get; set; }
    }
}
