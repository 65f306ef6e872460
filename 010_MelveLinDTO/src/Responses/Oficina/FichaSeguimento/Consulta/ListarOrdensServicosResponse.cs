/*
 * One service order row. It holds an integer field for each service kind, a status code and
 * description, dates, mileage and invoice data.
 */
using System;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ListarOrdensServicosResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int ServicoExterno { get; set; }
        public int ServicoInterno { get; set; }
        public int ServicoRevisao { get; set; }
        public int ServicoGarantia { get; set; }
        /// <summary>
        /// Nullable, unlike the four service fields above it.
        /// </summary>
        public int? ServicoPmsScania { get; set; }
        public int? SituacaoOs { get; set; }
        public string DescSituacaoOs { get; set; }
        public DateTime DtaEmissao { get; set; }
        /// <summary>
        /// May be null, while DtaEmissao always holds a value.
        /// </summary>
        public DateTime? DtaEncerramento { get; set; }
        public int? NroVirada { get; set; }
        public int Kilometragem { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// long here, whereas ListarMovimentosResponse uses int? for NumeroNotaFiscal, so copying
        /// from this class to that one needs a narrowing conversion.
        /// </summary>
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public string Consultor { get; set; }
    }
}
