/*
 * Lists lost-sale follow-ups and marks them as confirmed. The query method builds a list of WHERE
 * conditions from the request's optional filters and appends them to a fixed join over follow-up,
 * contact, client, region, seller and brand tables. It then runs the query with the request's
 * properties merged with the company/dealer parameters. The update method runs one UPDATE per
 * item, keyed by company, dealer, contact and follow-up, and wraps any failure in a
 * BeltaroException.
 */
using MelveLin.CRM;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Text;
using MelveLin.ExceptionManager;
using RestSharp.Extensions;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils.FENLEMEXComponentes;
using System.Dynamic;
using Dapper;

namespace MelveLin.CRM.Modulo
{
    public class ConfirmacaoVendasPerdidasModulo : BaseModulo
    {
        public List<ConfirmacaoVendasPerdidasResult> ConsultaVendasPerdidas(ConfirmacaoVendasPerdidasRequest request)
        {
            var whereList = new List<string>();

            // This condition is always the first entry, so the WHERE clause is always emitted and
            // the later filters can simply be joined after it.
            whereList.Add(@" CP.MOTIVO IS NOT NULL ");

            // This is computed even when EmpresaRevenda is empty, because its Parameter object is
            // merged into the query parameters further down either way.
            var empRev = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "FV.EMPRESA", "FV.REVENDA");
            if (!string.IsNullOrEmpty(request.EmpresaRevenda))
            {
                whereList.Add(@$" ({empRev.Command})");
            }
            if (!string.IsNullOrEmpty(request.Vendedor))
            {
                // The cleaned-up list is written straight into the SQL text as the IN list rather
                // than being bound as a parameter; the same applies to both region filters below.
                whereList.Add("  FV.VENDEDOR in (" + FENLEMEXUtils.SQLHigenizaInParametroInt(request.Vendedor, "VENDEDOR", ",", ",") + ") ");
            }
            if (!string.IsNullOrEmpty(request.Regiao))
            {
                whereList.Add("  FC.REGIAO in (" + FENLEMEXUtils.SQLHigenizaInParametroInt(request.Regiao, "REGIAO", ",", ",") + ") ");
            }
            if (!string.IsNullOrEmpty(request.RegiaoVendas))
            {
                whereList.Add("  FCR.REGIAO in (" + FENLEMEXUtils.SQLHigenizaInParametroInt(request.RegiaoVendas, "REGIAO_VENDAS", ",", ",") + ") ");
            }

