/*
 * Ranks stock items by their summed weekly demand over a range of weeks, marks where the
 * cumulative demand share passes a service rate, and writes the ranking into a spreadsheet
 * template. ListaPecasEstoqueTaxaServico queries demand grouped per item and sorted by ABC class,
 * XYZ class, then demand descending. It builds one model per row with running totals and
 * percentages. GeraPlanilhaExcel calls it, turns each model into ten cells per row, and hands the
 * cells and the template loaded by name to the spreadsheet generator.
 */
using System.Data;
using MelveLin.Utils;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils.Excel;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyPlanilhaPecasEstoqueTaxaServicoModulo
    {
        /// <summary>
        /// Returns the file name and the generated content. With no items, an empty cell list is
        /// passed to the generator.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcel(ToyPlanilhaPecasEstoqueTaxaServicoFiltros filtros)
        {

            CarregaPlanilhaExcel carregaPlanilha = new CarregaPlanilhaExcel();
            List<InformacaoPlanilha> retornosPlanilha = new List<InformacaoPlanilha>();
            RetornaPlanilhaExcel retorno = new RetornaPlanilhaExcel();

            ToyArquivoTemplateModulo moduloArquivoTemplate = new ToyArquivoTemplateModulo();

            List<ToyPlanilhaPecasEstoqueTaxaServicoModel> listaPecasEstoqueTaxaServico = ListaPecasEstoqueTaxaServico(filtros);

            // Data rows begin at row 6 and advance by one per item, in the order the list returns
            // them.
            int iRow = 6;

            foreach (var itemPecaOrdenadaPorIcc in listaPecasEstoqueTaxaServico)
            {
                // Numeric columns pass empty text plus the value converted to double. Text
                // columns, from 3 to 5 and 10, pass the string with 0 as the number.
                retornosPlanilha.Add(new InformacaoPlanilha(iRow, 1, "", double.Parse(itemPecaOrdenadaPorIcc.sequencia.ToString())));
                retornosPlanilha.Add(new InformacaoPlanilha(iRow, 2, "", double.Parse(itemPecaOrdenadaPorIcc.percentual.ToString())));
                retornosPlanilha.Add(new InformacaoPlanilha(iRow, 3, itemPecaOrdenadaPorIcc.produto, 0));
                retornosPlanilha.Add(new InformacaoPlanilha(iRow, 4, itemPecaOrdenadaPorIcc.descrProdut, 0));
                retornosPlanilha.Add(new InformacaoPlanilha(iRow, 5, itemPecaOrdenadaPorIcc.icc, 0));
                retornosPlanilha.Add(new InformacaoPlanilha(iRow, 6, "", double.Parse(itemPecaOrdenadaPorIcc.quantidadeDemanda.ToString())));
                retornosPlanilha.Add(new InformacaoPlanilha(iRow, 7, "", double.Parse(itemPecaOrdenadaPorIcc.quantidadeDemandaAcumulada.ToString())));
                retornosPlanilha.Add(new InformacaoPlanilha(iRow, 8, "", double.Parse(itemPecaOrdenadaPorIcc.percentualDemanda.ToString())));
                retornosPlanilha.Add(new InformacaoPlanilha(iRow, 9, "", double.Parse(itemPecaOrdenadaPorIcc.percentualDemandaAcumulada.ToString())));
                retornosPlanilha.Add(new InformacaoPlanilha(iRow, 10, itemPecaOrdenadaPorIcc.status, 0));



                iRow++;
            }


            // The enum name serves both as the file name, with .xls appended, and as the key for
            // choosing the template.
            retorno.nomeArquivo = ToyTemplate.EstoqueTaxaServico + ".xls";
            retorno.arquivoExcel = carregaPlanilha.GerarArquivo(moduloArquivoTemplate.GetToyArquivoTemplate(ToyTemplate.EstoqueTaxaServico.ToString()), retornosPlanilha);


            return retorno;
        }


        public List<ToyPlanilhaPecasEstoqueTaxaServicoModel> ListaPecasEstoqueTaxaServico(ToyPlanilhaPecasEstoqueTaxaServicoFiltros filtros)
        {
            // The single model is overwritten on each row, and a new instance built from it is
            // what goes into the list.
            List<ToyPlanilhaPecasEstoqueTaxaServicoModel>? listaModel = new();
            ToyPlanilhaPecasEstoqueTaxaServicoModel model = new ToyPlanilhaPecasEstoqueTaxaServicoModel();
            int sequencia = 0, qtdTotalRegs = 0;
            decimal demanda = 0, acumulado = 0, demandaTotal = 0;
            bool setEstoque = false;
            // The rate arrives as a percentage, so 80 becomes 0.80, rounded to two places.
            decimal taxaServ = Math.Round(decimal.Parse(filtros.taxa.ToString()) / 100, 2);
            long empresa = long.Parse(filtros.empresa.ToString());
            long revenda = long.Parse(filtros.revenda.ToString());
            long semanaIni = long.Parse(filtros.periodoSemanas.semanaIni.ToString());
            long semanaFim = long.Parse(filtros.periodoSemanas.semanaFim.ToString());


            // Interpolated values were parsed to long above, so only numbers reach the SQL text.
            // The sort order drives the running total and the rank below.
            var sql = $@"select PIE.ITEM_ESTOQUE_PUB,
                                   PIE.DES_ITEM_ESTOQUE,
                                   PIR.CLASS_ABC,
                                   PIR.CLASS_XYZ,
                                   sum(TDS.DEMANDA)as demanda
                              from PEC_ITEM_REVENDA PIR
                             inner join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                             inner join TOY_DEMANDA_SEMANA TDS on (TDS.EMPRESA = PIR.EMPRESA and TDS.REVENDA = PIR.REVENDA and TDS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where PIR.EMPRESA = {empresa}
                               and PIR.REVENDA = {revenda}
                               and PIR.CLASS_ABC >= 'A'
                               and PIR.CLASS_ABC <= 'E'
                               and TDS.DEMANDA > 0
                               and TDS.ANO_SEMANA >= {semanaIni}
                               and TDS.ANO_SEMANA <= {semanaFim}
                             group by PIE.ITEM_ESTOQUE_PUB,PIE.DES_ITEM_ESTOQUE,PIR.CLASS_ABC,PIR.CLASS_XYZ
                             order by PIR.CLASS_ABC, PIR.CLASS_XYZ, demanda desc";

            var ds = Conexao.GetInstance().GetData(sql);
            qtdTotalRegs = ds.Tables[0].Rows.Count;

            // Returning early avoids computing a total over no rows. It also avoids the final
            // FindIndex returning -1.
            if (qtdTotalRegs == 0)
            {
                return listaModel;
            }

            // The total across all grouped rows is the denominator for both demand percentages. It
            // is positive because every group has demand above 0.
            demandaTotal = Math.Round(decimal.Parse(ds.Tables[0].Compute("Sum(demanda)", "demanda > 0").ToString()), 2);


            foreach (DataRow dao in ds.Tables[0].Rows)
            {
                sequencia++;

                demanda = Math.Round(decimal.Parse($"{dao["demanda"].ToString().Trim()}"), 2);

                acumulado = acumulado + demanda;

                model.sequencia = sequencia;
                // This is the rank as a fraction of all rows: the 3rd of 10 gives 0.30.
                model.percentual = Math.Round((decimal.Parse(sequencia.ToString()) / qtdTotalRegs), 2);
                model.produto = dao["ITEM_ESTOQUE_PUB"].ToString().Trim();
                model.descrProdut = dao["DES_ITEM_ESTOQUE"].ToString().Trim();
                model.icc = $"{dao["CLASS_ABC"].ToString().Trim() + dao["CLASS_XYZ"].ToString().Trim()}";
                model.quantidadeDemanda = demanda;
                model.quantidadeDemandaAcumulada = acumulado;
                model.percentualDemanda = Math.Round((demanda / demandaTotal), 2);
                model.percentualDemandaAcumulada = Math.Round((acumulado / demandaTotal), 2);
                model.status = " ";

                // Only the first row whose rounded cumulative share exceeds the rate gets "Nao
                // Estoque", and the row before it gets "Estoque". At rate 0.80, with 0.75 at row 4
                // and 0.85 at row 5, row 5 gets "Nao Estoque" and row 4 gets "Estoque". Later rows
                // keep a blank status.
                if (model.percentualDemandaAcumulada > taxaServ && !setEstoque)
                {
                    setEstoque = true;
                    model.status = "Nao Estoque";

                    if (sequencia > 1)
                    {
                        // Sequences run from 1 in list order, so sequence - 1 always finds the
                        // previous row.
                        listaModel[listaModel.FindIndex(item => item.sequencia == (sequencia - 1))].status = "Estoque";
                    }
                }

                listaModel.Add(new ToyPlanilhaPecasEstoqueTaxaServicoModel(model));

            }
            // If no row crossed the rate, for example at 100 because 1.00 is not greater than
            // 1.00, the last row is marked "Estoque".
            if (!setEstoque)
            {
                listaModel[listaModel.FindIndex(item => item.sequencia == sequencia)].status = "Estoque";
            }

            return listaModel;
        }


    }
}
