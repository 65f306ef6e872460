/*
 * Filter values for a search. This type has the same properties as RequestPesquisarModel plus a
 * required-style int Empresa and a DataProcessamento date. Most filters come as DataInicio/DataFim
 * pairs of nullable dates, so either bound of a range can be left empty independently. The three
 * booleans default to false, and the string array may be null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaLicenciamento
{
    public class ParametrosPesquisarModel
    {
        #region * Propriedades *
        public int Empresa { get; set; }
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
        /// MaxLength rejects a string longer than 7 characters during validation, for example an
        /// 8-character value. A null Placa passes.
        /// </summary>
        [MaxLength(7)]
        public string? Placa { get; set; }
        public bool VeiculoSemSeguro { get; set; }
        public bool MultasPagas { get; set; }
        public bool MultasNaoPagas { get; set; }
        public int? Condutor { get; set; }
        /// <summary>
        /// An array rather than a single value, so several values can be sent at once; null and an
        /// empty array are distinct states.
        /// </summary>
        public string[]? SituacaoEstoqueVeiculo { get; set; }
        public DateTime? DataProcessamento { get; set; }

        #endregion
    }
}
