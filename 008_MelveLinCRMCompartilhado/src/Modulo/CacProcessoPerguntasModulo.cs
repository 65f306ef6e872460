/*
 * Manages the questions of a process in CAC_PROCESSO_PERGUNTA and the monthly answers kept in
 * CAC_PROCESSO_RESPOSTA, and turns those answers into weighted adherence percentages. Create,
 * update and delete go through VerificaBanco and PesoValido before their SQL runs through the
 * inherited DbContext. Building a checklist and saving answers share a six-character year-month
 * key: the year followed by a two-digit month, which every answer query filters on. The adherence
 * report walks back over six months, per process and in total, scoring each process as the weight
 * answered Sim over its total weight. It then shapes those values into chart data through
 * FuncoesDashboard.
 */
namespace MelveLin.CRM.Compartilhado.Modulo;

using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Utils.Geral;
using MelveLin.Infra;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.CRM.Compartilhado;
using System;
using System.Collections.Generic;
using System.Linq;

public class CacProcessoPerguntasModulo : BaseModulo
{
    /// <summary>
    /// Returns every question of the company and resale whose process has the given TIPO;
    /// CAC_PROCESSO is joined only to read that type, and the char is bound as a string, so the
    /// default 'V' becomes "V".
    /// </summary>
    public List<CacProcessoPerguntasModel> GetPerguntas(int empresa, int revenda, char? tipo = 'V')
    {
        string sql = @"SELECT CPP.EMPRESA AS Empresa,
                        CPP.REVENDA AS Revenda,
                        CPP.CODIGO_PROCESSO AS CodigoProcesso,
                        CPP.CODIGO_PERGUNTA AS CodigoPergunta,
                        CPP.CODIGO_OPORTUNIDADE AS CodigoOportunidade,
                        CPP.DESCRICAO AS Descricao,
                        CPP.INATIVO AS Inativo,
                        CPP.PESO AS Peso,
                        CPP.PLANO_ACAO AS PlanoDeAcao
                        FROM CAC_PROCESSO_PERGUNTA CPP, CAC_PROCESSO CPR
                        WHERE CPP.EMPRESA = :empresa
                        AND CPP.REVENDA = :revenda
                        AND CPR.EMPRESA = CPP.EMPRESA
                        AND CPR.REVENDA = CPP.REVENDA
                        AND CPR.CODIGO_PROCESSO = CPP.CODIGO_PROCESSO
                        AND CPR.TIPO = :tipo";

        return DbContext.ObterLista<CacProcessoPerguntasModel>(sql, new { empresa, revenda, tipo = tipo?.ToString() });
    }

    /// <summary>
    /// Validates the weight, fills in a question code when none was given, then inserts every
    /// column from the model in one statement; database errors from the insert are not caught here.
    /// </summary>
    public void PostPerguntas(CacProcessoPerguntasModel model)
    {
        if (!PesoValido(model))
        {
            throw new BeltaroException("Peso não pode ser inferior a 0.", null, 412);
        }

        // The code is assigned before the INSERT so the statement always has a value; a code
        // supplied by the caller is kept as it is.
        if (model.CodigoPergunta == null)
        {
            model.CodigoPergunta = GetProximoCodigo(model.Empresa, model.Revenda, model.CodigoProcesso);
        }

        var sql = @"INSERT INTO CAC_PROCESSO_PERGUNTA
                    (EMPRESA, REVENDA, CODIGO_PROCESSO, CODIGO_PERGUNTA, CODIGO_OPORTUNIDADE, DESCRICAO, PESO, INATIVO, PLANO_ACAO)
                    VALUES
                    (:Empresa, :Revenda, :CodigoProcesso, :CodigoPergunta, :CodigoOportunidade, :Descricao, :Peso, :Inativo, :PlanoDeAcao)";

        DbContext.Execute(sql, model);
    }

    /// <summary>
    /// Next free question number within one process is the highest existing CODIGO_PERGUNTA plus
    /// one, or 1 when the process has none, because COALESCE turns the empty MAX into 0. For
    /// example, existing codes 1, 2 and 5 give 6; gaps are not reused.
    /// </summary>
    private int GetProximoCodigo(int empresa, int revenda, int processo)
    {
        string strSql = @"select (COALESCE(MAX(CODIGO_PERGUNTA), 0) + 1) as CodigoPergunta from CAC_PROCESSO_PERGUNTA 
                        where EMPRESA = :empresa and REVENDA = :revenda and CODIGO_PROCESSO = :processo";

        return DbContext.ObterScalar<int>(strSql, new { empresa, revenda, processo });
    }

