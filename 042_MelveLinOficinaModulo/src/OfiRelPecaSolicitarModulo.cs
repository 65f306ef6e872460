using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Oficina.Model;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.DTO.Filtros;
using MelveLin.Infra.Modulos;
using Microsoft.IdentityModel.Tokens;
namespace MelveLin.Oficina.Modulo {
    /// <summary>
    /// Data access for OFI_REL_PECA_SOLICITAR. Rows are keyed here by Empresa, Revenda,
    /// NroRelatorio and Sequencia, and every write that affects at least one row is written to the
    /// change log.
    /// </summary>
    public class OfiRelPecaSolicitarModulo : BaseModulo {
        public OfiRelPecaSolicitarModulo(IMelveLinDbContext dbContext = null) : base(dbContext) {  }
        
        /// <summary>
        ///  Obtém a lista de registros da tabela OFI_REL_PECA_SOLICITAR
        /// </summary>
        /// <param name='Empresa'>Código da Empresa</param>
        /// <param name='Revenda'>Codigo da Revenda</param>
        /// <param name='NroRelatorio'>Numero do Relatório</param>
        /// <param name='Sequencia'>Sequencia das peças solicitadas no relatório de visita</param>
        /// <returns>Retorna a lista dos registros da tabela OFI_REL_PECA_SOLICITAR</returns>
        public List<OfiRelPecaSolicitarModel> ObterListaOfiRelPecaSolicitar(int Empresa, int Revenda, int NroRelatorio, int? Sequencia = null) {
            string sql = @"SELECT EMPRESA Empresa,
                                REVENDA Revenda,
                                NRO_RELATORIO NroRelatorio,
                                SEQUENCIA Sequencia,
                                CODIGO Codigo,
                                DES_CODIGO DesCodigo,
                                QUANTIDADE Quantidade
                        FROM    OFI_REL_PECA_SOLICITAR
                        WHERE   EMPRESA = :Empresa
                        AND     REVENDA= :Revenda
                        AND     NRO_RELATORIO = :NroRelatorio
                        " + (Sequencia.HasValue ? "AND   SEQUENCIA = :Sequencia" : ""); var parameters = new { Empresa, Revenda, NroRelatorio, Sequencia };
            return DbContext.ObterLista<OfiRelPecaSolicitarModel>(sql, parameters); }
            
        /// <summary>
        /// Obtém os valores padrão para um novo registro da tabela OFI_REL_PECA_SOLICITAR
        /// </summary>
        /// <param name='Empresa'>Código da Empresa</param>
        /// <param name='Revenda'>Codigo da Revenda</param>
        /// <param name='NroRelatorio'>Numero do Relatório</param>
        /// <returns>Retorna os campos padrão com a próxima sequencia disponível</returns>
        public MelveLin.Oficina.Model.CamposDefaultRelPecaSolicitarModel CamposDefaultRelPecaSolicitar(int Empresa, int Revenda, int NroRelatorio) {
        // COALESCE makes the first part of a report get 1. If the highest Sequencia is 2, this
        // returns 3.
        string sql = @"SELECT  COALESCE(MAX(SEQUENCIA), 0)+1 SEQUENCIA
                        FROM    OFI_REL_PECA_SOLICITAR
                        WHERE   EMPRESA = :Empresa
                        AND     REVENDA = :Revenda
                        AND     NRO_RELATORIO = :NroRelatorio"; 
        var parameters = new { Empresa, Revenda, NroRelatorio };

        CamposDefaultRelPecaSolicitarModel camposDefault = new CamposDefaultRelPecaSolicitarModel();
        // The sequence is only read here, not written, so nothing holds it until a row is inserted
        // with it.
        camposDefault.Sequencia = DbContext.ExecuteScalar<int>(sql, parameters);


        return camposDefault;}
        /// <summary>
        /// Grava o log da rotina no momento obtendo as informações OfiRelPecaSolicitar
        /// </summary>
        /// <param name='objAnterior'>Instancia da classe contendo os valores anteriores a alteração.</param>
        /// <param name='objAtual'>Instancia da classe contendo os atuais valores da alteração.</param>
        /// <param name='tipo'>Tipo da Operação (I=Inclusão,A=Alteração,E=Exclusão)</param>
        public static void GravaLogRelPecaSolicitar(OfiRelPecaSolicitarModel objAnterior, OfiRelPecaSolicitarModel objAtual, string tipo) {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // The log key joins the four key fields with dashes, e.g. "1-2-150-3". Company and
            // dealership come from objAtual, so objAtual must not be null.
            funcoesGerais.GravaLogAlteracao(
                objAtual.Empresa, objAtual.Revenda, tipo, "OFI_REL_PECA_SOLICITAR", objAtual.Empresa + "-" + objAtual.Revenda + "-" + objAtual.NroRelatorio + "-" + objAtual.Sequencia, objAnterior, objAtual
            );
        }

