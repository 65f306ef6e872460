/*
 * The search filters as they arrive in a request. The type has the same properties as
 * ParametrosPesquisarModel except Empresa and DataProcessamento, which the caller does not supply
 * here. Date filters are nullable Inicio/Fim pairs, so an open-ended range is expressed by leaving
 * one side null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaLicenciamento
{
    public class RequestPesquisarModel
    {

        #region * Propriedades *

        public int? Cliente { get; set; }
        public string? Chassi { get; set; }
        public DateTime? DataInicioLicenciamento { get; set; }
        public DateTime? DataFimLicenciamento { get; set; }
        public DateTime? DataInicioProximoIpva { get; set; }
        public DateTime? DataFimProximoIpva { get; set; }
        public DateTime? DataInicioInicioSeguro { get; set; }
        public DateTime? DataFimInicioSeguro { get; set; }
        public DateTime? DataInicioTerminoSeguro { get; set; }
        public DateTime? DataFimTerminoSeguro { get; set; }
        public DateTime? DataInicioVencimento { get; set; }
        public DateTime? DataFimVencimento { get; set; }
        /// <summary>
        /// Validation fails for a value of 8 or more characters; null is accepted by MaxLength.
        /// </summary>
        [MaxLength(7)]
        public string? Placa { get; set; }
        public bool VeiculoSemSeguro { get; set; }
        public bool MultasPagas { get; set; }
        public bool MultasNaoPagas { get; set; }
        public int? Condutor { get; set; }
        public string[]? SituacaoEstoqueVeiculo { get; set; }


        #endregion
    }
}
