/*
 * Reads and writes the SCA_CAD_FABRICANTE table through the DbContext inherited from BaseModulo.
 * SQL parameters use colon-prefixed names taken from the properties of the object passed with each
 * call. The Get methods load rows into models, some joined with FAT_CLIENTE and
 * FAT_PESSOA_JURIDICA to add the name and CGC. The Execute methods insert, update and delete rows
 * and turn the affected-row count into a Portuguese status message. The SEL methods only build and
 * return query text. Each data method passes its optional transaction straight through, except
 * BuscaClienteFabricante, which always passes null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Holds no state of its own: every method builds its SQL locally and goes through the
    /// inherited DbContext, so calls are independent of each other.
    /// </summary>
    public class ScaCadFabricanteModulo : BaseModulo
    {
		/// <summary>
		/// Chains to the main constructor with default(IMelveLinDbContext), which is null for an
		/// interface type, so the base receives no context.
		/// </summary>
		public ScaCadFabricanteModulo() : this(default(IMelveLinDbContext)) { }

        public ScaCadFabricanteModulo(IMelveLinDbContext dbContext) : base(dbContext) { }



        #region Métodos Get

        public List<ScaCadFabricanteModel> ObterListaScaCadFabricante(IDbTransaction transaction = null)
       {
			string sql = @"SELECT 
					COD_FABRICANTE CodFabricante,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao
					FROM SCA_CAD_FABRICANTE";

			// The empty anonymous object supplies no parameters, because the query has no WHERE
			// clause and returns every row in the table.
			return DbContext.ObterLista<ScaCadFabricanteModel>(sql, new { }, transaction);
       }

        public List<ScaCadFabricanteResult> ObterListaInfoCliente(IDbTransaction transaction = null)
        {
            // The inner join drops any manufacturer whose code has no FAT_CLIENTE row, and the
            // left join keeps manufacturers without a FAT_PESSOA_JURIDICA row, with CgcCpf left
            // empty.
            string sql = @"SELECT 
							scf.COD_FABRICANTE CodFabricante, 
							fc.NOME Nome, 
							fpj.CGC CgcCpf, 
							scf.situacao Situacao, 
							scf.DTA_INATIVACAO DtaInativacao 
						FROM SCA_CAD_FABRICANTE scf 
							JOIN FAT_CLIENTE fc 
							   on fc.CLIENTE = scf.COD_FABRICANTE 
							LEFT JOIN FAT_PESSOA_JURIDICA fpj on 
								fc.CLIENTE = fpj.CLIENTE";
			return DbContext.ObterLista<ScaCadFabricanteResult>(sql, new { }, transaction);
        }


        public ScaCadFabricanteModel ObterRegistroScaCadFabricante(ScaCadFabricanteBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
			string sql = @"SELECT 
					COD_FABRICANTE CodFabricante,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao
					FROM SCA_CAD_FABRICANTE 
					WHERE 
						COD_FABRICANTE = :CodFabricante";

			// The identifier object itself is the parameter source, so its CodFabricante property
			// fills :CodFabricante.
			return DbContext.Obter<ScaCadFabricanteModel>(sql, identificadorRegistro, transaction);
        }

		#endregion

		#region Métodos Execute
		public string CriaRegistroScaCadFabricante(ScaCadFabricanteModel registro, IDbTransaction transaction = null)
        {
			string sql = @"INSERT INTO SCA_CAD_FABRICANTE (
					COD_FABRICANTE,
					SITUACAO,
					DTA_INATIVACAO)
					VALUES (
					:CodFabricante,
					:Situacao,
					:DtaInativacao)";

			// Only a positive affected-row count counts as success. A zero count returns the
			// "nothing saved" text instead of throwing, and database errors are not caught here.
			if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        public string AlteraRegistroScaCadFabricante(ScaCadFabricanteModel registro, ScaCadFabricanteBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The WHERE clause matches on :OriginalCodFabricante while SET can write a new
            // :CodFabricante, so an update can change the key itself.
            string sql = @"UPDATE SCA_CAD_FABRICANTE SET 
					COD_FABRICANTE = :CodFabricante,
					SITUACAO = :Situacao,
					DTA_INATIVACAO = :DtaInativacao
					WHERE
					COD_FABRICANTE = :OriginalCodFabricante";
			try
			{
				// ScaCadFabricanteUpdateModel is built from the new record and the identifier so
				// that one parameter object carries both the new values and the original key.
				if (DbContext.Execute(sql, new ScaCadFabricanteUpdateModel(registro, identificadorRegistro), transaction) > 0)

				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}catch (Exception e)
            {
				// Any database error is rethrown as BeltaroException with the full original text
				// appended, so the caller sees one exception type.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CAD_FABRICANTE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
			}
        }

        public string ExcluiRegistroScaCadFabricante(Int32 CodFabricante, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM SCA_CAD_FABRICANTE WHERE COD_FABRICANTE = :CodFabricante";
			try
			{
				// A ScaCadFabricanteModel with only CodFabricante set serves as the parameter
				// object for :CodFabricante.
				int registrosExcluidos = DbContext.Execute(sql, new ScaCadFabricanteModel { CodFabricante = CodFabricante}, transaction);
				if (registrosExcluidos > 0)
				{
					// The message reports the real count. For example, one deleted row gives "1
					// registro(s) excluído(s) com sucesso".
					return registrosExcluidos + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (Exception e)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_CAD_FABRICANTE'." + e.ToString());
			}
		}
		#endregion

		#region Métodos SEL
		/// <summary>
		/// Returns the SQL text without running it, for the caller to execute.
		/// </summary>
		public string SelRegistroScaCadFabricante()

		{
			// A SITUACAO of 'A' reads as 'Ativo', and any other value, including null, falls into
			// ELSE as 'Inativo'. Rows are sorted by client name.
			string sql = @"select SCF.COD_FABRICANTE, FC.NOME,
					CASE SCF.SITUACAO
						WHEN 'A' THEN 'Ativo'
						ELSE 'Inativo'
					END AS TEXTO_SITUACAO
                       from SCA_CAD_FABRICANTE SCF
                      inner join FAT_CLIENTE FC on (FC.CLIENTE = SCF.COD_FABRICANTE)
                      order by FC.NOME";

			return sql;
		}

		public string SelRegistroScaCadFabricanteCnpjNome()

		{
			// Same as SelRegistroScaCadFabricante, plus FPJ.CGC from a left join, so manufacturers
			// without a FAT_PESSOA_JURIDICA row still appear with an empty CGC.
			string sql = @"select SCF.COD_FABRICANTE, FC.NOME, FPJ.CGC,
					CASE SCF.SITUACAO
						WHEN 'A' THEN 'Ativo'
						ELSE 'Inativo'
					END AS TEXTO_SITUACAO
                       from SCA_CAD_FABRICANTE SCF
                      inner join FAT_CLIENTE FC on (FC.CLIENTE = SCF.COD_FABRICANTE)
					  left join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE)
                      order by FC.NOME";

			return sql;
		}

		public ScaClienteFabricanteModel BuscaClienteFabricante(int codFabricante)
		{
			string query = @"select
							scf.COD_FABRICANTE CodFabricante,
							scf.SITUACAO Situacao,
							fc.FISJUR FisJur,
							fc.CLIFOR CliFor,
							fc.CLIFOR_INATIVO CliForInativo
						from
							SCA_CAD_FABRICANTE scf
							left join FAT_CLIENTE fc on (fc.CLIENTE = scf.COD_FABRICANTE)
						where
							fc.CLIENTE = :CodFabricante
						";
			// The code parameter is matched against fc.CLIENTE instead of scf.COD_FABRICANTE. The
			// join condition makes these equal for every returned row.
			return DbContext.Obter<ScaClienteFabricanteModel>(query, new { CodFabricante = codFabricante }, null);
		}

		public Int32 PesquisaCodFabricante(Int32 codFabricante, IDbTransaction transaction = null)
		{
			string query = @"SELECT COD_FABRICANTE CodFabricante
					FROM SCA_CAD_FABRICANTE scf  
					WHERE COD_FABRICANTE = :codFabricante";
			// When a row exists, the scalar returned is the same code that was passed in. The
			// value for a missing row depends on how ExecuteScalar handles an empty result.
			return DbContext.ExecuteScalar<Int32>(query, new { codFabricante }, transaction);
		}

		#endregion
	}
}
