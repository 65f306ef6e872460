/*
 * Three plain data shapes for an individual inventory adjustment. The result holds nullable
 * amounts and a warning text, and carries one VariavelDinamicaAjustarIndividual and one
 * ModalInfoAjusteModel. RealizaAjusteIndividualInventarioRequest uses the same two nested types,
 * as VariavelDinamica and InfoAjuste, so values from a result can be assigned straight into that
 * request. No member computes anything: every value is whatever the filler of the object sets.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class AjustarIndividualInventarioResult
    {
        /// <summary>
        /// Null here means no value was set. The non-nullable doubles of
        /// VariavelDinamicaAjustarIndividual read as 0 when unset instead.
        /// </summary>
        public Double? Valor { get; set; }

        public Double? BaseIcmsRetUnit { get; set; }

        public Double? ValorIcmsRetUnit { get; set; }

        public Double? ValorTotal { get; set; }

        public Double? TotalValorCmsRet { get; set; }

        public Double? TotalBaseIcmsRet { get; set; }

        public string MensagemAviso{ get; set; }

        public VariavelDinamicaAjustarIndividual VariavelDinamica { get; set; }

        public ModalInfoAjusteModel Modal { get; set; }
    }

    public class VariavelDinamicaAjustarIndividual
    {
        public double Valor { get; set; }

        public double ValorTotal { get; set; }

        public double ValorBaseIcmsRet { get; set; }

        public double ValorTotalBaseIcmsRet { get; set; }

        public double ValorIcmsRetAjuste { get; set; }

        public double TotalValorIcmsRet { get; set; }

        public double Qtde { get; set; }
    }

    public class ModalInfoAjusteModel
    {
        public double QtdeDisp { get; set; }
        public double QtdeAtual { get; set; }
        public double CustoAtual { get; set; }
        public double TotalAtual { get; set; }
        public double QtdeApos { get; set; }
        public double CustoApos { get; set; }
        public double TotalApos { get; set; }
        public double BaseIcmsRetAtual { get; set; }
        public double BaseIcmsRetTotalAtual { get; set; }
        public double ValorIcmsRetAtual { get; set; }
        public double ValorIcmsRetTotalAtual { get; set; }
        public double BaseIcmsRetApos { get; set; }
        public double BaseIcmsRetTotalApos { get; set; }
        public double ValorIcmsRetApos { get; set; }
        public double ValorIcmsRetTotalApos { get; set; }
    }
}
