/*
 * Holds filter values for a consolidated query: the Empresa, Usuario and Revenda ids, an optional
 * ItemEstoque, several text filters, a date range and a SomenteMovimentados flag. DtaInicial and
 * DtaFinal are not nullable, so an unset date is DateTime.MinValue, not null.
 */
using System;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopApoioComprasConsolidadoFiltroModel
    {
        public int Empresa { set; get; }
        public int Usuario { set; get; }
        public int Revenda { set; get; }
        public string EmpresasRevendas { set; get; }
        public int? ItemEstoque { set; get; }
        public string ItemEstoquePub { set; get; }
        public string Grupo { set; get; }
        public string Categoria { set; get; }
        public string TipoTransacaoSaida { set; get; }
        public DateTime DtaInicial { set; get; }
        public DateTime DtaFinal { set; get; }
        public bool SomenteMovimentados { set; get; }
    }
}
