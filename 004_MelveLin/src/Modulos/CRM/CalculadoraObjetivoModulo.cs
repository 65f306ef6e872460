/*
 * Turns a sales objective and dealer percentage rates into rounded target counts for each
 * sales-funnel stage. Most figures are derived from the total number of attendances, which is
 * ObjtVendas divided by the conversion rate, times 100. Financing and the remaining client share
 * are computed from the inputs alone. When DNConversao has no value, the model is returned with
 * its default values.
 */
using MelveLin.DTO.Models.CRM;
using System;

namespace MelveLin.Modulos.CRM
{
    public class CalculadoraObjetivoModulo
    {
        public CalculadoraObjetivoFAAModel FAACalculadoraObjetivos(CalculadoraObjtENtrada pFiltro)
        {
            // Although it is reassigned before each use, Cem holds 100 throughout and turns
            // percentage rates into fractions.
            float Cem = 100;
            float? Result = 0;
            float? FPV_TOTAL_ATENDIMENTO;
            float? FPV_ACP;
            float? FPV_CO;
            float? FPV_CE;
            float? FPV_CR;
            float? FPV_LN;
            float? FPV_TD;
            float? FPV_NEG;
            float FPV_FINANCIAMENTO;
            float CLIENTE_ESP;
            float? FPV_CNP;

            CalculadoraObjetivoFAAModel Calculadora = new CalculadoraObjetivoFAAModel();

            if (pFiltro.DNConversao.HasValue)
            {
                // Example: an objective of 20 sales at a 10 percent conversion gives 20 / 10 * 100
                // = 200 attendances. With DNClienteProp 30, FPV_ACP is then 200 * 30 / 100 = 60.
                Result = pFiltro.ObjtVendas / pFiltro.DNConversao;
                Cem = 100;
                FPV_TOTAL_ATENDIMENTO = Result * Cem;

                Result = FPV_TOTAL_ATENDIMENTO * pFiltro.DNClienteProp;
                Cem = 100;
                FPV_ACP = Result / Cem;

                Result = FPV_TOTAL_ATENDIMENTO * pFiltro.DNClienteOfi;
                Cem = 100;
                FPV_CO = Result / Cem;

                // Attendances for the share not taken by the three client-origin rates, with no
                // division by Cem afterwards.
                Result = (FPV_TOTAL_ATENDIMENTO * (1 - ((pFiltro.DNClienteProp + pFiltro.DNClienteOfi + pFiltro.DNClienteRet) / 100)));
                FPV_CE = Result;

                Result = FPV_TOTAL_ATENDIMENTO * pFiltro.DNClienteRet;
                Cem = 100;
                FPV_CR = Result / Cem;

                Result = FPV_TOTAL_ATENDIMENTO * pFiltro.DNLevNecessidades;
                Cem = 100;
                FPV_LN = Result / Cem;

                Result = FPV_TOTAL_ATENDIMENTO * pFiltro.DNTestDrive;
                Cem = 100;
                FPV_TD = Result / Cem;

                Result = FPV_TOTAL_ATENDIMENTO * pFiltro.DNNegoc;
                Cem = 100;
                FPV_NEG = Result / Cem;

                // Based on the sales objective itself rather than on the attendances.
                FPV_FINANCIAMENTO = (pFiltro.ObjtVendas * pFiltro.DNFinanciamento) / 100;

                // The same remaining share, expressed as a percentage.
                CLIENTE_ESP = (1 - ((pFiltro.DNClienteProp + pFiltro.DNClienteOfi + pFiltro.DNClienteRet) / 100)) * 100;

                // FPV_ACP divided by the rate taken as a percentage: 60 at DNTaxaComp 50 gives 60
                // / 50 * 100 = 120.
                Result = FPV_ACP / pFiltro.DNTaxaComp;
                Cem = 100;
                FPV_CNP = Result * Cem;

                // Math.Round on a decimal rounds midpoints to the even neighbour, so 2.5 becomes 2
                // and 3.5 becomes 4.
                Calculadora.FpvTotalAtendimento = (Int32)Math.Round((decimal)FPV_TOTAL_ATENDIMENTO);
                Calculadora.FpvAcp = (Int32)Math.Round((decimal)FPV_ACP);
                Calculadora.FpvCo = (Int32)Math.Round((decimal)FPV_CO);
                Calculadora.FpvCe = (Int32)Math.Round((decimal)FPV_CE);
                Calculadora.FpvCr = (Int32)Math.Round((decimal)FPV_CR);
                Calculadora.FpvLn = (Int32)Math.Round((decimal)FPV_LN);
                Calculadora.FpvTd = (Int32)Math.Round((decimal)FPV_TD);
                Calculadora.FpvNeg = (Int32)Math.Round((decimal)FPV_NEG);
                Calculadora.FpvFinanciamento = (Int32)Math.Round((decimal)FPV_FINANCIAMENTO);
                Calculadora.DNClienteEsp = (Int32)Math.Round((decimal)CLIENTE_ESP);
                Calculadora.FpvCnp = (Int32)Math.Round((decimal)FPV_CNP);
            }
            return Calculadora;
        }
    }
}