    /// <summary>
    /// Updates the question found by its old key. The key columns are not in the SET list, so any
    /// key values on the model are ignored and only opportunity, description, weight, inactive flag
    /// and action plan change. Existence is checked before the weight, so a missing row reports
    /// that error first.
    /// </summary>
    public void PutPerguntas(CacProcessoPerguntasModel model, int empresaAntiga, int revendaAntiga, int codigoProcessoAntigo, int codigoPerguntaAntigo)
    {
        var existe = VerificaBanco(empresaAntiga, revendaAntiga, codigoProcessoAntigo, codigoPerguntaAntigo);

        if (!existe)
        {
            throw new BeltaroException("A pergunta informada não existe.", null, 412);
        }

        if (!PesoValido(model))
        {
            throw new BeltaroException("Peso não pode ser inferior a 0.", null, 412);
        }

        var sql = @"UPDATE CAC_PROCESSO_PERGUNTA SET 
                            CODIGO_OPORTUNIDADE = :CodigoOportunidade,
                            DESCRICAO = :Descricao,
                            PESO = :Peso,
                            INATIVO = :Inativo,
                            PLANO_ACAO = :PlanoDeAcao
                        WHERE
                            EMPRESA = :empresaAntiga AND REVENDA = :revendaAntiga AND CODIGO_PROCESSO = :codigoProcessoAntigo AND CODIGO_PERGUNTA = :codigoPerguntaAntigo";

        // An anonymous object is passed instead of the model so the WHERE binds the old key
        // parameters while the SET binds the model's values.
        DbContext.Execute(sql, new { model.CodigoOportunidade, model.Descricao, model.Peso, model.Inativo, model.PlanoDeAcao, empresaAntiga, revendaAntiga, codigoProcessoAntigo, codigoPerguntaAntigo });
    }

    /// <summary>
    /// Checks that the row exists, then deletes it by its full four-part key.
    /// </summary>
    public void DeletePerguntas(int empresa, int revenda, int codigoProcesso, int codigoPergunta)
    {
        var existe = VerificaBanco(empresa, revenda, codigoProcesso, codigoPergunta);

        if (!existe)
        {
            throw new BeltaroException("O processo informado não existe", null, 412);
        }

        var sql = "DELETE FROM CAC_PROCESSO_PERGUNTA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CODIGO_PROCESSO = :codigoProcesso AND CODIGO_PERGUNTA = :codigoPergunta ";

        try
        {
            DbContext.Execute(sql, new { empresa, revenda, codigoProcesso, codigoPergunta });
        }
        catch (Exception e)
        {
            // A failure whose message names the CACPRORES_CACPROPER_FK constraint becomes a 412
            // error saying an answer is linked to the question; any other exception is rethrown
            // with throw; so its original stack trace is kept.
            if (e.Message.Contains("CACPRORES_CACPROPER_FK"))
            {
                throw new BeltaroException("Não é possivel deletar a PERGUNTA, pois existe uma RESPOSTA vinculada", null, 412);
            }
            throw;
        }
    }
    /// <summary>
    /// Reports whether a question row exists for the full key by reading it through
    /// DbContext.Obter; a non-null result means the row was found.
    /// </summary>
    public bool VerificaBanco(int empresa, int revenda, int codigoProcesso, int codigoPergunta)
    {
        var sql = @"SELECT CODIGO_PERGUNTA FROM CAC_PROCESSO_PERGUNTA
                            WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND CODIGO_PROCESSO = :codigoProcesso
                            AND CODIGO_PERGUNTA = :codigoPergunta";

        var model = DbContext.Obter<CacProcessoPerguntasModel>(sql, new { empresa, revenda, codigoProcesso, codigoPergunta });

        return model != null ? true : false;
    }

    /// <summary>
    /// A weight of zero passes and only a negative Peso is rejected; PostPerguntas and PutPerguntas
    /// both turn a false result into a 412 error.
    /// </summary>
    public Boolean PesoValido(CacProcessoPerguntasModel model)
    {
        if (model.Peso < 0)
        {
            return false;
        } else
        {
            return true;
        }
    }

