/*
 * Detail of one IdRetornoGarantia: dealer and consultant ids with names, the client document and
 * name, and the originating NroOs. It also holds the credit note type, number and date, linked
 * note numbers split into service and parts lists, and its ScaDadosGarantiaFechamentoItensResult
 * lines.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaFechamentoDetalheResult
	{
        public long IdRetornoGarantia { get; set; }

        public string? NroRrTitulo { get; set; }
        
        public int Revenda { get; set; }

        public string? NomeRevenda { get; set; }

        public int? Ano { get; set; }

        public int? Numero { get; set; }

        public int? Consultor { get; set; }

        public string? NomeConsultor { get; set; }

        public string? CpfCpnjCliente { get; set; }

        public string? NomeCliente { get; set; }

        public int? OrigemNroOs { get; set; }

        public string? TipoNotaCredito { get; set; }

        public long? NroNotaFiscalCredito { get; set; }

        public DateTime? DtaNotaCredito { get; set; }

        /// <summary>
        /// These lists may be null or empty, and nothing here tells the two apart.
        /// </summary>
        public List<long>? NroNotasFiscaisServicosVinculadas { get; set; }

        public List<long>? NroNotasFiscaisPecasVinculadas { get; set; }

        public List<ScaDadosGarantiaFechamentoItensResult>? Itens { get; set; }
    }
}
