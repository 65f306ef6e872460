/*
 * Holds PIS and COFINS bases and values for one item, keyed by the seven item columns.
 * FatMovimentoServicoModel declares no members.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoServicoModel
    {
    }
    public class AtualizaImpostoServicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int Contador { get; set; }
        public int Ordem { get; set; }
        /// <summary>
        /// These amounts are double, unlike the decimal amounts in the other models here, so a
        /// value such as 0.1 is stored only approximately.
        /// </summary>
        public double ValPis { get; set; }
        public double ValCofins { get; set; }
        public double BasePis { get; set; }
        public double BaseCofins { get; set; }
    }
}
