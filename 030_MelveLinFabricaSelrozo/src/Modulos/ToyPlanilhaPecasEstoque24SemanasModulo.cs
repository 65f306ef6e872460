/*
 * Builds a spreadsheet of stocked parts and their weekly demand over 24 weeks, with demand
 * statistics, for one company (empresa) and dealer (revenda). GeraPlanilhaExcel is the entry
 * point. It calls ListaPecasEstoque24Semanas, turns each returned model into row and column cells
 * starting at row 5, and fills a named template through CarregaPlanilhaExcel.
 * ListaPecasEstoque24Semanas runs one query for the weeks in the date range and one for the
 * eligible items. It then runs one demand query per item, so the number of database round trips
 * grows with the item count. Nothing is kept between calls; each method creates every object it
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using MelveLin.DTO.Models.Fabrica.Selrozo;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Holds no fields, so every call starts from fresh lists and connections obtained through
    /// Conexao.GetInstance().
    /// </summary>
    public class ToyPlanilhaPecasEstoque24SemanasModulo
    {
        /// <summary>
        /// The filters serve two purposes: they drive the data query, and tipoPlanilha decides how
        /// many trailing columns each row gets. The file name and template are the same for every
        /// filter value.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcel(ToyPlanilhaPecasEstoque24SemanasFiltros filtros)
        {
            CarregaPlanilhaExcel objPlanilhaExcel = new CarregaPlanilhaExcel();
            List<InformacaoPlanilha> lstInformacaoPlanilha = new List<InformacaoPlanilha>();
            RetornaPlanilhaExcel retornoArquivo = new RetornaPlanilhaExcel();
            ToyArquivoTemplateModulo objToyArquivoTemplateModulo = new ToyArquivoTemplateModulo();

            // The rows arrive already sorted and numbered by sequencia, so cells are written in
            // list order with no further sorting.
            List<ToyPlanilhaPecasEstoque24SemanasModel> lstPlanilhaPecasEstoque24Semanas = ListaPecasEstoque24Semanas(filtros);

            int nLinha = 5; //fixo começando na linha 5
            foreach (ToyPlanilhaPecasEstoque24SemanasModel itemPlanilhaPecasEstoque24Semanas in lstPlanilhaPecasEstoque24Semanas)
            {
                // Numeric cells pass an empty string and carry the value in the double argument;
                // text cells, such as columns 2 to 4, pass the string and 0.
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 1, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.sequencia.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 2, itemPlanilhaPecasEstoque24Semanas.produto, 0));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 3, itemPlanilhaPecasEstoque24Semanas.descrProdut, 0));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 4, itemPlanilhaPecasEstoque24Semanas.icc, 0));
                // Columns 5 to 28 hold weeks N1 to N24, which run from the oldest week to the
                // newest, as mapped in ListaPecasEstoque24Semanas.
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 5, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN1.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 6, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN2.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 7, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN3.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 8, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN4.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 9, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN5.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 10, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN6.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 11, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN7.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 12, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN8.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 13, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN9.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 14, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN10.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 15, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN11.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 16, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN12.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 17, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN13.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 18, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN14.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 19, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN15.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 20, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN16.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 21, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN17.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 22, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN18.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 23, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN19.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 24, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN20.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 25, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN21.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 26, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN22.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 27, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN23.ToString())));
                lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 28, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.semanaN24.ToString())));
                // Maximum demand, mean demand and the two ssdm values (columns 29 to 32) appear
                // only in the complete layout.
                if (filtros.tipoPlanilha == ToyPlanilhaPecasEstoque24SemanasFiltros.TipoPlanilha.completa)
                {
                    lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 29, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.demMaxima.ToString())));
                    lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 30, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.demMedia.ToString())));
                    lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 31, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.ssdmFator.ToString())));
                    lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 32, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.ssdmDias.ToString())));
                }

                // Column 33 (mad) appears in both the complete and semi-complete layouts. Any
                // other tipoPlanilha value stops at column 28.
                if (filtros.tipoPlanilha == ToyPlanilhaPecasEstoque24SemanasFiltros.TipoPlanilha.completa || filtros.tipoPlanilha == ToyPlanilhaPecasEstoque24SemanasFiltros.TipoPlanilha.semiCompleta)
                {
                    lstInformacaoPlanilha.Add(new InformacaoPlanilha(nLinha, 33, "", double.Parse(itemPlanilhaPecasEstoque24Semanas.mad.ToString())));
                }

                // Each model takes exactly one spreadsheet row, so N models fill rows 5 to 4+N.
                nLinha++;
            }

            // The file name is the template enum name with ".xls" appended; the same name also
            // selects the template file below.
            retornoArquivo.nomeArquivo = ToyTemplate.PECAS_ESTOQUE_24_SEMANAS_TOPMOTOR.ToString() + ".xls";
            // The template is looked up by that same enum name, and the cells collected above are
            // written into it to produce the file content.
            retornoArquivo.arquivoExcel = objPlanilhaExcel.GerarArquivo(objToyArquivoTemplateModulo.GetToyArquivoTemplate(ToyTemplate.PECAS_ESTOQUE_24_SEMANAS_TOPMOTOR.ToString()), lstInformacaoPlanilha);

            return retornoArquivo;
        }

        /// <summary>
        /// Returns one model for each stocked item whose total demand in the period is above zero.
        /// The list is ordered by icc, then by total demand from highest to lowest, and sequencia
        /// is numbered from 1 in that order.
        /// </summary>
        public List<ToyPlanilhaPecasEstoque24SemanasModel> ListaPecasEstoque24Semanas(ToyPlanilhaPecasEstoque24SemanasFiltros filtros)
        {
            List<ToyPlanilhaPecasEstoque24SemanasModel> retorno = new List<ToyPlanilhaPecasEstoque24SemanasModel>();
            List<PecasEstoque24SemanasDemanda> lstSemanasDemanda = new List<PecasEstoque24SemanasDemanda>();
            int nSemana;
            int nContador = 0;
            decimal totMadDia = 0;
            // totDiasDTeorico (30) and totDiasUteisSemana (7) are constant divisors in the
            // statistics below. totMadDia is reused for two different quantities.
            decimal totDiasDTeorico = 30;
            decimal totDiasUteisSemana = 7;
            decimal demandaSemana, demandaMaxima, demandaMedia, demandaTotal, ssdmFator, ssdmDias, mad;
            string sCommand;
            // The two SQL versions differ only in how they take the year from DATA; any value
            // other than "ORACLE" uses the year() form.
            string sBanco = Conexao.BancoDados();
            if (sBanco == "ORACLE")
            {
                sCommand = $@" select EXTRACT(YEAR FROM DATA) as ano,
                                 SEMANA
                            from TOY_DATA_SEMANA
                           where DATA >= {CNPUtils.DataPSql(filtros.periodoSemanas.dataIni, sBanco)}
                             and DATA <= {CNPUtils.DataPSql(filtros.periodoSemanas.dataFim, sBanco)}
                           group by EXTRACT(YEAR FROM DATA), SEMANA
                           order by EXTRACT(YEAR FROM DATA) desc, SEMANA desc";
            }
            else
            {
                sCommand = $@"select year(DATA) as ano,
                                SEMANA
                           from TOY_DATA_SEMANA
                          where DATA >= {CNPUtils.DataPSql(filtros.periodoSemanas.dataIni, sBanco)}
                            and DATA <= {CNPUtils.DataPSql(filtros.periodoSemanas.dataFim, sBanco)}
                          group by year(DATA), SEMANA
                          order by year(DATA) desc, SEMANA desc";
            }
            // Builds the list of week keys, newest first. Each key is the year followed by the
            // week number padded to two digits, for example year 2023 and week 7 give "202307".
            // The later indexing into positions 0 to 23 requires this list to hold at least 24
            // weeks.
            foreach (DataRow row in Conexao.GetInstance().GetData(sCommand).Tables[0].Rows)
            {
                nSemana = int.Parse(row["SEMANA"].ToString().Trim());
                lstSemanasDemanda.Add(new PecasEstoque24SemanasDemanda(row["ano"].ToString().Trim() + nSemana.ToString("D2"), decimal.Parse("0")));
            }

            // Selects items with a positive book quantity and an ABC class from A to E for the
            // chosen company and dealer. The SQL order here is replaced by the sort at the end of
            // the method.
            sCommand = $@"select PIE.ITEM_ESTOQUE_PUB,
                            PIE.DES_ITEM_ESTOQUE,
                            PIR.ITEM_ESTOQUE,
                            PIR.CLASS_ABC,
                            PIR.CLASS_XYZ
                       from PEC_ITEM_REVENDA PIR
                      inner join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                      where PIR.QTD_CONTABIL > 0
                        and PIR.EMPRESA = {filtros.empresa}
                        and PIR.REVENDA = {filtros.revenda}
                        and PIR.CLASS_ABC >= 'A'
                        and PIR.CLASS_ABC <= 'E'
                      order by PIR.CLASS_ABC, PIR.CLASS_XYZ";
            foreach (DataRow row in Conexao.GetInstance().GetData(sCommand).Tables[0].Rows)
            {
                // Demand is filtered by the ANO_SEMANA range in the filters, not by the dates used
                // to build the week list. The descending order matters for how week 00 is merged
                // below.
                sCommand = $@"select ANO_SEMANA,
                                DEMANDA
                           from TOY_DEMANDA_SEMANA
                          where EMPRESA = {filtros.empresa}
                            and REVENDA = {filtros.revenda}
                            and ITEM_ESTOQUE = {row["ITEM_ESTOQUE"].ToString().Trim()}
                            and ANO_SEMANA >= {filtros.periodoSemanas.semanaIni}
                            and ANO_SEMANA <= {filtros.periodoSemanas.semanaFim}
                          order by ANO_SEMANA desc";
                DataSet dsDemandaSemana = Conexao.GetInstance().GetData(sCommand);
                // Each item gets its own zeroed copy of the week list, so demand from one item
                // never carries over into the next.
                List<PecasEstoque24SemanasDemanda> lstDemandaSemana = new List<PecasEstoque24SemanasDemanda>();
                foreach (PecasEstoque24SemanasDemanda itemDemandaSemana in lstSemanasDemanda)
                {
                    lstDemandaSemana.Add(new PecasEstoque24SemanasDemanda(itemDemandaSemana.anoSemana, decimal.Parse("0")));
                }
                // The maximum and total are reset for each item. They count every returned demand
                // row, including rows whose week is 00.
                demandaMaxima = 0;
                demandaTotal = 0;
                foreach (DataRow rowDemandaSemana in dsDemandaSemana.Tables[0].Rows)
                {
                    string anoSemana = rowDemandaSemana["ANO_SEMANA"].ToString();
                    demandaSemana = decimal.Parse(rowDemandaSemana["DEMANDA"].ToString());
                    demandaTotal += demandaSemana;
                    demandaMaxima = demandaMaxima < demandaSemana ? demandaSemana : demandaMaxima;
                    // A week 00 row is folded into week 01 of the same year. Under the descending
                    // order, 01 is read before 00: week 01 is set with = and week 00 is then added
                    // with +=. If the order were reversed, the week 00 amount would be
                    // overwritten.
                    if (anoSemana.Substring(4, 2) == "00")
                    {
                        lstDemandaSemana[lstDemandaSemana.FindIndex(item => item.anoSemana == anoSemana.Substring(0, 4) + "01")].demanda += demandaSemana;
                    }
                    else
                    {
                        // For normal weeks the value is assigned, not added, so each ANO_SEMANA is
                        // expected to appear at most once per item.
                        lstDemandaSemana[lstDemandaSemana.FindIndex(item => item.anoSemana == anoSemana)].demanda = demandaSemana;
                    }
                }
                // Items with zero total demand are dropped entirely and get no row in the
                // spreadsheet.
                if (demandaTotal > 0)
                {
                    // The mean always divides by 24, whatever the number of weeks that actually
                    // had demand. For example, a total of 48 gives 2.00.
                    demandaMedia = Math.Round(demandaTotal / 24, 2);
                    // Here totMadDia is 30/7 rounded to four places, which is 4.2857.
                    totMadDia = Math.Round(totDiasDTeorico / totDiasUteisSemana, 4);
                    // The fator is the relative excess of the maximum over the mean, divided by
                    // 4.2857. With a maximum of 6 and a mean of 2: (6-2)/2 = 2.0000, and 2/4.2857
                    // ≈ 0.4667, which rounds to 0.47.
                    ssdmFator = Math.Round(Math.Round((demandaMaxima - demandaMedia) / demandaMedia, 4) / totMadDia, 2);
                    // Multiplies the fator by a fixed 20, so 0.47 becomes 9.40.
                    ssdmDias = Math.Round(ssdmFator * 20, 2);
                    // totMadDia now holds the mean demand per day, for example 2/7 ≈ 0.2857. This
                    // overwrites the 4.2857 used above, so these two lines must stay in this
                    // order.
                    totMadDia = demandaMedia / totDiasUteisSemana;
                    // The daily mean is rounded to 0.29 first and then scaled to 30 days, which
                    // gives 8.70 rather than 8.57.
                    mad = Math.Round(Math.Round(totMadDia, 2) * totDiasDTeorico, 2);
                    // The week list runs newest first, so index 23 (the oldest week) becomes
                    // semanaN1 and index 0 (the newest week) becomes semanaN24.
                    ToyPlanilhaPecasEstoque24SemanasModel itemPecasEstoque24Semanas = new ToyPlanilhaPecasEstoque24SemanasModel()
                    {
                        sequencia = 0,
                        produto = row["ITEM_ESTOQUE_PUB"].ToString().Trim(),
                        descrProdut = row["DES_ITEM_ESTOQUE"].ToString().Trim(),
                        icc = row["CLASS_ABC"].ToString().Trim() + row["CLASS_XYZ"].ToString().Trim(),
                        semanaN1 = lstDemandaSemana[23].demanda,
                        semanaN3 = lstDemandaSemana[21].demanda,
                        semanaN2 = lstDemandaSemana[22].demanda,
                        semanaN4 = lstDemandaSemana[20].demanda,
                        semanaN5 = lstDemandaSemana[19].demanda,
                        semanaN6 = lstDemandaSemana[18].demanda,
                        semanaN7 = lstDemandaSemana[17].demanda,
                        semanaN8 = lstDemandaSemana[16].demanda,
                        semanaN9 = lstDemandaSemana[15].demanda,
                        semanaN10 = lstDemandaSemana[14].demanda,
                        semanaN11 = lstDemandaSemana[13].demanda,
                        semanaN12 = lstDemandaSemana[12].demanda,
                        semanaN13 = lstDemandaSemana[11].demanda,
                        semanaN14 = lstDemandaSemana[10].demanda,
                        semanaN15 = lstDemandaSemana[9].demanda,
                        semanaN16 = lstDemandaSemana[8].demanda,
                        semanaN17 = lstDemandaSemana[7].demanda,
                        semanaN18 = lstDemandaSemana[6].demanda,
                        semanaN19 = lstDemandaSemana[5].demanda,
                        semanaN20 = lstDemandaSemana[4].demanda,
                        semanaN21 = lstDemandaSemana[3].demanda,
                        semanaN22 = lstDemandaSemana[2].demanda,
                        semanaN23 = lstDemandaSemana[1].demanda,
                        semanaN24 = lstDemandaSemana[0].demanda,
                        demMaxima = demandaMaxima,
                        demMedia = demandaMedia,
                        ssdmFator = ssdmFator,
                        ssdmDias = ssdmDias,
                        mad = mad,
                        demandaTotal = demandaTotal
                    };
                    // Only items that reach this point are sorted and numbered below.
                    retorno.Add(itemPecasEstoque24Semanas);
                }
            }
            // Sorts by the concatenated ABC and XYZ class string, and within the same class by
            // total demand from highest to lowest. demandaTotal is kept on the model only for this
            // sort.
            retorno = retorno.OrderBy(m => m.icc).ThenByDescending(m => m.demandaTotal).ToList();
            foreach (ToyPlanilhaPecasEstoque24SemanasModel itemPlanilha in retorno)
            {
                // The pre-increment makes the first row's sequencia 1; every model was created
                // with 0 until this point.
                ++nContador;
                itemPlanilha.sequencia = nContador;
            }
            return retorno;
        }
    }
}
