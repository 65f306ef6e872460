/*
 * One result row of the search. It combines Cliente, vehicle, insurance and fine values in a flat
 * shape. The insurance and fine fields are nullable, so a row without them keeps nulls rather than
 * zeros or MinValue dates.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaLicenciamento
{
    public class ResponsePesquisaModel
    {
        #region * Propriedades *
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string Chassi { get; set; }
        public DateTime? DataVencLicenciamento { get; set; }
        public DateTime? DataProximoIpva { get; set; }
        public string Placa { get; set; }
        public DateTime? DataInicioSeguro { get; set; }
        public DateTime? DtaFimSeguro { get; set; }
        /// <summary>
        /// Validation rejects a SerieMulta longer than 25 characters; null passes.
        /// </summary>
        [MaxLength(25)]
        public string? SerieMulta { get; set; }
        public DateTime? DataVencMulta { get; set; }
        public decimal? ValorMulta { get; set; }
        public string? SituacaoMulta { get; set; }
        public string CorVeiculo { get; set; }
        public string NroApolice { get; set; }
        public decimal? ValorFranquia { get; set; }
        public int? Seguradora { get; set; }
        public string NomeSeguradora { get; set; }


        #endregion
    }
}
