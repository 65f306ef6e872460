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
    /// Data access for OFI_RELATORIO_VISITA_SINTOMA. Rows are keyed here by Empresa, Revenda,
    /// NroRelatorio and Sintoma, and every insert, update or delete that affects at least one row
    /// is written to the change log.
    /// </summary>
    public class OfiRelatorioVisitaSintomaModulo : BaseModulo {
        public OfiRelatorioVisitaSintomaModulo(IMelveLinDbContext dbContext = null) : base(dbContext) {  }
        
        /// <summary>
        ///  Obtém a lista de registros da tabela OFI_RELATORIO_VISITA_SINTOMA
        /// </summary>
        /// <param name='Empresa'>Código da Empresa</param>
        /// <param name='Revenda'>Codigo da Revenda</param>
        /// <param name='NroRelatorio'>Numero do Relatório</param>
        /// <param name='Sintoma'>Sintoma do relatório da visita</param>
        /// <returns>Retorna a lista dos registros da tabela OFI_RELATORIO_VISITA_SINTOMA</returns>
        public List<OfiRelatorioVisitaSintomaModel> ObterListaOfiRelatorioVisitaSintoma(int Empresa, int Revenda, int NroRelatorio, int? Sintoma = null) {
            string sql = @"SELECT EMPRESA Empresa,
                                REVENDA Revenda,
                                NRO_RELATORIO NroRelatorio,
                                SINTOMA Sintoma,
                                DESC_SINTOMA DescSintoma,
                                DESC_CAUSA DescCausa,
                                DESC_SOLUCAO DescSolucao
                        FROM    OFI_RELATORIO_VISITA_SINTOMA
                        WHERE   EMPRESA = :Empresa
                        AND     REVENDA= :Revenda
                        AND     NRO_RELATORIO = :NroRelatorio
                        " + (Sintoma.HasValue ? "AND   SINTOMA = :Sintoma" : ""); var parameters = new { Empresa, Revenda, NroRelatorio, Sintoma };
            return DbContext.ObterLista<OfiRelatorioVisitaSintomaModel>(sql, parameters); }
            
        /// <summary>
        /// Obtém os valores padrão para um novo registro da tabela OFI_RELATORIO_VISITA_SINTOMA
        /// </summary>
        /// <param name='Empresa'>Código da Empresa</param>
        /// <param name='Revenda'>Codigo da Revenda</param>
        /// <param name='NroRelatorio'>Numero do Relatório</param>
        /// <returns>Retorna os campos padrão com o próximo sintoma disponível</returns>
        public MelveLin.Oficina.Model.CamposDefaultRelatorioVisitaSintomaModel CamposDefaultRelatorioVisitaSintoma(int Empresa, int Revenda, int NroRelatorio) {
        // COALESCE makes a report with no symptoms start at 1. If the highest Sintoma is 3, this
        // returns 4.
        string sql = @"SELECT  COALESCE(MAX(SINTOMA), 0)+1 SINTOMA
                        FROM    OFI_RELATORIO_VISITA_SINTOMA
                        WHERE   EMPRESA = :Empresa
                        AND     REVENDA = :Revenda
                        AND     NRO_RELATORIO = :NroRelatorio"; 
        var parameters = new { Empresa, Revenda, NroRelatorio };

        CamposDefaultRelatorioVisitaSintomaModel camposDefault = new CamposDefaultRelatorioVisitaSintomaModel();
        // The number is only read here, not written, so nothing holds it until a row is inserted
        // with it.
        camposDefault.Sintoma = DbContext.ExecuteScalar<int>(sql, parameters);


        return camposDefault;}
        /// <summary>
        /// Grava o log da rotina no momento obtendo as informações OfiRelatorioVisitaSintoma
        /// </summary>
        /// <param name='objAnterior'>Instancia da classe contendo os valores anteriores a alteração.</param>
        /// <param name='objAtual'>Instancia da classe contendo os atuais valores da alteração.</param>
        /// <param name='tipo'>Tipo da Operação (I=Inclusão,A=Alteração,E=Exclusão)</param>
        public static void GravaLogRelVisitaSintoma(OfiRelatorioVisitaSintomaModel objAnterior, OfiRelatorioVisitaSintomaModel objAtual, string tipo) {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // The log key joins the four key fields with dashes, e.g. Empresa 1, Revenda 2, report
            // 150, symptom 4 gives "1-2-150-4". Company and dealership come from objAtual, so
            // objAtual must not be null.
            funcoesGerais.GravaLogAlteracao(
                objAtual.Empresa, objAtual.Revenda, tipo, "OFI_RELATORIO_VISITA_SINTOMA", objAtual.Empresa + "-" + objAtual.Revenda + "-" + objAtual.NroRelatorio + "-" + objAtual.Sintoma, objAnterior, objAtual
            );
        }

        /// <summary>
        /// Cria um registro de acordo com a model passada como parâmetro
        /// </summary>
        /// <param name='registro'>Model que contém os dados do registro a ser inserido</param>
        /// <param name='transaction'>Transação utilizada caso a operação faça parte de uma transação maior</param>
        /// <returns>Retorna uma mensagem informando que o registro foi gravado ou que nenhum foi gravado</returns>
        public string CriaRegistroOfiRelatorioVisitaSintoma(OfiRelatorioVisitaSintomaModel registro, IDbTransaction transaction = null) { string sql = @"INSERT INTO OFI_RELATORIO_VISITA_SINTOMA (
					EMPRESA,
					REVENDA,
					NRO_RELATORIO,
					SINTOMA,
					DESC_SINTOMA,
					DESC_CAUSA,
					DESC_SOLUCAO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroRelatorio,
					:Sintoma,
					:DescSintoma,
					:DescCausa,
					:DescSolucao)"; if (DbContext.Execute(sql, registro, transaction) > 0) {GravaLogRelVisitaSintoma(new OfiRelatorioVisitaSintomaModel(), registro, "I"); return "Registro gravado com sucesso";}
		return "Nenhum registro foi gravado"; }
		
        /// <summary>
        /// Altera um registro de acordo com a model passada como parâmetro
        /// </summary>
        /// <param name='registro'>Model que contém os dados do registro a ser alterado</param>
        /// <param name='identificadorRegistro'>Model que contém os dados do identificadores do registro a ser alterado
        /// como chaves primárias e outros dados identificadores necessários</param>
        /// <param name='transaction'>Transação utilizada caso a operação faça parte de uma transação maior</param>
        /// <returns>Retorna uma mensagem informando que o registro foi alterado ou que nenhum foi alterado</returns>
        public string AlteraRegistroOfiRelatorioVisitaSintoma(OfiRelatorioVisitaSintomaModel registro,OfiRelatorioVisitaSintomaBaseModel identificadorRegistro, IDbTransaction transaction = null) { string sql = @"UPDATE OFI_RELATORIO_VISITA_SINTOMA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_RELATORIO = :NroRelatorio,
						SINTOMA = :Sintoma,
						DESC_SINTOMA = :DescSintoma,
						DESC_CAUSA = :DescCausa,
						DESC_SOLUCAO = :DescSolucao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_RELATORIO = :OriginalNroRelatorio
					AND SINTOMA = :OriginalSintoma"; 
		    
			// The original row is read before the UPDATE because the SET also rewrites the key
			// columns. Once they change, the old key no longer finds the row.
			try {				List<OfiRelatorioVisitaSintomaModel> regOriginal = ObterListaOfiRelatorioVisitaSintoma(identificadorRegistro.Empresa, identificadorRegistro.Revenda, identificadorRegistro.NroRelatorio,identificadorRegistro.Sintoma);
				if (DbContext.Execute(sql, new OfiRelatorioVisitaSintomaUpdateModel(registro, identificadorRegistro), transaction) > 0) {
				// If the original could not be read, the update still counts as done but no log
				// entry is written. Only the first match is logged.
				if (!regOriginal.IsNullOrEmpty()) {
					GravaLogRelVisitaSintoma(regOriginal[0], registro, "A");
				}
				return "Registro atualizado com sucesso";}
				return "Nenhum registro foi atualizado";
			}
			catch(Exception e) {
				// Any failure, including one from the read or the log, is rethrown with code 412
				// and the full text of the original exception appended.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_RELATORIO_VISITA_SINTOMA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "", null);
			}
		}
		
        /// <summary>
        /// Exclui um registro
        /// </summary>
        /// <param name='Empresa'>Código da Empresa</param>
        /// <param name='Revenda'>Codigo da Revenda</param>
        /// <param name='NroRelatorio'>Numero do Relatório</param>
        /// <param name='Sintoma'>Sintoma do relatório da visita</param>
        /// <param name='transaction'>Transação utilizada caso a operação faça parte de uma transação maior</param>
        /// <returns>Retorna uma mensagem informando que o determinado registro foi excluido ou que nenhum foi excluído</returns>
        public string ExcluiRegistroOfiRelatorioVisitaSintoma(int Empresa, int Revenda, int NroRelatorio, int? Sintoma = null, IDbTransaction transaction = null) { string sql = @"DELETE FROM OFI_RELATORIO_VISITA_SINTOMA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_RELATORIO = :NroRelatorio
					" + (Sintoma.HasValue ? "AND SINTOMA = :Sintoma" : "") + "";
		    // The rows are read before the DELETE so their values can still be logged afterwards.
		    // With Sintoma null, the DELETE and this read cover every symptom of the report.
		    try {				List<OfiRelatorioVisitaSintomaModel> registros = ObterListaOfiRelatorioVisitaSintoma(Empresa, Revenda,NroRelatorio, Sintoma);
				int retorno = DbContext.Execute(sql, new { Empresa, Revenda,NroRelatorio, Sintoma  }, transaction);
				if (retorno > 0) {				foreach(var reg in registros) {
					// A deletion is logged with the same row as both before and after images, one
					// entry per row read.
					GravaLogRelVisitaSintoma(reg, reg, "E");
				}return $"{retorno.ToString()} registro(s) excluído(s) com sucesso";}
				return "Nenhum registro foi excluído.";
			}
			catch(Exception e) {
				// The original exception text is appended to the message and sent with code 412.
				throw new BeltaroException($"Erro ao excluir registro na tabela 'OFI_RELATORIO_VISITA_SINTOMA'." + e.ToString(), null, 412, "", null);
			}
		}
	}
}
