/*
 * Reads, inserts, updates and deletes rows of GER_ALERTA_SERVICO, and looks up an alert together
 * with its OFI_SERVICO row. Queries alias columns to model property names so DbContext can map
 * rows to models. Every method passes its optional transaction straight through. New ids come from
 * the FuncoesGerais helper held in a field. Update and delete wrap database errors in a
 * BeltaroException with code 412, and write methods report the outcome as a message string based
 * on affected rows.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO;
using System.Data;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico;

namespace MelveLin.Oficina.Modulo
{
    public class GerAlertaServicoModulo : BaseModulo
    {
        /// <summary>
        /// Used only by CriaRegistroGerAlertaServico to draw the next ID.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Chains to the other constructor with a null context, then replaces the helper built
        /// there with one from the parameterless FuncoesGerais constructor.
        /// </summary>
        public GerAlertaServicoModulo() : this(null)
        {
            funcoesGerais = new FuncoesGerais();
        }

        public GerAlertaServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        /// <summary>
        /// Retorna uma lista de GerAlertaServicoModel
        /// </summary>
        public List<GerAlertaServicoModel> ObterListaGerAlertaServico(IDbTransaction transaction = null)
        {
            // No filter is applied, so this returns every row across all companies and dealers.
            string strQuery = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						USUARIO Usuario,
						SERVICO Servico,
						DTA_INCLUSAO DtaInclusao,
						DTA_CONCLUSAO DtaConclusao,
						STATUS Status,
						ATENDEU_ALERTA AtendeuAlerta
					FROM GER_ALERTA_SERVICO";


            return DbContext.ObterLista<GerAlertaServicoModel>(strQuery, transaction: transaction);

        }

        /// <summary>
        /// Retorna um GerAlertaServicoModel
        /// </summary>
        /// <param name="identificadorRegistro">A chave para consulta</param>
        /// <returns>GerAlertaServicoModel</returns>
        public GerAlertaServicoModel ObterRegistroGerAlertaServico(GerAlertaServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string strQuery = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						USUARIO Usuario,
						SERVICO Servico,
						DTA_INCLUSAO DtaInclusao,
						DTA_CONCLUSAO DtaConclusao,
						STATUS Status,
						ATENDEU_ALERTA AtendeuAlerta
					FROM GER_ALERTA_SERVICO 
					WHERE 
						ID = :Id";


            // The key object supplies the value bound to :Id.
            return DbContext.Obter<GerAlertaServicoModel>(strQuery, identificadorRegistro, transaction: transaction);

        }

        /// <summary>
        /// Cria um registro na base de dados
        /// </summary>
        /// <param name="registro">Objeto com os dados a serem criados na base</param>
        /// <returns> retorna uma mensagem customizada</returns>
        public string CriaRegistroGerAlertaServico(GerAlertaServicoModel registro, IDbTransaction transaction = null)
        {
            // Any Id already on registro is overwritten with the next number for
            // GER_ALERTA_SERVICO.ID before the insert, so the caller's object carries the assigned
            // key afterwards.
            registro.Id = funcoesGerais.BuscaProximoNumeroTran(1, 1, "GER_ALERTA_SERVICO", "ID", 1, "", 0, transaction);
            string strQuery = @"INSERT INTO GER_ALERTA_SERVICO (
					ID,
					EMPRESA,
					REVENDA,
					USUARIO,
					SERVICO,
					DTA_INCLUSAO,
					DTA_CONCLUSAO,
					STATUS,
					ATENDEU_ALERTA)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:Usuario,
					:Servico,
					:DtaInclusao,
					:DtaConclusao,
					:Status,
					:AtendeuAlerta)";

            // Success is judged by affected rows. Database errors are not caught here and reach
            // the caller unchanged.
            if (DbContext.Execute(strQuery, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Altera um registro na base de dados
        /// </summary>
        /// <param name="registro">Objeto com os dados a serem alterados na base</param>
        /// <returns>retorna uma mensagem customizada</returns>
        public string AlteraRegistroGerAlertaServico(GerAlertaServicoModel registro, GerAlertaServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // ID is in the SET list and the row is matched by :OriginalId, so a record's key can
            // be changed. The parameter object built from registro and identificadorRegistro must
            // supply both values.
            string strQuery = @"UPDATE GER_ALERTA_SERVICO SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						USUARIO = :Usuario,
						SERVICO = :Servico,
						DTA_INCLUSAO = :DtaInclusao,
						DTA_CONCLUSAO = :DtaConclusao,
						STATUS = :Status,
						ATENDEU_ALERTA = :AtendeuAlerta
					WHERE
						ID = :OriginalId";

            try
            {
                if (DbContext.Execute(strQuery, new GerAlertaServicoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Database errors are rethrown as a BeltaroException with code 412, with the
                // original exception text appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'GER_ALERTA_SERVICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }

	    public string ExcluiRegistroGerAlertaServico(long Id, IDbTransaction transaction = null)
        {
            string strQuery = @"DELETE FROM GER_ALERTA_SERVICO WHERE ID = :Id";

            try
            {
                // A model with only Id set serves as the parameter object. The message reports the
                // affected count; for example, 1 gives "1 registro(s) excluído(s) com sucesso".
                int retorno = DbContext.Execute(strQuery, new GerAlertaServicoModel { Id = Id }, transaction);
                if (retorno > 0)
                    return retorno + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Uses the same 412 wrapping as the update, with the original exception text
                // appended.
                throw new BeltaroException("Erro ao excluir registro na tabela 'GER_ALERTA_SERVICO'." + ex.ToString(), null, 412);
            }
        }

        public OficinaCadastroServicoAlertaModel ObterAlertaAutoShop(int empresa, int revenda, int idAlerta, IDbTransaction transaction = null)
        {
            // The service join matches on EMPRESA and SERVICO only, while the alert itself is
            // filtered by company, dealer and id.
            string strQuery = @"select GAS.SERVICO Servico, OS.MAODEOBRA Maodeobra, OS.MODELO_SERVICO ModeloServico
                            from GER_ALERTA_SERVICO GAS
                            inner join OFI_SERVICO OS on (OS.EMPRESA = GAS.EMPRESA and OS.SERVICO = GAS.SERVICO)
                            where GAS.EMPRESA = :empresa
                            and GAS.REVENDA = :revenda
                            and GAS.ID = :idAlerta";

            return DbContext.Obter<OficinaCadastroServicoAlertaModel>(strQuery, new { empresa = empresa, revenda = revenda, idAlerta = idAlerta }, transaction);
        }
    }

}