    /// <summary>
    /// Builds the answer sheet for one process and month: every active question with its
    /// opportunity and any answer already saved for that month, grouped by opportunity.
    /// </summary>
    public List<MontaChecklistVerificacaoProcessoResult> MontaChecklistVerificacaoProcesso(MontaChecklistVerificacaoProcessoRequest pFiltro)
    {
        // Process, year and month are required, and each missing one stops the call with its own
        // 412 message, checked in this order.
        if (pFiltro.CodigoProcesso == null)
        {
            throw new BeltaroException("Selecione um processo.", null, 412);
        }
        if (pFiltro.Ano == null)
        {
            throw new BeltaroException("Selecione um ano.", null, 412);
        }
        if (pFiltro.Mes == null)
        {
            throw new BeltaroException("Selecione um mês.", null, 412);
        }
        string sMes = "";
        // Pads the month to two digits so the key is the year followed by the month; for example,
        // Mes = 7 becomes "07" after the year. RespondeVerificacaoProcesso writes the same
        // six-character form, so both places must build it alike.
        if (pFiltro.Mes < 10)
        {
            sMes = "0" + pFiltro.Mes;
        }
        else
        {
            sMes = pFiltro.Mes.ToString();
        }

        sMes = pFiltro.Ano.ToString() + sMes;
        // The answer table is LEFT JOINed with the month inside its ON clause, so unanswered
        // questions still appear with a null Resposta instead of being dropped. Questions without
        // an opportunity get code 0 through COALESCE, and inactive ones (INATIVO = 'S') are left
        // out.
        var lsSql = @"SELECT CPP.CODIGO_PROCESSO CodigoProcesso, 
                      COALESCE(CPP.CODIGO_OPORTUNIDADE, 0) CodigoOportunidade, 
                      CPP.CODIGO_PERGUNTA CodigoPergunta, 
                      CPP.DESCRICAO DescPergunta, 
                      CPO.DESCRICAO DescOportunidade, 
                      CPR.DESCRICAO DescProcesso, 
                      CRE.RESPOSTA Resposta
                 FROM CAC_PROCESSO_PERGUNTA CPP 
                 LEFT JOIN CAC_PROCESSO_OPORTUNIDADE CPO 
                   ON CPO.EMPRESA = CPP.EMPRESA 
                  AND CPO.REVENDA = CPP.REVENDA 
                  AND CPO.CODIGO_OPORTUNIDADE = CPP.CODIGO_OPORTUNIDADE 
                 LEFT JOIN CAC_PROCESSO_RESPOSTA CRE 
                   ON CRE.EMPRESA = CPP.EMPRESA 
                  AND CRE.REVENDA = CPP.REVENDA 
                  AND CRE.CODIGO_PROCESSO = CPP.CODIGO_PROCESSO 
                  AND CRE.CODIGO_PERGUNTA = CPP.CODIGO_PERGUNTA 
                  AND CRE.ANO_MES = :anoMes
                      ,CAC_PROCESSO CPR 
                WHERE CPP.EMPRESA = :Empresa
                  AND CPP.REVENDA = :Revenda
                  AND CPP.CODIGO_PROCESSO = :CodigoProcesso
                  AND CPR.EMPRESA = CPP.EMPRESA 
                  AND CPR.REVENDA = CPP.REVENDA 
                  AND CPR.CODIGO_PROCESSO = CPP.CODIGO_PROCESSO 
                  AND COALESCE(CPP.INATIVO,'N') <> 'S'
                ORDER BY CodigoProcesso, CodigoOportunidade, CodigoPergunta ";

        List<ResponderDealerConsulta> lsObjPerguntas = DbContext.ObterLista<ResponderDealerConsulta>(lsSql, new { pFiltro.Empresa, pFiltro.Revenda, pFiltro.CodigoProcesso, anoMes = sMes });

        // An empty result is reported as an error rather than returned as an empty list.
        if (lsObjPerguntas.Count == 0)
        {
            throw new BeltaroException("Não há perguntas cadastradas para este processo.", null, 412);
        }
        List<MontaChecklistVerificacaoProcessoResult> result = new List<MontaChecklistVerificacaoProcessoResult>();

        // GroupBy keeps the order in which each opportunity first appears, so groups follow the
        // query's ORDER BY. The first row of each group supplies the opportunity description,
        // which all rows of that group share through the join.
        lsObjPerguntas.GroupBy(u => u.CodigoOportunidade).ToList().ForEach(x =>
        {
            ResponderDealerConsulta obj = x.First();
            result.Add(new MontaChecklistVerificacaoProcessoResult { CodigoOportunidade = obj.CodigoOportunidade, DescOportunidade = obj.DescOportunidade, ListaPergunta = x.ToList() });
        });

        return result;
    }

