/*
 * Three monthly counter-sales series, revenue, gross profit and gross-profit percentage, each
 * created empty so values can be appended straight away.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class FaturamentoVsLucroBrutoEmVendasBalcaoModel
    {
        public List<VendaMensalModel> Faturamento { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> LucroBruto { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> PercentualLucroBruto { get; set; } = new List<VendaMensalModel>();
    }
}
