/*
 * Inputs for PCC on billing: note totals and bases, the search filter, the dealership's PIS,
 * COFINS and CSLL rates, and the transaction-type flags that decide whether PIS and COFINS apply.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecFaturamentoPccModel
    {
        public decimal ValorTotalNota { get; set; }
        public decimal ValorNotaTributaPisCofins { get; set; }
        public decimal ValorBasePcc { get; set; }
        public decimal BasePisCofinsStPago { get; set; }
    }

    public class PecFiltroPesquisaFaturamentoPccModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataInicio { get; set; }
        public int Cliente { get; set; }
        public bool UsaClienteFaturamento { get; set; }
    }

    public class AliquotasPccRevendaModel
    {
        public decimal AliquotaPis { get; set; }
        public decimal AliquotaCofins { get; set; }
        public decimal AliquotaCsll { get; set; }
    }

    public class ParametrosPccFatTipoTransacaoModel
    {
        public char? CalculaPisCofins { get; set; }
        public char? IsentoPisCofinsPecas { get; set; }
        public char? ExcluirIcmsBasePisCofins { get; set; }
        public char? ExcluirFcpBasePisCofins { get; set; }
        /// <summary>
        /// CalculaPisCofins 'S' with IsentoPisCofinsPecas 'N' gives calculates true and exempt
        /// false; a null or non-'S' CalculaPisCofins makes the transaction exempt whatever the
        /// exemption flag holds.
        /// </summary>
        public bool TransacaoCalculaPisCofins => CalculaPisCofins == 'S';
        public bool TransacaoIsentaDePisCofins => IsentoPisCofinsPecas == 'S' || !TransacaoCalculaPisCofins;
    }
}
