/*
 * Reads and writes rows of VWB_RECEBIMENTO_VEICULO, keyed by Empresa, Revenda and Chassi, through
 * the DbContext inherited from BaseModulo. Named parameters such as :Empresa are bound from the
 * model or anonymous object passed with each query. The list query builds extra WHERE conditions
 * from a filter, and Exportar reuses it to write a fixed-width text file. Create and update call
 * ValidaRegistro, which looks up the key and throws if a row already exists. Every write method
 * throws BeltaroException when no row is affected.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.Utils.CNPComponentes;
using System;
using System.IO;
using MelveLin.Utils;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Interfaces;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbRecebimentoVeiculoModulo : BaseModulo
    {
        public VwbRecebimentoVeiculoModulo() : this(null) { }
        public VwbRecebimentoVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Always limits to the filter's Empresa and Revenda and joins OFI_FICHA_SEGUIMENTO by
        /// chassi. It throws unless at least one further condition is built below.
        /// </summary>
        public List<VwbRecebimentoVeiculoModel> ObterListaVwbRecebimentoVeiculo(FiltroWvVeiculoRecebimentoModel filtro, IDbTransaction transaction = null)
        {
            // The dialect only drives CNPUtils.DataHoraPSql, which writes dates into the SQL text
            // as literals instead of binding them as parameters.
            TipoBanco banco = base.DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer ;
            string comando = "";

            if(!filtro.Chassi.IsNullOrEmpty())
            {
                comando += " AND RV.CHASSI = :Chassi ";

            }

            // DateTime.MinValue counts as "no date given". The arrival date is compared with
            // equality.
            if(filtro.DataChegada != null && filtro.DataChegada > DateTime.MinValue)
            { 

                comando += " AND RV.DTA_CHEGADA = " +  CNPUtils.DataHoraPSql(filtro.DataChegada, banco) + " ";
            }
            // Situacao 0 selects rows not yet transmitted. Situacao 1 selects transmitted rows, or
            // only those at DataTransmissao when a date is given. Any other value adds nothing, so
            // Situacao 2 alone leaves comando empty and throws.
            if(filtro.Situacao != null && filtro.Situacao == 0)
            {
                comando += " AND RV.DTA_TRANSMISSAO IS NULL ";
            }
            if(filtro.Situacao != null && filtro.Situacao == 1)
            {
                comando += filtro.DataTransmissao != null && filtro.DataTransmissao > DateTime.MinValue ? 
                           " AND RV.DTA_TRANSMISSAO = " + CNPUtils.DataHoraPSql(filtro.DataTransmissao, banco) + " " : 
                           " AND RV.DTA_TRANSMISSAO IS NOT NULL ";
            }

            // Stops a query that would list every row of the company and branch.
            if(comando == "")
            {
                throw new BeltaroException("Nenhum filtro foi selecionado.");
            }


            string sqlQuery = $@"SELECT RV.EMPRESA Empresa,
							RV.REVENDA Revenda,
							RV.CHASSI Chassi,
							RV.DTA_CHEGADA DtaChegada,
							RV.COR Cor,
							RV.DTA_TRANSMISSAO DtaTransmissao,
							RV.NUM_TRANSMISSAO NumTransmissao,
							RV.TRANSMITIR Transmitir,
							OFS.MODELO Modelo,
							OFS.COMBUSTIVEL Combustivel,
							OFS.ANO_MODELO AnoModelo,
							OFS.ANO_FABRICACAO AnoFabricacao
						FROM VWB_RECEBIMENTO_VEICULO RV
						INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = RV.CHASSI)
						WHERE RV.EMPRESA = :Empresa 
							AND RV.REVENDA = :Revenda 
							{comando} ";
            // filtro supplies :Empresa, :Revenda and, when used, :Chassi.
            return base.DbContext.ObterLista<VwbRecebimentoVeiculoModel>(sqlQuery, filtro, transaction);
        }

        /// <summary>
        /// Returns a single row by its full key, without the join. ValidaRegistro treats a null
        /// result as "key is free".
        /// </summary>
        public VwbRecebimentoVeiculoModel ObterRegistroVwbRecebimentoVeiculo(VwbRecebimentoVeiculoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {

            string sqlQuery = 
					@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CHASSI Chassi,
						DTA_CHEGADA DtaChegada,
						COR Cor,
						DTA_TRANSMISSAO DtaTransmissao,
						NUM_TRANSMISSAO NumTransmissao,
						TRANSMITIR Transmitir
					FROM VWB_RECEBIMENTO_VEICULO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CHASSI = :Chassi";

            return base.DbContext.Obter<VwbRecebimentoVeiculoModel>(sqlQuery, identificadorRegistro, transaction);
        }

        public string CriaRegistroVwbRecebimentoVeiculo(VwbRecebimentoVeiculoModel registro, IDbTransaction transaction = null)
        {
            // Rejects a duplicate key before the INSERT runs.
            ValidaRegistro(registro.Empresa, registro.Revenda, registro.Chassi);
			string sqlQuery = @"INSERT INTO VWB_RECEBIMENTO_VEICULO (
					EMPRESA,
					REVENDA,
					CHASSI,
					DTA_CHEGADA,
					COR,
					DTA_TRANSMISSAO,
					NUM_TRANSMISSAO,
					TRANSMITIR)
					VALUES (
					:Empresa,
					:Revenda,
					:Chassi,
					:DtaChegada,
					:Cor,
					:DtaTransmissao,
					:NumTransmissao,
					:Transmitir)";
			int resultado = base.DbContext.Execute(sqlQuery, registro, transaction);
			if(resultado > 0)
				return $"Registro gravado com sucesso";
			else throw new BeltaroException("Nenhum registro foi gravado");
        }

        public string AlteraRegistroVwbRecebimentoVeiculo(VwbRecebimentoVeiculoModel registro, VwbRecebimentoVeiculoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The duplicate check runs only when the key changes. Saving a row under its own key
            // would otherwise find itself and fail.
            if(
				registro.Empresa != identificadorRegistro.Empresa ||
				registro.Revenda != identificadorRegistro.Revenda ||
				registro.Chassi != identificadorRegistro.Chassi
            )
            {
                ValidaRegistro(registro.Empresa, registro.Revenda, registro.Chassi);
            }
			string sqlQuery = @"UPDATE VWB_RECEBIMENTO_VEICULO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CHASSI = :Chassi,
						DTA_CHEGADA = :DtaChegada,
						COR = :Cor,
						DTA_TRANSMISSAO = :DtaTransmissao,
						NUM_TRANSMISSAO = :NumTransmissao,
						TRANSMITIR = :Transmitir
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CHASSI = :OriginalChassi";

			int resultado = -1;
			try
			{
				// The update model carries the new values plus the old key as :OriginalEmpresa,
				// :OriginalRevenda and :OriginalChassi, so the key columns themselves can be
				// changed.
				resultado = base.DbContext.Execute(sqlQuery, new VwbRecebimentoVeiculoUpdateModel(registro, identificadorRegistro), transaction);
				if(resultado > 0)
					return $"Registro atualizado com sucesso";
				else throw new BeltaroException("Nenhum registro foi atualizado");
			}
			catch(Exception ex)
			{
				// The "Nenhum registro foi atualizado" exception thrown inside the try is caught
				// here as well. It is rewrapped with the table-in-use/FK message and the full
				// ex.ToString() text.
				throw new BeltaroException(ex, $"Erro ao atualizar registro na tabela 'VWB_RECEBIMENTO_VEICULO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
			}
        }

        public string ExcluiRegistroVwbRecebimentoVeiculo(int empresa, int revenda, string chassi, IDbTransaction transaction = null)
        {

			string sqlQuery = @"DELETE FROM VWB_RECEBIMENTO_VEICULO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CHASSI = :Chassi";

			int resultado = -1;
			try
			{
				// A model is built here only to carry the three key parameters.
				resultado =base.DbContext.Execute(sqlQuery, new VwbRecebimentoVeiculoModel() { Empresa= empresa, Revenda = revenda, Chassi = chassi }, transaction);
				if(resultado > 0)
					return $"{resultado} registro(s) excluído(s) com sucesso";
				else throw new BeltaroException("Nenhum registro foi excluído.");
			}
			catch(Exception ex)
			{
				throw new BeltaroException(ex, $"Erro ao excluir registro na tabela 'VWB_RECEBIMENTO_VEICULO'." + ex.ToString(), ex.Message);
			}
        }

		/// <summary>
		/// The lookup runs without a transaction, so a row inserted earlier in an open transaction
		/// may not be seen.
		/// </summary>
		public void ValidaRegistro(int empresa, int revenda, string chassi)
		{
			VwbRecebimentoVeiculoBaseModel IdentificadorRegistro = new VwbRecebimentoVeiculoBaseModel() { Empresa = empresa, Revenda = revenda, Chassi = chassi };

			if(ObterRegistroVwbRecebimentoVeiculo(IdentificadorRegistro) != null)
			{
				throw new BeltaroException($"Já existe um registro com o Chassi {chassi} nessa empresa.");
			}
		}

		/// <summary>
		/// Setting DTA_TRANSMISSAO to null makes the row match Situacao 0 in the list query again.
		/// This runs outside any transaction.
		/// </summary>
		public string CancelaDataTransmissao(VwbRecebimentoVeiculoBaseModel identificadorRegistro)
		{

			string sqlQuery = @"UPDATE VWB_RECEBIMENTO_VEICULO SET 
						DTA_TRANSMISSAO = null
					WHERE
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CHASSI = :Chassi";

			int resultado = -1;
			try
			{
				resultado = base.DbContext.Execute(sqlQuery, identificadorRegistro);

				if(resultado > 0)
					return $"Registro atualizado com sucesso";
				else throw new BeltaroException("Nenhum registro foi atualizado");
			}
			catch(Exception ex)
			{
				throw new BeltaroException(ex, $"Erro ao atualizar registro na tabela 'VWB_RECEBIMENTO_VEICULO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
			}
		}

		/// <summary>
		/// Lists new vehicles (NOVO_USADO 'N') entered after the start of dataInicial's day.
		/// Vehicles already recorded for this empresa and revenda are excluded. The vehicle tables
		/// are filtered by empresa only, not by revenda.
		/// </summary>
		public List<WvVeiculoRecebimentoModel> ListaVeiculos(int empresa, int revenda, DateTime dataInicial)
		{
			TipoBanco banco = base.DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

			string sqlQuery = @$" SELECT FS.CHASSI Chassi,
								FS.MODELO Modelo,
								FS.COMBUSTIVEL Combustivel,
								FS.ANO_MODELO AnoModelo,
								FS.ANO_FABRICACAO AnoFabricacao,
								FS.COR Cor,
								VC.DES_COR DesCor,
								VV.DTA_ENTRADA DtaEntrada
						FROM OFI_FICHA_SEGUIMENTO FS
						INNER JOIN VEI_COR VC ON (FS.EMPRESA = VC.EMPRESA
											AND FS.COR = VC.COR)
						INNER JOIN VEI_VEICULO VV ON (FS.EMPRESA = VV.EMPRESA
												AND FS.CHASSI  = VV.CHASSI)
						WHERE FS.CHASSI NOT IN (SELECT CHASSI 
												FROM VWB_RECEBIMENTO_VEICULO
												WHERE EMPRESA = :empresa
													AND REVENDA = :revenda)
						AND VV.EMPRESA = :empresa
						AND VV.NOVO_USADO = 'N'
						AND VV.DTA_ENTRADA > {MelveLin.Utils.CNPComponentes.CNPUtils.DataHoraPSql(dataInicial.Date, banco)} ";

			// :empresa and :revenda bind from the anonymous object. dataInicial is already written
			// into the SQL text.
			return base.DbContext.ObterLista<WvVeiculoRecebimentoModel>(sqlQuery, new { empresa, revenda, dataInicial });
		}


		public string Exportar(FiltroWvVeiculoRecebimentoModel filtro)
		{
			List<VwbRecebimentoVeiculoModel> lista = ObterListaVwbRecebimentoVeiculo(filtro);
			// The output folder comes from the branch settings of the filter's Empresa and
			// Revenda.
			string dir = new GerRevendaModulo(filtro.Empresa, filtro.Revenda).DirArquivos;
			string resultado = Path.Combine(dir, $"MntRegistroRecebimentoVeiculo.txt");
			if(!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			// Deleting first makes each export replace the previous file instead of appending to
			// it.
			if(File.Exists(resultado))
			{
				File.Delete(resultado);
			}
			using(StreamWriter streamWriter = new StreamWriter(resultado))
			{
				// Columns are padded to 20 characters. PadRight never truncates, so a longer value
				// shifts the next column.
				streamWriter.WriteLine("Chassi".PadRight(20)
											+ "Data Chegada".PadRight(20));

				foreach(VwbRecebimentoVeiculoModel item in lista)
				{
					// DtaChegada.ToString() uses the current culture's date format.
					streamWriter.WriteLine(item.Chassi.PadRight(20)
										 + item.DtaChegada.ToString().PadRight(20));
				}
				// Returning inside the using block disposes the writer, which flushes the file
				// before the caller gets the message.
				return $"O arquivo {resultado} foi gerado com sucesso.";
			}
		}

	}



}
