/*
 * Manages the switch that turns REINF logging on or off, and the log table that logging fills. The
 * switch is the GER_PARAM_CORINGA row with PARAMETRO 'GravarLogSQLeJSON'. ObterStatusLog reads
 * that row and inserts it through InserirParametroLog when it is absent, and GravarLog updates its
 * VALOR only after that read has made sure the row exists. LimparLog empties EFD_LOG_REINF, and
 * ExportarLog writes its rows to a text file under c:\inetpub\REINF. Errors are rethrown as
 * BeltaroException carrying the original message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using MelveLin.DTO.Interfaces.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo.EFDReinf;

public class FatEFDReinfLogBaseModulo : BaseModulo, IFatEFDReinfLogBaseModulo
{
    /// <summary>
    /// Accepts 'S', 'N', or a null or blank value, which passes the check and is written as it is.
    /// Any other text is rejected with status 400 before the database is touched.
    /// </summary>
    public FatEFDReinfLogModel GravarLog(string param)
    {
        var listaParametros = new List<string>()
        {
            "S",
            "N"
        };

        if (!string.IsNullOrWhiteSpace(param) &&  !listaParametros.Contains(param))
        {
            throw new BeltaroException($"Parametro '{param}' não é válido. " +
                                    $"Escolha entre '{listaParametros[0]}' e '{listaParametros[1]}'", "", null, 400);
        }

        try
        {
            // Called for its side effect: it creates the parameter row if it is missing, so the
            // UPDATE below has a row to change.
            ObterStatusLog();

            var transacao = DbContext.BeginTrasaction();
            var query = "UPDATE GER_PARAM_CORINGA \n                    SET VALOR =:param\n                    WHERE PARAMETRO = 'GravarLogSQLeJSON'";

            DbContext.Execute(query, new
            {
                param
            }, transacao);
            
            DbContext.CommitTransaction();

            // Reads the row again, so the returned Status reflects the value just committed.
            return  ObterStatusLog();
        }
        catch(Exception e)
        {
            throw new BeltaroException(e.Message);
        }            
    }

    /// <summary>
    /// Status is 'habilitado' when VALOR is 'S' in any letter case and 'desabilitado' otherwise.
    /// The result is null only when the row is still missing after the insert attempt.
    /// </summary>
    public FatEFDReinfLogModel ObterStatusLog()
    {
        var query = "SELECT \n                NRO_SEQ as NroSec,\n                VALOR as Valor,\n                DESCRICAO as Descricao,\n                EMPRESA as Empresa,\n                PARAMETRO as Parametro\n                FROM GER_PARAM_CORINGA gpc \n                WHERE gpc.PARAMETRO = 'GravarLogSQLeJSON'";
        
        try
        {
            var resp = DbContext.Obter<FatEFDReinfLogModel>(query);

            if (resp == null)
            {
                InserirParametroLog();

                resp = DbContext.Obter<FatEFDReinfLogModel>(query);
            }

            // A null VALOR would throw here, and the catch rewraps it as BeltaroException.
            if (resp != null && resp.Valor.Equals("S", StringComparison.OrdinalIgnoreCase))
            {
                resp.Status = "habilitado";
            }else if (resp != null)
            {
                resp.Status = "desabilitado";
            }
           
            return resp;
        }
        catch(Exception e)
        {
            throw new BeltaroException(e.Message);
        }
    }
        
    /// <summary>
    /// Removes every row of EFD_LOG_REINF in one committed transaction, then reports success with
    /// code REINF0009.
    /// </summary>
    public FatEFDReinfRespostaResponse LimparLog()
    {
        try
        {
            var transacao = DbContext.BeginTrasaction();
            var query = "DELETE FROM EFD_LOG_REINF";

            DbContext.Execute(query, transacao: transacao);
            
            DbContext.CommitTransaction();
            
            return new FatEFDReinfRespostaResponse()
            {
                Erro = 0,
                Mensagem = "[REINF0009] Dados excluídos com sucesso!"
            };
        }
        catch (Exception e)
        {
            throw new BeltaroException(e.Message);
        }
    }

    public void InserirParametroLog()
    {
        try
        {
            var transacao = DbContext.BeginTrasaction();
            // The next sequence number is the current maximum plus one, read inside the same
            // transaction as the insert. On an empty table MAX gives NULL, and so does the sum.
            var querySeq = "SELECT MAX(NRO_SEQ)+1 as NroSec FROM GER_PARAM_CORINGA gpc";
            var resultadoSeq = DbContext.Obter<string>(querySeq, transacao:transacao);
            
            // The new row starts with VALOR 'N', so a freshly created switch leaves logging
            // disabled.
            var query = "INSERT INTO GER_PARAM_CORINGA\n                            (NRO_SEQ, NIVEL, PARAMETRO, EMPRESA, REVENDA, TIPO, VALOR, DESCRICAO)\n                            VALUES(:nroSeq, 'B', 'GravarLogSQLeJSON', 0, 0, 'B', 'N', 'S=Vai gravar log dos SQL na GER_LOG_ERRO e Log JSon na EFD_LOG_REINF')";

            DbContext.Execute(query, new { nroSeq = resultadoSeq }, transacao);
            
            DbContext.CommitTransaction();
        }
        catch(Exception e)
        {
            DbContext.RollbackTransaction();
            throw new BeltaroException(e.Message);
        }            
    }

    public FatEFDReinfRespostaResponse ExportarLog()
    {
        var query = "SELECT \n                        DATA_LOG AS DataLog,\n                        TIPO,\n                        JSON_TEXTO AS JsonTexto,\n                        JSON_TEXTO1 AS JsonTexto1,\n                        JSON_TEXTO2 AS JsonTexto2,\n                        JSON_TEXTO3 AS JsonTexto3,\n                        JSON_TEXTO4 AS JsonTexto4,\n                        JSON_TEXTO5 AS JsonTexto5,\n                        JSON_TEXTO6 AS JsonTexto6,\n                        JSON_TEXTO7 AS JsonTexto7\n\n                        FROM EFD_LOG_REINF";

        try
        {
            var resp = DbContext.ObterLista<FatEFDReinfLogExportarModel>(query);
            var dataHora = DateTime.Now.ToString("yyyyMMddHHmm");
            // CreateDirectory also returns the folder when it already exists, so repeated exports
            // reuse it.
            var nomePasta = Directory.CreateDirectory("c:\\inetpub\\REINF").FullName;
            // The name carries a stamp precise to the minute. Two exports in the same minute
            // therefore open the same path, and StreamWriter replaces the earlier file.
            var nomeArquivo = nomePasta + "\\LogReinf_" + dataHora +".log";

            using (var strm = new StreamWriter(nomeArquivo))
            {  
                foreach (var item in resp)
                {
                    // Each property of the row model is written on its own line as '[Name]:
                    // value', skipping nulls and empty strings. A row with only DataLog and TIPO
                    // filled gives two lines, and rows follow one another with no separator.
                    var properties = item.GetType().GetProperties();

                    foreach (var propriedade in properties)
                    {
                        var value = propriedade.GetValue(item);

                        if (value != null)
                        {
                            if (value is not string stringValue || !string.IsNullOrEmpty(stringValue))
                            {
                                strm.Write($"[{propriedade.Name}]: {value}");
                                strm.WriteLine();
                            }
                        }
                    }
                    
                }
            }
            
            return new FatEFDReinfRespostaResponse
            {
                Erro = 0,
                Mensagem = "Arquivo de log gerado com sucesso! O arquivo de log está disponível em: " + nomeArquivo
            };
        }
        catch (Exception e)
        {
            throw new BeltaroException("Erro ao exportar log. " + e.Message);
        }
    }
}