        /// <summary>
        /// Cria um registro de acordo com a model passada como parâmetro
        /// </summary>
        /// <param name='registro'>Model que contém os dados do registro a ser inserido</param>
        /// <param name='transaction'>Transação utilizada caso a operação faça parte de uma transação maior</param>
        /// <returns>Retorna uma mensagem informando que o registro foi gravado ou que nenhum foi gravado</returns>
        public string CriaRegistroOfiRelPecaSolicitar(OfiRelPecaSolicitarModel registro, IDbTransaction transaction = null) { string sql = @"INSERT INTO OFI_REL_PECA_SOLICITAR (
					EMPRESA,
					REVENDA,
					NRO_RELATORIO,
					SEQUENCIA,
					CODIGO,
					DES_CODIGO,
					QUANTIDADE)
					VALUES (
					:Empresa,
					:Revenda,
					:NroRelatorio,
					:Sequencia,
					:Codigo,
					:DesCodigo,
					:Quantidade)"; if (DbContext.Execute(sql, registro, transaction) > 0) {GravaLogRelPecaSolicitar(new OfiRelPecaSolicitarModel(), registro, "I"); return "Registro gravado com sucesso";}
		return "Nenhum registro foi gravado"; }
		
        /// <summary>
        /// Altera um registro de acordo com a model passada como parâmetro
        /// </summary>
        /// <param name='registro'>Model que contém os dados do registro a ser alterado</param>
        /// <param name='identificadorRegistro'>Model que contém os dados do identificadores do registro a ser alterado
        /// como chaves primárias e outros dados identificadores necessários</param>
        /// <param name='transaction'>Transação utilizada caso a operação faça parte de uma transação maior</param>
        /// <returns>Retorna uma mensagem informando que o registro foi alterado ou que nenhum foi alterado</returns>
        public string AlteraRegistroOfiRelPecaSolicitar(OfiRelPecaSolicitarModel registro,OfiRelPecaSolicitarBaseModel identificadorRegistro, IDbTransaction transaction = null) { string sql = @"UPDATE OFI_REL_PECA_SOLICITAR SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_RELATORIO = :NroRelatorio,
						SEQUENCIA = :Sequencia,
						CODIGO = :Codigo,
						DES_CODIGO = :DesCodigo,
						QUANTIDADE = :Quantidade
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_RELATORIO = :OriginalNroRelatorio
					AND SEQUENCIA = :OriginalSequencia"; 
		    
			// The original row is read before the UPDATE because the SET also rewrites the key
			// columns, which would stop the old key from finding it.
			try {				List<OfiRelPecaSolicitarModel> regOriginal = ObterListaOfiRelPecaSolicitar(identificadorRegistro.Empresa, identificadorRegistro.Revenda, identificadorRegistro.NroRelatorio,identificadorRegistro.Sequencia);
				if (DbContext.Execute(sql, new OfiRelPecaSolicitarUpdateModel(registro, identificadorRegistro), transaction) > 0) {
				// If the original could not be read, the update still succeeds but no log entry is
				// written. Only the first match is logged.
				if (!regOriginal.IsNullOrEmpty()) {
					GravaLogRelPecaSolicitar(regOriginal[0], registro, "A");
				}
				return "Registro atualizado com sucesso";}
				return "Nenhum registro foi atualizado";
			}
			catch(Exception e) {
				// Any failure, including one from the read or the log, is rethrown with code 412
				// and the original exception text appended.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_REL_PECA_SOLICITAR'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "", null);
			}
		}
		
        /// <summary>
        /// Exclui um registro
        /// </summary>
        /// <param name='Empresa'>Código da Empresa</param>
        /// <param name='Revenda'>Codigo da Revenda</param>
        /// <param name='NroRelatorio'>Numero do Relatório</param>
        /// <param name='Sequencia'>Sequencia das peças solicitadas no relatório de visita</param>
        /// <param name='transaction'>Transação utilizada caso a operação faça parte de uma transação maior</param>
        /// <returns>Retorna uma mensagem informando que o determinado registro foi excluido ou que nenhum foi excluído</returns>
        public string ExcluiRegistroOfiRelPecaSolicitar(int Empresa, int Revenda, int NroRelatorio, int? Sequencia = null, IDbTransaction transaction = null) { string sql = @"DELETE FROM OFI_REL_PECA_SOLICITAR WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_RELATORIO = :NroRelatorio
					" + (Sequencia.HasValue ? "AND SEQUENCIA = :Sequencia" : "") + "";
		    // The rows are read before the DELETE so they can be logged afterwards. With Sequencia
		    // null, the DELETE and this read cover every part to be requested on the report.
		    try {				List<OfiRelPecaSolicitarModel> registros = ObterListaOfiRelPecaSolicitar(Empresa, Revenda,NroRelatorio, Sequencia);
				int retorno = DbContext.Execute(sql, new { Empresa, Revenda,NroRelatorio, Sequencia  }, transaction);
				if (retorno > 0) {				foreach(var reg in registros) {
					// A deletion is logged with the same row as both before and after images, one
					// entry per row read.
					GravaLogRelPecaSolicitar(reg, reg, "E");
				}return $"{retorno.ToString()} registro(s) excluído(s) com sucesso";}
				return "Nenhum registro foi excluído.";
			}
			catch(Exception e) {
				// The original exception text is appended to the message and sent with code 412.
				throw new BeltaroException($"Erro ao excluir registro na tabela 'OFI_REL_PECA_SOLICITAR'." + e.ToString(), null, 412, "", null);
			}
		}
    }
}