            // The range is only applied when both ends are set. :PeriodoInicio and :PeriodoFim are
            // filled from the request's properties through the merged parameters.
            if (request.PeriodoInicio != null && request.PeriodoFim != null)
            {
                whereList.Add(@"CP.DTA_FECHAMENTO between :PeriodoInicio 
                 and :PeriodoFim ");
            }

            // A value of 0 keeps only confirmed rows and 1 keeps only unconfirmed ones; any other
            // value adds no confirmation filter. A null flag counts as 'N'.
            if (request.Confirmada == 0)
            {
                whereList.Add(@" COALESCE(CP.VENDA_PERDIDA_CONFIRMADA, 'N') = 'S' ");
            }
            else if(request.Confirmada == 1)
            {
                whereList.Add(@" COALESCE(CP.VENDA_PERDIDA_CONFIRMADA,'N') = 'N' ");
            }

            // The left joins keep rows that have no region or brand. FCR must match both the
            // client and the client's own region. The inner join on FAT_VENDEDOR drops contacts
            // whose forwarded user has no seller record for that company and dealer.
            var sqlCommandText = @" select ' ' SEL,                                                   
                          CP.EMPRESA            Empresa,                               
                          CP.REVENDA            Revenda,                               
                          CP.CONTATO            Contato,                               
                          CP.PROVIDENCIA        Providencia,                           
                          CP.DTA_FECHAMENTO     DtaFechamento,                        
                          CP.DTA_VENDA_PERDIDA  DtaVendaPerdida,                     
                          case when coalesce(CP.VENDA_PERDIDA_CONFIRMADA,'N') = 'S'
                                    then 'Sim'                                       
                               when coalesce(CP.VENDA_PERDIDA_CONFIRMADA,'N') = 'N'
                                    then 'Não'                                       
                           end                  VendaPerdidaconfirmada,              
                          FC.NOME               Cliente,                               
                          GM.NOME_MARCA         Marca,                                 
                          CP.VEICULO            Modelo,                                
                          CP.CONCESSIONARIA     Concorrente,                           
                          FV.NOME               Vendedor,                              
                          FR.DES_REGIAO         Regiao                                 
                    from CAC_PROVIDENCIA CP                                            
                   inner join CAC_CONTATO CC  on (CC.EMPRESA = CP.EMPRESA              
                                             and  CC.REVENDA = CP.REVENDA              
                                             and  CC.CONTATO = CP.CONTATO)             
                   inner join FAT_CLIENTE FC  on (FC.CLIENTE = CC.CLIENTE)             
                    left outer join FAT_REGIAO FR on (FR.REGIAO  = FC.REGIAO)          
                    left outer join FAT_CLIENTE_REGIAO FCR on (FCR.CLIENTE = FC.CLIENTE
                                                           and FCR.REGIAO = FR.REGIAO) 
                   inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA              
                                              and  FV.REVENDA = CC.REVENDA             
                                              and  FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                    left outer join GER_MARCA GM on (GM.MARCA = CP.MARCA) ";

            if (whereList[0].HasValue())
            {
                // With two conditions the text becomes " CP.MOTIVO IS NOT NULL AND  (...)". The
                // joined entries rely on their own padding, since the separator has no leading
                // space.
                sqlCommandText += " where " + string.Join("AND ", whereList);
            }
            sqlCommandText += " order by CP.DTA_FECHAMENTO, CP.DTA_VENDA_PERDIDA ";

            // The placeholders from both the request and the company/dealer clause are resolved
            // from this single merged object.
            var mergedParams = FENLEMEXUtils.MergeObjects(request, empRev.Parameter);

            return DbContext.ObterLista<ConfirmacaoVendasPerdidasResult>(sqlCommandText, mergedParams);
        }

        /// <summary>
        /// Each item is updated with its own statement. The success message is returned only after
        /// every item has run, and an exception from any item is rethrown as a BeltaroException
        /// carrying its message.
        /// </summary>
        public string AlteraVendasPerdidas(List<ConfirmaVendasPerdidasRequest> request)
        {
            try
            {
                foreach (var vendasPerdidas in request)
                {
                    StringBuilder sqlCommandText = new StringBuilder();

                    sqlCommandText.AppendLine(" UPDATE CAC_PROVIDENCIA SET VENDA_PERDIDA_CONFIRMADA = 'S' ");

                    // The time part is dropped and written back onto the input object. If the date
                    // is missing or MinValue, the item's DtaFechamento is stored as the lost-sale
                    // date instead.
                    if (vendasPerdidas.DtaVendaPerdida != null && vendasPerdidas.DtaVendaPerdida > DateTime.MinValue)
                    {
                        vendasPerdidas.DtaVendaPerdida = vendasPerdidas.DtaVendaPerdida.Value.Date;
                        sqlCommandText.AppendLine(", DTA_VENDA_PERDIDA = :DtaVendaPerdida");
                    }
                    else
                    {
                        sqlCommandText.AppendLine(", DTA_VENDA_PERDIDA = :DtaFechamento");
                    }

                    // These four columns together pick out the single follow-up row to update.
                    sqlCommandText.AppendLine(" WHERE EMPRESA =  :Empresa");
                    sqlCommandText.AppendLine("  and REVENDA =  :Revenda");
                    sqlCommandText.AppendLine("  and CONTATO = :Contato");
                    sqlCommandText.AppendLine("  and PROVIDENCIA = :Providencia");

                    // The item itself is the parameter source, so :DtaVendaPerdida takes the
                    // truncated date set above.
                    DbContext.Execute(sqlCommandText.ToString(), vendasPerdidas);
                }

                return "Vendas atualizadas com sucesso.";
            }
            catch (Exception exp)
            {
                throw new BeltaroException(exp, "Houve algum problema ao atualizar as vendas perdidas.", exp.Message);
            }
        }

    }
}
