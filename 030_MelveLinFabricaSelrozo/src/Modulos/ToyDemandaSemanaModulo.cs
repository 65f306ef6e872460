using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Pecas;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyDemandaSemanaModulo : IToyDemandaSemanaModulo
    {
        private readonly Conexao con;
        private readonly Conexao conLog;
        private const int qtdeLog = 1000;
        private readonly String BancoDados;

        // As propriedades Empresa e Revenda podem ser iniciadas qualquer momento, mesmo após chamar o método Modulo.
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Formulario { get; set; }
        public int Usuario { get; set; }
        public ToyDemandaSemanaModulo(int empresa, int revenda, string formulario = "", int usuario = 0, bool criarConexao = false)
        {
            Empresa = empresa;
            Revenda = revenda;
            Formulario = formulario;
            Usuario = usuario;

            if (criarConexao)
            {
                con = new Conexao();
                conLog = new Conexao();
            }
            else
            {
                con = Conexao.GetInstance();
                conLog = Conexao.GetInstance();
            }
            BancoDados = Conexao.BancoDados();
        }

        # region Métodos Públicos

        public async Task ReclassificaEstoque()
        {
            ToyDataSemanaModulo DataSemana = new ToyDataSemanaModulo();
            LogClassificacaoEstoqueModulo logClassificacao = new LogClassificacaoEstoqueModulo(Empresa, Revenda, Formulario, Usuario);
            PeriodoSemanas periodoSemanas = new PeriodoSemanas();
            bool continuar = true;
            int anoSemanaTrabalho = 0;

            // Step 1 is logged off the calling thread. The other steps log in-line, so the awaited
            // task only yields once, before the loop starts.
            await Task.Run(() => logClassificacao.GravaEtapaReclassificacao("1/12 - Preparando semanas para reclassificação", false));

            // Each pass handles one week: the oldest week in the window that has no
            // TOY_DEMANDA_SEMANA rows and no "sem movimento" process. Steps 3 to 5 then fill that
            // week, so the next pass finds the following one. The loop ends when no week is
            // missing, or on the first error, with continuar set to false.
            while (continuar) //Realiza processo até que tenha encontrado todas as semanas a processar
            {
                try
                {
                    // The period is reloaded on every pass. The previous pass narrowed it around
                    // the week it worked on, and the search has to start again from the default
                    // window.
                    periodoSemanas = DataSemana.RetornaPeriodoSemanas(Empresa, Revenda);
                }
                catch (Exception e)
                {
                    logClassificacao.GravaEtapaReclassificacao("1/12 - Preparando semanas para reclassificação. Erro: " + e.Message, true);
                    return;
                }

                //Find the week to be processed
                logClassificacao.GravaEtapaReclassificacao("2/12 - Verificando semanas a processar", false);
                try
                {
                    anoSemanaTrabalho = RetornaAnoSemanaAProcessar(periodoSemanas.dataIni, periodoSemanas.dataFim);
                    //If there are no more weeks to process stop the cicle
                    if (anoSemanaTrabalho == 0) break;

                    //Recalculates the periodSemana if the week to be worked on is a month back in time
                    DataSemana.RetornaDtIniFimDaSemana(anoSemanaTrabalho, out DateTime _, out DateTime dtaInicial);
                    // The period is recalculated so that it ends at the week being processed, not
                    // at the current date. The 24-week and 12-week sums used for the matrix then
                    // refer to that week. The first out value is discarded; the second becomes the
                    // reference date.
                    periodoSemanas = DataSemana.RetornaPeriodoSemanas(Empresa, Revenda, 24, false, dtaInicial);
                }
                catch (Exception e)
                {
                    logClassificacao.GravaEtapaReclassificacao("2/12 - Verificando semanas a processar. Erro: " + e.Message, true);
                    continuar = false;
                    break;
                }


                logClassificacao.GravaEtapaReclassificacao($"3/12 - Reclassificando Classe Especial de cada Item - Ano Semana: {anoSemanaTrabalho}", false);
                try
                {
                    //Determina se cada item é N1, N2 ou N3, caso ainda não tenha sido determinado
                    ReclassificaItemClasseEspecial(anoSemanaTrabalho);
                }
                catch (Exception e)
                {
                    logClassificacao.GravaEtapaReclassificacao($"3/12 - Reclassificando Classe Especial de cada Item - Ano Semana: {anoSemanaTrabalho}. Erro: {e.Message}", true);
                    continuar = false;
                    break;
                }

                logClassificacao.GravaEtapaReclassificacao($"4/12 - Acumula demandas da semana - Ano Semana: {anoSemanaTrabalho}", false);
                try
                {
                    // Only the demand accumulation runs inside a transaction. The class-special
                    // rebuild in step 3 and the matrix update in step 5 commit as they go, so a
                    // failure in step 5 leaves step 3 and step 4 data in place. The else branch
                    // below removes the step 4 rows for that week.
                    con.IniciaTransacao();
                    // Conexao.obj is pointed at con so that helpers reading the shared connection
                    // join this transaction. Progress logging swaps it to conLog for a moment and
                    // then back.
                    Conexao.obj = con;
                    //Caso exista NF (Venda) ou V.P. no item daquela semana, coloca na demanda e frequencia do item, criando item caso já não exista.
                    GravaDemandaSemana(anoSemanaTrabalho);
                    con.FazCommit();
                }
                catch (Exception e)
                {
                    con.FazRollback();
                    logClassificacao.GravaEtapaReclassificacao($"4/12 - Acumula demandas da semana - Ano Semana: {anoSemanaTrabalho}. Erro: {e.Message}", true);
                    continuar = false;
                    break;
                }

                logClassificacao.GravaEtapaReclassificacao($"5/12 - Monta matriz e atualiza Classe SubClasse - Ano Semana: {anoSemanaTrabalho}", false);
                try
                {
                    //Monta matriz de classificação de Classe e SubClasse, com 3 semanas de demanda inclusas e atualiza Classe Subclasse do item na demanda
                    AtualizaMatrizClasseSubClasse(anoSemanaTrabalho, periodoSemanas);
                }
                catch (Exception e)
                {
                    logClassificacao.GravaEtapaReclassificacao($"5/12 - Monta matriz e atualiza Classe SubClasse - Ano Semana: {anoSemanaTrabalho}. Erro: {e.Message}", true);
                    continuar = false;
                    break;
                }
            }
            // Stays null if the loop ended by error. It is only read inside the success branch.
            List<ClasseSubClasseAlteradas> listaClasseAlterada = null;
            // Steps 9 to 12 run once, after all missing weeks are filled, using the period of the
            // last week handled.
            if (continuar) // Continuar é false quando ocorre algum erro
            {
                logClassificacao.GravaEtapaReclassificacao("9/12 - Atualiza Classe e SubClasse no Item do Estoque", false);
                try
                {
                    //Atualiza classe SubClasse no item do estoque
                    con.IniciaTransacao();
                    Conexao.obj = con;
                    // Rewrites class and subclass on every active item in a single transaction. A
                    // failure part way through rolls back every item update.
                    listaClasseAlterada = AtualizaClassificaItemEstoque(periodoSemanas);
                    con.FazCommit();
                    con.FechaConexao();
                    // Conexao.obj was set to con above, so this closes the same connection a
                    // second time. It is then cleared so later callers do not reuse the closed
                    // connection.
                    Conexao.obj.FechaConexao();
                    Conexao.obj = null;
                }
                catch (Exception e)
                {
                    con.FazRollback();
                    con.FechaConexao();
                    Conexao.obj.FechaConexao();
                    Conexao.obj = null;
                    logClassificacao.GravaEtapaReclassificacao("9/12 - Atualiza Classe e SubClasse no Item do Estoque. Erro: " + e.Message, true);
                    return;
                }


                logClassificacao.GravaEtapaReclassificacao("10/12 - Gera relatorio final da Classificação do Estoque", false);
                try
                {
                    //Gera o relatório PDF com as alterações que a classificação gerou
                    GeraArquivoClasseSubClasseAtualizadas(listaClasseAlterada, periodoSemanas.semanaFim);
                }
                catch (Exception e)
                {
                    logClassificacao.GravaEtapaReclassificacao("10/12 - Gera relatorio final da Classificação do Estoque. Erro: " + e.Message, true);
                    return;
                }

                // Atualiza os indices de demanda adicional de acessorios
                logClassificacao.GravaEtapaReclassificacao("11/12 - Gera demanda acessorios", false);
                try
                {
                    ToyDemandaAcessoriosModulo AcessoriosModulo = new ToyDemandaAcessoriosModulo();

                    AcessoriosModulo.GravaDemandaAcessorios(Empresa, Revenda, periodoSemanas);
                }
                catch (Exception e)
                {
                    logClassificacao.GravaEtapaReclassificacao("11/12 - Gera demanda acessorios. Erro: " + e.Message, true);
                    return;
                }

                logClassificacao.GravaEtapaReclassificacao("12/12 - Classificacao do Estoque Finalizado com sucesso", false, true);
            }
            else // Se a reclassificação gerou algum erro, então deleteremos a linha de demanda da Semana, e o log desta semana.
            {
                // anoSemanaTrabalho stays 0 when the failure happened in step 1 or 2 before any
                // week was chosen. In that case nothing of this run has been written.
                if (anoSemanaTrabalho > 0)  // Caso o erro tenha ocorrido antes do processo da primeira semana, nao deletaremos pois ainda nao existirá nada relativo a reclassificação a ser deletado.
                {
                    try
                    {
                        con.IniciaTransacao();
                        // Removes every item row for the failed week together with its "sem
                        // movimento" marker. The next run then sees the week as missing and
                        // processes it again from the start.
                        DeleteToyDemandaSemana(anoSemanaTrabalho);
                        DeleteToyProcessos(anoSemanaTrabalho);
                        con.FazCommit();
                        con.FechaConexao();
                        Conexao.obj.FechaConexao();
                        Conexao.obj = null;
                    }
                    catch (Exception ex)
                    {
                        con.FazRollback();
                        con.FechaConexao();
                        Conexao.obj.FechaConexao();
                        Conexao.obj = null;
                        // The original exception is wrapped as ArgumentException and reaches the
                        // caller. Every other failure in this method is only logged and returns
                        // normally.
                        throw new ArgumentException("Erro na reclassificação, não foi possivel desfazer os registros da semana. Erro: " + ex.Message);
                    }
                }
            }
        }

        public void PostToyDemandaSemana(ToyDemandaSemanaModel demandaSemana)
        {
            // Values are bound from the model's properties by name through
            // MapeiaPropriedadesParaSQL, so the model's property names must match the :parameter
            // names.
            string strQuery = @"insert into TOY_DEMANDA_SEMANA (EMPRESA, REVENDA, ITEM_ESTOQUE, ANO_SEMANA, DEMANDA, 
                                                           FREQUENCIA, FREQUENCIA_PERDIDA, CLASSE_SUBCLASSE, 
                                                           CLASSE_ESPECIAL, ESTOQUE_SEGURANCA, MEDIA_MENSAL,
                                                           ESTOQUE_IDEAL, INCORPORADO)
                                                   values (:empresa, :revenda, :itemEstoque, :anoSemana, :demanda,
                                                           :frequencia, :frequenciaPerdida, :classeSubClasse,
                                                           :classeEspecial, :estoqueSeguranca, :mediaMensal,
                                                           :estoqueIdeal, :incorporado)";

            strQuery = con.MapeiaPropriedadesParaSQL(strQuery, demandaSemana);
            con.ManipulasiData(strQuery);
        }

        public void PutToyDemandaSemana(int itemEstoque, int anoSemana, double qtdeDemanda, int frequencia)
        {
            // Adds to the stored totals instead of overwriting them. Calling this twice for the
            // same invoice line counts it twice. The decimal comma is replaced because the number
            // is inlined into SQL text.
            String strQuery = $@"update TOY_DEMANDA_SEMANA
                               set DEMANDA = DEMANDA + {GeralUtils.NumberToString(qtdeDemanda).Replace(',', '.')},
                                   FREQUENCIA = FREQUENCIA + {frequencia}
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and ITEM_ESTOQUE = {itemEstoque}
                               and ANO_SEMANA = {anoSemana}";
            con.ManipulasiData(strQuery);
        }

        public void PutToyDemandaSemana(int itemEstoque, int anoSemana, int freqVendaPerdida)
        {
            // Adds the week's lost-sale frequency to the existing row. It is used when the item
            // already had sales in that week.
            String strQuery = $@"update TOY_DEMANDA_SEMANA
                               set FREQUENCIA_PERDIDA = FREQUENCIA_PERDIDA + {freqVendaPerdida}
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and ITEM_ESTOQUE = {itemEstoque}
                               and ANO_SEMANA = {anoSemana}";
            con.ManipulasiData(strQuery);
        }

        public void PutToyDemandaSemana(int itemEstoque, int anoSemana, String incorporado)
        {
            String strQuery = $@"update TOY_DEMANDA_SEMANA
                               set INCORPORADO = '{incorporado?.Replace("'", "''")}'
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and ITEM_ESTOQUE = {itemEstoque}
                               and ANO_SEMANA = {anoSemana}";
            con.ManipulasiData(strQuery);
        }

        public void PutToyDemandaSemana(int itemEstoque, int anoSemana, ItemClasseEstoqueIdealMediaMensal classificacaoItem)
        {
            string strQuery = $@"update TOY_DEMANDA_SEMANA
                               set CLASSE_SUBCLASSE = :classeSubClasse,
                                   CLASSE_ESPECIAL =  :classeEspecial,
                                   ESTOQUE_SEGURANCA =  {GeralUtils.NumberToString(classificacaoItem.estoqueSeguranca).Replace(',', '.')},
                                   MEDIA_MENSAL =  {GeralUtils.NumberToString(classificacaoItem.mediaMensal).Replace(',', '.')},
                                   ESTOQUE_IDEAL =  {GeralUtils.NumberToString(classificacaoItem.estoqueIdeal).Replace(',', '.')}
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and ITEM_ESTOQUE = :itemEstoque
                               and ANO_SEMANA = :anoSemana";

            // This runs through a fresh GetInstance connection, not con.
            Conexao.GetInstance().Execute(strQuery, new { Empresa, Revenda, itemEstoque, anoSemana, classificacaoItem.classeSubClasse, classificacaoItem.classeEspecial });
        }

        /// <summary>
        /// Delete a specific week from TOY_DEMANDA_SEMANA
        /// </summary>
        /// <param name="anoSemana">Specifies the week to delete</param>
        public void DeleteToyDemandaSemana(int anoSemana)
        {
            String strQuery = $@"delete from TOY_DEMANDA_SEMANA
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and ANO_SEMANA = {anoSemana}";
            con.ManipulasiData(strQuery);
        }


        /// <summary>
        /// Retorna o Ano-Semana a ser processado entre duas datas
        /// </summary>
        /// <param name="dataIni">Data inicio do periodo</param>
        /// <param name="dataFim">Data final do periodo</param>
        /// <returns>Retorna o próximo semana a trabalhar</returns>
        public int RetornaAnoSemanaAProcessar(DateTime dataIni, DateTime dataFim)
        {
            ToyDataSemanaModulo moduloDataSemana = new ToyDataSemanaModulo();

            int semanaIni, semanaFim;

            // Caso intervalo contenha mais de 1 ano
            if (dataIni.Year != dataFim.Year)
            {

                // Retorna as semanas entre a semana da dttaIni e o fim do ano da dataIni, e verifica se alguma nao é existente, dando um return na primeira que encontrar
                semanaIni = dataIni.Year * 100 + moduloDataSemana.RetornaSemanaPorData(dataIni);
                // For a range that crosses a year boundary, the week of 31 December closes the
                // first year. Week numbers are combined as year*100+week, so 2023 week 52 becomes
                // 202352, and the scan never steps into invalid numbers such as 202353.
                semanaFim = dataIni.Year * 100 + moduloDataSemana.RetornaSemanaPorData(new DateTimeBeltaro(31, 12, dataIni.Year).ToDateTime());
                // Returns the earliest week without data, so weeks are filled oldest first.
                for (int i = semanaIni; i <= semanaFim; i++)
                {
                    if (!ExisteDemandaSemana(i))
                    {
                        return i;
                    }
                }
                // Retorna as semanas entre 1 de Janeiro do ano da data final e a semana do ano da data final, e verifica se alguma nao é existente, dando um return na primeira que encontrar
                semanaIni = dataFim.Year * 100 + moduloDataSemana.RetornaSemanaPorData(new DateTimeBeltaro(1, 1, dataFim.Year).ToDateTime());
                semanaFim = dataFim.Year * 100 + moduloDataSemana.RetornaSemanaPorData(dataFim);
            }
            else
            {
                // Retorna as semanas entre a semana da dttaIni e a semana do ano da data final, e verifica se alguma nao é existente, dando um return na primeira que encontrar
                semanaIni = dataIni.Year * 100 + moduloDataSemana.RetornaSemanaPorData(dataIni);
                semanaFim = dataFim.Year * 100 + moduloDataSemana.RetornaSemanaPorData(dataFim);
            }

            // Se não for retornada nenhuma semana não existente, retorna 0
            for (int i = semanaIni; i <= semanaFim; i++)
            {
                if (!ExisteDemandaSemana(i))
                {
                    return i;
                }
            }
            // A result of 0 tells ReclassificaEstoque that every week in the window is already
            // done.
            return 0;
        }

        /// <summary>
        /// Retorna roda semana a ser processada entre duas semanas
        /// </summary>
        /// <param name="anoSemanaIni">Semana inicial do periodo</param>
        /// <param name="anoSemanaFim">Semana final do periodo</param>
        /// <returns>Retorna o próximo semana a trabalhar</returns>
        public int RetornaAnoSemanaAProcessar(int anoSemanaIni, int anoSemanaFim)
        {
            // Caso intervalo contenha mais de 1 ano
            int anoSem = anoSemanaIni;
            // Takes the year from the first four digits of a yyyyww value such as 202407. The
            // value must have at least four digits, or Substring throws.
            int anoIni = int.Parse(anoSemanaIni.ToString().Substring(0, 4));
            int anoFim = int.Parse(anoSemanaFim.ToString().Substring(0, 4));
            if (anoIni != anoFim)
            {
                ToyDataSemanaModulo moduloDataSemana = new ToyDataSemanaModulo();

                // Retorna as semanas entre a semana da dttaIni e o fim do ano da dataIni, e verifica se alguma nao é existente, dando um return na primeira que encontrar
                int semanaFim = ((anoIni * 100) + moduloDataSemana.RetornaSemanaPorData(new DateTimeBeltaro(31, 12, anoIni).ToDateTime()));

                // The loop counts integers, so within one year it walks 202450, 202451 and so on
                // up to the last week of that year.
                for (int i = anoSem; i <= semanaFim; i++)
                {
                    if (!ExisteDemandaSemana(i))
                    {
                        return i;
                    }
                }
                // Retorna as semanas entre o inicio do ano da data final e a semana da data final, e verifica se alguma nao é existente, dando um return na primeira que encontrar
                anoSem = (anoFim * 100) + moduloDataSemana.RetornaSemanaPorData(new DateTimeBeltaro(1, 1, anoFim).ToDateTime());
                semanaFim = anoSemanaFim;

                for (int i = anoSem; i <= semanaFim; i++)
                {
                    if (!ExisteDemandaSemana(i))
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = anoSem; i <= anoSemanaFim; i++)
                {
                    // Se alguma semana não existir dá o return na semana
                    if (!ExisteDemandaSemana(i))
                    {
                        return i;
                    }
                }
            }
            // Se não for retornada nenhuma semana não existente, retorna 0
            return 0;
        }

        public bool ExisteDemandaSemana(int anoSemana, int itemEstoque = -1)
        {
            // A negative itemEstoque means any item in the week. Zero and above restricts the
            // count to that item.
            string item = (itemEstoque >= 0) ? "and ITEM_ESTOQUE = " + itemEstoque : "";
            String strQuery = $@"select count(*) as qtde
                              from TOY_DEMANDA_SEMANA
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and ANO_SEMANA = {anoSemana}
                               {item}";
            // Reads count(*), and falls back to 0 if the value does not parse.
            int qtde = int.TryParse(con.GetData(strQuery, null, true).Tables[0].Rows[0]["qtde"].ToString(), out qtde) ? qtde : 0;

            // Se verificando retorna 0, verificaremos nos processos se o processo de classificação foi feito 
            // e qual é a situação (Sem movimento durante a semana ou sem classificação)
            if (itemEstoque < 0 && qtde == 0)
            {
                ToyProcessosModulo toyProcessosModulo = new ToyProcessosModulo();
                ToyDataSemanaModulo toyDataSemana = new ToyDataSemanaModulo();

                toyDataSemana.RetornaDtIniFimDaSemana(anoSemana, out _, out DateTime dataFim);
                var toyProcesso = toyProcessosModulo.GetToyProcessos(Empresa, Revenda, "ClassificacaoEstoque", dataFim, "ClassificacaoEstoque", "E");

                if (toyProcesso != null)
                {
                    // The marker must be for exactly this week and must carry the "sem movimento"
                    // status that GravaDemandaSemana writes. Any other process found on that date
                    // means the week is not processed.
                    if (toyProcesso.statusComunicacao == anoSemana.ToString())
                    {
                        if (toyProcesso.statusProcessamento == $"AnoSemana {anoSemana} sem movimento")
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return qtde > 0;
            }
        }

        /// <summary>
        /// Retorna os somatorios de demanda em um perido de semanas
        /// </summary>
        /// <param name="anoSemanaIni">Semana inicial do periodo</param>
        /// <param name="anoSemanaFim">Semana final do periodo</param>
        /// <param name="itemEstoque">Codigo de item de estoque</param>
        /// <param name="qtdeReg">Quantidade de registros no periodo</param>
        /// <param name="qtdeDemanda">Quantidade de demanda no periodo</param>
        /// <param name="qtdeFrequencia">Quantidade de frequencia no periodo</param>
        /// <param name="qtdeFrequenciaPerd">Quantidade de frequencia de venda perdia no periodo</param>
        public void RetornaQtdesDemanda(int anoSemanaIni, int anoSemanaFim, int itemEstoque, out int qtdeReg, out double qtdeDemanda, out int qtdeFrequencia, out int qtdeFrequenciaPerd)
        {
            string strQuery = $@"select count(*) as qtdeReg,
                                   sum(DEMANDA) as qtdeDemanda,
                                   sum(FREQUENCIA) as qtdefrequencia,
                                   sum(FREQUENCIA_PERDIDA) as qtdeFrequenciaPerd
                              from TOY_DEMANDA_SEMANA
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and ANO_SEMANA between {anoSemanaIni} and {anoSemanaFim}
                               and ITEM_ESTOQUE = {itemEstoque}";

            DataSet ds = con.GetData(strQuery, null, true);
            if (ds.Tables[0].Rows.Count > 0)
            {
                qtdeReg = int.TryParse(ds.Tables[0].Rows[0]["qtdeReg"].ToString(), out int tempQtde) ? tempQtde : 0;

                qtdeDemanda = double.TryParse(ds.Tables[0].Rows[0]["qtdeDemanda"].ToString(), out double tempQtdeDmd) ? tempQtdeDmd : 0;

                qtdeFrequencia = int.TryParse(ds.Tables[0].Rows[0]["qtdefrequencia"].ToString(), out tempQtde) ? tempQtde : 0;

                qtdeFrequenciaPerd = int.TryParse(ds.Tables[0].Rows[0]["qtdeFrequenciaPerd"].ToString(), out tempQtde) ? tempQtde : 0;
            }
            else
            {
                qtdeReg = 0;
                qtdeDemanda = 0;
                qtdeFrequencia = 0;
                qtdeFrequenciaPerd = 0;
            }
        }

        public bool ItemIncorporado(int itemEstoque, bool apenasDemanda = false)
        {
            ToyItemClasseEspecialModulo toyItemClasseEspModulo = new ToyItemClasseEspecialModulo();
            bool erro = false;

            string paginacao1 = "";
            string paginacao2 = "";
            // The latest row of the item is picked with ROWNUM on Oracle and with TOP 1 otherwise.
            // ROWNUM is applied outside the ordered subquery so that it takes the newest
            // ANO_SEMANA.
            if (BancoDados == "ORACLE")
            {
                paginacao2 = " where ROWNUM < 2 ";
            }
            else
            {
                paginacao1 = " TOP 1 ";
            }

            String strQuery = $@"select *
                              from (select {paginacao1} INCORPORADO as incorporado
                                      from TOY_DEMANDA_SEMANA
                                     where EMPRESA = {Empresa}
                                       and REVENDA = {Revenda}
                                       and ITEM_ESTOQUE = {itemEstoque}
                                     order by ANO_SEMANA DESC) A
                            {paginacao2}";
            DataSet dsTemp = con.GetData(strQuery, null, true);
            if (dsTemp.Tables[0].Rows.Count > 0)
            {
                if (dsTemp.Tables[0].Rows[0]["incorporado"].ToString() == "S")
                {
                    // The latest week's INCORPORADO flag drives the result. Despite its name, erro
                    // holds the incorporated answer.
                    erro = true; // Se a ultima linha do item na TOY_DEMANDA_SEMANA for incorpotado, devemos retornar true
                }
            }

            // With apenasDemanda false, the item's special class can override the demand flag
            // either way, when TOY_CLASSE_ESPECIAL has a row for it.
            if (!apenasDemanda) // se verificar classe especial for true
            {
                //Retorna a classe especial do item, se houver
                string classeEspecial = toyItemClasseEspModulo.RetornaClasseEspecialItem(Empresa, Revenda, itemEstoque);

                // An empty string means the item has no special class, and the demand-based result
                // stands.
                if (classeEspecial.Length > 0)
                {
                    strQuery = $@"select FAZ_SUGESTAO as fazSugestao
                               from TOY_CLASSE_ESPECIAL
                              where EMPRESA = {Empresa}
                                and REVENDA = {Revenda}
                                and CLASSE_ESPECIAL = '{classeEspecial.Replace("'", "''")}'";
                    DataSet ds = con.GetData(strQuery, null, true);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[0].Rows[0]["fazSugestao"].ToString() == "S")
                        {
                            //Tem classe especial que indica agir como se já tivesse incorporado
                            erro = true;
                        }
                        else
                        {
                            //Tem classe especial que indica incorporado para N1 N2 N3, no nosso caso estamos calculando
                            //então ignora o N1 N2 N3 virando para V
                            erro = false;
                        }
                    }
                }
            }
            return erro;
        }

        /// <summary>
        /// Retorna os parametros de Venda Perdida
        /// </summary>
        /// <param name="motivoVendaPerdida">Codigo do motivo de venda perdida</param>
        /// <param name="freqMinVendaPerdida">Frequencia minima de venda perdida</param>
        public void RetornaParametroVendaPerdida(out int motivoVendaPerdida, out int freqMinVendaPerdida)
        {
            String strQuery = $@"select MOTIVO_INDISPONIVEL, FREQMIN_VENDA_PERDIDA_TOY
                              from PEC_PARAMETRO
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}";

            // Row 0 is read without a count check, so a revenda with no PEC_PARAMETRO row throws
            // here.
            DataSet ds = Conexao.GetInstance().GetData(strQuery);

            // Empty or non-numeric values become 0. Callers treat 0 as a missing parameter.
            motivoVendaPerdida = int.TryParse(ds.Tables[0].Rows[0]["MOTIVO_INDISPONIVEL"].ToString(), out int tempMotivo) ? tempMotivo : 0;
            freqMinVendaPerdida = int.TryParse(ds.Tables[0].Rows[0]["FREQMIN_VENDA_PERDIDA_TOY"].ToString(), out tempMotivo) ? tempMotivo : 0;
        }
        #endregion

        #region Métodos privados
        /// <summary>
        /// Atualiza classe especial e demanda prioritaria de todos os itens novos(classe N1, N2 ou N3)
        /// </summary>
        /// <param name="anoSemana">Ano semana a ser atualizado</param>
        /// <exception cref="ArgumentException">Caso falta parametros </exception>
        private void ReclassificaItemClasseEspecial(int anoSemana)
        {
            ToyDataSemanaModulo toyDataSemanaModulo = new ToyDataSemanaModulo();
            ToyItemClasseEspecialModulo toyItemClasseEspModulo = new ToyItemClasseEspecialModulo();
            Geral.FuncoesGerais funcoesGerais = new Geral.FuncoesGerais();
            LogClassificacaoEstoqueModulo logClassificacao = new LogClassificacaoEstoqueModulo(Empresa, Revenda, Formulario, Usuario);
            int contador = 0;

            // Runs only for weeks not yet processed, so a week that is retried after a failure
            // rebuilds the N classes.
            if (!ExisteDemandaSemana(anoSemana)) //Caso as informações dessa semana ainda não tenham sido calculadas
            {
                // The window is 24 weeks back from the database's current date, not from
                // anoSemana. dtaIniSemanaFim is the start of the last week in that window.
                toyDataSemanaModulo.RetornaDtIniFimSemanas(24, funcoesGerais.DataHoraBD(), out DateTime dataFim, out DateTime dtaIniSemanaFim);

                #region Validação de N2 que perderam sua prioridade
                // Primeiro devemos revalidar os itens da matriz que perderam sua validez tem +84 de entrada

                DateTime dtaRetornoN1 = dtaIniSemanaFim.AddDays(-720);

                /* Recupera os itens que podem ter perdido a validade de prioridade */
                String strQueryN2 = $@"select EMPRESA as empresa, 
                                       REVENDA as revenda, 
                                       ITEM_ESTOQUE as itemEstoque,
                                       CLASSE_ESPECIAL as classeEspecial,
                                       CLASSE_ESP_PRIORITARIA as classeEspecialPrioritaria
                                 from  TOY_ITEM_CLASSE_ESPECIAL
                                where  EMPRESA = {Empresa}
                                  and  REVENDA = {Revenda}
                                  and (CLASSE_ESPECIAL = 'N1'
                                   or  CLASSE_ESPECIAL = 'N2'
                                   or  CLASSE_ESPECIAL = 'N3'
                                   or  CLASSE_ESPECIAL = '  '
                                   or  CLASSE_ESPECIAL is null)
                                  and  CLASSE_ESP_PRIORITARIA is not null
                                  and  CLASSE_ESP_PRIORITARIA != '  '";
                List<ToyItemClasseEspecialModel> listItemClasseEspecial = con.ObterLista<ToyItemClasseEspecialModel>(strQueryN2);

                /*Deleta a matriz de N1,N2, N3 para que seja criada novamente*/
                strQueryN2 = $@"delete from TOY_ITEM_CLASSE_ESPECIAL 
                          where  EMPRESA = {Empresa}
                            and  REVENDA = {Revenda}
                            and (CLASSE_ESPECIAL = 'N1'
                             or  CLASSE_ESPECIAL = 'N2'
                             or  CLASSE_ESPECIAL = 'N3'
                             or  CLASSE_ESPECIAL = '  '
                             or  CLASSE_ESPECIAL is null)";
                Conexao.GetInstance().ManipulasiData(strQueryN2);
                #endregion

                /* Retorna os itens com primeira entrada a partir da data limite que ainda não estão na classe especial */
                String strQuery = $@"select  PIR.ITEM_ESTOQUE as itemEstoque,
                                 PIR.DTA_PRIM_ENTRADA as dtaPrimEntrada
                           from  PEC_ITEM_REVENDA PIR
                          where  PIR.EMPRESA           = {Empresa}
                            and  PIR.REVENDA           = {Revenda}
                            and  PIR.DTA_PRIM_ENTRADA >= {dtaRetornoN1.DataPSql(BancoDados)}
                            and  NOT EXISTS (select TICE.ITEM_ESTOQUE
                                               from TOY_ITEM_CLASSE_ESPECIAL TICE
                                              where TICE.EMPRESA      = PIR.EMPRESA
                                                and TICE.REVENDA      = PIR.REVENDA
                                                and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)";

                DataSet ds = Conexao.GetInstance().GetData(strQuery);

                foreach (DataRow drItemNovo in ds.Tables[0].Rows)
                {
                    DateTime dtaPrimEnt = drItemNovo["dtaPrimEntrada"].ToString().ToDateTime();
                    int itemEstoqueNovo = int.Parse(drItemNovo["itemEstoque"].ToString());

                    contador++;
                    if (contador % qtdeLog == 0)
                    {
                        logClassificacao.GravaEtapaReclassificacao($"3/12 - Reclassificando Classe Especial de cada Item - Ano Semana: {anoSemana}. Andamento: {contador}/{ds.Tables[0].Rows.Count}", false);
                    }

                    string classeEsp;
                    // Age bands measured back from the start of the last week: up to 84 days is
                    // N1, up to 169 is N2 and up to 337 is N3. For example, an item first received
                    // 100 days before becomes N2.
                    if (dtaPrimEnt >= dtaIniSemanaFim.AddDays(-84))               //tem no maximo 84 dias
                    {
                        classeEsp = "N1";
                    }
                    else if (dtaPrimEnt >= dtaIniSemanaFim.AddDays(-169))         //tem no maximo 169 dias
                    {
                        classeEsp = "N2";
                    }
                    else if (dtaPrimEnt >= dtaIniSemanaFim.AddDays(-337))         //tem no maximo 337 dias
                    {
                        classeEsp = "N3";
                    }
                    else
                    {
                        // Items older than 337 days get no row and end up with no special class.
                        continue;
                    }

                    //Procura o item na lista da validação N2 e caso encontre o registro, ele copia o CLASSE_ESP_PRIORITARIA para o 
                    //registro original
                    string classeEspecialPrioritaria = listItemClasseEspecial.Where(lista => lista.itemEstoque == itemEstoqueNovo)
                        .Select(lista => lista.classeEspecialPrioritaria).DefaultIfEmpty("  ").ToArray()[0];

                    ToyItemClasseEspecialModel toyItemClasseEspecialNovo = new ToyItemClasseEspecialModel()
                    {
                        empresa = Empresa,
                        revenda = Revenda,
                        itemEstoque = itemEstoqueNovo,
                        classeEspecial = classeEsp,
                        classeEspecialPrioritaria = classeEspecialPrioritaria
                    };

                    toyItemClasseEspModulo.PostToyItemClasseEspecial(toyItemClasseEspecialNovo);
                }
            }
        }

        /// <summary>
        /// Caso exista NF (Venda) ou V.P. no item daquela semana, coloca na demanda e frequencia do item, criando item caso já não exista
        /// </summary>
        /// <param name="anoSemana">Ano semana a ser atualizado</param>
        private void GravaDemandaSemana(int anoSemana)
        {
            ToyDataSemanaModulo toyDataSemanaModulo = new ToyDataSemanaModulo();
            ToyProcessosModulo toyProcessosModulo = new ToyProcessosModulo();
            LogClassificacaoEstoqueModulo logClassificacao = new LogClassificacaoEstoqueModulo(Empresa, Revenda, Formulario, Usuario);
            bool semMovimento = false;
            int contador = 0;

            // Retorna o dataInicio e a dataFim da semana a ser processada
            toyDataSemanaModulo.RetornaDtIniFimDaSemana(anoSemana, out DateTime dtaIni, out DateTime dtaFim);

            #region Vendas
            String strQuery = $@"select TNS.ITEM_ESTOQUE as itemEstoque,
                                   TNS.QTDE as qtdeDemanda
                              from TOY_NOTAS_SISDIA TNS
                             where TNS.EMPRESA = {Empresa}
                               and TNS.REVENDA = {Revenda}
                               and TNS.Data_Hora between {dtaIni.DataPSql(BancoDados)}
                                                     and {dtaFim.DataPSql(BancoDados)}
                               and TNS.VENDA_COMPRA = 'V'
                            union all
                            select FMI.ITEM_ESTOQUE as itemEstoque,
                                   FMI.QUANTIDADE as qtdeDemanda
                              from FAT_MOVIMENTO_CAPA FMC 
                             inner join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA
                                                               and FMI.REVENDA = FMC.REVENDA
                                                               and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                               and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                               and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                               and FMI.CONTADOR = FMC.CONTADOR)
                             inner join FAT_TIPO_TRANSACAO FTT on(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                             where FMC.EMPRESA = {Empresa}
                               and FMC.REVENDA = {Revenda}
                               and FMC.DTA_ENTRADA_SAIDA between {dtaIni.DataPSql(BancoDados)}
                                                             and {dtaFim.DataPSql(BancoDados)}
                               and FMC.STATUS = 'F'
                               and FTT.TIPO = 'S'
                               and FTT.SUBTIPO_TRANSACAO in ('N', 'I')
                               and FTT.ATUALIZA_DEMANDA = 'S'";

            DataSet ds = Conexao.GetInstance().GetData(strQuery);

            //Percorre cada Nota Fiscal/Venda para atualizar a demanda do item dela naquela semana
            foreach (DataRow drTVendas in ds.Tables[0].Rows)
            {
                int itemEstoque = int.Parse(drTVendas["itemEstoque"].ToString());
                // Parsed as double because quantities may be fractional, such as 0.5.
                double qtdeDemanda = double.Parse(drTVendas["qtdeDemanda"].ToString()); //NÃO pode ter cast, porque pode ser, por exemplo, 0,5 itens

                // Each line checks the table for an existing row. The first line for an item in
                // the week inserts, and the rest add to that row.
                if (!ExisteDemandaSemana(anoSemana, itemEstoque))
                {
                    ToyDemandaSemanaModel toyDemandaSemana = new ToyDemandaSemanaModel()
                    {
                        empresa = Empresa,
                        revenda = Revenda,
                        itemEstoque = itemEstoque,
                        anoSemana = anoSemana,
                        demanda = (decimal)qtdeDemanda,
                        frequencia = 1, //Quantidade de notas fiscais onde apareceu o item
                        frequenciaPerdida = 0,
                        classeSubClasse = "",
                        classeEspecial = "",
                        estoqueSeguranca = decimal.Zero,
                        mediaMensal = decimal.Zero,
                        estoqueIdeal = decimal.Zero,
                        incorporado = 'N'
                    };
                    //O item não possui ainda demanda nessa semana, então iremos criar, com número de notas 1 (Pois uma nota NÃO pode ter o mesmo item 2 vezes.
                    PostToyDemandaSemana(toyDemandaSemana);
                }
                else
                {
                    PutToyDemandaSemana(itemEstoque, anoSemana, qtdeDemanda, 1);
                }
                // Set to true on any sale or lost sale. Despite its name, semMovimento true means
                // the week did have movement.
                semMovimento = true;
                contador++;
                if (contador % qtdeLog == 0)
                {
                    // The log goes through conLog so that the progress write is not inside or
                    // rolled back with the open transaction on con. con is restored right after.
                    Conexao.obj = conLog;
                    logClassificacao.GravaEtapaReclassificacao($"4/12 - Acumula demandas da semana - Ano Semana: {anoSemana}. Andamento NF: {contador}/{ds.Tables[0].Rows.Count}", false);
                    Conexao.obj = con;
                }
            }
            #endregion

            #region VendasPerdidas

            //Retorna o parametro de Venda Perdida e Frequencia minima venda perdida para um 
            //item ser classificado como incorporado
            RetornaParametroVendaPerdida(out int motivoVendaPerdida, out int freqMinVendaPerdida);

            // Without a lost-sale reason code or a minimum frequency the week cannot be
            // classified. The exception rolls back this week's transaction.
            if (motivoVendaPerdida == 0 || freqMinVendaPerdida == 0)
            {
                throw new ArgumentException("Falta parametros de Motivo e Frequencia Minima para Venda Perdida (parametro de peças)");
            }

            contador = 0;
            //Faz um SELECT na PEC_VENDA_PERDIDA de todos os itens no periodo da semana

            strQuery = $@"select ITEM_ESTOQUE as itemEstoque, SUM(COALESCE(FREQUENCIA_PERDIDA_TOY,0)) as freqVendaPerdida
                       from PEC_VENDA_PERDIDA
                      where EMPRESA = {Empresa}
                        and REVENDA = {Revenda}
                        and DTA_VENDA_PERDIDA between {dtaIni.DataPSql(BancoDados)}
                                                  and {dtaFim.DataPSql(BancoDados)}
                        and MOTIVO = {motivoVendaPerdida}
                      group by ITEM_ESTOQUE";

            DataSet dsVendaPerdida = Conexao.GetInstance().GetData(strQuery);

            foreach (DataRow dr in dsVendaPerdida.Tables[0].Rows)
            {
                int itemEstoque = int.Parse(dr["itemEstoque"].ToString());
                int freqVendaPerdida = int.Parse(dr["freqVendaPerdida"].ToString());

                if (!ExisteDemandaSemana(anoSemana, itemEstoque))
                {
                    ToyDemandaSemanaModel toyDemandaSemana = new ToyDemandaSemanaModel()
                    {
                        empresa = Empresa,
                        revenda = Revenda,
                        itemEstoque = itemEstoque,
                        anoSemana = anoSemana,
                        demanda = decimal.Zero, //Demanda não é calculada apenas com base em venda perdida, então iremos colocar 0.
                        frequencia = 0,
                        frequenciaPerdida = freqVendaPerdida,
                        classeSubClasse = "",
                        classeEspecial = "",
                        estoqueSeguranca = decimal.Zero,
                        mediaMensal = decimal.Zero,
                        estoqueIdeal = decimal.Zero,
                        incorporado = 'N'
                    };
                    PostToyDemandaSemana(toyDemandaSemana);
                }
                else
                {
                    PutToyDemandaSemana(itemEstoque, anoSemana, freqVendaPerdida);
                }
                semMovimento = true;
                contador++;
                if (contador % qtdeLog == 0)
                {
                    Conexao.obj = conLog;
                    logClassificacao.GravaEtapaReclassificacao($"4/12 - Acumula demandas da semana - Ano Semana: {anoSemana}. Andamento VP: {contador}/{dsVendaPerdida.Tables[0].Rows.Count}", false);
                    Conexao.obj = con;
                }
            }
            #endregion

            // A week with neither sales nor lost sales leaves a process marker.
            // ExisteDemandaSemana treats that marker as the week being done, so the week is not
            // picked again.
            if (!semMovimento) // ItemEstoque sem demanda semanal, iremos inserir um processo de log.
            {
                ToyProcessosModel toyProcesso = new ToyProcessosModel()
                {
                    empresa = Empresa,
                    revenda = Revenda,
                    processo = "ClassificacaoEstoque",
                    dtaProcesso = dtaFim,
                    nomeArquivo = "ClassificacaoEstoque",
                    tipo = 'E',
                    statusComunicacao = anoSemana.ToString(),
                    statusProcessamento = $"AnoSemana {anoSemana} sem movimento",
                    observacao = "",
                    nomeArquivoPai = "",
                    menu = 0
                };

                toyProcessosModulo.PostToyProcessos(toyProcesso);
            }

            // Builds the 24-week window ending at this week's end, converted to yyyyww numbers,
            // for the incorporation check.
            toyDataSemanaModulo.RetornaDtIniFimSemanas(24, dtaFim, out DateTime dtaIniPeriodo, out DateTime dtaFimPeriodo);

            int semanaIniPeriodo = (dtaIniPeriodo.Year * 100) + toyDataSemanaModulo.RetornaSemanaPorData(dtaIniPeriodo);
            int semanaFimPeriodo = (dtaFimPeriodo.Year * 100) + toyDataSemanaModulo.RetornaSemanaPorData(dtaFimPeriodo);
            contador = 0;
            #region Incorporado
            //DESCOBRINDO SE O ITEM FOI INCORPORADO

            //Faz um SELECT de todos os itens com sua frequencia, ps: NÃO foi verificado FREQUENCIA_PERDIDA = 0, pois é pouco provavel que seja 0
            strQuery = $@"select ITEM_ESTOQUE as itemEstoque,
                            SUM(FREQUENCIA) as frequencia,
                            SUM(FREQUENCIA_PERDIDA) as frequenciaPerdida
                       from TOY_DEMANDA_SEMANA
                      where EMPRESA = {Empresa}
                        and REVENDA = {Revenda}
                        and ANO_SEMANA between {semanaIniPeriodo}
                                           and {semanaFimPeriodo}
                      group by ITEM_ESTOQUE";

            //E todas as semanas anteriores ao que queremos calcular
            DataSet dsFreq = con.GetData(strQuery, null, true);

            foreach (DataRow dr in dsFreq.Tables[0].Rows)
            {
                int itemEstoque = int.Parse(dr["itemEstoque"].ToString());
                int freq = int.Parse(dr["frequencia"].ToString());
                int freqPerdida = int.Parse(dr["frequenciaPerdida"].ToString());

                contador++;
                if (contador % qtdeLog == 0)
                {
                    Conexao.obj = conLog;
                    logClassificacao.GravaEtapaReclassificacao($"4/12 - Acumula demandas da semana - Ano Semana: {anoSemana}. Andamento Incorporado: {contador}/{dsFreq.Tables[0].Rows.Count}", false);
                    Conexao.obj = con;
                }

                // An item is incorporated when its sales frequency plus lost-sale frequency over
                // the 24 weeks reaches the minimum. For example, 4 sales and 2 lost sales with a
                // minimum of 6 gives "S". The flag is set only on this week's row, and items with
                // no row this week are updated by nothing.
                if (freq + freqPerdida >= freqMinVendaPerdida)
                {
                    PutToyDemandaSemana(itemEstoque, anoSemana, "S");
                }
            }
            #endregion
        }

        /// <summary>
        /// Calcula a classificação do item
        /// </summary>
        /// <param name="itemEstoque">Item de estoque o qual será calculado</param>
        /// <param name="periodoSemanas">Dados do periodo informado</param>
        /// <param name="classificacaoToy">Responsavel pela reclassificação no portal selrozo</param>
        /// <returns>Retorna classificação do item</returns>
        /// <exception cref="ArgumentException">Caso falta parametros</exception>
        public ItemClasseEstoqueIdealMediaMensal RetornaClassificacaoItem(int itemEstoque, PeriodoSemanas periodoSemanas, int fornecedorFabrica, bool classificacaoToy = false)
        {
            ItemClasseEstoqueIdealMediaMensal item = new ItemClasseEstoqueIdealMediaMensal();

            ToyClasseInatividadeModulo toyClasseInatividadeModulo = new ToyClasseInatividadeModulo();
            ToyMatrizClasseSubClasseModulo toyMatrizClasseSubClasseModulo = new ToyMatrizClasseSubClasseModulo();
            ToyClasseSubClasseSsdModulo toyClasseSubClasseSsdModulo = new ToyClasseSubClasseSsdModulo();

            // Acts as the sentinel for empty dates and as the last fallback reference date.
            DateTime dtaInicial = new DateTimeBeltaro(1, 1, 1900).ToDateTime(); // Data de comparação caso seja utilizada data nula de entrada, saida e cadastro

            item.itemEstoque = itemEstoque;
            // J0 is the default for items without a row, and the base result before demand is
            // looked at.
            item.classeSubClasse = "J0";
            item.classeEspecial = "";
            item.estoqueSeguranca = 0;
            item.mediaMensal = 0;
            item.estoqueIdeal = 0;
            item.msgErro = "";
            item.demandaPrevistaAcessorios = 0;
            #region Retorno de dados do item
            //Com base no item retorna dta_prim_entrada, dta_saida, dta_do_cadastro
            string strQuery = $@"select PIR.DTA_PRIM_ENTRADA as dtaPrimEntrada,
                                   PIR.DTA_SAIDA as dtaSaida,
                                   PIR.ESTOQUE_IDEAL_MAD_FIXO_TOY as estoqueIdealMadFixoToy,
                                   PIE.DTA_DO_CADASTRO as dtaDoCadastro,
                                   PC.IDENTIFICACAO as identificacao,
                                   PIE.ITEM_DE_FABRICA as itemDeFabrica,
                                   TICE.CLASSE_ESPECIAL as classeEspecial
                              from PEC_ITEM_REVENDA PIR
                             inner join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA 
                                                             and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                             inner join PEC_CATEGORIA PC on (PIE.EMPRESA = PC.EMPRESA
                                                         and PIE.CATEGORIA = PC.CATEGORIA)
                              left join (select TICE.EMPRESA,
                                                TICE.REVENDA,
                                                TICE.ITEM_ESTOQUE,
                                                COALESCE((CASE WHEN TICE.CLASSE_ESP_PRIORITARIA = '  '
                                                               OR TICE.CLASSE_ESP_PRIORITARIA = ' '
                                                               OR TICE.CLASSE_ESP_PRIORITARIA = ''
                                                               OR TICE.CLASSE_ESP_PRIORITARIA IS NULL
                                                          THEN TICE.CLASSE_ESPECIAL
                                                          ELSE TICE.CLASSE_ESP_PRIORITARIA
                                                          END), '  ') as CLASSE_ESPECIAL
                                           from TOY_ITEM_CLASSE_ESPECIAL TICE) TICE on (TICE.EMPRESA = PIR.EMPRESA
                                                                                    and TICE.REVENDA = PIR.REVENDA
                                                                                    and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where PIR.EMPRESA = {Empresa}
                               and PIR.REVENDA = {Revenda}
                               and PIR.ITEM_ESTOQUE = {itemEstoque}";

            DataSet dsItem = Conexao.GetInstance().GetData(strQuery);

            double estoqueIdealMadFixoToy;
            int qtdeDiasDesdeUltimaSaida;

            //Caso o item exista, vamos pegar todos os dados necessarios
            if (dsItem.Tables[0].Rows.Count > 0)
            {
                // Tipo N1 ou N2? 
                item.classeEspecial = dsItem.Tables[0].Rows[0]["classeEspecial"]?.ToString() ?? "";

                // dataInicial é o menor valor para teto utilizado como parametro na hora de calcular diferença de dias,
                // caso a linha nao tenha uma das datas seu valor é substituido por dataInicial.

                // Fator de Estoque Mínimo Ideal MAD fixo por item revenda (Independe da classe ou demanda)
                estoqueIdealMadFixoToy = double.TryParse(dsItem.Tables[0].Rows[0]["estoqueIdealMadFixoToy"].ToString(), out double estoqueIdealMadFixo) ? estoqueIdealMadFixo : 0;

                // Data da primeira entrada do item
                DateTime? dtaPrimEntrada = DateTime.TryParse(dsItem.Tables[0].Rows[0]["dtaPrimEntrada"].ToString(), out DateTime dta) ? dta : (DateTime?)null;

                // Data do ultimo venda do item / Data que o item saiu
                DateTime? dtaSaida = DateTime.TryParse(dsItem.Tables[0].Rows[0]["dtaSaida"].ToString(), out dta) ? dta : (DateTime?)null;

                // Data do cadastro do item
                DateTime? dtaDoCadastro = DateTime.TryParse(dsItem.Tables[0].Rows[0]["dtaDoCadastro"].ToString(), out dta) ? dta : (DateTime?)null;

                DateTime auxDataReferencia;
                //Utiliza a data de Saida; caso esteja nula ou 01/01/1900, utiliza a data da primeira entrada,
                //depois a data do cadastro e, por fim, 01/01/1900
                if (dtaSaida != null)
                {
                    if (dtaSaida != dtaInicial)
                    {
                        auxDataReferencia = dtaSaida.Value;
                    }
                    else if (dtaPrimEntrada != null && dtaPrimEntrada != dtaInicial)
                    {
                        auxDataReferencia = dtaPrimEntrada.Value;
                    }
                    else if (dtaDoCadastro != null && dtaDoCadastro != dtaInicial)
                    {
                        auxDataReferencia = dtaDoCadastro.Value;
                    }
                    else
                    {
                        auxDataReferencia = dtaInicial;
                    }
                }
                else
                {
                    if (dtaPrimEntrada != null && dtaPrimEntrada != dtaInicial)
                    {
                        auxDataReferencia = dtaPrimEntrada.Value;
                    }
                    else if (dtaDoCadastro != null && dtaDoCadastro != dtaInicial)
                    {
                        auxDataReferencia = dtaDoCadastro.Value;
                    }
                    else
                    {
                        auxDataReferencia = dtaInicial;
                    }
                }

                TimeSpan dateDifferenceOn = periodoSemanas.dataFim - auxDataReferencia;
                qtdeDiasDesdeUltimaSaida = dateDifferenceOn.Days;
                // Negative day counts, from a reference date after the end of the period, are
                // clamped to 0.
                qtdeDiasDesdeUltimaSaida = qtdeDiasDesdeUltimaSaida < 0 ? 0 : qtdeDiasDesdeUltimaSaida;
            }
            else
            {
                return item;
            }


            #endregion

            int qtdeTotalDemandaN, qtdeTotalFrequenciaN, qtdeTotalFrequenciaPerdN, qtdeTotalFrequenciaN12, qtdeTotalFrequenciaPerdN12, qtdeRegistros;
            double dmdaTotalN12 = 0;
            //Caso nao tenha classe Especial, iremos trabalhar com 24 semanas, caso tenha e seja N2 trabalharemos com 12 semanas e se for N1 nao precisamos de demanda das semanas anterios
            RetornaQtdesDemanda(periodoSemanas.semanaIni, periodoSemanas.semanaFim, itemEstoque, out qtdeTotalDemandaN, out double dmdaTotalN, out qtdeTotalFrequenciaN, out qtdeTotalFrequenciaPerdN);

            // A 24-week demand total of zero is treated as no demand, even when the weeks have
            // rows.
            if (dmdaTotalN.IsEqual(0)) qtdeTotalDemandaN = 0;
            // An N1 item with no demand yet takes the fixed MAD value as its monthly average,
            // together with an inactivity class. If the period has demand, the block below
            // overwrites these values.
            if (item.classeEspecial == "N1" && qtdeTotalDemandaN == 0)
            {
                item.mediaMensal = Math.Round(estoqueIdealMadFixoToy, 2);

                // Descobre se o item é por classe por tempo ou se não tem venda, Status E ou J, respectivamente
                String classeInatividade = toyClasseInatividadeModulo.RetornaClasseInatividade(Empresa, Revenda, "N", qtdeDiasDesdeUltimaSaida);
                if (classeInatividade == "")
                {
                    // When no inactivity class is configured, up to 168 days gives E and anything
                    // longer gives J.
                    classeInatividade = qtdeDiasDesdeUltimaSaida <= 168 ? "E" : "J";
                }
                item.classeSubClasse = classeInatividade.Trim() + "0";

                double indiceEstoqueIdeal = Math.Round(RetornaIndiceEstoqueIdeal(itemEstoque, fornecedorFabrica, item.classeSubClasse, item.classeEspecial), 2);

                item.estoqueIdeal = Math.Round(item.mediaMensal * indiceEstoqueIdeal, 2);
            }

            if (qtdeTotalDemandaN > 0) //Opção valida para item N1, N2, N3 e N
            {
                #region Tem demanda, calcular a classificação
                // Retorna a classificação que esse item está
                item.classeSubClasse = toyMatrizClasseSubClasseModulo.RetornaClasseSubClasseMatriz(Empresa, Revenda, Math.Truncate(dmdaTotalN), qtdeTotalFrequenciaN);

                if (item.classeSubClasse == "") //Caso não exita na matriz
                {
                    item.classeSubClasse = "J0";
                    // A zero truncated demand, such as 0.5 units, is allowed to fall back to J0.
                    // The classificacaoToy callers also accept J0 without an error.
                    if (!Math.Truncate(dmdaTotalN).IsEqual(0) && !classificacaoToy)
                    {
                        item.msgErro = $"Matriz Classe SubClasse não encontrado para o item {itemEstoque} " +
                            $"Demanda {dmdaTotalN} - Frequencia {qtdeTotalFrequenciaN}";
                        return item;
                    }
                }

                //Encontra demanda de N1/N2 e calcula a media mensal, para comparar com o estoque mínimo
                double estSeguranca;
                if (item.classeEspecial == "N2")
                {
                    RetornaQtdesDemanda(periodoSemanas.semanaIni12, periodoSemanas.semanaFim12, itemEstoque,
                        out qtdeRegistros, out dmdaTotalN12, out qtdeTotalFrequenciaN12, out qtdeTotalFrequenciaPerdN12);
                }
                if (item.classeEspecial == "N1")
                {
                    item.mediaMensal = Math.Round(estoqueIdealMadFixoToy, 2);
                }
                else if (item.classeEspecial == "N2")
                {
                    // N2 uses 12 weeks, converted to a 30-day month. For example, 24 units in 12
                    // weeks gives 24/12/7*30 = 8.57. Other items use 24 weeks: 48/24/7*30 = 8.57.
                    item.mediaMensal = Math.Round((dmdaTotalN12 / 12.0) / 7 * 30, 2);
                }
                else
                {
                    item.mediaMensal = Math.Round((dmdaTotalN / 24.0) / 7 * 30, 2);
                }

                if (item.classeEspecial != "")
                {
                    estSeguranca = toyClasseSubClasseSsdModulo.RetornaEstSegurancaClasseSubClasse(Empresa, Revenda, item.classeSubClasse, item.classeEspecial);
                }
                else
                {
                    // Two spaces is the key for safety stock of items without a special class.
                    estSeguranca = toyClasseSubClasseSsdModulo.RetornaEstSegurancaClasseSubClasse(Empresa, Revenda, item.classeSubClasse, "  ");
                }

                // Configured values are divided by 20, so 40 becomes 2. Zero or negative values
                // pass through unchanged.
                estSeguranca = (estSeguranca > 0) ? Math.Round(estSeguranca / 20, 2) : estSeguranca;
                double indiceEstoqueIdeal = Math.Round(RetornaIndiceEstoqueIdeal(itemEstoque, fornecedorFabrica, item.classeSubClasse, item.classeEspecial), 2);

                item.estoqueIdeal = Math.Round(item.mediaMensal * indiceEstoqueIdeal, 2);
                item.estoqueSeguranca = estSeguranca;
                #endregion
            }
            else
            {
                #region Não tem demanda, classificar como os itens não onsiderados

                // Descobre se o item é por classe por tempo ou se não tem venda, Status E ou J, respectivamente
                String classeInatividade = toyClasseInatividadeModulo.RetornaClasseInatividade(Empresa, Revenda, "N", qtdeDiasDesdeUltimaSaida);
                if (classeInatividade == "")
                {
                    classeInatividade = qtdeDiasDesdeUltimaSaida <= 168 ? "E" : "J";
                }
                else if (RegexExtensions.Match(item.classeEspecial, "N1|N2|N3", RegexOptions.IgnoreCase).Success)
                {
                    classeInatividade = "E";
                }

                item.classeSubClasse = classeInatividade.Trim() + "0";
                #endregion
            }
            // Accessory items, category identification "A", have their ideal stock replaced by the
            // accessory MIP calculation, after the values above are set.
            if (dsItem.Tables[0].Rows[0]["identificacao"].ToString() == "A")
            {
                decimal desafioAquisicao = Math.Round(new PecParametroModulo().ObterDadosDesafioAcessoriosSelrozo(Empresa, Revenda), 2);
                double indiceEstoqueIdeal = Math.Round(RetornaIndiceEstoqueIdeal(itemEstoque, fornecedorFabrica, item.classeSubClasse, item.classeEspecial), 2);


                GestaoAcessoriosMipResult mipResult = new ToyDemandaAcessoriosModulo().CalculaMipAcessorios(Empresa, Revenda, itemEstoque, periodoSemanas.semanaFim, desafioAquisicao, (decimal)indiceEstoqueIdeal);

                item.estoqueIdeal = (double)mipResult.Mip;
                item.demandaPrevistaAcessorios = (double)mipResult.DemandaPrevista;
            }
            return item;
        }

        /// <summary>
        /// Retorna o indice de estoque ideal
        /// Soma de Estoque Mínimo de Segurança (SSD) do Fornecedor + tempo de entrega de fornecedores
        /// </summary>
        /// <param name="itemEstoque">Item a ser retornado o indice</param>  
        /// <param name="classeSubClasse">Classe Subclasse do item</param>
        /// <param name="classeEspecial">Classe especial do item</param>
        /// <returns>Retorna o indice de estoque mínimo ideal para o item</returns>
        public double RetornaIndiceEstoqueIdeal(int itemEstoque, int fornecedorFabrica, string classeSubClasse, string classeEspecial = "")
        {
            ToyItemClasseEspecialModulo toyItemClasseEspModulo = new ToyItemClasseEspecialModulo();
            ToyClasseSubClasseSsdModulo toyClasseSubClasseSsdModulo = new ToyClasseSubClasseSsdModulo();
            ToyFornecedorTempoEntregaModulo toyFornecedorTempoEntregaModulo = new ToyFornecedorTempoEntregaModulo();

            // With no special class given, the item's stored class is looked up. If that is also
            // empty, the two-space key is used.
            if (classeEspecial == "")
            {
                classeEspecial = toyItemClasseEspModulo.RetornaClasseEspecialItem(Empresa, Revenda, itemEstoque);
            }

            double estoqueSeguranca;

            if (classeEspecial != "")
            {
                estoqueSeguranca = toyClasseSubClasseSsdModulo.RetornaEstSegurancaClasseSubClasse(Empresa, Revenda, classeSubClasse, classeEspecial);
            }
            else
            {
                estoqueSeguranca = toyClasseSubClasseSsdModulo.RetornaEstSegurancaClasseSubClasse(Empresa, Revenda, classeSubClasse, "  ");
            }

            toyFornecedorTempoEntregaModulo.RetornaTempoEntregaEstoqueSegurancaFornec(Empresa, Revenda, fornecedorFabrica, itemEstoque,
                out double prioridade1, out double prioridade2, out double vp);

            //Caso esteja 0 é por que não existe, assim não realiza a divisão, deixando caso seja menor que zero de outra forma
            prioridade1 = (prioridade1 > 0) ? Math.Round(prioridade1 / 20, 2) : prioridade1;
            prioridade2 = (prioridade2 > 0) ? Math.Round(prioridade2 / 20, 2) : prioridade2;
            estoqueSeguranca = (estoqueSeguranca > 0) ? Math.Round(estoqueSeguranca / 20, 2) : estoqueSeguranca;
            vp = (vp > 0) ? Math.Round(vp / 20, 2) : vp;

            return Math.Round(prioridade1 + prioridade2 + estoqueSeguranca + vp, 2);
        }

        /// <summary>
        /// Atualiza a matriz da classificação de classe e subclasse
        /// </summary>
        /// <param name="anoTrabalho">Ano semana a ser atualizada a matriz de classificação</param>
        /// <param name="periodoSemanas">Dados do periodo que serão verificados na demanda, classe e demanda prioritária</param>
        /// <exception cref="ArgumentException">Caso falte o fornecedor de peças ou a classificação de algum item retorne erro</exception>
        private void AtualizaMatrizClasseSubClasse(int anoTrabalho, PeriodoSemanas periodoSemanas)
        {
            ToyPlanilhaPecasEstoqueEstudoMatrizModulo toyPlanilhaPecasEstoqueEstudoMatrizModulo = new ToyPlanilhaPecasEstoqueEstudoMatrizModulo(Empresa, Revenda, Formulario, Usuario);
            ToyClasseInatividadeModulo toyClasseInatividadeModulo = new ToyClasseInatividadeModulo();
            LogClassificacaoEstoqueModulo logClassificacao = new LogClassificacaoEstoqueModulo(Empresa, Revenda, Formulario, Usuario);
            ToyParametroModulo toyParametroModulo = new ToyParametroModulo(Empresa, Revenda);
            int contador = 0;

            // Atualiza o item da selrozo para as tabelas de matriz de inativos
            toyPlanilhaPecasEstoqueEstudoMatrizModulo.AtualizaMatrizClasseSubClasse(periodoSemanas);
            int fornecedorFabrica = toyParametroModulo.RetornaFornecedorPecasFabrica();

            if (fornecedorFabrica == 0)
            {
                throw new ArgumentException("Falta o Fornecedor de Peças (Fabrica) nos parametros");
            }

            // Only items with a row for this week are classified. Items with no movement keep
            // empty class fields for that week.
            string strQuery = $@"select ITEM_ESTOQUE as itemEstoque
                              from TOY_DEMANDA_SEMANA
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and ANO_SEMANA = {anoTrabalho}
                             order by ITEM_ESTOQUE";
            DataSet dsDemanda = Conexao.GetInstance().GetData(strQuery);

            foreach (DataRow drDemanda in dsDemanda.Tables[0].Rows)
            {
                contador++;
                if (contador % qtdeLog == 0)
                {
                    logClassificacao.GravaEtapaReclassificacao($"5/12 - Monta matriz e atualiza Classe SubClasse - Ano Semana: {anoTrabalho}. Andamento Demandas: {contador}/{dsDemanda.Tables[0].Rows.Count}", false);
                }

                int itemEstoque = int.Parse(drDemanda["itemEstoque"].ToString());

                // Item 0 is skipped.
                if (itemEstoque != 0)
                {
                    ItemClasseEstoqueIdealMediaMensal itemClasseEstoque = RetornaClassificacaoItem(itemEstoque, periodoSemanas, fornecedorFabrica, true);

                    // Errors from the matrix lookup abort the whole week, which the caller then
                    // deletes.
                    if (itemClasseEstoque.msgErro != "")
                    {
                        throw new ArgumentException(itemClasseEstoque.msgErro);
                    }
                    PutToyDemandaSemana(itemEstoque, anoTrabalho, itemClasseEstoque);
                }
            }
        }

        /// <summary>
        /// Atualiza as classificações de classe e subclasse no cadastro do item de estoque
        /// </summary>
        /// <param name="periodoSemanas">Dados do periodo que serão verificados na demanda, classe e demanda prioritária</param>
        /// <returns>Retorna lista de itens com as alterações de classe e subclasse</returns>
        /// <exception cref="ArgumentException">Caso falta algum parametro</exception>
        private List<ClasseSubClasseAlteradas> AtualizaClassificaItemEstoque(PeriodoSemanas periodoSemanas)
        {
            PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();
            List<ClasseSubClasseAlteradas> listaTroca = new List<ClasseSubClasseAlteradas>();
            LogClassificacaoEstoqueModulo logClassificacao = new LogClassificacaoEstoqueModulo(Empresa, Revenda, Formulario, Usuario);
            ToyParametroModulo toyParametroModulo = new ToyParametroModulo(Empresa, Revenda);
            int contador = 0;
            /* Chamamos o método RetornaParametroVendaPerdida para obter os parametros motivoVendaPerdida e freqMinVendaPerdida que 
             * serão utilizados nos calculos, assim como verificados por nulo, pois caso ele esteja nulo significa que deve-se 
             * retornar erro e parar o calculo de classificação, pois não foi possivel realizar o calculo caso o parametro 
             * motivoVendaPerdida seja nulo/0 e FreqMinVendaPerdida está no SELECT a baixo
             */
            RetornaParametroVendaPerdida(out _, out int freqMinVendaPerdida);

            if (freqMinVendaPerdida == 0)
            {
                throw new ArgumentException("Falta parametros de Frequencia Minima para Venda Perdida (parametro de peças)");
            }

            int fornecedorFabrica = toyParametroModulo.RetornaFornecedorPecasFabrica();

            if (fornecedorFabrica == 0)
            {
                throw new ArgumentException("Falta o Fornecedor de Peças (Fabrica) nos parametros");
            }
            #region Seleciona de todos os itens ativos, suas seguites informações:
            /* Itemestoque atual
             * Classe Antiga
             * SubClasse Antiga
             * ItemEstoquePub
             * Descrição do item
             */
            String strQuery = $@"select PIR.ITEM_ESTOQUE as itemEstoque,
                                   PIR.CLASS_ABC as classAbc,
                                   PIR.CLASS_XYZ as classXyz,
                                   PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as desItemEstoque
                              from PEC_ITEM_REVENDA PIR
                             inner join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                             where PIR.EMPRESA = {Empresa}
                               and PIR.REVENDA = {Revenda}
                               and PIE.SITUACAO = 'A'";

            // Every active item is classified again, not only those with recent demand.
            DataSet dsItemRevenda = Conexao.GetInstance().GetData(strQuery);

            //Percorre todos os itens que foram retornados
            foreach (DataRow drItemRevenda in dsItemRevenda.Tables[0].Rows)
            {
                int itemEstoque = int.Parse(drItemRevenda["itemEstoque"].ToString());

                /* Chamamos o método RetornaClassificacaoItem para nos retornar o objeto, com BASE no item, o periodo (Semana inicial, fim, ini12, fim12) e o fornecedor da Selrozo
                 */
                ItemClasseEstoqueIdealMediaMensal itemClasseEstoque = RetornaClassificacaoItem(itemEstoque, periodoSemanas, fornecedorFabrica);

                string classeAntiga = drItemRevenda["classAbc"].ToString();
                string subClasseAntiga = drItemRevenda["classXyz"].ToString();
                // classeSubClasse must hold at least two characters, such as "A0", or Substring
                // throws. The first character is stored as the ABC class and the second as the XYZ
                // subclass.
                string classeNova = itemClasseEstoque.classeSubClasse.Substring(0, 1); // Tipo de consumo A/B/C, respectivamente
                string subClasseNova = itemClasseEstoque.classeSubClasse.Substring(1, 1); // A/E/J, respectivamente

                // Only items whose class changed are written. Every item still goes into the
                // report list.
                if (classeAntiga != classeNova || subClasseAntiga != subClasseNova)
                {
                    //Caso a classe antiga for diferente, ou subClasse antiga atualiza
                    pecItemRevendaModulo.PutPecItemRevenda(Empresa, Revenda, itemEstoque, (classeNova != null) ? classeNova : classeAntiga, (subClasseNova != null) ? subClasseNova : subClasseAntiga);
                }

                /* Chamamos o método RetornaParametroVendaPerdida que nos retorna freqMinVendaPerdida para se um item já incorporou
                 * caso a frequencia total (Frequencia + frequenciaPerdida) for superior ou igual que a freqMinVendaPerdida ele incorporou
                 * 
                 * Chamamos o método RetornaQtdesDemanda para retornar as qtdes de demanda nas semanas do periodo (SemanaFim é nosso ultimo semana)
                 * 
                 * Chamamos o método ItemIncorporado com o item, flag para se verificar apenas os dados de demanda
                 */
                RetornaQtdesDemanda(periodoSemanas.semanaIni, periodoSemanas.semanaFim, itemEstoque, out _,
                    out _, out int freqTotal, out int freqPerdida);

                if ((freqTotal + freqPerdida) < freqMinVendaPerdida) // Item não atinge a frequencia minima; caso estivesse incorporado, deixa de estar
                {
                    // A demand-only check of the latest row. Only items that were incorporated are
                    // reset.
                    if (ItemIncorporado(itemEstoque, true))
                    {
                        // Item incorporado
                        if (!ExisteDemandaSemana(periodoSemanas.semanaFim, itemEstoque)) // Caso não tenha a ultima demanda no semanaFim, iremos criar com Demanda 0 e freq 0, pode ser confuso
                        {
                            ToyDemandaSemanaModel toyDemandaSemana = new ToyDemandaSemanaModel()
                            {
                                empresa = Empresa,
                                revenda = Revenda,
                                itemEstoque = itemEstoque,
                                anoSemana = periodoSemanas.semanaFim,
                                demanda = decimal.Zero, //Demanda não é calculada apenas com base em venda perdida, então iremos colocar 0.
                                frequencia = 0,
                                frequenciaPerdida = 0,
                                classeSubClasse = itemClasseEstoque.classeSubClasse,
                                classeEspecial = itemClasseEstoque.classeEspecial,
                                estoqueSeguranca = (decimal)itemClasseEstoque.estoqueSeguranca,
                                mediaMensal = (decimal)itemClasseEstoque.mediaMensal,
                                estoqueIdeal = (decimal)itemClasseEstoque.estoqueIdeal,
                                incorporado = 'N'
                            };
                            PostToyDemandaSemana(toyDemandaSemana);
                        }
                        else
                        {
                            PutToyDemandaSemana(itemEstoque, periodoSemanas.semanaFim, "N");
                        }
                    }
                }
                else
                {
                    // Updates the last week's row only if it exists. With no row, nothing is
                    // marked.
                    PutToyDemandaSemana(itemEstoque, periodoSemanas.semanaFim, "S");
                }

                ClasseSubClasseAlteradas classeAlteradas = new ClasseSubClasseAlteradas()
                {
                    empresa = Empresa,
                    revenda = Revenda,
                    itemEstoque = itemEstoque,
                    itemEstoquePub = drItemRevenda["ItemEstoquePub"].ToString(),
                    desItemEstoque = drItemRevenda["desItemEstoque"].ToString(),
                    classeAntiga = classeAntiga,
                    subClasseAntiga = subClasseAntiga,
                    classeNova = classeNova,
                    subClasseNova = subClasseNova
                };

                // The list gets a copy made through the copy constructor of
                // ClasseSubClasseAlteradas.
                listaTroca.Add(new ClasseSubClasseAlteradas(classeAlteradas));
                contador++;
                if (contador % qtdeLog == 0)
                {
                    Conexao.obj = conLog;
                    logClassificacao.GravaEtapaReclassificacao($"9/12 - Atualiza Classe e SubClasse no Item do Estoque. Andamento: {contador}/{dsItemRevenda.Tables[0].Rows.Count}", false);
                    Conexao.obj = con;
                }
            }
            #endregion
            return listaTroca;
        }

        /// <summary>
        /// Deleta Log da classificação de uma semana
        /// </summary>
        /// <param name="anoSemanaTrabalho">Ano semana a ser deletada</param>
        private void DeleteToyProcessos(int anoSemanaTrabalho)
        {
            ToyProcessosModulo toyProcessosModulo = new ToyProcessosModulo();
            ToyDataSemanaModulo toyDataSemanaModulo = new ToyDataSemanaModulo();
            // Retorna o dataInicio e a dataFim da semana a ser processada
            toyDataSemanaModulo.RetornaDtIniFimDaSemana(anoSemanaTrabalho, out DateTime _, out DateTime dtaFim);
            toyProcessosModulo.DeleteToyProcessos(Empresa, Revenda, "ClassificacaoEstoque", dtaFim, "ClassificacaoEstoque", "E");
        }

        /// <summary>
        /// Gera o relatório PDF das alterações de classe e subclasse que foram aplicadas no item e o grava nos processos
        /// </summary>
        /// <param name="listaClasseAlterada">Objetos contendo as alterações de classe e subclasse</param>
        /// <param name="anoSemanaTrabalho">Anosemana trabalhado</param>
        private void GeraArquivoClasseSubClasseAtualizadas(List<ClasseSubClasseAlteradas> listaClasseAlterada, int anoSemanaTrabalho)
        {
            ToyDataSemanaModulo toyDataSemanaModulo = new ToyDataSemanaModulo();
            // Retorna o dataInicio e a dataFim da semana a ser processada

            toyDataSemanaModulo.RetornaDtIniFimDaSemana(anoSemanaTrabalho, out DateTime _, out DateTime dtaFim);

            DateTime now = DateTime.Now;
            // Seconds in the file name keep reruns distinct, though the record itself is replaced
            // below.
            string nomeArquivo = $"ClassificacaoEstoque_{anoSemanaTrabalho}_{now.ToString("ddMMyyyyHHmmss")}.pdf";

            //Gera o relatório PDF e o converte para Base64
            ToyDemandaSemanaRelatorioModulo classeSubClasseRelatorioModulo = new ToyDemandaSemanaRelatorioModulo();
            string observacao = Convert.ToBase64String(classeSubClasseRelatorioModulo.GeraRelatorioPdf(listaClasseAlterada, Empresa, Revenda));


            ToyProcessosModulo toyProcessosModulo = new ToyProcessosModulo();
            // Only one report is kept per week end date, so a rerun replaces the earlier PDF.
            toyProcessosModulo.DeleteToyProcessosPorProcessoData(Empresa, Revenda, "ClassificacaoEstoqueRelatorio", dtaFim.Date);

            // Gera o processo com a data final da semana
            ToyProcessosModel toyProcesso = new ToyProcessosModel()
            {
                empresa = Empresa,
                revenda = Revenda,
                processo = "ClassificacaoEstoqueRelatorio",
                dtaProcesso = dtaFim.Date,
                nomeArquivo = nomeArquivo,
                tipo = 'E',
                statusComunicacao = anoSemanaTrabalho.ToString(),
                statusProcessamento = "Relatorio final da classificacao do estoque",
                // Relatório PDF em Base64, no campo de observação
                observacao = observacao,
                nomeArquivoPai = "",
                menu = 0
            };
            toyProcessosModulo.PostToyProcessos(toyProcesso);
        }

        public object RetornaRelatorioClassificacaoEstoque(DateTime dtaProcesso)
        {
            ToyProcessosModulo toyProcessosModulo = new ToyProcessosModulo();
            // Throws when no report exists for that date.
            // RetornaCaminhoRelatorioClassificacaoEstoque returns "" in that case.
            return toyProcessosModulo.GetToyProcessos(Empresa, Revenda, "ClassificacaoEstoqueRelatorio", dtaProcesso.Date, "", "E").observacao;
        }
        public string RetornaCaminhoRelatorioClassificacaoEstoque(DateTime dtaProcesso)
        {
            ToyProcessosModulo toyProcessosModulo = new ToyProcessosModulo();
            var processo = toyProcessosModulo.GetToyProcessos(Empresa, Revenda, "ClassificacaoEstoqueRelatorio", dtaProcesso.Date, "", "E");
            return processo?.observacao != null ? processo.observacao.ToString() : "";
        }

        /// <summary>
        /// Retorna o Classe/Subclasse e Classe especial do ano semana que esta no TOY_DEMANDA_SEMANA, se
        /// caso nao tenha neste periodo, ele é calculado apenas com base na Classificação padrão da selrozo.
        /// Retorna o resultado de todo mundo
        /// </summary>
        /// <param name="itemEstoque">Id do item de estoque</param>
        /// <param name="anoSemana">AnoSemana a qual queremos verificar no TOY_DEMANDA_SEMANA</param>
        /// <param name="periodoSemanas">Periodo de demanda a ser calculado caso anoSemana nao esteja na tabela TOY_DEMANDA_SEMANA</param>
        /// <param name="fornecedorFabrica">Fornecedor da fabrica para pegar o tempo de entrega dele</param>
        /// <returns>Retorna Classe/Subclasse do item</returns>
        public ClasseSubClasseClasseEspecialAnoSemana RetornaClasseSubClasseClasseEspecialDoAnoSemana(int itemEstoque, int anoSemana, PeriodoSemanas periodoSemanas, int fornecedorFabrica)
        {
            ClasseSubClasseClasseEspecialAnoSemana classeSubClasseClasseEspecial = new ClasseSubClasseClasseEspecialAnoSemana();
            #region Busca ultima classe e subclasse do item a partir do anoSemana
            /* Busca a classe subclasse dentro do TOY_DEMANDA_SEMANA do ultimo ano semana, pois caso não tenha, deve-se calcular novamente
             em calculaClasse, tambem deve-se calcular novamente caso esteja nulo, pois durante a rotina de logistica é inserido em
             TOY_DEMANDA_SEMANA o registro com demanda e frequencia, porem classeSubClasse e estSegurança ficam nulos*/

            string strQuery = $@"select CLASSE_SUBCLASSE as CLASSESUBCLASSE,
                                   CLASSE_ESPECIAL AS CLASSEESPECIAL
                              from TOY_DEMANDA_SEMANA
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and ITEM_ESTOQUE = {itemEstoque}
                               and ANO_SEMANA <= {anoSemana}
                               and CLASSE_SUBCLASSE is not null
                             order by ANO_SEMANA desc"; // Busca a ultima demanda registrada, se não tiver não possuimos registro do item naquela classe

            // Row 0 is the newest week up to anoSemana that has a class. The older rows are
            // ignored.
            DataSet dsClasseSubClasse = con.GetData(strQuery);

            #endregion

            #region Caso neste ano semana não exista Demanda cadastrada, iremos calcular com base no periodo do parametro busca a ano semana
            //Caso nao tenha demanda referente para aquela semana iremos calcular
            if (dsClasseSubClasse.Tables[0].Rows.Count > 0)
            {
                classeSubClasseClasseEspecial.itemEstoque = itemEstoque;
                classeSubClasseClasseEspecial.classeSubClasse = dsClasseSubClasse.Tables[0].Rows[0]["CLASSESUBCLASSE"].ToString();
                classeSubClasseClasseEspecial.classeEspecial = dsClasseSubClasse.Tables[0].Rows[0]["CLASSEESPECIAL"].ToString();
                // O Ano semana passado no parametro é o registro ATUAL, queremos a ultima demanda que tivemos do item, para pegar sua classificação
            }
            else
            {
                // When no classified week exists, the class is computed live and nothing is
                // stored.
                ItemClasseEstoqueIdealMediaMensal itemClasseEstoque = RetornaClassificacaoItem(itemEstoque, periodoSemanas, fornecedorFabrica);
                classeSubClasseClasseEspecial.itemEstoque = itemEstoque;
                classeSubClasseClasseEspecial.classeSubClasse = itemClasseEstoque.classeSubClasse;
                classeSubClasseClasseEspecial.classeEspecial = itemClasseEstoque.classeEspecial;
            }
            #endregion

            return classeSubClasseClasseEspecial;
        }

        /// <summary>
        /// Retorna se um item foi incorporado
        /// </summary>
        /// <param name="itemEstoque">Id do item de estoque</param>
        /// <param name="apenasDemandaPar">Apenas calcula com base na demanda</param>
        /// <returns>Retorna true caso tenha incorporado; caso o periodo de semanas retorne erro, lança exceção</returns>
        public bool VerificaItemEstoqueIncorporado(int itemEstoque, bool apenasDemandaPar)
        {
            ToyDataSemanaModulo toyDataSemanaModulo = new ToyDataSemanaModulo();
            // Recupera o Ano e semana da dataReferencia, que nesse caso é hoje (padrão), pois o que queremos calcular é a semana atual
            PeriodoSemanas intervaloSemana = toyDataSemanaModulo.RetornaPeriodoSemanas(Empresa, Revenda, 24, true);

            // Stops with status 412 when the current period cannot be determined.
            if (intervaloSemana.temErro == true) throw new BeltaroException(intervaloSemana.msgErro, "", (StackTrace)null, 412);

            return ItemIncorporado(itemEstoque, apenasDemandaPar);
        }
        #endregion
    }
}
