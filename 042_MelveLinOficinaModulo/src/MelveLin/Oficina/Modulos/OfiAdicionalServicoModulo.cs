/*
 * Reads, inserts, updates and deletes rows of OFI_ADICIONAL_SERVICO through the inherited
 * DbContext, keyed by company and additional-service code, and builds a selection list of those
 * codes. Insert and key-changing update both call ValidaRegistro first, which looks the target key
 * up with ObterRegistroOfiAdicionalServico and throws BeltaroException when a row is found. The
 * write methods return a Portuguese status message chosen from the affected-row count, and update
 * and delete wrap any database exception in a BeltaroException with code 412. Every data method
 * accepts an optional IDbTransaction and hands it on to DbContext.
 */
using System;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models;


namespace MelveLin.Oficina.Modulos
{
    public class OfiAdicionalServicoModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context to the other constructor, so the module then depends on how
        /// BaseModulo handles a missing DbContext.
        /// </summary>
        public OfiAdicionalServicoModulo()
            : this(null)
        {

        }

        public OfiAdicionalServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Returns every row of the given company. Each column is aliased to the matching model
        /// property name, and the anonymous object's empresa member fills the :empresa placeholder.
        /// </summary>
        public List<OfiAdicionalServicoModel> ObterListaOfiAdicionalServico(int empresa, IDbTransaction transaction = null) {

			string sql = @"SELECT 
						EMPRESA Empresa,
						ADICIONAL_SERVICO AdicionalServico,
						DES_ADICIONAL_SERVICO DesAdicionalServico,
						PRIORIDADE Prioridade,
						DTA_MODIFICACAO DtaModificacao
					FROM OFI_ADICIONAL_SERVICO
						 WHERE EMPRESA = :empresa ";

            var parametros = new {
				empresa = empresa
            };
            return DbContext.ObterLista<OfiAdicionalServicoModel>(sql, parametros, transaction);
        }

