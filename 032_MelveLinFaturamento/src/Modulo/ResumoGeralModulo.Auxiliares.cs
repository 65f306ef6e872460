/*
 * Helpers for the general summary module. One method runs an aggregate sales and billing query
 * over the sales-department sellers of one company and branch. That query splices in SQL fragments
 * from other methods of the class, fed with the CAC parameters read here. Two methods turn a
 * comma-separated new/used list into an SQL IN filter, and one computes age in whole years.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using System;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo
{
    public partial class ResumoGeralModulo : BaseModulo
    {
        public List<VendaFaturamentoModel> VendaFaturamento(ResumoGerencialInputBaseModel dados, string NovoUsado)
        {
            // This sets the end date to 23:59:59 of its day and the start date to midnight, so the
            // last day counts in full. It changes the caller's object, and that same object
            // supplies :Empresa and :Revenda.
            dados.DataFim = new DateTimeBeltaro(dados.DataFim.Day, dados.DataFim.Month, dados.DataFim.Year, 23, 59, 59).ToDateTime();
            dados.DataInicio = dados.DataInicio.Date;
            ResumoGerencialInputModel param = new ResumoGerencialInputModel() { NovoUsado = NovoUsado, DataInicio = dados.DataInicio, DataFim = dados.DataFim, Empresa = dados.Empresa, Revenda = dados.Revenda };
            // Only the showroom fragment uses these CAC parameters.
            ParametrosCAC cac = RetornaCacParametro(dados.Empresa, dados.Revenda);
            string sql = $@"select sum(( {this.SqlVendasShowroom(param, cac)})) Venda,
                        sum(( {this.SqlVendasTotais(param)} )) Faturamento 
                        from FAT_VENDEDOR FVE, GER_DEPARTAMENTO DEP 
                        where FVE.EMPRESA = DEP.EMPRESA 
                        and FVE.REVENDA = DEP.REVENDA 
                        and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO 
                        and DEP.IDENTIFICACAO = 'V'
                        and FVE.FUNCAO = 'V'
                        and FVE.EMPRESA = :Empresa
                        and FVE.REVENDA = :Revenda
                        and FVE.COD_VW  is not null";
            return DbContext.ObterLista<VendaFaturamentoModel>(sql, dados);
        }

        public string MontaNovoUsado(string NovoUsado)
        {
            string novoUsado = "";
            // Only null is skipped; an empty string still yields in ('').
            if (NovoUsado != null)
            {
                foreach (var item in NovoUsado.Split(","))
                {
                    // Each item is wrapped in quotes with inner quotes doubled, so "N,U" gives and
                    // CC.NOVO_USADO in ('N','U'). Items are not trimmed, so "N, U" gives ' U'.
                    novoUsado += "'" + item.Replace("'", "''") + "',";
                }
                return "and CC.NOVO_USADO in (" + novoUsado.TrimEnd(',') + ")";
            }
            return "";
        }        
        public string MontaNovoUsadoComPrefixo(string preFixo, string novoUsado)
        {
            string novoUsadoSql = "";
            // Unlike MontaNovoUsado, empty input also returns an empty filter, and the prefix is
            // inserted as given.
            if (!string.IsNullOrEmpty(novoUsado))
            {
                foreach (var item in novoUsado.Split(","))
                {
                    novoUsadoSql += "'" + item.Replace("'", "''") + "',";
                }
                return "and "+preFixo+".NOVO_USADO in (" + novoUsadoSql.TrimEnd(',') + ")";
            }
            return "";
        }
        public ParametrosCAC RetornaCacParametro(int empresa, int revenda)
        {
            var sql = @"select RSE_FORMATEL RseFormatel,
                        RSE_FORMAPRE RseFormapre,
                        RSE_FORMAWEB RseFormaWeb,
                        RSE_ORIGEMLEAD RseOrigemLead,
                        RSE_ORIGEMOFICINA RseOrigemOficina,
                        USUARIO_RESGATE UsuarioResgate
                         from CAC_PARAMETRO 
                        where EMPRESA = :empresa
                        and REVENDA = :revenda";

            return DbContext.Obter<ParametrosCAC>(sql, new { empresa, revenda });
        }

        public int CalculaIdade(DateTime? dataAniversario)
        {
            if (dataAniversario.HasValue)
            {
                //esse if evita a idade nula porque era uma data que não foi preenchida
                var dataNasc = dataAniversario.Value;
                // This takes the difference in years and subtracts one while this year's
                // day-of-year is still before the birth day-of-year. Born 10 Mar 2000, on 1 Mar
                // 2024 it gives 24 - 1 = 23.
                var anos = DateTime.Now.Year - dataNasc.Year;
                if (DateTime.Now.DayOfYear < dataNasc.DayOfYear)
                    anos--;
                return anos;
            }
            // A missing date gives age 0 instead of null.
            return 0;
        }
    }
}
