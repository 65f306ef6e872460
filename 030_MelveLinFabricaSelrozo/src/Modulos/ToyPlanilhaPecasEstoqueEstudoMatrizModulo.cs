/*
 * Ranks the stocked parts of one company and branch by weekly demand over a week range, assigns
 * classes A to E, derives demand bands per class and builds a class/subclass matrix from those
 * bands. Both public methods run the same chain: the part list from the database, then
 * RetornaArrayDemanda, then RetornaArrayFrequencia, which copies the demand bands, then
 * RetornaListaMatriz. Because of that copy, the frequency bands always equal the demand bands.
 * AtualizaMatrizClasseSubClasse only replaces the stored matrix, logging steps 6 to 8 of 12, while
 * GeraPlanilhaPecasEstoqueEstudoMatriz also stamps each part with its subclass, stores the matrix
 * only for type "M" and fills an Excel template. Every step rethrows a failure as
 * ArgumentException whose message is the step label plus the inner message.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyPlanilhaPecasEstoqueEstudoMatrizModulo
    {
        /// <summary>
        /// Progress is logged once every this many records in the list-building loops, so entries
        /// land at 100, 200 and so on.
        /// </summary>
        private const int qtdeLog = 100;

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Formulario { get; set; }
        public int Usuario { get; set; }

        /// <summary>
        /// Formulario and Usuario only reach LogClassificacaoEstoqueModulo, while empresa and
        /// revenda also filter the SQL, are stamped on every matrix row and scope the delete in
        /// GravaMatriz.
        /// </summary>
        public ToyPlanilhaPecasEstoqueEstudoMatrizModulo(int empresa, int revenda, string formulario = "", int usuario = 0)
        {
            Empresa = empresa;
            Revenda = revenda;
            Formulario = formulario;
            Usuario = usuario;
        }

        /// <summary>
        /// Runs list, bands, matrix and save with progress logging on. The per-part subclass
        /// stamping is not run here, so only the matrix is persisted, replacing the stored one for
        /// Empresa and Revenda.
        /// </summary>
        public void AtualizaMatrizClasseSubClasse(PeriodoSemanas periodoSemanas)
        {
            var logClassificacaoEstoqueModulo = new LogClassificacaoEstoqueModulo(Empresa, Revenda, Formulario, Usuario);
            logClassificacaoEstoqueModulo.GravaEtapaReclassificacao("6/12 - Preparando lista de peças para montagem da matriz", false, false);
            List<ToyPlanilhaPecasEstoqueEstudoMatrizModel> listaPecasEstoqueEstudoMatriz;
            try
            {
                listaPecasEstoqueEstudoMatriz = RetornaListaPecasEstoqueEstudoMatriz(periodoSemanas, true);
            }
            catch (Exception ex)
            {
                // The step label tells the caller which of the three stages failed; only the inner
                // exception's message is carried into the new exception.
                throw new ArgumentException("6/12 - Preparando lista de peças para montagem da matriz. Erro: " + ex.Message);
            }

            logClassificacaoEstoqueModulo.GravaEtapaReclassificacao("7/12 - Montando matriz conforme lista de peças", false, false);
            List<ToyMatrizClasseSubClasseModel> listaMatriz;
            try
            {
                // The demand bands must exist before the frequency bands, which copy them slot by
                // slot, and RetornaListaMatriz then reads both arrays together by index.
                var arrayDemanda = RetornaArrayDemanda(listaPecasEstoqueEstudoMatriz);
                var arrayFrequencia = RetornaArrayFrequencia(arrayDemanda);
                listaMatriz = RetornaListaMatriz(arrayDemanda, arrayFrequencia);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("7/12 - Montando matriz conforme lista de peças. Erro: " + ex.Message);
            }

            logClassificacaoEstoqueModulo.GravaEtapaReclassificacao("8/12 - Gravando a matriz para classificacao", false, false);
            try
            {
                // GravaMatriz deletes before inserting, so even an empty matrix clears the stored
                // rows for this company and branch.
                GravaMatriz(listaMatriz);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("8/12 - Gravando a matriz para classificacao. Erro: " + ex.Message);
            }
        }

        /// <summary>
        /// tipoGeracao selects the output. "E" writes rows from sheet row 5 with the short column
        /// set into the base template. "M" also stores the matrix and adds the extra columns and
        /// the band table. Any other value starts at row 7 and uses the updated template, without
        /// the extra columns or storage.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaPecasEstoqueEstudoMatriz(PeriodoSemanas periodoSemanas, string tipoGeracao)
        {
            List<ToyPlanilhaPecasEstoqueEstudoMatrizModel> listaPecasEstoqueEstudoMatriz;
            try
            {
                listaPecasEstoqueEstudoMatriz = RetornaListaPecasEstoqueEstudoMatriz(periodoSemanas);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Preparando lista de peças para montagem da matriz. Erro: " + ex.Message);
            }

            List<ToyMatrizClasseSubClasseModel> listaMatriz;
            // Declared outside the try because GeraPanilhaExcel needs it later to print the demand
            // bands.
            ToyPlanilhaPecasEstoqueDemandaModel[] arrayDemanda;
            try
            {
                arrayDemanda = RetornaArrayDemanda(listaPecasEstoqueEstudoMatriz);
                var arrayFrequencia = RetornaArrayFrequencia(arrayDemanda);
                listaMatriz = RetornaListaMatriz(arrayDemanda, arrayFrequencia);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Montando matriz conforme lista de peças. Erro: " + ex.Message);
            }

            try
            {
                // Must run after the matrix exists, since it looks up each part's subclass in
                // listaMatriz. It rewrites classeSubClasse for every part with nonzero frequency,
                // replacing any day-band letter set while loading.
                listaPecasEstoqueEstudoMatriz = RetornaListaPecasEstoqueEstudoMatrizAtualizada(listaPecasEstoqueEstudoMatriz, listaMatriz);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Atualizando lista de Pecas com a matriz atualizada. Erro: " + ex.Message);
            }

            // The stored matrix comes from the same bands that the sheet shows, so an "M" sheet
            // matches what was written.
            if (tipoGeracao == "M")
            {
                try
                {
                    GravaMatriz(listaMatriz);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Gravando a matriz para classificacao. Erro: " + ex.Message);
                }
            }

            RetornaPlanilhaExcel planilhaPecasEstoqueEstudoMatriz;
            try
            {
                planilhaPecasEstoqueEstudoMatriz = GeraPanilhaExcel(listaPecasEstoqueEstudoMatriz, arrayDemanda, tipoGeracao);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Gerando planilha. Erro: " + ex.Message);
            }

            return planilhaPecasEstoqueEstudoMatriz;
        }

        /// <summary>
        /// Loads parts with positive book quantity and keeps those whose demand is at least their
        /// frequency. It returns them sorted, with sequence, percentAE, class and cumulative
        /// percentage filled in. The counters gathered in the first pass, qtdItensComDemanda and
        /// qtdTotalDemanda, are the denominators used in the second pass.
        /// </summary>
        private List<ToyPlanilhaPecasEstoqueEstudoMatrizModel> RetornaListaPecasEstoqueEstudoMatriz(PeriodoSemanas periodoSemanas, bool gravaLog = false)
        {
            List<ToyPlanilhaPecasEstoqueEstudoMatrizModel> listaPecasEstoqueEstudoMatriz = new List<ToyPlanilhaPecasEstoqueEstudoMatrizModel>();
            var logClassificacaoEstoqueModulo = new LogClassificacaoEstoqueModulo(Empresa, Revenda, Formulario, Usuario);
            var qtdItensComDemanda = 0;
            double qtdTotalDemanda = 0;
            var registrosLog = 0;

            // Demand and frequency sum only the weeks whose ANO_SEMANA falls inside the inclusive
            // range. The left join plus COALESCE gives 0 to parts with no weekly rows, so those
            // parts still come back. Special classes are reduced with MIN because they are not
            // grouped, and rows come newest sale first.
            var sql = @$"select PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                                   PIR.DTA_PRIM_ENTRADA as dtaPrimEntrada,
                                   PIR.DTA_SAIDA as dtaSaida,
                                   PIR.LOCACAO_ZONA as zona,
                                   PIR.LOCACAO_RUA as rua,
                                   PIR.LOCACAO_ESTANTE as estante,
                                   PIR.LOCACAO_PRATELEIRA as prateleira,
                                   PIR.LOCACAO_NUMERO as numero,
                                   PIE.DES_ITEM_ESTOQUE as desItemEstoque,
                                   PIE.ITEM_ESTOQUE as ItemEstoque,
                                   COALESCE(SUM(case when (TDS.ANO_SEMANA between {periodoSemanas.semanaIni} and {periodoSemanas.semanaFim}) then TDS.DEMANDA else 0 end),0) as qtdeDemanda,
                                   COALESCE(SUM(case when (TDS.ANO_SEMANA between {periodoSemanas.semanaIni} and {periodoSemanas.semanaFim}) then TDS.FREQUENCIA else 0 end),0) as frequencia,
                                   MIN(TICE.CLASSE_ESPECIAL) as classeEspecial,
                                   MIN(TICE.CLASSE_ESP_PRIORITARIA) as classeEspecialPrioritaria
                              from PEC_ITEM_REVENDA PIR
                             inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PIR.EMPRESA
                                                             and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join TOY_ITEM_CLASSE_ESPECIAL TICE on (TICE.EMPRESA = PIR.EMPRESA
                                                                      and TICE.REVENDA = PIR.REVENDA
                                                                      and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join TOY_DEMANDA_SEMANA TDS on (TDS.EMPRESA = PIR.EMPRESA
                                                               and TDS.REVENDA = PIR.REVENDA
                                                               and TDS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where PIR.EMPRESA = {Empresa}
                               and PIR.REVENDA = {Revenda}
                               and PIR.QTD_CONTABIL > 0
                             group by PIE.ITEM_ESTOQUE_PUB, PIR.DTA_PRIM_ENTRADA, PIR.DTA_SAIDA, PIR.LOCACAO_ZONA, PIR.LOCACAO_RUA,
                                      PIR.LOCACAO_ESTANTE, PIR.LOCACAO_PRATELEIRA, PIR.LOCACAO_NUMERO, PIE.DES_ITEM_ESTOQUE, PIE.ITEM_ESTOQUE
                             order by PIR.DTA_SAIDA desc, PIR.DTA_PRIM_ENTRADA desc";

            var dsPecasEstoqueEstudoMatriz = Conexao.GetInstance().GetData(sql);
            foreach (DataRow row in dsPecasEstoqueEstudoMatriz.Tables[0].Rows)
            {
                ToyPlanilhaPecasEstoqueEstudoMatrizModel pecaEstoqueEstudoMatriz = new ToyPlanilhaPecasEstoqueEstudoMatrizModel();
                pecaEstoqueEstudoMatriz.sequencia = 0;
                pecaEstoqueEstudoMatriz.percentAE = 0;
                pecaEstoqueEstudoMatriz.itemEstoque = int.Parse(row["ItemEstoque"].ToString());
                pecaEstoqueEstudoMatriz.itemEstoquePub = row["ItemEstoquePub"].ToString();
                pecaEstoqueEstudoMatriz.desItemEstoque = row["desItemEstoque"].ToString();
                pecaEstoqueEstudoMatriz.locacao = row["zona"].ToString().Trim() + "-" + row["rua"].ToString().Trim() + "-" + row["estante"].ToString().Trim() + "-" + row["prateleira"].ToString().Trim() + "-" + row["numero"].ToString().Trim();
                pecaEstoqueEstudoMatriz.qtdeDemanda = double.Parse(row["qtdeDemanda"].ToString());
                pecaEstoqueEstudoMatriz.frequencia = double.Parse(row["frequencia"].ToString());
                
                // Parts whose summed demand is below their frequency are dropped entirely and
                // never counted or classified; a part with both values at 0 passes.
                if (pecaEstoqueEstudoMatriz.qtdeDemanda >= pecaEstoqueEstudoMatriz.frequencia)
                { 
                    // Days since the last sale are measured up to the period's end date. The first
                    // entry date is used when the sale date does not parse, and the result is
                    // clamped to 0 when that date lies after dataFim.
                    var dataSaida = DateTime.TryParse(row["dtaSaida"].ToString(), out DateTime resultado1) ? resultado1 : row["dtaPrimEntrada"].ToString().ToDateTime();
                    pecaEstoqueEstudoMatriz.diasSemVenda = periodoSemanas.dataFim.Subtract(dataSaida).Days;
                    pecaEstoqueEstudoMatriz.diasSemVenda = (pecaEstoqueEstudoMatriz.diasSemVenda < 0) ? 0 : pecaEstoqueEstudoMatriz.diasSemVenda;

                    pecaEstoqueEstudoMatriz.classe = " ";
                    pecaEstoqueEstudoMatriz.subClasse = 0;
                    // Zero-frequency parts start as "F", and the day bands below can overwrite
                    // that. A part with nonzero frequency and at most 168 idle days keeps whatever
                    // classeSubClasse the model already held, because no branch applies.
                    if (pecaEstoqueEstudoMatriz.frequencia.IsEqual(0))
                    {
                        pecaEstoqueEstudoMatriz.classeSubClasse = "F";
                    }
                    // Bands have inclusive upper limits at 336, 420, 504 and 588 days, the first
                    // starting above 168, so 400 days gives "G" and 600 gives "J". In this first
                    // band only special classes N1, N2 or N3 get "E"; all others get "F".
                    if (pecaEstoqueEstudoMatriz.diasSemVenda > 168 && pecaEstoqueEstudoMatriz.diasSemVenda <= 336)
                    {
                        if (row["classeEspecial"].ToString() == "N1" || row["classeEspecial"].ToString() == "N2" || row["classeEspecial"].ToString() == "N3")
                        {
                            pecaEstoqueEstudoMatriz.classeSubClasse = "E";
                        }
                        else
                        {
                            pecaEstoqueEstudoMatriz.classeSubClasse = "F";
                        }
                    }
                    if (pecaEstoqueEstudoMatriz.diasSemVenda > 336 && pecaEstoqueEstudoMatriz.diasSemVenda <= 420)
                    {
                        pecaEstoqueEstudoMatriz.classeSubClasse = "G";
                    }
                    if (pecaEstoqueEstudoMatriz.diasSemVenda > 420 && pecaEstoqueEstudoMatriz.diasSemVenda <= 504)
                    {
                        pecaEstoqueEstudoMatriz.classeSubClasse = "H";
                    }
                    if (pecaEstoqueEstudoMatriz.diasSemVenda > 504 && pecaEstoqueEstudoMatriz.diasSemVenda <= 588)
                    {
                        pecaEstoqueEstudoMatriz.classeSubClasse = "I";
                    }
                    if (pecaEstoqueEstudoMatriz.diasSemVenda > 588)
                    {
                        pecaEstoqueEstudoMatriz.classeSubClasse = "J";
                    }

                    pecaEstoqueEstudoMatriz.percentAcumulado = 0;
                    // A priority special class counts as missing when it reads as two spaces or as
                    // empty; otherwise it is appended after a slash. An empty result becomes a
                    // single space.
                    if (row["classeEspecialPrioritaria"].ToString() != "  " && row["classeEspecialPrioritaria"].ToString() != "")
                    {
                        pecaEstoqueEstudoMatriz.classeEspecial = row["classeEspecial"].ToString() + "/" + row["classeEspecialPrioritaria"].ToString();
                    }
                    else
                    {
                        pecaEstoqueEstudoMatriz.classeEspecial = row["classeEspecial"].ToString();
                    }
                    pecaEstoqueEstudoMatriz.classeEspecial = (pecaEstoqueEstudoMatriz.classeEspecial == "") ? " " : pecaEstoqueEstudoMatriz.classeEspecial;
                    // Only parts with positive demand feed the ranking counters. Because the list
                    // is sorted by demand descending, these parts fill the first
                    // qtdItensComDemanda positions.
                    if (pecaEstoqueEstudoMatriz.qtdeDemanda > 0)
                    {
                        qtdItensComDemanda++;
                        qtdTotalDemanda = qtdTotalDemanda + pecaEstoqueEstudoMatriz.qtdeDemanda;
                    }

                    listaPecasEstoqueEstudoMatriz.Add(new ToyPlanilhaPecasEstoqueEstudoMatrizModel(pecaEstoqueEstudoMatriz));

                    // The progress total is the query's full row count, including rows later
                    // dropped, so the counter can stop short of it.
                    if (gravaLog)
                    {
                        registrosLog++;
                        if (registrosLog % qtdeLog == 0)
                        {
                            logClassificacaoEstoqueModulo.GravaEtapaReclassificacao($"6/12 - Preparando lista de peças para montagem da matriz. Andamento: {registrosLog}/{dsPecasEstoqueEstudoMatriz.Tables[0].Rows.Count}", false, false);
                        }
                    }
                }
            }
            //Organiza a lista de Pecas por qtdeDemanda, frequencia, diasSemVenda
            listaPecasEstoqueEstudoMatriz = listaPecasEstoqueEstudoMatriz.OrderByDescending(aux => aux.qtdeDemanda).ThenByDescending(aux => aux.frequencia).ThenBy(aux => aux.diasSemVenda).ToList();

            // In the second pass, sequence is the 1-based rank after sorting by demand descending,
            // then frequency descending, then fewer idle days.
            int sequencia = 0;
            double acumulado = 0;
            double lastqtdeDemanda = 0;
            string lastClasse = "";
            registrosLog = 0;
            foreach (var peca in listaPecasEstoqueEstudoMatriz)
            {
                sequencia++;
                peca.sequencia = sequencia;
                // percentAE is rank divided by the number of parts with demand, rounded to 4
                // places. With 40 such parts, rank 2 gives 0.05 (A), rank 3 gives 0.075 (B), rank
                // 9 gives 0.225 (C), rank 30 gives 0.75 (D) and rank 31 gives E. Ranks past that
                // count keep classe " ", percentAE 0 and percentAcumulado 0.
                if (peca.sequencia <= qtdItensComDemanda)
                {
                    peca.percentAE = Math.Round((double)peca.sequencia / (double)qtdItensComDemanda, 4);
                    if (peca.percentAE <= 0.05)
                    {
                        peca.classe = "A";
                    }
                    else if (peca.percentAE <= 0.20)
                    {
                        peca.classe = "B";
                    }
                    else if (peca.percentAE <= 0.45)
                    {
                        peca.classe = "C";
                    }
                    else if (peca.percentAE <= 0.75)
                    {
                        peca.classe = "D";
                    }
                    else
                    {
                        peca.classe = "E";
                    }
                    acumulado = acumulado + peca.qtdeDemanda;
                    // qtdTotalDemanda is positive whenever this branch runs, since it sums the
                    // demand of the same parts counted in qtdItensComDemanda.
                    peca.percentAcumulado = Math.Round(acumulado / qtdTotalDemanda, 2);
                    if (peca.sequencia == 1)
                    {
                        lastqtdeDemanda = peca.qtdeDemanda;
                        lastClasse = peca.classe;
                    }
                    else if (peca.qtdeDemanda.IsEqual(lastqtdeDemanda))
                    {
                        peca.classe = lastClasse;
                    }
                }
                lastqtdeDemanda = peca.qtdeDemanda;
                lastClasse = peca.classe;

                if (gravaLog)
                {
                    registrosLog++;
                    if (registrosLog % qtdeLog == 0)
                    {
                        logClassificacaoEstoqueModulo.GravaEtapaReclassificacao($"5/12 - Monta matriz e atualiza Classe SubClasse. Andamento: {registrosLog}/{listaPecasEstoqueEstudoMatriz.Count}", false, false);
                    }
                }
            }
            return listaPecasEstoqueEstudoMatriz;
        }

        /// <summary>
        /// Builds up to five demand bands, one per class present among A to E, in letter order.
        /// Each band starts at the truncated minimum demand of its class and ends one below the
        /// previous band's start; the first band ends at 99999. Minimums of 120, 40, 12, 3 and 1
        /// give A 120–99999, B 40–119, C 12–39, D 3–11 and E 1–2. A class absorbed by tie
        /// inheritance shifts later classes down and leaves trailing slots null, so a slot index is
        /// not tied to a letter.
        /// </summary>
        private ToyPlanilhaPecasEstoqueDemandaModel[] RetornaArrayDemanda(List<ToyPlanilhaPecasEstoqueEstudoMatrizModel> listaPecasEstoqueEstudoMatriz)
        {
            ToyPlanilhaPecasEstoqueDemandaModel[] arrayDemanda = new ToyPlanilhaPecasEstoqueDemandaModel[5];

            var listaClasseQtdeMin = listaPecasEstoqueEstudoMatriz.Where(aux => aux.classe == "A" || aux.classe == "B" || aux.classe == "C" || aux.classe == "D" || aux.classe == "E").
              GroupBy(aux => aux.classe).
              Select(aux2 => new { classe = aux2.Key, qtdeDemandaMin = aux2.Min(reg => reg.qtdeDemanda) }).
              OrderBy(reg => reg.classe).
              ToList();

            int i = 0;
            int qtdeDemanda = 0;

            foreach (var classe in listaClasseQtdeMin)
            {
                arrayDemanda[i] = new ToyPlanilhaPecasEstoqueDemandaModel();
                arrayDemanda[i].classe = classe.classe;
                qtdeDemanda = (int)Math.Truncate(classe.qtdeDemandaMin);
                if (i == 0)
                {
                    arrayDemanda[i].demandaIni = qtdeDemanda;
                    arrayDemanda[i].demandaFim = 99999;
                }
                else
                {
                    arrayDemanda[i].demandaIni = qtdeDemanda;
                    arrayDemanda[i].demandaFim = arrayDemanda[i - 1].demandaIni - 1;
                    // Two cases start the band at 0: the previous band starts at 1, so this band
                    // ends at 0, or the minimum truncates to the previous start, so the end falls
                    // below the start. For example, D starting at 1 makes E 0–0.
                    if (arrayDemanda[i].demandaFim.IsEqual(0))
                    {
                        arrayDemanda[i].demandaIni = 0;
                    }
                    if (arrayDemanda[i].demandaFim < arrayDemanda[i].demandaIni)
                    {
                        arrayDemanda[i].demandaIni = 0;
                    }
                }
                i++;
            }
            return arrayDemanda;
        }

        /// <summary>
        /// The frequency bands are the demand bands copied slot for slot and numbered 1 to n as
        /// subclasses. Copying stops at the first empty slot, so later slots stay null.
        /// </summary>
        private ToyPlanilhaPecasEstoqueFrequenciaModel[] RetornaArrayFrequencia(ToyPlanilhaPecasEstoqueDemandaModel[] arrayDemanda)
        {
            ToyPlanilhaPecasEstoqueFrequenciaModel[] arrayFrequencia = new ToyPlanilhaPecasEstoqueFrequenciaModel[5];

            for (int i = 0; i < arrayDemanda.Length; i++)
            {
                if (arrayDemanda[i] is null)
                {
                    break;
                }
                arrayFrequencia[i] = new ToyPlanilhaPecasEstoqueFrequenciaModel();
                arrayFrequencia[i].subClasse = i + 1;
                arrayFrequencia[i].frequenciaIni = arrayDemanda[i].demandaIni;
                arrayFrequencia[i].frequenciaFim = arrayDemanda[i].demandaFim;
            }
            return arrayFrequencia;
        }

        /// <summary>
        /// Each class slot i is paired with frequency slots i through the last filled one,
        /// numbering subclasses from 1 within the class. Five classes yield A1–A5, B1–B4, C1–C3,
        /// D1–D2 and E1, which is 15 rows. Subclass 1 of any class uses the frequency band equal to
        /// its own demand band, and higher subclasses use lower bands; with no filled slot the list
        /// is empty.
        /// </summary>
        private List<ToyMatrizClasseSubClasseModel> RetornaListaMatriz(ToyPlanilhaPecasEstoqueDemandaModel[] arrayDemanda, ToyPlanilhaPecasEstoqueFrequenciaModel[] arrayFrequencia)
        {
            List<ToyMatrizClasseSubClasseModel> listaMatriz = new List<ToyMatrizClasseSubClasseModel>();
            for (int i = 0; i < 5; i++)
            {
                if (arrayDemanda[i] is null)
                {
                    break;
                }

                int subClasse = 0;
                for (int j = i; j < 5; j++)
                {
                    if (arrayFrequencia[j] is null)
                    {
                        break;
                    }
                    subClasse++;
                    ToyMatrizClasseSubClasseModel linhaMatriz = new ToyMatrizClasseSubClasseModel
                    {
                        empresa = Empresa,
                        revenda = Revenda,
                        classeSubClasse = arrayDemanda[i].classe.Trim() + subClasse.ToString(),
                        demandaInicial = (decimal)arrayDemanda[i].demandaIni,
                        demandaFinal = (decimal)arrayDemanda[i].demandaFim,
                        frequenciaInicial = (decimal)arrayFrequencia[j].frequenciaIni,
                        frequenciaFinal = (decimal)arrayFrequencia[j].frequenciaFim
                    };
                    listaMatriz.Add(new ToyMatrizClasseSubClasseModel(linhaMatriz));
                }
            }
            return listaMatriz;
        }

        /// <summary>
        /// For each part with nonzero frequency, finds the matrix rows of its class letter whose
        /// frequency range contains the part's frequency and takes the smallest subclass digit. A B
        /// part with frequency 15, where B1 covers 40–119 and B2 covers 12–39, gets B2. When
        /// nothing matches, Min returns null, which becomes "" and then the default '1', so the
        /// part gets subclass 1.
        /// </summary>
        private List<ToyPlanilhaPecasEstoqueEstudoMatrizModel> RetornaListaPecasEstoqueEstudoMatrizAtualizada(List<ToyPlanilhaPecasEstoqueEstudoMatrizModel> listaPecasEstoqueEstudoMatriz, List<ToyMatrizClasseSubClasseModel> listaMatriz)
        {
            foreach (ToyPlanilhaPecasEstoqueEstudoMatrizModel linha in listaPecasEstoqueEstudoMatriz)
            {
                if (!linha.frequencia.IsEqual(0))
                { 
                    var subClasse = (listaMatriz.
                                    Where(lista => lista.classeSubClasse.Substring(0, 1) == linha.classe &&
                                                   lista.frequenciaInicial <= (decimal)linha.frequencia &&
                                                   lista.frequenciaFinal >= (decimal)linha.frequencia).
                                    Select(lista => lista.classeSubClasse.Substring(1, 1)).Min() ?? "").DefaultIfEmpty('1').ToArray();
                    linha.subClasse = int.Parse(subClasse[0].ToString());
                    linha.classeSubClasse = linha.classe.Trim() + linha.subClasse.ToString();
                }
            }
            return listaPecasEstoqueEstudoMatriz;
        }

        /// <summary>
        /// The existing rows for Empresa and Revenda are deleted first and each row is then
        /// inserted one at a time, so the stored matrix is replaced rather than merged.
        /// </summary>
        private void GravaMatriz(List<ToyMatrizClasseSubClasseModel> listaMatriz)
        {
            var toyMatrizClasseSubClasseModulo = new ToyMatrizClasseSubClasseModulo();
            toyMatrizClasseSubClasseModulo.DeleteToyMatrizClasseSubClasse(Empresa, Revenda, "");

            foreach (var linhaMatrizEstoque in listaMatriz)
            {
                toyMatrizClasseSubClasseModulo.PostToyMatrizClasseSubClasse(linhaMatrizEstoque);
            }
        }

        /// <summary>
        /// Collects cell values as (row, column, text, number) entries and passes them, together
        /// with the chosen template, to GerarArquivo. Text cells pass 0 as the number, and numeric
        /// cells pass an empty string as the text.
        /// </summary>
        private RetornaPlanilhaExcel GeraPanilhaExcel(List<ToyPlanilhaPecasEstoqueEstudoMatrizModel> listaPecasEstoqueEstudoMatriz, ToyPlanilhaPecasEstoqueDemandaModel[] arrayDemanda,
                                                     string tipoGeracao)
        {
            CarregaPlanilhaExcel carregaPlanilha = new CarregaPlanilhaExcel();
            List<InformacaoPlanilha> informacoesExcel = new List<InformacaoPlanilha>();
            RetornaPlanilhaExcel planilhaPecasEstoqueEstudoMatriz = new RetornaPlanilhaExcel();
            var toyArquivoTemplateModulo = new ToyArquivoTemplateModulo();

            var coluna = 1;
            var linha = 0;
            // Data rows start at sheet row 5 for "E" and at row 7 for every other type.
            if (tipoGeracao == "E")
            {
                linha = 5;
            }
            else
            {
                linha = 7;
            }
            //////////////////////
            //Tela              //
            //////////////////////
            foreach (var tela in listaPecasEstoqueEstudoMatriz)
            {
                // Each part fills one row from column 1 in this order: sequence, percentAE, public
                // item code, description, location, demand, frequency and idle days. "M" inserts
                // percentAcumulado after demand and appends class, subclass, class plus subclass
                // and special class. That makes 13 columns for "M" and 8 for other types.
                informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", tela.sequencia));
                coluna++;
                informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", tela.percentAE));
                coluna++;

                informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, tela.itemEstoquePub.ToString(), 0));
                coluna++;
                informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, tela.desItemEstoque.ToString(), 0));
                coluna++;
                informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, tela.locacao.ToString(), 0));
                coluna++;
                informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", tela.qtdeDemanda));
                coluna++;
                if (tipoGeracao == "M")
                {
                    informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", tela.percentAcumulado));
                    coluna++;
                }
                informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", tela.frequencia));
                coluna++;
                informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", tela.diasSemVenda));
                coluna++;
                if (tipoGeracao == "M")
                {
                    informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, tela.classe.ToString(), 0));
                    coluna++;
                    informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", tela.subClasse));
                    coluna++;
                    informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, tela.classeSubClasse.ToString(), 0));
                    coluna++;
                    informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, tela.classeEspecial.ToString(), 0));
                    coluna++;
                }
                // The column resets for each part, so every part starts at column 1 of the next
                // row.
                coluna = 1;
                linha++;
            }
            if (tipoGeracao == "M")
            {
                //////////////////////
                //Tela de demanda   //
                //////////////////////
                linha = 12;
                // For "M", the five demand bands go in rows 12 to 16, with start and end in
                // columns 16 and 17, beyond the 13 data columns. An empty slot writes zeros, so
                // each of the five band rows gets values.
                coluna = 16;
                for (int i = 0; i < 5; i++)
                {
                    if (arrayDemanda[i] is null)
                    {
                        informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", 0));
                        coluna++;
                        informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", 0));
                        // The column steps back after each pair, so every band row starts again at
                        // column 16.
                        coluna--;
                    }
                    else
                    { 
                        informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", arrayDemanda[i].demandaIni));
                        coluna++;
                        informacoesExcel.Add(new InformacaoPlanilha(linha, coluna, "", arrayDemanda[i].demandaFim));
                        coluna--;
                    }
                    linha++;
                }
            }
            // Only "E" uses the base template and file name; every other value, "M" included, uses
            // the updated template. The file name is the template enum's name plus ".xls".
            if (tipoGeracao == "E")
            {
                planilhaPecasEstoqueEstudoMatriz.nomeArquivo = MelveLin.DTO.Models.Fabrica.Selrozo.ToyTemplate.PlanilhaPecasEstoqueEstudoMatriz.ToString() + ".xls";
                planilhaPecasEstoqueEstudoMatriz.arquivoExcel = carregaPlanilha.GerarArquivo(toyArquivoTemplateModulo.GetToyArquivoTemplate(MelveLin.DTO.Models.Fabrica.Selrozo.ToyTemplate.PlanilhaPecasEstoqueEstudoMatriz.ToString()), informacoesExcel);
            }
            else
            {
                planilhaPecasEstoqueEstudoMatriz.nomeArquivo = MelveLin.DTO.Models.Fabrica.Selrozo.ToyTemplate.PlanilhaPecasEstoqueEstudoMatrizAtualizada.ToString() + ".xls";
                planilhaPecasEstoqueEstudoMatriz.arquivoExcel = carregaPlanilha.GerarArquivo(toyArquivoTemplateModulo.GetToyArquivoTemplate(MelveLin.DTO.Models.Fabrica.Selrozo.ToyTemplate.PlanilhaPecasEstoqueEstudoMatrizAtualizada.ToString()), informacoesExcel);
            }
            return planilhaPecasEstoqueEstudoMatriz;
        }
    }
}
