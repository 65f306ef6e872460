/*
 * Reads and maintains CAC_PROCESSO rows, each keyed by EMPRESA, REVENDA and CODIGO_PROCESSO,
 * through the inherited DbContext. Writes follow one pattern: a missing TIPO becomes "V". Updates
 * and deletes first confirm the old key with VerificaBanco and throw a BeltaroException when no
 * row matches. GetSelectString supplies the shared column list. RetornaSQLProcessos supplies the
 * active type-V query that CarregaProcessosDealer runs and CarregaListaProcessos appends after a
 * UNION.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.CRM.Compartilhado;

namespace MelveLin.CRM.Compartilhado.Modulo;

public class CacProcessoModulo : BaseModulo
{
    /// <summary>
    /// A null tipo is bound as an empty string, not as the "V" default, so it does not fall back to
    /// type V.
    /// </summary>
    public List<CacProcessoModel> GetProcessos(int empresa, int revenda, char? tipo = 'V')
    {
        var sql = GetSelectString() +
                  " WHERE EMPRESA = :empresa AND REVENDA = :revenda AND TIPO = :tipo ";

        var retorno = DbContext.ObterLista<CacProcessoModel>(sql, new { empresa, revenda, tipo = tipo?.ToString() ?? "" });

        return retorno;
    }

    /// <summary>
    /// Static and ending with a space so callers can append a WHERE clause directly; each alias
    /// matches a CacProcessoModel property name.
    /// </summary>
    public static string GetSelectString()
    {
        return "SELECT EMPRESA AS Empresa, REVENDA AS Revenda, " +
               "CODIGO_PROCESSO AS CodigoProcesso, DESCRICAO AS Descricao, " +
               "INATIVO AS Inativo, TIPO AS Tipo FROM CAC_PROCESSO ";
    }

    /// <summary>
    /// Cadastro da finalidade do Processo na Aderencia de CRM
    /// </summary>
    /// <param name="model"></param>
    public void PostProcesso(CacProcessoModel model)
    {
        // A caller-supplied code is kept; only a missing one is generated, and it must be set
        // before the INSERT because CODIGO_PROCESSO is part of the key.
        if (!model.CodigoProcesso.HasValue)
        {
            model.CodigoProcesso = GetProximoCodigo(model.Empresa, model.Revenda);
        }

        if (model.Tipo == null)
        {
            model.Tipo = "V";
        }

        var sql = @"INSERT INTO CAC_PROCESSO
                    (EMPRESA, REVENDA, CODIGO_PROCESSO, DESCRICAO, INATIVO, TIPO)
                    VALUES
                    (:Empresa, :Revenda, :CodigoProcesso, :Descricao, :Inativo, :Tipo)";

        // The model itself is the parameter object, so its property names must match the :Empresa,
        // :Revenda, :CodigoProcesso, :Descricao, :Inativo and :Tipo placeholders.
        DbContext.Execute(sql, model);
    }

    /// <summary>
    /// Pega o proximo codigo de processo a partir do max ja existente
    /// na empresa e revenda informadas
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <returns></returns>
    private int GetProximoCodigo(int empresa, int revenda)
    {
        // One past the current maximum within this empresa and revenda: codes 1, 2 and 5 give 6.
        // With no rows, COALESCE turns the null MAX into 0, so the first code is 1.
        var sql = "select (COALESCE(MAX(CODIGO_PROCESSO), 0) + 1) as CodigoProcesso from CAC_PROCESSO " +
                  "\n                        where EMPRESA = :empresa and REVENDA = :revenda";

        return DbContext.ObterScalar<int>(sql, new { empresa, revenda });
    }

    public void PutProcesso(CacProcessoModel model, int empresaAntiga, int revendaAntiga, int codigoProcessoAntigo)
    {
        // The old key locates the row and the model's key properties are never read, so only
        // DESCRICAO, INATIVO and TIPO can change.
        if (!VerificaBanco(empresaAntiga, revendaAntiga, codigoProcessoAntigo))
        {
            throw new BeltaroException("O processo informado não existe.");
        }

        if (model.Tipo == null)
        {
            model.Tipo = "V";
        }

        var sql = @"UPDATE CAC_PROCESSO SET 
                        DESCRICAO = :Descricao,
                        INATIVO = :Inativo,
                        TIPO = :Tipo
                        WHERE
                        EMPRESA = :empresaAntiga AND REVENDA = :revendaAntiga AND CODIGO_PROCESSO = :codigoProcessoAntigo";

        DbContext.Execute(sql, new
        {
            model.Descricao,
            model.Inativo,
            model.Tipo,
            empresaAntiga,
            revendaAntiga,
            codigoProcessoAntigo
        });
    }

    public void DeleteProcesso(int empresa, int revenda, int codigo)
    {
        if (!VerificaBanco(empresa, revenda, codigo))
        {
            throw new BeltaroException("O processo informado não existe");
        }

        var sql = "DELETE FROM CAC_PROCESSO" +
                  " WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CODIGO_PROCESSO = :codigo ";

        try
        {
            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                codigo
            });
        }
        catch (Exception e)
        {
            // A failure whose message names CACPROPER_CACPROCESSO_FK becomes a readable
            // BeltaroException about a linked question. Any other error is rethrown with throw; so
            // its stack trace is kept.
            if (e.Message.Contains("CACPROPER_CACPROCESSO_FK"))
            {
                throw new BeltaroException("Não é possivel deletar o PROCESSO, pois existe uma PERGUNTA vinculada");
            }

            throw;
        }
    }

    public bool VerificaBanco(int empresa, int revenda, int codigo)
    {
        var sql = GetSelectString() +
                  " WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CODIGO_PROCESSO = :codigo";

        var parameters = new
        {
            empresa,
            revenda,
            codigo
        };

        return DbContext.Obter<CacProcessoModel>(sql, parameters) != null;
    }

    /// <summary>
    /// Applies in place the same "V" default that PostProcesso and PutProcesso apply inline.
    /// </summary>
    public void ChecarTipo(CacProcessoModel model)
    {
        if (model.Tipo == null)
        {
            model.Tipo = "V";
        }
    }

    /// <summary>
    /// Returns an unexecuted single-choice lookup with integer keys and the caller's current
    /// selection preloaded. Empresa, Revenda and Tipo are written into the command text itself,
    /// with no placeholders.
    /// </summary>
    public SelRegistro SelRegistroProcessos(SelRegistroProcessoModel pFiltro, char Tipo = 'V')
    {
        SelRegistro _SelRegistro = new SelRegistro();

        _SelRegistro.fChaveTipoString = false;
        _SelRegistro.fCampoChave = "Codigo";
        _SelRegistro.fCampoDescricao = "Descrição";
        _SelRegistro.fSeparadorCampo = ".";
        _SelRegistro.fSeparadorRegistro = ", ";


        _SelRegistro.fCommandText = "SELECT CODIGO_PROCESSO AS Codigo, DESCRICAO AS Descricao" +
                                    "\n                                          FROM CAC_PROCESSO " +
                                    $"\n                                          WHERE EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda}" +
                                    $"\n                                          AND TIPO = '{Tipo}' ";
        _SelRegistro.Colunas = new string[] { "Codigo", "Descrição" };

        _SelRegistro.fIndice = 0;
        _SelRegistro.fMultiplaEscolha = false;
        _SelRegistro.fSelecionados = pFiltro.Selecionados;
        return _SelRegistro;
    }

    /// <summary>
    /// Same setup as SelRegistroProcessos, but keeps only rows whose INATIVO is not 'S' (a null
    /// counts as 'N') and calls execute() before returning.
    /// </summary>
    public SelRegistro SelRegistroProcessosInativo(SelRegistroProcessoModel pFiltro, char Tipo = 'V')
    {
        SelRegistro _SelRegistro = new SelRegistro();

        _SelRegistro.fChaveTipoString = false;
        _SelRegistro.fCampoChave = "Codigo";
        _SelRegistro.fCampoDescricao = "Descrição";
        _SelRegistro.fSeparadorCampo = ".";
        _SelRegistro.fSeparadorRegistro = ", ";

        _SelRegistro.fCommandText = @$"  SELECT CODIGO_PROCESSO AS Codigo,
                                            DESCRICAO AS Descricao
                                            FROM CAC_PROCESSO
                                            WHERE EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda}
                                            AND COALESCE(INATIVO, 'N') <> 'S' AND TIPO = '{Tipo}'";
        _SelRegistro.Colunas = new string[] { "Codigo", "Descrição" };

        _SelRegistro.fIndice = 0;
        _SelRegistro.fMultiplaEscolha = false;
        _SelRegistro.fSelecionados = pFiltro.Selecionados;
        _SelRegistro.execute();
        return _SelRegistro;
    }

    /// <summary>
    /// Returns SQL text only; the caller must bind :empresa and :revenda. The type is fixed at 'V',
    /// rows with INATIVO 'S' are left out, and the result is ordered by code.
    /// </summary>
    public string RetornaSQLProcessos()
    {
        var sql = @"SELECT CP.CODIGO_PROCESSO CodigoProcesso, CP.DESCRICAO Descricao
                 FROM CAC_PROCESSO CP
                WHERE CP.EMPRESA = :empresa
                  AND CP.REVENDA = :revenda
                  AND COALESCE(CP.INATIVO, 'N') <> 'S' 
                  AND CP.TIPO = 'V'
                ORDER BY CodigoProcesso";

        return sql;
    }

    public List<CarregaProcessoModel> CarregaProcessosDealer(int empresa, int revenda)
    {
        var datasAderencia = RetornaSQLProcessos();

        var parameters = new
        {
            empresa,
            revenda
        };

        return DbContext.ObterLista<CarregaProcessoModel>(datasAderencia, parameters);
    }

    public List<CarregaAderenciaProcesso> CarregaListaProcessos(int empresa, int revenda, int ano, int mes)
    {
        // Builds ANO_MES as the year followed by a two-digit month: ano 2024 with mes 3 gives
        // "202403", and mes 11 gives "202411".
        var auxMes = "";
        if (mes < 10)
        {
            auxMes = "0" + mes;
        }
        else
        {
            auxMes = mes.ToString();
        }

        auxMes = ano + auxMes;

        // GROUP BY collapses a process with several responses in the month into one row. This half
        // does not test INATIVO, so an answered inactive process still appears. UNION then drops
        // rows found in both halves.
        string buscaProcessos = @"SELECT CPO.CODIGO_PROCESSO as CodigoProcesso, CPO.DESCRICAO as Descricao
                 FROM CAC_PROCESSO CPO,
                      CAC_PROCESSO_RESPOSTA CPR
                WHERE CPO.EMPRESA = :empresa
                  AND CPO.REVENDA = :revenda
                  AND CPR.EMPRESA = CPO.EMPRESA 
                  AND CPR.REVENDA = CPO.REVENDA 
                  AND CPO.CODIGO_PROCESSO = CPR.CODIGO_PROCESSO
          AND CPR.ANO_MES = :anoMes
                  AND CPO.TIPO = 'V' 
                GROUP BY CPO.CODIGO_PROCESSO , CPO.DESCRICAO
                UNION " + RetornaSQLProcessos();

        var parameters = new
        {
            empresa,
            revenda,
            anoMes = auxMes
        };

        return DbContext.ObterLista<CarregaAderenciaProcesso>(buscaProcessos, parameters);
    }
}
