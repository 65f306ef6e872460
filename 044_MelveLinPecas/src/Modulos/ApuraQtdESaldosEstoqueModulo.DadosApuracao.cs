/*
 * Prepares the input for the parts stock quantity and balance calculation and supplies two tax
 * helpers. ObterApuraQtdESaldosEstoque reads the parts parameters for a company and dealership and
 * turns the comma-separated transaction types into a quoted list. RetornaDepartamentoOrigem checks
 * whether a department code appears in the department lists returned for an origin.
 * RecalculaNotaDescLivre returns base, rate and amount through ref parameters, and the methods
 * share no state.
 */
using MelveLin.Financeiro.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public partial class ApuraQtdESaldosEstoqueModulo : BaseModulo
    {
        public DTO.Models.Pecas.ObterApuraQtdESaldosEstoqueModel ObterApuraQtdESaldosEstoque(int empresa, int revenda)
        {
            var apuraQtdESaldisEstoque = new DTO.Models.Pecas.ObterApuraQtdESaldosEstoqueModel();

            var pecasParametroModulo = new PecParametroModulo();
            var pecasParametroModel = pecasParametroModulo.ObterRegistroPecParametro(empresa, revenda, (IDbTransaction)null);
            // A null setting leaves the list empty; "A,B" becomes "'A','B'", and items are not
            // trimmed, so "A, B" gives "'A',' B'".
            var tipoTransacao = pecasParametroModel.TransacoesNaoMovimenta?.Split(",");
            var tipoTransacaoComAspas = "";

            if (tipoTransacao != null)
            {
                foreach (var tipo in tipoTransacao)
                {
                    if (!string.IsNullOrEmpty(tipoTransacaoComAspas))
                    {
                        tipoTransacaoComAspas += ",";
                    }
                    tipoTransacaoComAspas = tipoTransacaoComAspas + "'" + tipo + "'";
                }
            }
            apuraQtdESaldisEstoque.Empresa = empresa;
            apuraQtdESaldisEstoque.Revenda = revenda;
            apuraQtdESaldisEstoque.TipoTransacao = tipoTransacaoComAspas;
            apuraQtdESaldisEstoque.CkbAcertaEstoqueMesAtual = pecasParametroModel.AcertaEstoqueMesAtual;

            return apuraQtdESaldisEstoque;
        }

        public bool RetornaDepartamentoOrigem(int empresa, int revenda, int? origem, int? departamentoPisCofins)
        {
            var retorno = false;
            if (origem != null)
            {
                var finOrigem = new FinOrigemModulo();
                // Origin is known to be non-null here.
                var listaDepartObrigPisCofins = finOrigem.RetornaListaDepartObrigPisCofins(empresa, revenda, origem != null ? origem.Value : 0);

                foreach (var departamentosPisCofins in listaDepartObrigPisCofins)
                {
                    // Matches the quoted code as a substring, so department 5 looks for "'5'"; any
                    // list containing it makes the result true.
                    if (departamentosPisCofins.IndexOf($"'{departamentoPisCofins}'") > -1)
                    {
                        retorno = true;
                    }
                }
            }

            return retorno;
        }
        public void RecalculaNotaDescLivre(decimal? baseAux, decimal? baseCalculada, double? pct, double perc, ref double valorBase, ref double aliquota, ref double valor)
        {
            // The given base wins when positive; otherwise the calculated base is used, or 0 when
            // it is null.
            valorBase = baseAux.GetValueOrDefault() > 0 ? (double)baseAux.GetValueOrDefault() : (double)baseCalculada.GetValueOrDefault();
            // A null or non-positive pct falls back to perc.
            aliquota = pct > 0 ? pct.GetValueOrDefault() : perc;
            // Base 200 and rate 12 give 24 before rounding.
            valor = CNPUtils.RoundToCNP(valorBase * (aliquota / 100), -2);
        }
    }
}