    /// <summary>
    /// Saves a filled checklist for one process and month, writing only the answers marked Sim or
    /// Nao.
    /// </summary>
    public void RespondeVerificacaoProcesso(RespondeVerificacaoProcessoRequest model)
    {
        // Stays -1 until the first insert of this call reads the sequence; after that, the same
        // value is reused for every later insert in the call.
        int esquencia = -1;
        var sql = "";
        var sMesRp = "";
        if (model.Mes < 10)
        {
            sMesRp = "0" + model.Mes.ToString();
        }
        else
        {
            sMesRp = model.Mes.ToString();
        }
        // Same six-character year-month key that MontaChecklistVerificacaoProcesso uses to read
        // answers back.
        sMesRp = model.Ano.ToString() + sMesRp;

        sql = @"SELECT count(CODIGO_PROCESSO)
                 FROM CAC_PROCESSO_RESPOSTA
                WHERE EMPRESA = :Empresa
                  AND REVENDA = :Revenda
                  AND CODIGO_PROCESSO = :CodigoProcesso
                  AND ANO_MES = :anoMes";
        // If no answer exists yet for the process-month, every submitted answer is inserted.
        // Otherwise each answer is updated when its row exists and inserted when it does not.
        bool existePreenchida = DbContext.ExecuteScalar<int>(sql, new { model.Empresa, model.Revenda, anoMes = sMesRp, model.CodigoProcesso }) == 0 ? false : true;
        foreach (MontaChecklistVerificacaoProcessoResult lista in model.Respostas)
        {
            // Items whose Resposta is neither the Sim nor the Nao char are skipped and leave any
            // stored answer unchanged.
            foreach (ResponderDealerConsulta item in lista.ListaPergunta.Where(x => x.Resposta == (char)ResponderDealerSimNaoEnum.Sim || x.Resposta == (char)ResponderDealerSimNaoEnum.Nao).ToList())
            {
                // When the month already has answers, ExisteRegistro checks this single question;
                // the short-circuit skips that query entirely when nothing was saved yet for the
                // month.
                if (!existePreenchida || !ExisteRegistro("CAC_PROCESSO_RESPOSTA", "EMPRESA = :Empresa AND REVENDA = :Revenda AND CODIGO_PROCESSO = :CodigoProcesso AND CODIGO_PERGUNTA = :CodigoPergunta AND ANO_MES = :anoMes", new { model.Empresa, model.Revenda, item.CodigoProcesso, item.CodigoPergunta, anoMes = sMesRp }))
                {
                    if (esquencia == -1)
                    {
                        sql = @"SELECT MAX(SEQUENCIA)
                                       FROM CAC_PROCESSO_RESPOSTA
                                      WHERE EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND ANO_MES = :anoMes
                                        AND CODIGO_PROCESSO = :CodigoProcesso
                                        AND CODIGO_PERGUNTA = :CodigoPergunta ";
                        // The sequence is one above the highest SEQUENCIA stored for the first
                        // inserted item's process, question and month.
                        esquencia = DbContext.ExecuteScalar<int>(sql, new { model.Empresa, model.Revenda, anoMes = sMesRp, item.CodigoProcesso, item.CodigoPergunta }) + 1;
                    }
                    sql = @"INSERT INTO CAC_PROCESSO_RESPOSTA 
                                            (EMPRESA, 
                                            REVENDA,
                                            SEQUENCIA,
                                            CODIGO_PROCESSO,
                                            CODIGO_PERGUNTA, 
                                            ANO_MES, 
                                            RESPOSTA) 
                                        VALUES (:Empresa, 
                                                :Revenda, 
                                                :sequencia, 
                                                :CodigoProcesso, 
                                                :CodigoPergunta, 
                                                :anoMes, 
                                                :Resposta)";
                    DbContext.Execute(sql, new { model.Empresa, model.Revenda, sequencia = esquencia, item.CodigoProcesso, item.CodigoPergunta, anoMes = sMesRp, item.Resposta });
                }
                else
                {
                    // An existing answer only has RESPOSTA replaced; its SEQUENCIA is kept.
                    sql = @"UPDATE CAC_PROCESSO_RESPOSTA
                                  SET RESPOSTA = :Resposta
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda
                                  AND CODIGO_PROCESSO = :CodigoProcesso
                                  AND CODIGO_PERGUNTA = :CodigoPergunta
                                  AND ANO_MES = :anoMes ";
                    DbContext.Execute(sql, new { model.Empresa, model.Revenda, item.CodigoProcesso, item.CodigoPergunta, anoMes = sMesRp, item.Resposta });
                }

            }
        }
    }
    /// <summary>
    /// Computes each process's adherence and a general index for the requested month and the five
    /// before it. It returns per-month rows, one line chart per process preceded by a general
    /// chart, and the process list carrying each process's current-month value.
    /// </summary>
    public BuscarIndiceGeralAderenciaMensalResult BuscarIndiceGeralAderenciaMensal(BuscarIndiceGeralAderenciaMensalRequest model)
    {
        BuscarIndiceGeralAderenciaMensalResult result = new BuscarIndiceGeralAderenciaMensalResult();
        result.AderenciaPesoMensal = new List<AderenciaPesoMensal>();
        result.Grafico = new List<DadosGraficoFormatado>();
        result.ProcessoSelecao = new List<CarregaAderenciaProcesso>();
        // These working variables are shared by both loops below and are reset inside them before
        // each use.
        DadosGraficoModel dadosGrafico = new DadosGraficoModel();
        List<decimal> graf = new List<decimal>();
        int codProcesso;
        // totPeso and respPeso accumulate the total weight and the weight answered Sim for the
        // process being scanned; somaAderencia holds the value for the month.
        int totPeso = 0, respPeso = 0, somaAderencia = 0, porcentAderencia = 0;
        double cal;
        string anoMes = "";
        string auxMes = "";
        int ano = 0;
        string prazo = "";
        var flagAviso = false;

        string sMes = "";
        if (model.Mes < 10)
        {
            sMes = "0" + model.Mes.ToString();
        }
        else
        {
            sMes = model.Mes.ToString();
        }
        sMes = model.Ano.ToString() + sMes;

        // Processes come from CacProcessoModulo. This list drives the per-process charts, is the
        // divisor of the general average and receives each process's current-month Aderencia.
        List<CarregaAderenciaProcesso> lsProcesso = new CacProcessoModulo().CarregaListaProcessos(model.Empresa, model.Revenda, model.Ano, model.Mes);

        foreach (CarregaAderenciaProcesso item in lsProcesso)
        {
            // Fresh chart data and value list for each process, since the previous ones were
            // already handed to MontaDadosGrafico.
            dadosGrafico = new DadosGraficoModel();
            dadosGrafico.labels = new List<string>();
            dadosGrafico.LabelsChave = new List<string>();
            dadosGrafico.LabelsChave.Add($"Índice {item.Descricao} de Aderência");
            graf = new List<decimal>();
            // i counts months back from the requested one, newest first; the variable ano holds
            // the month number here. When Mes - i reaches zero or below, the year drops by one and
            // 12 is added; for example, Mes = 3 with i = 3 gives month 12 of the previous year,
            // and i = 5 gives month 10.
            for (int i = 0; i <= 5; i++)
            {
                if ((model.Mes - i) <= 0)
                {
                    prazo = (model.Ano - 1).ToString();
                    ano = (model.Mes - i) + 12;
                }
                else
                {
                    prazo = model.Ano.ToString();
                    ano = model.Mes - i;
                }
                if (ano < 10)
                {
                    auxMes = "0" + ano.ToString();
                }
                else
                {
                    auxMes = ano.ToString();
                }
                anoMes = prazo + auxMes;
                // Inner joins keep only questions that have an answer for this month, limited to
                // one process of type 'V'. Unlike the general query below, inactive questions are
                // not filtered here.
                var sqlPeso = @"SELECT CPP.CODIGO_PROCESSO CodigoProcesso, 
                                      CPP.PESO Peso, 
                                      CPO.DESCRICAO Descricao, 
                                      CPR.RESPOSTA Resposta
                                 FROM CAC_PROCESSO_PERGUNTA CPP, 
                                      CAC_PROCESSO_RESPOSTA CPR, 
                                      CAC_PROCESSO CPO 
                                WHERE CPR.EMPRESA = :Empresa
                                  AND CPR.REVENDA = :Revenda
                                  AND CPR.ANO_MES =  :anoMes
                                  AND CPP.EMPRESA = CPR.EMPRESA 
                                  AND CPP.REVENDA = CPR.REVENDA 
                                  AND CPP.CODIGO_PROCESSO = CPR.CODIGO_PROCESSO 
                                  AND CPP.CODIGO_PERGUNTA = CPR.CODIGO_PERGUNTA 
                                  AND CPO.EMPRESA = CPR.EMPRESA 
                                  AND CPO.REVENDA = CPR.REVENDA 
                                  AND CPO.CODIGO_PROCESSO = CPR.CODIGO_PROCESSO 
                                  AND CPR.CODIGO_PROCESSO = :CodigoProcesso
                                  AND CPO.TIPO = 'V' 
                                ORDER BY CPP.CODIGO_PROCESSO, CPP.CODIGO_PERGUNTA ";

                var lista = DbContext.ObterLista<ConsultaRespostasPerguntas>(sqlPeso, new { model.Empresa, model.Revenda, anoMes, item.CodigoProcesso });

                if (lista != null && lista.Count > 0)
                {
                    codProcesso = -1;
                    somaAderencia = 0;
                    totPeso = 0;
                    respPeso = 0;
                    foreach (var v in lista)
                    {
                        // Rows arrive ordered by process, so a change of CodigoProcesso closes the
                        // previous group: its percentage is scored and added to somaAderencia, and
                        // the new group starts from this row's weight. The query here is limited
                        // to one process, so there is a single group and somaAderencia ends equal
                        // to that process's percentage.
                        if (codProcesso != v.CodigoProcesso)
                        {
                            if (codProcesso != -1)
                            {
                                // For example, Sim weights of 3 out of a total of 4 give 300 / 4 =
                                // 75; that value, passed through RoundToFENLEMEX with -2, is then
                                // converted to int.
                                cal = PercentualAderencia(respPeso, totPeso);
                                porcentAderencia = Convert.ToInt32(FENLEMEXUtils.RoundToFENLEMEX(cal, -2));
                                somaAderencia += porcentAderencia;
                            }
                            if (v.Resposta == (char)ResponderDealerSimNaoEnum.Sim)
                            {
                                respPeso = v.Peso;
                            }
                            else
                            {
                                respPeso = 0;
                            }
                            totPeso = v.Peso;

                            codProcesso = v.CodigoProcesso;
                        }
                        else
                        {
                            if (v.Resposta == (char)ResponderDealerSimNaoEnum.Sim)
                            {
                                respPeso += v.Peso;
                            }
                            totPeso += v.Peso;
                        }
                    }

                    // The last group is never closed inside the loop, so it is scored here once
                    // the rows run out.
                    cal = PercentualAderencia(respPeso, totPeso);
                    porcentAderencia = Convert.ToInt32(FENLEMEXUtils.RoundToFENLEMEX(cal, -2));
                    somaAderencia += porcentAderencia;
                }
                else
                {
                    // A month with no answered questions for this process scores 0.
                    somaAderencia = 0;
                }
                // The label joins the first three characters of the month's name and part of
                // anoMes with a hyphen, both taken through FENLEMEXUtils.Copy.
                var auxDescMes = $"{FENLEMEXUtils.Copy(auxMes.ToInt().NomeMes(), 0, 3)}" + "-" + FENLEMEXUtils.Copy(anoMes, 2, 2);
                result.AderenciaPesoMensal.Add(new AderenciaPesoMensal
                {
                    AnoMes = anoMes,
                    DescAnoMes = auxDescMes,
                    Aderencia = Convert.ToDouble(somaAderencia),
                    CodigoProcesso = item.CodigoProcesso,
                    DescProcesso = item.Descricao
                });
                dadosGrafico.labels.Add(auxDescMes);
                graf.Add(Convert.ToDecimal(somaAderencia));
            }
            dadosGrafico.Dataset = new List<List<decimal>>();
            // Values and labels were gathered newest month first; reversing both puts the chart in
            // time order, oldest on the left, and keeps each label paired with its value.
            graf.Reverse();
            dadosGrafico.labels.Reverse();
            dadosGrafico.Dataset.Add(graf);
            dadosGrafico.TipoGrafico = "line";
            dadosGrafico.fill = false;
            result.Grafico.Add(new FuncoesDashboard().MontaDadosGrafico(dadosGrafico));
        }
        // The general index repeats the six-month walk over all type 'V' processes at once.
        dadosGrafico = new DadosGraficoModel();
        dadosGrafico.labels = new List<string>();
        dadosGrafico.LabelsChave = new List<string>();
        dadosGrafico.LabelsChave.Add("Índice Geral de Aderência");
        graf = new List<decimal>();
        for (int i = 0; i <= 5; i++)
        {
            if ((model.Mes - i) <= 0)
            {
                prazo = (model.Ano - 1).ToString();
                ano = (model.Mes - i) + 12;
            }
            else
            {
                prazo = model.Ano.ToString();
                ano = model.Mes - i;
            }
            if (ano < 10)
            {
                auxMes = "0" + ano.ToString();
            }
            else
            {
                auxMes = ano.ToString();
            }
            anoMes = prazo + auxMes;
            // Answers are LEFT JOINed by month, so questions without an answer still come back
            // with a null Resposta and count toward the total weight. Inactive questions are
            // dropped unless they were answered that month.
            var sqlPeso = @"SELECT CPP.CODIGO_PROCESSO CodigoProcesso, 
                                        CPP.PESO Peso, 
                                        CPO.DESCRICAO Descricao,  
                                        CPR.RESPOSTA Resposta, 
                                        CPP.DESCRICAO DES_PERGUNTA, 
                                        OPO.DESCRICAO DES_OPORTUNIDADE
                                   FROM CAC_PROCESSO_PERGUNTA CPP 
                                   LEFT JOIN CAC_PROCESSO_OPORTUNIDADE OPO 
                                     ON OPO.EMPRESA = CPP.EMPRESA 
                                    AND OPO.REVENDA = CPP.REVENDA 
                                    AND OPO.CODIGO_OPORTUNIDADE = CPP.CODIGO_OPORTUNIDADE 
                                   LEFT JOIN CAC_PROCESSO_RESPOSTA CPR 
                                     ON CPR.ANO_MES =  :anoMes
                                    AND CPP.EMPRESA = CPR.EMPRESA 
                                    AND CPP.REVENDA = CPR.REVENDA 
                                    AND CPP.CODIGO_PROCESSO = CPR.CODIGO_PROCESSO 
                                    AND CPP.CODIGO_PERGUNTA = CPR.CODIGO_PERGUNTA, 
                                        CAC_PROCESSO CPO 
                                  WHERE CPO.EMPRESA = CPP.EMPRESA 
                                    AND CPP.EMPRESA = :Empresa
                                    AND CPP.REVENDA = :Revenda
                                    AND CPO.REVENDA = CPP.REVENDA 
                                    AND CPO.CODIGO_PROCESSO = CPP.CODIGO_PROCESSO 
                                    AND CPO.TIPO = 'V'
                                    AND (COALESCE(CPP.INATIVO, 'N') <> 'S' 
                                     OR CPR.RESPOSTA IS NOT NULL) 
                                  ORDER BY CPP.CODIGO_PROCESSO, OPO.CODIGO_OPORTUNIDADE, CPP.CODIGO_PERGUNTA ";

            var lista = DbContext.ObterLista<ConsultaRespostasPerguntas>(sqlPeso, new { model.Empresa, model.Revenda, anoMes, });

            if (lista != null && lista.Count > 0)
            {
                codProcesso = -1;
                somaAderencia = 0;
                totPeso = 0;
                respPeso = 0;
                foreach (var v in lista)
                {
                    // Here the rows span every process, so each change of CodigoProcesso scores
                    // the finished process, and somaAderencia ends as the sum of the per-process
                    // percentages.
                    if (codProcesso != v.CodigoProcesso)
                    {
                        if (codProcesso != -1)
                        {
                            cal = PercentualAderencia(respPeso, totPeso);
                            porcentAderencia = Convert.ToInt32(FENLEMEXUtils.RoundToFENLEMEX(cal, -2));
                            // For the requested month only (i == 0), the finished process's
                            // percentage is also copied onto its entry in lsProcesso, which is
                            // returned as ProcessoIndiceConsulta.
                            if (i == 0)
                            {
                                lsProcesso.ForEach(x =>
                                {
                                    if (x.CodigoProcesso == codProcesso)
                                    {
                                        x.Aderencia = porcentAderencia;
                                    }
                                });
                            }
                            somaAderencia += porcentAderencia;
                        }
                        if (v.Resposta == (char)ResponderDealerSimNaoEnum.Sim)
                        {
                            respPeso = v.Peso;
                        }
                        else
                        {
                            respPeso = 0;
                        }
                        totPeso = v.Peso;

                        codProcesso = v.CodigoProcesso;
                    }
                    else
                    {
                        if (v.Resposta == (char)ResponderDealerSimNaoEnum.Sim)
                        {
                            respPeso += v.Peso;
                        }
                        totPeso += v.Peso;
                    }
                    // Any question left unanswered, or answered 'B', in any of the six months
                    // turns on the warning message returned at the end.
                    if (v.Resposta is null || v.Resposta == 'B')
                    {
                        flagAviso = true;
                    }
                }
                // The last process is scored here and, for the requested month, stored on
                // lsProcesso just like the ones closed inside the loop.
                cal = PercentualAderencia(respPeso, totPeso);
                porcentAderencia = Convert.ToInt32(FENLEMEXUtils.RoundToFENLEMEX(cal, -2));
                if (i == 0)
                {
                    lsProcesso.ForEach(x =>
                    {
                        if (x.CodigoProcesso == codProcesso)
                        {
                            x.Aderencia = porcentAderencia;
                        }
                    });
                }
                somaAderencia += porcentAderencia;
            }
            else
            {
                somaAderencia = 0;
            }

            // The sum of percentages is averaged over the number of entries in lsProcesso; for
            // example, processes scoring 80 and 60 with two entries give 140 / 2 = 70 before
            // rounding. An empty list gives 0 rather than dividing by zero.
            somaAderencia = lsProcesso.Count == 0 ? 0 : Convert.ToInt32(FENLEMEXUtils.RoundToFENLEMEX((double)somaAderencia / lsProcesso.Count, -2));
            {
                var descMes = $"{FENLEMEXUtils.Copy(auxMes.ToInt().NomeMes(), 0, 3)}" + "-" + FENLEMEXUtils.Copy(anoMes, 2, 2);
                // Only the requested month sets the headline IndiceAderencia.
                if (i == 0)
                {
                    result.IndiceAderencia = somaAderencia;
                }
                // General rows use CodigoProcesso 0 and the description "Geral", the same pair
                // placed at the head of ProcessoSelecao below.
                result.AderenciaPesoMensal.Add(new AderenciaPesoMensal
                {
                    AnoMes = anoMes,
                    DescAnoMes = descMes,
                    Aderencia = Convert.ToDouble(somaAderencia),
                    CodigoProcesso = 0,
                    DescProcesso = "Geral"
                });
                dadosGrafico.labels.Add(descMes);
                graf.Add(Convert.ToDecimal(somaAderencia));
            }
        }
        dadosGrafico.Dataset = new List<List<decimal>>();
        graf.Reverse();
        dadosGrafico.labels.Reverse();
        dadosGrafico.Dataset.Add(graf);
        dadosGrafico.TipoGrafico = "line";
        dadosGrafico.fill = false;
        // Inserted at index 0 so the general chart comes before the per-process charts already
        // added.
        result.Grafico.Insert(0, new FuncoesDashboard().MontaDadosGrafico(dadosGrafico));


        result.ProcessoIndiceConsulta = lsProcesso;
        result.ProcessoSelecao.AddRange(lsProcesso);
        // The "Geral" entry with code 0 goes only into the ProcessoSelecao list;
        // ProcessoIndiceConsulta holds lsProcesso itself, so it keeps just the real processes.
        result.ProcessoSelecao.Insert(0, new CarregaAderenciaProcesso { CodigoProcesso = 0, Descricao = "Geral" });
        if (flagAviso)
        {
            result.MensagemAviso = "Há perguntas não respondidas para o período selecionado.";
        }
        return result;
    }

