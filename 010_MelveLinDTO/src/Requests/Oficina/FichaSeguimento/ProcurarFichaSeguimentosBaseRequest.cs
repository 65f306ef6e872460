/*
 * Search criteria in two layers. The base holds vehicle and sale-date filters, most of them
 * nullable so they can be left out. The derived request adds company, dealership, customer name
 * and an origin code. DataVendaInicial and DataVendaFinal are separate nullable bounds.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento
{
    public class ProcurarFichaSeguimentosBaseRequest
    {
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string PlacaAnterior { get; set; }
        public string Modelo { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        public string Cor { get; set; }
        public string TipoVeiculo { get; set; }
        public string Combustivel { get; set; }
        public DateTime? DataVendaInicial { get; set; }
        public DateTime? DataVendaFinal { get; set; }
        public bool ClientePropietario { get; set; }
        public int? Cliente { get; set; }
    }

    public class ProcurarFichaSeguimentosRequest : ProcurarFichaSeguimentosBaseRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeCliente { get; set; }
        public int? CodigoOrigem { get; set; }
        /// <summary>
        /// FiltrarEmpresaRevenda is true unless the caller explicitly sets it to false or null.
        /// </summary>
        public bool? FiltrarEmpresaRevenda { get; set; } = true;
    }
}
