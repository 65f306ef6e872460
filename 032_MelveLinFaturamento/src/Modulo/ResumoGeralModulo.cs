/*
 * Builds and runs one SQL report that returns a row per salesperson for a company and dealership,
 * each row carrying dozens of counters about contacts, visits, lead origins, sales and test
 * drives. ResumoGerencial adjusts the end date, fetches the CAC parameters, and then splices the
 * SQL produced by many helper methods of this partial class into the select list as subqueries. It
 * adds database-specific and optional manager filters, then hands the text to DbContext with the
 * input model as the parameter source.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public partial class ResumoGeralModulo : BaseModulo
    {
        public List<SqlResumoModel> ResumoGerencial(ResumoGerencialInputModel dados)
        {
            // Rebuilds DataFim from its day, month and year with 23, 59, 59 so that records later
            // on the final day still fall inside the range. This must run before the helpers build
            // their SQL and before parameters are bound, because both read DataFim.
            dados.DataFim = new DateTimeBeltaro(dados.DataFim.Day, dados.DataFim.Month, dados.DataFim.Year, 23, 59, 59).ToDateTime();
            // The CAC parameters are read once and passed to most of the subquery builders below,
            // so every counter uses the same settings.
            ParametrosCAC ParametroCac = RetornaCacParametro(dados.Empresa, dados.Revenda);
            // Each bracketed helper returns a subquery that is expected to yield one value per
            // salesperson row. The outer query keeps only salespeople whose function and
            // department identification are both "V", for the Empresa and Revenda bound from
            // dados.
            string sql = $@"select FVE.EMPRESA Empresa 
                      , FVE.REVENDA Revenda
                      , FVE.VENDEDOR  Vendedor
                      , FVE.NOME  Nome
                      , FVE.USUARIO  Usuario
                      ,( {this.SqlCnpIvWeb(dados, ParametroCac)} ) CnpIvWeb   
                      ,( {this.SqlCnpIcWeb(dados, ParametroCac)} ) CnpIcWeb   
                      ,( {this.SqlCnpVisitasWeb(dados, ParametroCac)} ) CnpVisitasWeb  
                      ,( {this.SqlCnpVendasWeb(dados)} ) CnpVendasWeb  
                      ,( {this.SqlCnpIvTel(dados, ParametroCac)} ) CnpIvTel   
                      ,( {this.SqlCnpIcTel(dados)} ) CnpIcTel   
                      ,( {this.SqlCnpVisitasTel(dados, ParametroCac)} ) CnpVisitasTel   
                      ,( {this.SqlCnpVendasTel(dados, ParametroCac)} ) CnpVendasTel 
                      ,( {this.SqlCnpContatosCampanhas(dados, ParametroCac)} ) CnpContatosCampanhas  
                      ,( {this.SqlCnpVisitasCampanhas(dados, ParametroCac)} ) CnpVisitasCampanhas  
                      ,( {this.SqlCnpVendasCampanhas(dados)} ) CnpVendasCampanhas  
                      ,( {this.SqlCpOrigemTel(dados, ParametroCac)} ) CpOrigemTel 
                      ,( {this.SqlCpOrigemWeb(dados, ParametroCac)} ) CpOrigemWeb 
                      ,( {this.SqlCpOrigemLeadVw(dados)} ) CpOrigemLeadVw  
                      ,( {this.SqlCpOrigemLeadVwVenda(dados, ParametroCac)} ) CpOrigemLeadvwVenda  
                      ,( {this.SqlCpOrigemWebVenda(dados, ParametroCac)} ) CpOrigemWebVenda  
                      ,( {this.SqlCpOrigemTelVenda(dados, ParametroCac)} ) CpOrigemTelVenda  
                      ,( {SqlCpOrigemOficina(dados, ParametroCac)} )  CpOrigemOficina  
                      ,( {SqlCpOrigemOficinaVendas(dados, ParametroCac)} )  CpOrigemOficinaVendas  
                      ,( {SqlCpOrigemEspontaneo(dados, ParametroCac)} ) CpOrigemEspontaneo  
                      ,( {SqlCpOrigemEspontaneoVendas(dados, ParametroCac)} ) CpOrigemEspontaneoVendas  
                      ,( {SqlCpOrigemRetorno(dados, ParametroCac)} ) CpOrigemRetorno  
                      ,( {SqlCpOrigemRetornoVendas(dados, ParametroCac)} ) CpOrigemRetornoVendas  
                      ,( {this.SqlVendasShowroom(dados, ParametroCac)} ) VendasShowroom  
                      ,( {this.SqlVendasTotais(dados)} ) VendasTotais  
                      ,( {this.DriveRealizado(dados)} ) DriveRealizado  
                      ,( {this.DriveNaoRealizado(dados)} ) DriveNaoRealizado  
                      ,( {this.DriveRealizadoVenda(dados)} ) DriveRealizadoVenda  
                      ,( {this.DriveNaoRealizadoVenda(dados)} ) DriveNaoRealizadoVenda  
                from FAT_VENDEDOR FVE, GER_DEPARTAMENTO DEP  
               where FVE.EMPRESA = DEP.EMPRESA  
                 and FVE.REVENDA = DEP.REVENDA  
                 and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO  
                 and DEP.IDENTIFICACAO = {DbContext.Quote("V")}  
                 and FVE.FUNCAO = {DbContext.Quote("V")}  
                 and FVE.EMPRESA = {DbContext.ParameterName(nameof(ResumoGerencialInputModel.Empresa))}
                 and FVE.REVENDA = {DbContext.ParameterName(nameof(ResumoGerencialInputModel.Revenda))}";

            // Salespeople with an empty COD_VW are excluded. Oracle spells the string-length
            // function length, and the other supported database spells it len.
            if (DbContext.IsOracle())
            {
                sql += $@" and length(FVE.COD_VW) > 0 ";
            }
            else
            {
                sql += $@" and len(FVE.COD_VW) > 0 ";
            }


            // When a manager is given, the list is narrowed to users that GER_USUARIO links to
            // that manager; with null, every matching salesperson is returned.
            if (dados.Gerente != null)
            {
                sql += $@" and FVE.USUARIO in (select UU.USUARIO 
                        from GER_USUARIO UU 
                            where UU.GERENTE = {DbContext.ParameterName(nameof(ResumoGerencialInputModel.Gerente))})";

            }


            // The ordering clause is appended last so that the optional filters above stay inside
            // the where clause.
            sql += $@" order by FVE.VENDEDOR";

            // Named parameters such as Empresa, Revenda and Gerente are filled from the matching
            // properties of dados.
            return DbContext.ObterLista<SqlResumoModel>(sql, dados);
        }
    }
}