        /// <summary>
        /// The identifier object is itself the parameter source, so its Empresa and
        /// AdicionalServico properties fill :Empresa and :AdicionalServico. ValidaRegistro treats
        /// any non-null result from this lookup as an existing row.
        /// </summary>
        public OfiAdicionalServicoModel ObterRegistroOfiAdicionalServico(OfiAdicionalServicoBaseModel identificadorRegistro, IDbTransaction transaction = null) {

			string sql = @"SELECT 
						EMPRESA Empresa,
						ADICIONAL_SERVICO AdicionalServico,
						DES_ADICIONAL_SERVICO DesAdicionalServico,
						PRIORIDADE Prioridade,
						DTA_MODIFICACAO DtaModificacao
					FROM OFI_ADICIONAL_SERVICO 
					WHERE 
						EMPRESA = :Empresa
					AND ADICIONAL_SERVICO = :AdicionalServico";

            return DbContext.Obter<OfiAdicionalServicoModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Checks that the code does not already exist before inserting, and throws
        /// BeltaroException if it does. The return value is a message, not a status flag.
        /// </summary>
        public string CriaRegistroOfiAdicionalServico(OfiAdicionalServicoModel registro, IDbTransaction transaction = null) {           

			// The duplicate check runs before the INSERT, so a key that already exists stops with
			// a BeltaroException and nothing is written.
			ValidaRegistro(registro.Empresa, registro.AdicionalServico);

            string sql = @"INSERT INTO OFI_ADICIONAL_SERVICO (
					EMPRESA,
					ADICIONAL_SERVICO,
					DES_ADICIONAL_SERVICO,
					PRIORIDADE,
					DTA_MODIFICACAO)
					VALUES (
					:Empresa,
					:AdicionalServico,
					:DesAdicionalServico,
					:Prioridade,
					:DtaModificacao)";

            // Any positive count from Execute yields the success message, and zero yields the
            // "nothing written" message.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroOfiAdicionalServico(OfiAdicionalServicoModel registro, OfiAdicionalServicoBaseModel identificadorRegistro, IDbTransaction transaction = null) {

			// The check runs only when the key changes, because with the same key the lookup would
			// find the very row being edited and throw. For example, giving code 'A' of company 1
			// a new description skips the check, while renaming it to 'B' checks that 'B' is free
			// in company 1.
			if ((registro.Empresa != identificadorRegistro.Empresa) || (registro.AdicionalServico != identificadorRegistro.AdicionalServico)) {               
				ValidaRegistro(registro.Empresa, registro.AdicionalServico);
			}

			string sql = @"UPDATE OFI_ADICIONAL_SERVICO SET 
						EMPRESA = :Empresa,
						ADICIONAL_SERVICO = :AdicionalServico,
						DES_ADICIONAL_SERVICO = :DesAdicionalServico,
						PRIORIDADE = :Prioridade,
						DTA_MODIFICACAO = :DtaModificacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND ADICIONAL_SERVICO = :OriginalAdicionalServico";

            try
            {
                // The update model combines the new values with the identifier's key. SET writes
                // the possibly new key, and WHERE finds the row by its old key through
                // :OriginalEmpresa and :OriginalAdicionalServico.
                if (DbContext.Execute(sql, new OfiAdicionalServicoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch(Exception err)
            {
                // Any exception, including a constraint failure, becomes a BeltaroException with
                // status 412, and its message ends with the full text of the inner exception.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_ADICIONAL_SERVICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + err.ToString(), "", null, 412);
            }
        }

        public string ExcluiRegistroOfiAdicionalServico(int empresa, string adicionalServico, IDbTransaction transaction = null) {

			string sql = @"DELETE FROM OFI_ADICIONAL_SERVICO WHERE EMPRESA = :Empresa
					AND ADICIONAL_SERVICO = :AdicionalServico";

            try
            {
                // Only the two key properties are set on the parameter model, because the DELETE
                // uses nothing else.
                int retornoExecute = DbContext.Execute(sql, new OfiAdicionalServicoModel() { Empresa = empresa, AdicionalServico = adicionalServico}, transaction);
				if (retornoExecute > 0){
					// The affected-row count is placed in the message, for example "1 registro(s)
					// excluído(s) com sucesso".
					return retornoExecute.ToString() + " registro(s) excluído(s) com sucesso";
				} else {
					return "Nenhum registro foi excluído.";
				}
            }
            catch(Exception err)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_ADICIONAL_SERVICO'." + err.ToString(), null, 412);
            }
         }

        public void ValidaRegistro(int empresa, string adicionalServico) {            
          
            // The lookup is called without a transaction argument. A non-null result means the key
            // is taken and aborts the caller with status 412.
            if (ObterRegistroOfiAdicionalServico(new OfiAdicionalServicoBaseModel() { Empresa = empresa, AdicionalServico = adicionalServico}) != null)
                throw new BeltaroException("Já existe o registro " + adicionalServico + " nessa empresa." , null, 412);
        
        }

		public SelRegistro SelRegistroAdicionalServico(SelRegistroOfiAdicionalServicoModel pFiltro, bool multiplaEscolha = false ) {

			var parametros = new {
				empresa = pFiltro.Empresa
			};

			// Keys are strings and the key column is "Adicional". Fields are separated by "." and
			// records by ",", and the items already chosen in the filter are passed in through
			// fSelecionados; the query returns the codes ordered by ADICIONAL_SERVICO.
			var selRegistro = new SelRegistro {
				fChaveTipoString = true,
				fSeparadorCampo = ".",
				fSeparadorRegistro = ",",
				fCampoChave = "Adicional",
                fCampoDescricao = "Descrição",
                Colunas = new string[] {"Adicional", "Descrição"},
                Parameters = parametros,
				fCommandText = @" SELECT ADICIONAL_SERVICO Adicional, DES_ADICIONAL_SERVICO Descricao
                                          FROM OFI_ADICIONAL_SERVICO
                                          WHERE EMPRESA = :empresa
                                          ORDER BY ADICIONAL_SERVICO ",
                fIndice = 0,
				fMultiplaEscolha = multiplaEscolha,
				fSelecionados = pFiltro.Selecionados
            };

			// execute() runs before the return, so the caller receives the component after its
			// query has been run.
			selRegistro.execute();
			
			return selRegistro;
		}
    }
}
