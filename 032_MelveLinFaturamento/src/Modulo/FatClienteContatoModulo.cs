/*
 * Reads and writes client contacts in FAT_CLIENTE_CONTATO and keeps each client's ORDEM column
 * numbered 1..n. Reads reuse the shared SelectFatClienteContato text, adding WHERE and ORDER BY
 * clauses to it. Create, update and delete each call OrdenaPessoaContato after a row is affected,
 * passing along the caller's transaction so the renumbering runs in the same unit of work.
 * AtualizaOrdemContato moves one contact up or down by swapping ORDEM with its neighbour, after
 * first renumbering. Soft deletion sets EXCLUIDO to 'S'; ObterListaSimples leaves those rows out.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
	public class FatClienteContatoModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the other constructor with a null context, which is handed to BaseModulo
		/// unchanged.
		/// </summary>
		public FatClienteContatoModulo() : this(null) { }
		/// <summary>
		/// Column aliases give each column the property name of FatClienteContatoModel. The text
		/// ends at the FROM with no WHERE, because other methods append their own WHERE clause to
		/// it.
		/// </summary>
		public string SelectFatClienteContato = @"SELECT CLIENTE Cliente,
					NRO_CONTATO NroContato,
					NOME_CONTATO NomeContato,
					CARGO Cargo,
					DEPARTAMENTO Departamento,
					E_MAIL EMail,
					DDD_TELEFONE DddTelefone,
					TELEFONE Telefone,
					RAMAL Ramal,
					DDD_CELULAR DddCelular,
					CELULAR Celular,
					DTA_NASCIMENTO DtaNascimento,
					NIVEL_DECISAO NivelDecisao,
					ORDEM Ordem,
					HOBBY Hobby,
					TIME_CONTATO TimeContato,
					EXCLUIDO Excluido,
					PAIS_CELULAR PaisCelular,
					SEXO Sexo,
					DTA_INCLUSAO DtaInclusao,
					DTA_ALTERACAO DtaAlteracao,
					FORMACAO_ACADEMICA FormacaoAcademica,
					CONTATO_OFICINA_MBCV ContatoOficina,
					CONTATO_VEICULO_MBCV ContatoVeiculo,
					CONDUTOR Condutor FROM FAT_CLIENTE_CONTATO";

		public FatClienteContatoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Returns every contact of every client, with no filter or ordering.
		/// </summary>
		public List<FatClienteContatoModel> ObterListaFatClienteContato(IDbTransaction transaction = null)
		{
			return DbContext.ObterLista<FatClienteContatoModel>(SelectFatClienteContato,new { }, transaction,true);
		}
		
		/// <summary>
		/// Builds and runs a picker over the client's contacts, showing only those with
		/// CONTATO_VEICULO_MBCV = 'S'. It takes single choice, and pre-selection comes from
		/// request.Selecionados.
		/// </summary>
		public SelRegistro SelRegistroClienteContato(SelRegistroClienteContatoRequest request)
		{
			SelRegistro sel = new SelRegistro();
			sel.fChaveTipoString = true;
			sel.fCampoChave = "Código";
			sel.fCampoDescricao = "Nome Contato";
			sel.fCommandText = @"select NRO_CONTATO, NOME_CONTATO from FAT_CLIENTE_CONTATO Where CLIENTE = :Cliente AND CONTATO_VEICULO_MBCV = 'S'";
			sel.Parameters = new { Cliente = request.Cliente };
			sel.fIndice = 0;
			sel.fMultiplaEscolha = false;
			sel.Colunas = new string[] { "Código", "Nome Contato" };
			sel.fSelecionados = request.Selecionados;
			sel.execute();
			return sel;
		}

		/// <summary>
		/// Looks up one contact by the composite key CLIENTE + NRO_CONTATO taken from
		/// identificadorRegistro.
		/// </summary>
		public FatClienteContatoModel ObterRegistroFatClienteContato(FatClienteContatoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string commandText = SelectFatClienteContato
+ @" WHERE CLIENTE = :Cliente
					AND NRO_CONTATO = :NroContato";
			return DbContext.Obter<FatClienteContatoModel>(commandText, identificadorRegistro,transaction);
		}

		/// <summary>
		/// The ORDER BY ORDEM matters, because OrdenaPessoaContato numbers contacts in exactly this
		/// sequence.
		/// </summary>
		public List<FatClienteContatoModel> ObterListaFatClienteContato(int cliente, IDbTransaction transaction = null)
		{
			string commandText = SelectFatClienteContato + " WHERE CLIENTE = :cliente ORDER BY ORDEM";
			return DbContext.ObterLista<FatClienteContatoModel>(commandText, new { cliente = cliente }, transaction, true);
		}

		/// <summary>
		/// Inserts a contact and returns a status message rather than throwing when no row is
		/// written.
		/// </summary>
		public string CriaRegistroFatClienteContato(FatClienteContatoModel registro, IDbTransaction transaction = null)
		{
			// A zero NroContato means "assign one". Existing numbers 1, 2 and 5 yield 6, and a
			// client with no contacts yields 1.
			if (registro.NroContato == 0)
			{
				registro.NroContato = ObterProximoNroContato(registro.Cliente, transaction);
			}

			// Names are stored in upper case, and a null name stays null.
			registro.NomeContato = registro.NomeContato?.ToUpper();

            string commandText = @"INSERT INTO FAT_CLIENTE_CONTATO (CLIENTE,
					NRO_CONTATO,
					NOME_CONTATO,
					CARGO,
					DEPARTAMENTO,
					E_MAIL,
					DDD_TELEFONE,
					TELEFONE,
					RAMAL,
					DDD_CELULAR,
					CELULAR,
					DTA_NASCIMENTO,
					NIVEL_DECISAO,
					ORDEM,
					HOBBY,
					TIME_CONTATO,
					EXCLUIDO,
					PAIS_CELULAR,
					SEXO,
					DTA_INCLUSAO,
					DTA_ALTERACAO,
					FORMACAO_ACADEMICA,
					CONTATO_OFICINA_MBCV,
					CONTATO_VEICULO_MBCV,
					CONDUTOR) VALUES (:Cliente,
					:NroContato,
					:NomeContato,
					:Cargo,
					:Departamento,
					:EMail,
					:DddTelefone,
					:Telefone,
					:Ramal,
					:DddCelular,
					:Celular,
					:DtaNascimento,
					:NivelDecisao,
					:Ordem,
					:Hobby,
					:TimeContato,
					:Excluido,
					:PaisCelular,
					:Sexo,
					:DtaInclusao,
					:DtaAlteracao,
					:FormacaoAcademica,
					:ContatoOficina, 
					:ContatoVeiculo,
					:Condutor)";

			int retorno = 0;

			// Without a transaction the insert goes through the Conexao singleton; with one it
			// goes through DbContext so it joins that transaction.
			if (transaction == null)
			{
				retorno = Conexao.GetInstance().Execute(commandText, registro);
			}
			else
			{
				retorno = DbContext.Execute(commandText, registro, transaction,true);
			}

			if (retorno > 0)
			{
				// Renumbers ORDEM for the client after the insert, in the same transaction when
				// one was given.
				OrdenaPessoaContato(registro.Cliente, transaction);
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Computes MAX(NRO_CONTATO) + 1 for the client, with COALESCE turning "no rows" into 1.
		/// The client id is placed into the SQL text rather than bound as a parameter.
		/// </summary>
		public int ObterProximoNroContato(int cliente, IDbTransaction transaction = null)
		{
			string sql = $"Select coalesce(MAX(FCC.NRO_CONTATO),0) + 1 from FAT_CLIENTE_CONTATO FCC where FCC.CLIENTE = {cliente} ";

			if (transaction == null)
				return Conexao.GetInstance().GetScalar<int>(sql);

			return DbContext.ObterScalar<int>(sql, null, transaction);
		}

		/// <summary>
		/// Updates a contact that may change its own key. The new values come from registro, and
		/// the row is located by the original key in identificadorRegistro.
		/// </summary>
		public string AlteraRegistroFatClienteContato(FatClienteContatoModel registro, FatClienteContatoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            string commandText = "UPDATE FAT_CLIENTE_CONTATO SET CLIENTE = :Cliente,\r\n" +
				"\t\t\t\t\tNRO_CONTATO = :NroContato,\r\n" +
				"\t\t\t\t\tNOME_CONTATO = :NomeContato,\r\n" +
				"\t\t\t\t\tCARGO = :Cargo,\r\n" +
				"\t\t\t\t\tDEPARTAMENTO = :Departamento,\r\n" +
				"\t\t\t\t\tE_MAIL = :EMail,\r\n" +
				"\t\t\t\t\tDDD_TELEFONE = :DddTelefone,\r\n" +
				"\t\t\t\t\tTELEFONE = :Telefone,\r\n" +
				"\t\t\t\t\tRAMAL = :Ramal,\r\n" +
				"\t\t\t\t\tDDD_CELULAR = :DddCelular,\r\n" +
				"\t\t\t\t\tCELULAR = :Celular,\r\n" +
				"\t\t\t\t\tDTA_NASCIMENTO = :DtaNascimento,\r\n" +
				"\t\t\t\t\tNIVEL_DECISAO = :NivelDecisao,\r\n" +
				"\t\t\t\t\tORDEM = :Ordem,\r\n" +
				"\t\t\t\t\tHOBBY = :Hobby,\r\n" +
				"\t\t\t\t\tTIME_CONTATO = :TimeContato,\r\n" +
				"\t\t\t\t\tEXCLUIDO = :Excluido,\r\n" +
				"\t\t\t\t\tPAIS_CELULAR = :PaisCelular,\r\n" +
				"\t\t\t\t\tSEXO = :Sexo,\r\n" +
				"\t\t\t\t\tDTA_INCLUSAO = :DtaInclusao,\r\n" +
				"\t\t\t\t\tDTA_ALTERACAO = :DtaAlteracao,\r\n" +
				"\t\t\t\t\tFORMACAO_ACADEMICA = :FormacaoAcademica,\r\n" +
				"\t\t\t\t\tCONTATO_OFICINA_MBCV = :ContatoOficina,\r\n" +
				"\t\t\t\t\tCONTATO_VEICULO_MBCV = :ContatoVeiculo,\r\n" +
				"\t\t\t\t\tCONDUTOR = :Condutor WHERE CLIENTE = :OriginalCliente\r\n" +
				"\t\t\t\t\tAND NRO_CONTATO = :OriginalNroContato";

			// The combined model supplies both the new values and the
			// OriginalCliente/OriginalNroContato parameters used by the WHERE.
			var registroUpdate = new FatClienteContatoUpdateModel(registro, identificadorRegistro);

			try
			{
				var linhasAfetadas = DbContext.Execute(commandText, registroUpdate,transaction,true);

				if (linhasAfetadas > 0)
				{
					// Renumbers ORDEM only for registro.Cliente, which is the client value after
					// the update.
					OrdenaPessoaContato(registro.Cliente, transaction);
					return "Registro atualizado com sucesso";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (System.Exception e)
			{
				// Any database error comes back as a BeltaroException with code 412, with the
				// original exception text appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_CLIENTE_CONTATO'."
				+ "Verifique se a tabela está em uso, ou se há alguma FK vinculada."
				+ e.ToString(), "", null, 412);
			}
		}

		/// <summary>
		/// Deletes one contact physically and, when a row went, renumbers the remaining contacts of
		/// that client.
		/// </summary>
		public string ExcluiRegistroFatClienteContato(int Cliente, int NroContato, IDbTransaction transaction = null)
		{
			string commandText = "DELETE FROM FAT_CLIENTE_CONTATO WHERE CLIENTE = :Cliente\r\n" +
					"\t\t\t\t\tAND NRO_CONTATO = :NroContato";
			try
			{
				var linhasAfetadas = DbContext.Execute(commandText, new FatClienteContatoModel() { Cliente = Cliente, NroContato = NroContato },transaction,true);

				if (linhasAfetadas > 0)
				{
					OrdenaPessoaContato(Cliente, transaction);
					// The message includes the affected row count, for example "1 registro(s)
					// excluído(s) com sucesso".
					return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
				}
								
				return "Nenhum registro foi excluído.";
			}
			catch (System.Exception e)
			{
				// Wraps any error the same way as the update does, with code 412 and the original
				// exception text.
				throw new BeltaroException("Erro ao excluir registro na tabela 'FAT_CLIENTE_CONTATO'." + e.ToString(), null, 412);
			}
		}

		/// <summary>
		/// Static picker over a client's contacts, sorted by name. Phone and mobile are shown as
		/// "DDD-number" when a DDD exists, otherwise as the bare number. Unlike
		/// SelRegistroClienteContato, it returns without calling execute().
		/// </summary>
		public static SelRegistro SelRegistroBuscaContatoQuestionario(FatClienteContatoSelRegistro pFiltro, bool multiplaEscolha = false, string campoChave = "Codigo;Nome", int indice = 2)
		{
			SelRegistro sel = new SelRegistro();
			sel.fChaveTipoString = true;
			sel.fCampoChave = campoChave;
			sel.fCommandText = @" Select FCC.CLIENTE, FCC.NOME_CONTATO, FCC.CARGO, FCC.DEPARTAMENTO, FCC.SEXO, 
                                          case when FCC.DDD_TELEFONE is not null then cast(FCC.DDD_TELEFONE as varchar(10)) || '-' || cast(FCC.TELEFONE as varchar(10)) else cast(FCC.TELEFONE as varchar(10)) end TELEFONE,
                                          case when FCC.DDD_CELULAR is not null then cast(FCC.DDD_CELULAR as varchar(10)) || '-' || cast(FCC.CELULAR as varchar(10)) else cast(FCC.CELULAR as varchar(10)) end CELULAR,
                                        FCC.E_MAIL E_MAIL, FCC.DTA_NASCIMENTO DTA_NASCIMENTO
                                          from FAT_CLIENTE_CONTATO FCC inner
                                          join FAT_CLIENTE FC on (FCC.CLIENTE = FC.CLIENTE)
                                          left outer join FAT_PESSOA_FISICA FPF on(FC.CLIENTE = FPF.CLIENTE)
                                          where FCC.CLIENTE = :Cliente
                                          order by FCC.NOME_CONTATO";
			sel.Parameters = new { Cliente = pFiltro.cliente };
			sel.Colunas = new string[] { "Codigo", "Nome", "Cargo", "Departamento", "Sexo", "Telefone", "Celular", "E-mail", "DataNascimento" };
			sel.fIndice = indice;
			sel.fMultiplaEscolha = multiplaEscolha;
			sel.fSelecionados = pFiltro.Selecionados;

			return sel;
		}

		/// <summary>
		/// Lists a client's contacts by ORDEM, skipping soft-deleted rows, where EXCLUIDO is null
		/// or anything other than 'S'. EXCLUIDO is returned under the alias ExcluidoBD.
		/// </summary>
		public List<FatClienteContatoSimplesModel> ObterListaSimples(int pCliente)
		{
			string sql = @"Select    FCC.CLIENTE Cliente,
									  FCC.NRO_CONTATO NroContato,
									  FCC.ORDEM Ordem,
									  FCC.NOME_CONTATO Nome,
									  FCC.CARGO Cargo,
									  FCC.DEPARTAMENTO Departamento,
									  FCC.E_MAIL Email,
									  FCC.RAMAL Ramal,
									  FCC.DDD_TELEFONE DddTelefone,
									  FCC.TELEFONE Telefone,
									  FCC.DDD_CELULAR DddCelular,
									  FCC.CELULAR Celular ,
									  FCC.DTA_NASCIMENTO DtaNascimento,
									  FCC.NIVEL_DECISAO NivelDecisao,
									  FCC.TIME_CONTATO TimeContato,
									  FCC.HOBBY Hobby,
									  FCC.SEXO Sexo,
									  FCC.EXCLUIDO ExcluidoBD
                     from FAT_CLIENTE_CONTATO FCC
                    where FCC.CLIENTE =  :Cliente
                      and (FCC.EXCLUIDO is null
                       or FCC.EXCLUIDO <> 'S')
                    order by FCC.ORDEM";

			return DbContext.ObterLista<FatClienteContatoSimplesModel>(sql, new { Cliente = pCliente }, null, true);
		}

		/// <summary>
		/// Computes MAX(ORDEM) + 1 for the client, or 1 when it has no contacts. It uses the same
		/// Conexao/DbContext split as ObterProximoNroContato.
		/// </summary>
		public int ObterBrirazoOrdem(int cliente, IDbTransaction transaction = null)
		{
			string sql = $"Select coalesce(MAX(FCC.ORDEM),0) + 1 from FAT_CLIENTE_CONTATO FCC where FCC.CLIENTE = {cliente} ";

			if (transaction == null)
				return Conexao.GetInstance().GetScalar<int>(sql);

			return DbContext.ObterScalar<int>(sql, null, transaction);
		}

		/// <summary>
		/// Delegates to the base ExisteRegistro with the table name, the key condition and its
		/// parameters.
		/// </summary>
		public bool ExisteRegistro(int pCliente, int pNroContato, IDbTransaction transaction = null)
		{
			return ExisteRegistro("FAT_CLIENTE_CONTATO", @"CLIENTE = :Cliente and NRO_CONTATO = :NroContato", new { Cliente = pCliente, NroContato = pNroContato }, transaction);
		}

		/// <summary>
		/// Soft delete that marks the row with EXCLUIDO = 'S'. Unlike
		/// ExcluiRegistroFatClienteContato, it does not renumber ORDEM.
		/// </summary>
		public void AlteraExcluido(FatClienteContatoBaseModel registro, IDbTransaction transaction = null)
		{
			string sql = @"Update FAT_CLIENTE_CONTATO Set EXCLUIDO = 'S' Where CLIENTE = :Cliente and NRO_CONTATO = :NroContato";

			if (transaction == null)
				Conexao.GetInstance().Execute(sql, registro);
			else
				DbContext.Execute(sql, registro, transaction,true);
		}

		/// <summary>
		/// Fixed list of decision levels, whose first entry has both Tipo and Descricao null.
		/// </summary>
		public List<ListaNivelDecisaoResult> ListaNivelDecisao()
		{
			return new List<ListaNivelDecisaoResult>
			{
				new ListaNivelDecisaoResult(){ Tipo = null,Descricao = null},
				new ListaNivelDecisaoResult(){ Tipo = 'D',Descricao = "Decide"},
				new ListaNivelDecisaoResult(){Tipo = 'N',Descricao = "Não Decide"},
				new ListaNivelDecisaoResult(){Tipo = 'I',Descricao = "Influencia"},
				new ListaNivelDecisaoResult(){Tipo = 'C',Descricao = "Comprador"}
			};
		}

		/// <summary>
		/// Walks the client's contacts in ORDEM sequence and assigns 1, 2, 3…, issuing an UPDATE
		/// only for rows whose value differs. ORDEM values 2, 5, 7 become 1, 2, 3. Soft-deleted
		/// rows are counted too, since the list query has no EXCLUIDO filter.
		/// </summary>
		public void OrdenaPessoaContato(int cliente, IDbTransaction transaction = null)
		{
			List<FatClienteContatoModel> _listaContato = ObterListaFatClienteContato(cliente, transaction);

			int i = 1;
			foreach (FatClienteContatoModel contato in _listaContato)
			{
				if (contato.Ordem != i)
				{
					string sqlUpdate = "UPDATE FAT_CLIENTE_CONTATO set ORDEM = :identify WHERE CLIENTE = :Cliente AND NRO_CONTATO = :NroContato ";

					DbContext.Execute(sqlUpdate, new { Cliente = contato.Cliente, NroContato = contato.NroContato, identify = i }, transaction, true);
				}
				i++;
			}
		}

		/// <summary>
		/// Moves a contact one position: 'D' lowers its ORDEM by one and 'I' raises it by one. Both
		/// run without a transaction.
		/// </summary>
		public void AtualizaOrdemContato(int cliente, int ordemAtual, char tipo)
		{
			// Normalises ORDEM to 1..n first, so that ordemAtual and the neighbour position match
			// real rows.
			OrdenaPessoaContato(cliente);

			List<FatClienteContatoModel> _listaContato = ObterListaFatClienteContato(cliente);

			// Because && binds tighter than ||, any tipo other than 'D' or 'I' returns at once.
			// 'D' returns when ordemAtual < 1, and 'I' returns when ordemAtual is already at or
			// beyond the contact count.
			if (tipo != 'D' && tipo != 'I' || (tipo == 'D' && ordemAtual < 1) || (tipo == 'I' && _listaContato.Count <= ordemAtual)) { return; }

			int novaOrdem = tipo == 'D' ? ordemAtual - 1 : ordemAtual + 1;

			string sqlNroContato = "SELECT NRO_CONTATO FROM FAT_CLIENTE_CONTATO WHERE CLIENTE = :cliente AND ORDEM = :ordem";

			// Both NRO_CONTATO values are read before any update; once the first update runs, two
			// rows share the same ORDEM and the lookup would be ambiguous. With tipo 'I',
			// ordemAtual 2 and four contacts, the rows at 3 and 2 are fetched and then swapped.
			long? pessoaContatoNavegavel = DbContext.ExecuteScalar<long?>(sqlNroContato, new { cliente, ordem = novaOrdem });
            long? pessoaContatoLista = DbContext.ExecuteScalar<long?>(sqlNroContato, new { cliente, ordem = ordemAtual });

			string sqlUpdate = "UPDATE FAT_CLIENTE_CONTATO set ORDEM = :ordem WHERE CLIENTE = :cliente AND NRO_CONTATO = :nroContato ";

			DbContext.Execute(sqlUpdate, new { cliente, ordem = novaOrdem, nroContato = pessoaContatoLista }, null, true);

			// The neighbour is moved only when a row held the target position.
			if (pessoaContatoNavegavel != null)
			{
                DbContext.Execute(sqlUpdate, new { cliente, nroContato = pessoaContatoNavegavel, ordem = ordemAtual }, null, true);
			}

		}
	}
}
