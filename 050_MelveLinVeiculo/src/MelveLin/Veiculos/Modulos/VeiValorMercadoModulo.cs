/*
 * Reads and maintains market value ranges (VAL_MINIMO/VAL_MAXIMO) in VEI_VALOR_MERCADO, keyed by
 * empresa, marca, modelo, ano and portas. Lookups build their SQL from fixed text plus optional
 * filter clauses. Insert, update and delete write a change log entry through the shared
 * FuncoesGerais instance, but only when the command affects at least one row. Update and delete
 * read the current row first so the log can hold its before image. The two searches on
 * BuscaValorMercadoMarcaModeloRequest throw when nothing matches instead of returning false or an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Dapper;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Geral;

namespace MelveLin.Veiculos.Modulos;

public class VeiValorMercadoModulo : BaseModulo
{
    #region Construtores públicos

    public VeiValorMercadoModulo() : this(null) { }

    /// <summary>
    /// One FuncoesGerais per module instance, used here only to write change logs after successful
    /// writes.
    /// </summary>
    private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

    public VeiValorMercadoModulo(IMelveLinDbContext dbContext)
        : base(dbContext)
    {
    }

    #endregion

    #region Definições de métodos

    #region Métodos auxiliares

    /// <summary>
    /// Gerar a Select para retorno de veiculo completo com todos os campos
    /// </summary>
    /// <returns></returns>
    private string GetSelectString()
    {
        // Uses the same column aliases as the other selects in this class; the trailing space lets
        // a WHERE clause be concatenated directly, as AlteraRegistroVeiValorMercado does.
        return @"SELECT EMPRESA Empresa,
							MARCA Marca,
							MODELO Modelo,
							ANO Ano,
							PORTAS Portas,
							VAL_MINIMO ValMinimo,
							VAL_MAXIMO ValMaximo
					  FROM VEI_VALOR_MERCADO ";
    }
    #endregion

    #region Consultas

    #region Pesquisa de registros para consultas

    public List<ListaMarcasModel> ObterListaMarcas()
    {
        string sqlString = @"select MARCA AS Marca, 
								NOME_MARCA as DescricaoMarca  
								from GER_MARCA order by MARCA";
        return DbContext.ObterLista<ListaMarcasModel>(sqlString);
    }

    public List<VeiValorMercadoModel> ObterListaVeiValorMercado(ConsultaVeiValorMercadoModel model, IDbTransaction transaction = null)
    {
        // The '%' is appended first, so Modelo is never empty below and the LIKE clause is always
        // added. A null Modelo becomes "%" and matches every model, while "GO" becomes "GO%", a
        // prefix match. The caller's model object is changed as well.
        model.Modelo = model.Modelo + '%';
        string sqlString = @"SELECT 
						EMPRESA Empresa,
						MARCA Marca,
						MODELO Modelo,
						ANO Ano,
						PORTAS Portas,
						VAL_MINIMO ValMinimo,
						VAL_MAXIMO ValMaximo
					FROM VEI_VALOR_MERCADO
						 WHERE EMPRESA = :Empresa ";


        if (model.Marca != null)
        {
            sqlString += @" AND MARCA = :Marca ";
        }
        if (!string.IsNullOrEmpty(model.Modelo))
        {
            sqlString += @" AND MODELO LIKE :Modelo ";
        }

        // Year: when both bounds are given they form an inclusive range (Ano 2018 with AnoMaximo
        // 2020 matches 2018 to 2020); when only one is given, that year must match exactly.
        if (model.Ano.HasValue)
        {
            if (model.AnoMaximo.HasValue)
            {
                sqlString += @" AND ANO BETWEEN :Ano AND :AnoMaximo ";
            }
            else
            {
                sqlString += @" AND ANO = :Ano ";
            }
        }
        else if (model.AnoMaximo.HasValue)
        {
            sqlString += @" AND ANO = :AnoMaximo ";
        }
        if (model.Portas.HasValue)
        {
            sqlString += @" AND PORTAS = :Portas ";
        }
        // Each bound filters its own column, ValMinimo against VAL_MINIMO and ValMaximo against
        // VAL_MAXIMO. So ValMinimo 30000 with ValMaximo 50000 keeps only rows whose whole range
        // lies within 30000 to 50000.
        if (model.ValMinimo.HasValue)
        {
            if (model.ValMaximo.HasValue)
            {
                sqlString += @" AND VAL_MINIMO >= :ValMinimo ";
                sqlString += @" AND VAL_MAXIMO <= :ValMaximo ";
            }
            else
            {
                sqlString += @" AND VAL_MINIMO >= :ValMinimo ";
            }
        }
        else if (model.ValMaximo.HasValue)
        {
            sqlString += @" AND VAL_MAXIMO <= :ValMaximo ";
        }

        sqlString += @" order by MARCA, MODELO, ANO, PORTAS ";

        // The whole model is the parameter object, so each :name above is bound from its property
        // of the same name.
        return DbContext.ObterLista<VeiValorMercadoModel>(sqlString, model, transaction);
    }


    public VeiValorMercadoModel ObterRegistroVeiValorMercado(VeiValorMercadoBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        string sqlString = @"SELECT 
						EMPRESA Empresa,
						MARCA Marca,
						MODELO Modelo,
						ANO Ano,
						PORTAS Portas,
						VAL_MINIMO ValMinimo,
						VAL_MAXIMO ValMaximo
					FROM VEI_VALOR_MERCADO 
					WHERE 
						EMPRESA = :Empresa
					AND MARCA = :Marca
					AND MODELO = :Modelo
					AND ANO = :Ano
					AND PORTAS = :Portas";

        // All five key columns must match, so at most the row for one full key is read.
        return DbContext.Obter<VeiValorMercadoModel>(sqlString, identificadorRegistro, transaction);
    }
    #endregion

    #endregion

    #region CRUD

    #region CREATE

    public string CriaRegistroVeiValorMercado(VeiValorMercadoModel registro, IDbTransaction transaction = null)
    {
        string sqlCommand =
                @"INSERT INTO VEI_VALOR_MERCADO (
					EMPRESA,
					MARCA,
					MODELO,
					ANO,
					PORTAS,
					VAL_MINIMO,
					VAL_MAXIMO)
					VALUES (
					:Empresa,
					:Marca,
					:Modelo,
					:Ano,
					:Portas,
					:ValMinimo,
					:ValMaximo)";
        // The log key joins the five key fields with '-', e.g. 1-10-GOL-2020-4. Operation "I"
        // marks an insert, and the same record is passed as both the before and after images.
        if (DbContext.Execute(sqlCommand, registro, transaction) > 0)
        {
            _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "VEI_VALOR_MERCADO", $"{registro.Empresa}-{registro.Marca}-{registro.Modelo}-{registro.Ano}-{registro.Portas}",
                                                registro, registro);
            return "Registro gravado com sucesso";

        }
        else
        {
            return "Nenhum registro foi gravado";
        }
    }
    #endregion

    #region UPDATE

    public string AlteraRegistroVeiValorMercado(VeiValorMercadoModel registro, VeiValorMercadoBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        // The current row is read before the update to serve as the before image in the log; this
        // read happens outside the try, so a failure here is not wrapped.
        var original = DbContext.Obter<VeiValorMercadoModel>($@"{GetSelectString()} 
																		where EMPRESA = :Empresa 
																			AND MARCA = :Marca 
																			AND MODELO = :Modelo 
																			AND ANO = :Ano 
																			AND PORTAS = :Portas ",
                                                                            identificadorRegistro);
        // Every column, key included, is overwritten, so a record can move to a new key. The WHERE
        // uses the Original* parameters, which is why the parameter object is built from both
        // registro and identificadorRegistro.
        string sqlCommand =
                  @"UPDATE VEI_VALOR_MERCADO SET 
						EMPRESA = :Empresa,
						MARCA = :Marca,
						MODELO = :Modelo,
						ANO = :Ano,
						PORTAS = :Portas,
						VAL_MINIMO = :ValMinimo,
						VAL_MAXIMO = :ValMaximo
					WHERE
						EMPRESA = :OriginalEmpresa
					AND MARCA = :OriginalMarca
					AND MODELO = :OriginalModelo
					AND ANO = :OriginalAno
					AND PORTAS = :OriginalPortas";
        try
        {
            if (DbContext.Execute(sqlCommand, new VeiValorMercadoUpdateModel(registro, identificadorRegistro), transaction) > 0)
            {
                // Logged as operation "A", with the new key in the key string and original and
                // registro as the before and after images.
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_VALOR_MERCADO", $"{registro.Empresa}-{registro.Marca}-{registro.Modelo}-{registro.Ano}-{registro.Portas}",
                                                    original, registro);

                return "Registro atualizado com sucesso";
            }
            else
            {
                return "Nenhum registro foi atualizado";
            }
        }
        catch (Exception err)
        {
            // Any database error is rethrown as BeltaroException carrying the original exception
            // text.
            throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_VALOR_MERCADO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + err.ToString(), "");
        }
    }
    #endregion

    #region DELETE

    public string ExcluiRegistroVeiValorMercado(VeiValorMercadoBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        // Read before the delete, in the same transaction, so the removed row can be logged as
        // both the before and after images under operation "E".
        var original = ObterRegistroVeiValorMercado(identificadorRegistro, transaction);

        string sqlString =
                        @"DELETE FROM VEI_VALOR_MERCADO 
							WHERE EMPRESA = :Empresa
								AND MARCA = :Marca
								AND MODELO = :Modelo
								AND ANO = :Ano
								AND PORTAS = :Portas";
        try
        {
            var ret = DbContext.Execute(sqlString, identificadorRegistro, transaction);
            if (ret > 0)
            {
                _funcoesGerais.GravaLogAlteracao(identificadorRegistro.Empresa, 1, "E", "VEI_VALOR_MERCADO", $"{identificadorRegistro.Empresa}-{identificadorRegistro.Marca}-{identificadorRegistro.Modelo}-{identificadorRegistro.Ano}-{identificadorRegistro.Portas}",
                                                    original, original);

                return ret + " registro(s) excluído(s) com sucesso";
            }
            else
            {
                return "Nenhum registro foi excluído.";
            }
        }
        catch (Exception err)
        {
            throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_VALOR_MERCADO'." + err.ToString());
        }
    }
    #endregion

    #region Funções Personalizadas

    /// <summary>
    /// MAX(V.EMPRESA) is NULL when no row matches; ?? 0 turns that into 0, which throws. The method
    /// therefore returns true or throws, and never returns false. The join also requires the marca
    /// to exist in GER_MARCA.
    /// </summary>
    public bool ExisteValorMercado(BuscaValorMercadoMarcaModeloRequest model)
    {
        string sqlString = @"select MAX(V.EMPRESA)
						from VEI_VALOR_MERCADO V, 
							 GER_MARCA M 
						where V.MARCA = M.MARCA and 
							  V.EMPRESA = :Empresa and
							  V.MARCA = :Marca ";

        if (!string.IsNullOrEmpty(model.Modelo))
        {
            // Modelo is wrapped in '%' on both sides for a substring match, and the caller's
            // request object keeps the wrapped value.
            model.Modelo = $"%{model.Modelo}%";
            sqlString += $" and V.MODELO like :Modelo ";
        }
        sqlString += $" order by 1 ";
        var numRegistros = DbContext.ExecuteScalar<int?>(sqlString, model);
        if ((numRegistros ?? 0) < 1)
            throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
        return true;
    }

    public List<BuscaValorMercadoMarcaModeloResult> BuscaValorMercadoMarcaModelo(BuscaValorMercadoMarcaModeloRequest model)
    {
        // Unlike ExisteValorMercado, this method rejects an empty or missing Marca before running
        // any query.
        if (string.IsNullOrEmpty(model.Marca))
        {
            throw new BeltaroException("Necessário informar Marca o Veículo!");
        }
        // V.MARCA and M.MARCA share the alias Marca; the join condition makes their values equal.
        string sqlString = @"select V.EMPRESA Empresa,
							V.MARCA Marca,
							V.MODELO Modelo,
							V.ANO Ano,
							V.PORTAS Portas,
							V.VAL_MINIMO ValMinimo,
							V.VAL_MAXIMO ValMaximo,
							M.MARCA Marca,
							M.NOME_MARCA NomeMarca,
							M.MARCA_SIGA MarcaSiga,
							M.MARCA_WEBMOTORS MarcaWebmotors,
							M.SISTEMATICA Sistematica,
							M.CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
							M.ID_MARCA_H3S IdMarcaH3s,
							M.LOGO_MARCA LogoMarca,
							M.INATIVA Inativa,
							M.CODIGO_ABRAC CodigoAbrac,
							M.COD_MARCA_RALRETOR CodMarcaRalretor,
							M.CD_MARCA_RIM_DRABETIX CdMarcaRimDrabetix
						from VEI_VALOR_MERCADO V, 
							 GER_MARCA M 
						where V.MARCA = M.MARCA and 
							  V.EMPRESA = :Empresa and
							  V.MARCA = :Marca ";

        if (!string.IsNullOrEmpty(model.Modelo))
        {
            model.Modelo = $"%{model.Modelo}%";
            sqlString += $" and V.MODELO like :Modelo ";
        }
        sqlString += $" order by V.MARCA, M.NOME_MARCA, V.ANO, V.PORTAS ";
        var tabelaValorMercado = DbContext.ObterLista<BuscaValorMercadoMarcaModeloResult>(sqlString, model);
        // An empty result becomes an exception, so a returned list always holds at least one row.
        if (!tabelaValorMercado.Any())
            throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");

        return tabelaValorMercado;
    }
    #endregion

    #endregion
}
#endregion
