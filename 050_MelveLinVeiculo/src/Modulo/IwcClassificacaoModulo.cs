/*
 * Reads, creates, updates and deletes IWC_CLASSIFICACAO rows, keyed by company and vehicle and
 * holding the Webmotors classification columns. ObterCriaIwcClassificacao works as get-or-create:
 * a missing row is built with only its keys and door count, inserted through
 * CriaRegistroIwcClassificacao and returned. Updates find the row by its original keys so they can
 * also change the keys, and deletes report how many rows were removed.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data.Common;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;

namespace MelveLin.Veiculo.Modulo
{
	public class IwcClassificacaoModulo : BaseModulo
	{
		public IwcClassificacaoModulo() : this(null) { }

		public IwcClassificacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		public IwcClassificacaoModel ObterCriaIwcClassificacao(int empresa, string veiculo)
		{
			string strSql = @"SELECT 
						EMPRESA Empresa,
						VEICULO Veiculo,
						MARCA_WEBMOTORS MarcaWebmotors,
						MODELO_WEBMOTORS ModeloWebmotors,
						VERSAO_WEBMOTORS VersaoWebmotors,
						NRO_PORTAS_WEBMOTORS NroPortasWebmotors,
						COR_WEBMOTORS CorWebmotors,
						COMBUSTIVEL_WEBMOTORS CombustivelWebmotors,
						KILOMETRAGEM_WEBMOTORS KilometragemWebmotors,
						CAMBIO_WEBMOTORS CambioWebmotors
					FROM IWC_CLASSIFICACAO 
					WHERE 
						EMPRESA = :empresa
					AND VEICULO = :veiculo";
			// No transaction is passed to this read or to the insert below.
			IwcClassificacaoModel item = DbContext.Obter<IwcClassificacaoModel>(strSql, new
			{
				empresa = empresa,
				veiculo = veiculo
			});
			if (item == null)
			{
				item = new IwcClassificacaoModel();
                item.Empresa = empresa;
                item.Veiculo = veiculo;
				// When the vehicle or its tracking sheet is missing, the door count stays empty
				// and the record is still inserted.
				var modeloVeiculo = new VeiVeiculoModulo().ObterVeiculo(empresa, veiculo);
				var ofiFichaSeguimento = modeloVeiculo == null ? null : new OfiFichaSeguimentoVeiculoModulo().ObterFichaSeguimento(modeloVeiculo.Chassi);
				if (ofiFichaSeguimento != null)
					item.NroPortasWebmotors = ofiFichaSeguimento.Portas;
				// The new row holds only the keys and possibly the door count; the other Webmotors
				// columns are inserted from the model's defaults, and the in-memory model is
				// returned without re-reading it.
				CriaRegistroIwcClassificacao(item);
			}
			return item;
		}
		         
		public void CriaRegistroIwcClassificacao(IwcClassificacaoModel registro, System.Data.IDbTransaction transaction = null)
		{
			string strSql = @"INSERT INTO IWC_CLASSIFICACAO (
					EMPRESA,
					VEICULO,
					MARCA_WEBMOTORS,
					MODELO_WEBMOTORS,
					VERSAO_WEBMOTORS,
					NRO_PORTAS_WEBMOTORS,
					COR_WEBMOTORS,
					COMBUSTIVEL_WEBMOTORS,
					KILOMETRAGEM_WEBMOTORS,
					CAMBIO_WEBMOTORS)
					VALUES (
					:Empresa,
					:Veiculo,
					:MarcaWebmotors,
					:ModeloWebmotors,
					:VersaoWebmotors,
					:NroPortasWebmotors,
					:CorWebmotors,
					:CombustivelWebmotors,
					:KilometragemWebmotors,
					:CambioWebmotors)";

			// The model is bound directly, its property names matching the placeholders.
			DbContext.Execute(strSql, registro, transaction);

		} 

		public void AlteraRegistroIwcClassificacao(IwcClassificacaoModel registro, int empresaOriginal, string veiculoOriginal)
		{

			// SET also rewrites EMPRESA and VEICULO while WHERE uses the original keys: to move a
			// record from vehicle A to B, pass Veiculo B in registro and veiculoOriginal A.
			string strSql = @"UPDATE IWC_CLASSIFICACAO SET 
						EMPRESA = :Empresa,
						VEICULO = :Veiculo,
						MARCA_WEBMOTORS = :MarcaWebmotors,
						MODELO_WEBMOTORS = :ModeloWebmotors,
						VERSAO_WEBMOTORS = :VersaoWebmotors,
						NRO_PORTAS_WEBMOTORS = :NroPortasWebmotors,
						COR_WEBMOTORS = :CorWebmotors,
						COMBUSTIVEL_WEBMOTORS = :CombustivelWebmotors,
						KILOMETRAGEM_WEBMOTORS = :KilometragemWebmotors,
						CAMBIO_WEBMOTORS = :CambioWebmotors
					WHERE
						EMPRESA = :empresaOriginal
					AND VEICULO = :veiculoOriginal ";

			int regSucesso = DbContext.Execute(strSql, new
			{
				Empresa = registro.Empresa,
				Veiculo = registro.Veiculo,
				MarcaWebmotors = registro.MarcaWebmotors,
				ModeloWebmotors = registro.ModeloWebmotors,
				VersaoWebmotors = registro.VersaoWebmotors,
				NroPortasWebmotors = registro.NroPortasWebmotors,
				CorWebmotors = registro.CorWebmotors,
				CombustivelWebmotors = registro.CombustivelWebmotors,
				KilometragemWebmotors = registro.KilometragemWebmotors,
				CambioWebmotors = registro.CambioWebmotors,
				empresaOriginal = empresaOriginal,
				veiculoOriginal = veiculoOriginal
			});
			// Zero affected rows, meaning no row has the original keys, is raised with code 412.
			if (regSucesso == 0)
			{
				throw new BeltaroException("Nenhum registro foi atualizado", null, 412, "", null);
			}


		}
		/// <summary>
		/// Returns a message with the deleted row count. Any database error is rethrown as
		/// BeltaroException carrying the full exception text.
		/// </summary>
		public string ExcluiRegistroIwcClassificacao(int Empresa, string Veiculo, System.Data.IDbTransaction transaction = null)
		{
			string strSql = @"DELETE FROM IWC_CLASSIFICACAO WHERE EMPRESA = :Empresa
					AND VEICULO = :Veiculo";

			try
			{

                var regSucesso = DbContext.Execute(strSql, new
                {
                    Empresa,
                    Veiculo
                }, transaction);

				// Unlike the update, deleting nothing is not an error and only changes the
				// message.
				if (regSucesso > 0)
				{
					return regSucesso.ToString() + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (System.Exception exc)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'IWC_CLASSIFICACAO'." + exc.ToString(), null, 412, "", null);
			}
		}
	}
}
