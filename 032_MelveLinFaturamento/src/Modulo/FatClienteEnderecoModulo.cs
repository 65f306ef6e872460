/*
 * Provides data access for client addresses stored in FAT_CLIENTE_ENDERECO. Two methods build
 * SelRegistro selection objects from SQL text that has the client code written into it, then run
 * them and return them. The other methods run parameterized queries and commands through the
 * inherited DbContext. Insert, update and delete check the affected-row count that Execute
 * returns, and throw a BeltaroException with status 412 when it is zero. Each write method takes
 * an optional transaction and passes it on, but among the reads only ObterClienteEnderecoCompleto
 * accepts one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Faturamento.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Faturamento.Modulo
{
	public class FatClienteEnderecoModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the other constructor, passing a null context on to BaseModulo.
		/// </summary>
		public FatClienteEnderecoModulo() : this(null)
		{
		}
		public FatClienteEnderecoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Returns the active addresses of one client as an executed selection object. With tipo 0
		/// it shows six columns. With tipo 1 it adds INSCRICAO_ESTADUAL and uses headers with
		/// spaces. Any other tipo, such as 2, throws ArgumentException before any query runs.
		/// </summary>
		public SelRegistro SelRegistroFatClienteEndereco(int clienteEmissaoNF, int tipo = 0)
		{
			// Empty, so neither selection variant starts with a preselected record.
			string Selecionados = "";
			SelRegistro SelObj;

			switch (tipo)
			{
				case 0:
					SelObj = new SelRegistro
					{
						fChaveTipoString = false,
						fCampoChave = "Nro. Endereço",
						fSeparadorCampo = ".",
						fSeparadorRegistro = ",",
						Colunas = new string[] { "Cliente", "NroEndereco", "TipoVia", "Logradouro", "Bairro", "Municipio" },
						fCommandText = $"select CLIENTE Cliente, \n" +
									   $"                                         NRO_ENDERECO NroEndereco,\n" +
									   $"                                         TIPOVIA TipoVia,\n" +
									   $"                                         LOGRADOURO Logradouro,\n" +
									   $"                                         BAIRRO Bairro,\n" +
									   $"                                         MUNICIPIO Municipio\n" +
									   $"                                  from FAT_CLIENTE_ENDERECO\n" +
									   $"                                  where ATIVO = 'S'\n" +
									   $"                                    and CLIENTE = {clienteEmissaoNF}",
						fIndice = 0,
						fMultiplaEscolha = false,
						fSelecionados = Selecionados,
					};
					break;
				case 1:
					SelObj = new SelRegistro
					{
						fChaveTipoString = false,
						fCampoChave = "Nro. Endereço",
						fSeparadorCampo = ".",
						fSeparadorRegistro = ",",
						Colunas = new string[] { "Cliente", "Nro. Endereço", "Tipo Via", "Logradouro", "Bairro", "Municipio", "Inscrição Estadual" },
						fCommandText = $"select CLIENTE Cliente, \n" +
									   $"                                         NRO_ENDERECO NroEndereco,\n" +
									   $"                                         TIPOVIA TipoVia,\n" +
									   $"                                         LOGRADOURO Logradouro,\n" +
									   $"                                         BAIRRO Bairro,\n" +
									   $"                                         MUNICIPIO Municipio,\n" +
									   $"                                         INSCRICAO_ESTADUAL InscricaoEstadual\n" +
									   $"                                  from FAT_CLIENTE_ENDERECO\n" +
									   $"                                  where ATIVO = 'S'\n" +
									   $"                                    and CLIENTE = {clienteEmissaoNF}",
						fIndice = 0,
						fMultiplaEscolha = false,
						fSelecionados = Selecionados,
					};
					break;
				default:
					// Leaving the switch any other way would leave SelObj unassigned, so the throw
					// is also what lets the compiler accept the use below.
					throw new ArgumentException("Argumento tipo é inválido!");
			}

			// The object is run before it is handed back, so callers receive it already executed.
			SelObj.execute();

			return SelObj;
		}

		/// <summary>
		/// Unlike the method above, this has no ATIVO filter, so inactive addresses are included.
		/// When NumeroEnderecoEntrega is null, every address of the client is listed and nothing is
		/// preselected. With a value such as 3, the SQL gains " and NRO_ENDERECO = 3 " and
		/// fSelecionados becomes "3".
		/// </summary>
		public SelRegistro SelRegistroClienteEnderecoRecolha(int CodigoCliente, int? NumeroEnderecoEntrega)
		{
			var SelObj = new SelRegistro
			{
				fChaveTipoString = false,
				fCampoChave = "Nro. Endereço",
				fSeparadorCampo = ".",
				fSeparadorRegistro = ",",
				fCommandText = $" select CLIENTE,\n" +
							   $"                                    NRO_ENDERECO,\n" +
							   $"                                    TIPOVIA,\n" +
							   $"                                    LOGRADOURO,\n" +
							   $"                                    BAIRRO,\n" +
							   $"                                    CEP,\n" +
							   $"                                    MUNICIPIO,\n" +
							   $"                                    UF\n" +
							   $"                               from FAT_CLIENTE_ENDERECO\n" +
							   $"                              where CLIENTE = {CodigoCliente} {(NumeroEnderecoEntrega.HasValue ? $" and NRO_ENDERECO = {NumeroEnderecoEntrega} " : "")} ",
				fCampoDescricao = "Descrição",
				Colunas = new string[] { "Cliente", "Nro. Endereço", "Tipo Via", "Logradouro", "Bairro", "Cidade" },
				fIndice = 0,
				fMultiplaEscolha = false,
				fSelecionados = NumeroEnderecoEntrega.HasValue ? NumeroEnderecoEntrega.ToString() : ""
			};

			SelObj.execute();

			return SelObj;

		}

		/// <summary>
		/// Reads one address by client and address number, adding the type-of-way description from
		/// GER_TIPOVIA. Because the join is an inner join, an address whose TIPOVIA has no row in
		/// GER_TIPOVIA is not returned. The optional transaction lets this read see uncommitted
		/// changes made in the same transaction.
		/// </summary>
		public FatClienteEnderecoModel ObterClienteEnderecoCompleto(int cliente, int nroEndereco,IDbTransaction transaction = null)
		{
			var query = $@"Select ce.CLIENTE as Cliente,
                                  ce.NRO_ENDERECO as Numero,
                                  tv.TIPOVIA as TipoVia,
                                  ce.LOGRADOURO as Logradouro,
                                  ce.BAIRRO as Bairro,
                                  ce.CEP as CEP,                                  
                                  ce.MUNICIPIO as Municipio,
                                  ce.UF as UF,
                                  ce.INSCRICAO_ESTADUAL as InscricaoEstadual,
                                  ce.ATIVO as Ativo,
                                  tv.DES_TIPOVIA as DescricaoTipoVia
                             from FAT_CLIENTE_ENDERECO ce join GER_TIPOVIA tv ON ce.TIPOVIA = tv.TIPOVIA
                            where CLIENTE = :cliente
                              and NRO_ENDERECO = :nroEndereco";

			return DbContext.Obter<FatClienteEnderecoModel>(query, new { cliente = cliente, nroEndereco = nroEndereco },transaction);
		}
        /// <summary>
        /// Reads the same key as ObterClienteEnderecoCompleto without the GER_TIPOVIA join and with
        /// COMPLEMENTO included. It takes no transaction, so it runs outside any open one.
        /// </summary>
        public FatClienteEnderecoModel ObterClienteEndereco(int cliente, int nroEndereco)
        {
            var query = $@"select CLIENTE as Cliente,
                                  NRO_ENDERECO as Numero,
                                  TIPOVIA as TipoVia,
                                  LOGRADOURO as Logradouro,
                                  COMPLEMENTO as Complemento,
                                  BAIRRO as Bairro,
                                  CEP as CEP,
                                  MUNICIPIO as Municipio,
                                  UF as UF,
                                  INSCRICAO_ESTADUAL as InscricaoEstadual,
                                  ATIVO as Ativo
                             from FAT_CLIENTE_ENDERECO
                            where CLIENTE = :cliente
                              and NRO_ENDERECO = :nroEndereco";

            return DbContext.Obter<FatClienteEnderecoModel>(query, new { cliente = cliente, nroEndereco = nroEndereco });
        }

		/// <summary>
		/// Returns every address of the client, active and inactive. The key column is aliased
		/// NroEndereco here, but Numero in the two single-row reads, because each query maps into a
		/// different model type.
		/// </summary>
		public List<FatClienteEnderecoCompletoModel> ObterListaClienteEndereco(int cliente)
        {
            var query = $@"select CLIENTE as Cliente,
                                  NRO_ENDERECO as NroEndereco,
                                  TIPOVIA as TipoVia,
                                  LOGRADOURO as Logradouro,
                                  COMPLEMENTO as Complemento,
                                  BAIRRO as Bairro,
                                  CEP as CEP,
                                  MUNICIPIO as Municipio,
                                  UF as UF,
                                  INSCRICAO_ESTADUAL as InscricaoEstadual,
                                  ATIVO as Ativo
                             from FAT_CLIENTE_ENDERECO
                            where CLIENTE = :cliente ";

            return DbContext.ObterLista<FatClienteEnderecoCompletoModel>(query, new { cliente = cliente });
        }

		/// <summary>
		/// The named parameters (:Cliente, :Cep, …) are filled from the properties of registro.
		/// There is no try/catch here, so a database error reaches the caller unwrapped, unlike in
		/// update and delete.
		/// </summary>
		public string CriaRegistroFatClienteEndereco(FatClienteEnderecoCompletoModel registro,IDbTransaction transaction = null)
		{
			string cmd = @"INSERT INTO FAT_CLIENTE_ENDERECO (
					CLIENTE,
					NRO_ENDERECO,
					TIPOVIA,
					LOGRADOURO,
					COMPLEMENTO,
					BAIRRO,
					CEP,
					MUNICIPIO,
					UF,
					INSCRICAO_ESTADUAL,
					ATIVO)
					VALUES (
					:Cliente,
					:NroEndereco,
					:Tipovia,
					:Logradouro,
					:Complemento,
					:Bairro,
					:Cep,
					:Municipio,
					:Uf,
					:InscricaoEstadual,
					:Ativo)";

			// A zero count means nothing was stored, and that case is turned into an exception
			// instead of a return value.
			if (DbContext.Execute(cmd, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			throw new BeltaroException("Nenhum registro foi gravado", null, StatusCodes.Status412PreconditionFailed);
		}

		/// <summary>
		/// The SET clause may change the key columns themselves. The row to update is therefore
		/// found through :OriginalCliente and :OriginalNroEndereco, taken from
		/// identificadorRegistro, while the new values come from registro.
		/// </summary>
		public string AlteraRegistroFatClienteEndereco(FatClienteEnderecoCompletoModel registro, FatClienteEnderecoBaseModel identificadorRegistro,IDbTransaction transaction = null)
		{
			string cmd = @"UPDATE FAT_CLIENTE_ENDERECO SET 
						CLIENTE = :Cliente,
						NRO_ENDERECO = :NroEndereco,
						TIPOVIA = :Tipovia,
						LOGRADOURO = :Logradouro,
						COMPLEMENTO = :Complemento,
						BAIRRO = :Bairro,
						CEP = :Cep,
						MUNICIPIO = :Municipio,
						UF = :Uf,
						INSCRICAO_ESTADUAL = :InscricaoEstadual,
						ATIVO = :Ativo
					WHERE
						CLIENTE = :OriginalCliente
					AND NRO_ENDERECO = :OriginalNroEndereco";

			try
			{
                // The SQL needs the new values and the original key together, so both inputs are
                // combined into one parameter object.
                var updateMapModel = new FatClienteEnderecoUpdateModel(registro, identificadorRegistro);

                if (DbContext.Execute(cmd, updateMapModel, transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				throw new BeltaroException("Nenhum registro foi atualizado", null, StatusCodes.Status412PreconditionFailed);
			}
			catch (Exception e)
			{
				throw new BeltaroException(e, $"Erro ao atualizar registro na tabela 'FAT_CLIENTE_ENDERECO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), e.Message, new System.Diagnostics.StackTrace(true));
			}
		}

		/// <summary>
		/// Deletes by the full key (client plus address number). On success it returns the count in
		/// its message, for example "1 registro(s) excluído(s) com sucesso".
		/// </summary>
		public string ExcluiRegistroFatClienteEndereco(int cliente, int nroEndereco,IDbTransaction transaction = null)
		{
			string cmd = @"DELETE FROM FAT_CLIENTE_ENDERECO WHERE CLIENTE = :Cliente
					AND NRO_ENDERECO = :NroEndereco";

			try
			{
				// The model is used only as a parameter carrier, so only Cliente and NroEndereco
				// are set, matching :Cliente and :NroEndereco.
				var q = DbContext.Execute(cmd, new FatClienteEnderecoCompletoModel() { Cliente = cliente, NroEndereco = nroEndereco },transaction);
				if (q > 0)
				{
					return $"{q.ToString()} registro(s) excluído(s) com sucesso";
				}

				throw new BeltaroException("Nenhum registro foi excluído.", null, StatusCodes.Status412PreconditionFailed);
			}
			catch (Exception e)
			{
				throw new BeltaroException(e, $"Erro ao excluir registro na tabela 'FAT_CLIENTE_ENDERECO'." + e.ToString(), e.Message, new System.Diagnostics.StackTrace(true));
			}
		}


	}
}
