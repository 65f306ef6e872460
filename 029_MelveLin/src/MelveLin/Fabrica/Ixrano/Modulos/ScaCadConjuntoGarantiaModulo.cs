/*
 * Reads and writes rows of SCA_CAD_CONJUNTO_GARANTIA through the inherited DbContext, in the same
 * pattern of SQL with :Name placeholders bound from a parameter object. Rows can be listed with
 * the manufacturer's name from FAT_CLIENTE, fetched by ID_CGARANTIA, by COD_CGARANTIA alone, or by
 * manufacturer and code together. Inserts take their key from the FuncoesGerais instance held in a
 * field, and updates locate the row by its original key. SelRegistroScaCadConjuntoGarantia returns
 * a dialect-specific SELECT string instead of running it.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
  public class ScaCadConjuntoGarantiaModulo : BaseModulo
  {
    /// <summary>
    /// Created once per module instance in the constructor, and used only to generate keys on
    /// insert.
    /// </summary>
    private readonly FuncoesGerais funcoes;

    public ScaCadConjuntoGarantiaModulo() : this(null) { }

    public ScaCadConjuntoGarantiaModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {
      funcoes = new FuncoesGerais();
    }

    public List<ScaCadConjuntoGarantiaListaModel> ObterListaScaCadConjuntoGarantia(IDbTransaction transaction = null)
    {
      // COD_FABRICANTE is joined to FAT_CLIENTE.CLIENTE to get the manufacturer's name. Through
      // the LEFT JOIN, rows without a match are still listed, with a null Fabricante.
      var sql = @"SELECT
							fc.NOME Fabricante,
							sccg.ID_CGARANTIA IdCgarantia,
							sccg.COD_FABRICANTE CodFabricante,
							sccg.COD_CGARANTIA CodCgarantia,
							sccg.DESCRICAO_CGARANTIA DescricaoCgarantia,
							sccg.SITUACAO Situacao,
							sccg.DTA_INATIVACAO DtaInativacao
                        FROM SCA_CAD_CONJUNTO_GARANTIA sccg
							LEFT JOIN FAT_CLIENTE fc ON
									sccg.COD_FABRICANTE = fc.CLIENTE";

      return DbContext.ObterLista<ScaCadConjuntoGarantiaListaModel>(sql, new { }, transaction, true);
    }

    public ScaCadConjuntoGarantiaModel ObterRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
      var sql = @"SELECT ID_CGARANTIA IdCgarantia,
                               COD_FABRICANTE CodFabricante,
                               COD_CGARANTIA CodCgarantia,
                               DESCRICAO_CGARANTIA DescricaoCgarantia,
                               SITUACAO Situacao,
                               DTA_INATIVACAO DtaInativacao
                          FROM SCA_CAD_CONJUNTO_GARANTIA
                         WHERE ID_CGARANTIA = :IdCgarantia";

      return DbContext.Obter<ScaCadConjuntoGarantiaModel>(sql, identificadorRegistro, transaction);
    }

    /// <summary>
    /// The match is on COD_CGARANTIA only, with no manufacturer condition, unlike
    /// PesquisaCodConjuntoGarantia.
    /// </summary>
    public int ObterIdConjuntoGarantia(string CodCgarantia, IDbTransaction transaction = null)
    {
      var sql = @"SELECT ID_CGARANTIA IdCgarantia
					FROM SCA_CAD_CONJUNTO_GARANTIA
					WHERE COD_CGARANTIA = :CodCgarantia";

      return DbContext.ExecuteScalar<int>(sql, new { CodCgarantia }, transaction);
    }

    public string CriaRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaModel registro, IDbTransaction transaction = null)
    {
      var sql = @"INSERT INTO SCA_CAD_CONJUNTO_GARANTIA (ID_CGARANTIA,
                                                               COD_FABRICANTE,
                                                               COD_CGARANTIA,
                                                               DESCRICAO_CGARANTIA,
                                                               SITUACAO,
                                                               DTA_INATIVACAO)
                                                       VALUES (:IdCgarantia,
                                                               :CodFabricante,
                                                               :CodCgarantia,
                                                               :DescricaoCgarantia,
                                                               :Situacao,
                                                               :DtaInativacao)";
      // The generated key replaces any IdCgarantia the caller set, and it is not obtained inside
      // the transaction.
      registro.IdCgarantia = funcoes.BuscaProximoNumero(1, 1, "SCA_CAD_CONJUNTO_GARANTIA", "ID_CGARANTIA", 1);
      if (DbContext.Execute(sql, registro, transaction) > 0)
        return "Registro gravado com sucesso";
      else
        return "Nenhum registro foi gravado";
    }

    /// <summary>
    /// registro carries both the new values and the identifier of the row to change. Because
    /// ID_CGARANTIA is in the SET list, the key itself can be renumbered, while
    /// :OriginalIdCgarantia still finds the old row.
    /// </summary>
    public string AlteraRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaEstruturaUpdateModel registro, IDbTransaction transaction = null)
    {
      var sql = @"UPDATE SCA_CAD_CONJUNTO_GARANTIA SET ID_CGARANTIA = :IdCgarantia,
                                                             COD_FABRICANTE = :CodFabricante,
                                                             COD_CGARANTIA = :CodCgarantia,
                                                             DESCRICAO_CGARANTIA = :DescricaoCgarantia,
                                                             SITUACAO = :Situacao,
                                                             DTA_INATIVACAO = :DtaInativacao
                         WHERE
								ID_CGARANTIA = :OriginalIdCgarantia";

      try
      {
        // The two parts are merged into one parameter object, so that :OriginalIdCgarantia and the
        // SET placeholders bind together.
        if (DbContext.Execute(sql, new ScaCadConjuntoGarantiaUpdateModel(registro.NovosDadosRegistro, registro.IdentificadorRegistro), transaction) > 0)
          return "Registro atualizado com sucesso";
        else
          return "Nenhum registro foi atualizado";
      }
      catch (System.Exception erro)
      {
        // The message concatenates the original exception text, and the status code is 412.
        throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CAD_CONJUNTO_GARANTIA'." +
          "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + erro, "", null, 412, "", null);
      }
    }

    public string SelRegistroScaCadConjuntoGarantia()
    {
      // CNPUtils.SQLConcatCampos is given the provider name so that it can emit concatenation
      // syntax for Oracle or SQL Server. The result is one unaliased column such as "X1 -
      // Description". The SELECT has no WHERE clause and no placeholders.
      var databaseProvider = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
      var sql = @"SELECT
						sccg.ID_CGARANTIA,
						sccg.COD_CGARANTIA,
						" + CNPUtils.SQLConcatCampos(databaseProvider, "sccg.COD_CGARANTIA", "' - '", "sccg.DESCRICAO_CGARANTIA") + @",
						fc.NOME,
						CASE sccg.SITUACAO 
							WHEN 'A' THEN 'Ativo'
							ELSE  'Inativo'
						END AS TEXTO_SITUACAO
					FROM SCA_CAD_CONJUNTO_GARANTIA sccg
						LEFT JOIN FAT_CLIENTE fc ON
							sccg.COD_FABRICANTE = fc.CLIENTE
					";
      return sql;
    }


    /// <summary>
    /// Both COD_FABRICANTE and COD_CGARANTIA must match, so the same code under different
    /// manufacturers resolves to separate rows.
    /// </summary>
    public ScaCadConjuntoGarantiaModel PesquisaCodConjuntoGarantia(ScaCadConjuntoGarantiaPesquisaCodModel codigosPesquisa, IDbTransaction transaction = null)
    {
      var sql = @"SELECT ID_CGARANTIA IdCgarantia,
                               COD_FABRICANTE CodFabricante,
                               COD_CGARANTIA CodCgarantia,
                               DESCRICAO_CGARANTIA DescricaoCgarantia,
                               SITUACAO Situacao,
                               DTA_INATIVACAO DtaInativacao
					FROM SCA_CAD_CONJUNTO_GARANTIA sccg  
					WHERE COD_FABRICANTE = :CodFabricante AND COD_CGARANTIA = :CodCgarantia";

      return DbContext.Obter<ScaCadConjuntoGarantiaModel>(sql, codigosPesquisa, transaction);
    }
  }
}