    /// <summary>
    /// The weight answered "yes" over the total weight, as a percentage; a group with no weight
    /// at all gives 0.
    /// </summary>
    private static double PercentualAderencia(int respPeso, int totPeso)
    {
        // The product respPeso * 100 is computed as int and then cast, so the division runs in
        // double and keeps its fraction; for example, 1 and 3 give 100 / 3 = 33.33.
        return totPeso == 0 ? 0 : (double)(respPeso * 100) / totPeso;
    }

    /// <summary>
    /// Lists, for one month, every question of a type 'V' process answered 'N' together with its
    /// action plan, responsible user and deadline, and adds the period, the DN number and the
    /// resale's trade name.
    /// </summary>
    public BuscaPlanoAcaoResult BuscaPlanoAcao(BuscarIndiceGeralAderenciaMensalRequest model)
    {
        var sMes = "";
        if (model.Mes < 10)
        {
            sMes = "0" + model.Mes.ToString();
        }
        else
        {
            sMes = model.Mes.ToString();
        }
        sMes = model.Ano.ToString() + sMes;
        // Although answers are LEFT JOINed, the WHERE condition CPR.RESPOSTA = 'N' removes
        // unanswered questions, so only questions answered No remain; the responsible user's name
        // and the DN number come from correlated subqueries.
        var sql = @"SELECT CPP.CODIGO_PROCESSO, 
                      OPO.CODIGO_OPORTUNIDADE, 
                      CPP.CODIGO_PERGUNTA, 
                      CPP.PESO, 
                      CPO.DESCRICAO DesProcesso,  
                      CPR.RESPOSTA, 
                      CPP.PLANO_ACAO as PlanoAcao, 
                      CPR.RESPONSAVEL, 
                      CPR.PRAZO Prazo, 
                      (select GU.NOME 
                         from GER_USUARIO GU
                        where GU.USUARIO = CPR.RESPONSAVEL) NomeResponsavel, 
                      (select VW.NUMERO_DN 
                         from VWB_PARAMETRO VW 
                        where VW.EMPRESA = CPP.EMPRESA 
                          and VW.REVENDA = CPP.REVENDA) NumeroDN, 
                      cast('' as varchar(50)) NOME_DN, 
                      cast('' as varchar(50)) PERIODO, 
                      cast('' as varchar(4)) ADERENCIA, 
                      CPP.DESCRICAO DesPergunta, 
                      OPO.DESCRICAO DesOportunidade 
                 FROM CAC_PROCESSO_PERGUNTA CPP 
                 LEFT JOIN CAC_PROCESSO_OPORTUNIDADE OPO 
                   ON OPO.EMPRESA = CPP.EMPRESA 
                  AND OPO.REVENDA = CPP.REVENDA 
                  AND OPO.CODIGO_OPORTUNIDADE = CPP.CODIGO_OPORTUNIDADE 
                 LEFT JOIN CAC_PROCESSO_RESPOSTA CPR 
                   ON CPR.ANO_MES =  :anoMes
                  AND CPP.EMPRESA = CPR.EMPRESA 
                  AND CPP.REVENDA = CPR.REVENDA 
                  AND CPP.CODIGO_PROCESSO = CPR.CODIGO_PROCESSO 
                  AND CPP.CODIGO_PERGUNTA = CPR.CODIGO_PERGUNTA, 
                      CAC_PROCESSO CPO 
                WHERE CPO.EMPRESA = CPP.EMPRESA 
                  AND CPP.EMPRESA = :Empresa
                  AND CPP.REVENDA = :Revenda
                  AND CPO.REVENDA = CPP.REVENDA 
                  AND CPO.CODIGO_PROCESSO = CPP.CODIGO_PROCESSO 
                  AND CPO.TIPO = 'V' 
                  AND (CPR.RESPOSTA = 'N')
                ORDER BY CPP.CODIGO_PROCESSO, OPO.CODIGO_OPORTUNIDADE, CPP.CODIGO_PERGUNTA ";

        var processos = DbContext.ObterLista<ProcessoPergunta>(sql, new { model.Empresa, model.Revenda, anoMes = sMes });
        // NumeroDN is read from the first row, so it is null when no question was answered 'N';
        // the subquery depends only on company and resale, so the first row stands for all of
        // them.
        var processo = processos.FirstOrDefault();

        BuscaPlanoAcaoResult result = new BuscaPlanoAcaoResult { Processos = processos };
        // The month name gets its first letter upper-cased and is joined to the year, giving the
        // form Month/Year.
        string sMes2 = MelveLin.Utils.CNPComponentes.DateTimeExtensions.NomeMes(model.Mes);
        sMes2 = sMes2.First().ToString().ToUpper() + sMes2.Substring(1);
        result.Periodo = $"{sMes2}/{model.Ano}";
        result.NumeroDN = processo?.NumeroDN;
        result.NomeDN = new GerRevendaModulo().RetornaNomeFantasia(model.Empresa, model.Revenda);
        return result;
    }
}
