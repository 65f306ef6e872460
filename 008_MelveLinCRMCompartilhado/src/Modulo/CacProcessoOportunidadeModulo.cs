/*
 * Maintains CAC_PROCESSO_OPORTUNIDADE rows keyed by EMPRESA, REVENDA and CODIGO_OPORTUNIDADE,
 * following the same pattern CacProcessoModulo uses for processes. A missing TIPO becomes "V", and
 * updates and deletes confirm the old key first. A foreign-key failure on delete becomes a
 * readable BeltaroException. Unlike process inserts, PostOportunidade looks the code up first and
 * refuses one that already exists.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.CRM.Compartilhado;

namespace MelveLin.CRM.Compartilhado.Modulo;

public class CacProcessoOportunidadeModulo : BaseModulo
{
    /// <summary>
    /// A null Tipo is bound as an empty string rather than falling back to "V".
    /// </summary>
    public List<CacProcessoOportunidadeModel> GetOportunidade(int empresa, int revenda, char? Tipo = 'V')
    {
        var sql = GetSelectString() +
                  " WHERE EMPRESA = :empresa AND REVENDA = :revenda AND TIPO = :tipo ";

        var retorno = DbContext.ObterLista<CacProcessoOportunidadeModel>(sql, new
        {
            empresa,
            revenda,
            tipo = Tipo?.ToString() ?? ""
        });

        return retorno;
    }

    /// <summary>
    /// Looks up one row by the full three-part key; PostOportunidade treats a null result as
    /// meaning the code is free.
    /// </summary>
    public CacProcessoOportunidadeModel ObterOportunidade(int empresa, int revenda, int codigoOportunidade)
    {
        var sql = GetSelectString() +
                  " WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CODIGO_OPORTUNIDADE = :codigoOportunidade ";

        return DbContext.Obter<CacProcessoOportunidadeModel>(sql, new { empresa, revenda, codigoOportunidade });
    }

    public static string GetSelectString()
    {
        return "SELECT EMPRESA AS Empresa, REVENDA AS Revenda, CODIGO_OPORTUNIDADE AS CodigoOportunidade, " +
               "DESCRICAO AS Descricao, TIPO AS Tipo FROM CAC_PROCESSO_OPORTUNIDADE ";
    }

    public void PostOportunidade(CacProcessoOportunidadeModel model)
    {
        // Only a missing code is generated, as MAX(CODIGO_OPORTUNIDADE) + 1 for this empresa and
        // revenda: codes 1 to 4 give 5. A supplied code is kept as given.
        if (!model.CodigoOportunidade.HasValue)
        {
            model.CodigoOportunidade = GetProximoCodigo(model.Empresa, model.Revenda);
        }

        // The check runs for supplied and generated codes alike, so a taken code fails with
        // "Código já cadastrado!" before any INSERT is tried.
        var existe = ObterOportunidade(model.Empresa, model.Revenda, model.CodigoOportunidade.GetValueOrDefault());

        if (existe != null)
        {
            throw new BeltaroException("Código já cadastrado!");
        }

        if (model.Tipo == null)
        {
            model.Tipo = "V";
        }

        var sql = @"INSERT INTO CAC_PROCESSO_OPORTUNIDADE
                    (EMPRESA, REVENDA, CODIGO_OPORTUNIDADE, DESCRICAO, TIPO)
                    VALUES
                    (:Empresa, :Revenda, :CodigoOportunidade, :Descricao, :Tipo)";

        DbContext.Execute(sql, model);
    }

    private int GetProximoCodigo(int empresa, int revenda)
    {
        // COALESCE turns the null MAX of an empty set into 0, so numbering starts at 1.
        var sql = "select (COALESCE(MAX(CODIGO_OPORTUNIDADE), 0) + 1)  as CodigoOportunidade from CAC_PROCESSO_OPORTUNIDADE " +
                  "\n                        where EMPRESA = :empresa and REVENDA = :revenda";

        return DbContext.ObterScalar<int>(sql, new { empresa, revenda });
    }

    public void PutOportunidade(CacProcessoOportunidadeModel model, int empresaAntiga, int revendaAntiga, int codigoOportunidadeAntigo)
    {
        // The old key finds the row and the model's key properties are not read. Only DESCRICAO
        // and TIPO are written, since this table has no INATIVO column.
        if (!VerificaBanco(empresaAntiga, revendaAntiga, codigoOportunidadeAntigo))
        {
            throw new BeltaroException("O processo informado não existe.");
        }

        if (model.Tipo == null)
        {
            model.Tipo = "V";
        }

        var sql = @"UPDATE CAC_PROCESSO_OPORTUNIDADE SET 
                        DESCRICAO = :Descricao,
                        TIPO = :Tipo
                        WHERE
                        EMPRESA = :empresaAntiga AND REVENDA = :revendaAntiga AND CODIGO_OPORTUNIDADE = :codigoOportunidadeAntigo";

        // The anonymous object's member names must match the placeholders, including the three
        // old-key ones.
        DbContext.Execute(sql, new
        {
            model.Descricao,
            model.Tipo,
            empresaAntiga,
            revendaAntiga,
            codigoOportunidadeAntigo
        });
    }

    public void DeleteOportunidade(int empresa, int revenda, int codigo)
    {
        if (!VerificaBanco(empresa, revenda, codigo))
        {
            throw new BeltaroException("O processo informado não existe");
        }

        var sql = "DELETE FROM CAC_PROCESSO_OPORTUNIDADE" +
                  " WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CODIGO_OPORTUNIDADE = :codigo ";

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
            // Only a failure naming CACPROPER_CACPROOPO_FK becomes the linked-question message.
            // Anything else is rethrown with its stack trace intact.
            if (e.Message.Contains("CACPROPER_CACPROOPO_FK"))
            {
                throw new BeltaroException("Não é possivel deletar a OPORTUNIDADE, pois existe uma PERGUNTA vinculada");
            }

            throw;
        }
    }

    public bool VerificaBanco(int empresa, int revenda, int codigo)
    {
        var sql = GetSelectString() +
                  " WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CODIGO_OPORTUNIDADE = :codigo";

        var parameters = new
        {
            empresa,
            revenda,
            codigo
        };

        // True when the select returns a row for the full key.
        return DbContext.Obter<CacProcessoOportunidadeModel>(sql, parameters) != null;
    }

    /// <summary>
    /// Configures but does not execute the lookup. Empresa, Revenda and Tipo are written straight
    /// into the SQL text with no placeholders, and the caller's current selection is preloaded.
    /// </summary>
    public SelRegistro SelRegistroOportunidades(SelRegistroOportunidadeModel pFiltro, char Tipo = 'V')
    {
        SelRegistro _SelRegistro = new SelRegistro();

        _SelRegistro.fChaveTipoString = false;
        _SelRegistro.fCampoChave = "Codigo";
        _SelRegistro.fCampoDescricao = "Descrição";
        _SelRegistro.fSeparadorCampo = ".";
        _SelRegistro.fSeparadorRegistro = ", ";

        _SelRegistro.fCommandText = "SELECT CODIGO_OPORTUNIDADE AS Codigo, DESCRICAO AS Descricao" +
                                    "\n                                          FROM CAC_PROCESSO_OPORTUNIDADE " +
                                    $"\n                                          WHERE EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda}" +
                                    $"\n                                          AND TIPO = '{Tipo}' ";
        _SelRegistro.Colunas = new string[] { "Codigo", "Descrição" };

        _SelRegistro.fIndice = 0;
        _SelRegistro.fMultiplaEscolha = false;
        _SelRegistro.fSelecionados = pFiltro.Selecionados;
        return _SelRegistro;
    }
}
