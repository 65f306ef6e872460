/*
 * Reads and writes FAT_CLIENTE_INVESTIMENTO rows keyed by CLIENTE and INVESTIMENTO, and can attach
 * each investment's equipment rows through FatClienteInvestimentoEquipModulo. That equipment
 * module is created on first need over this instance's DbContext and kept in a field for later
 * calls. Creation assigns an INVESTIMENTO number when the model carries 0 and fills in the
 * registration date. Inserts and updates follow the same split as the equipment module:
 * Conexao.GetInstance() without a transaction, DbContext within one. A visit-oriented query
 * returns only open, non-cancelled investments with a readable status label.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteInvestimentoModulo : BaseModulo
    {
        /// <summary>
        /// Built on the first ObterListaSimples call that asks for equipment and reused afterwards,
        /// always over this instance's DbContext.
        /// </summary>
        private FatClienteInvestimentoEquipModulo fatClienteInvestimentoEquipamentoModulo;

        public FatClienteInvestimentoModulo() : this(null) { }

        public FatClienteInvestimentoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// Returns every investment of the client, with no filter on SITUACAO or CONCLUIDO.
        /// </summary>
        public List<FatClienteInvestimentoModel> ObterClienteInvestimento(int Cliente)
        {
            string query = @"SELECT 
						CLIENTE Cliente,
						INVESTIMENTO Investimento,
						DES_INVESTIMENTO DesInvestimento,
						SITUACAO Situacao,
						DTA_PREVISTA DtaPrevista,
						DTA_CONCLUSAO DtaConclusao,
						VALOR_INVESTIMENTO ValorInvestimento,
						CONCLUIDO Concluido,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						DTA_REGISTRO DtaRegistro
					FROM FAT_CLIENTE_INVESTIMENTO 
					WHERE 
						CLIENTE = :Cliente";

            var result = DbContext.ObterLista<FatClienteInvestimentoModel>(query, new { Cliente = Cliente });
            return result;
        }

        public List<FatClienteInvestimentoSimplesModel> ObterListaSimples(int pCliente, bool pBuscaEquipamento = true)
        {
            string query = @"Select	CLIENTE Cliente,
									INVESTIMENTO Investimento,
									DES_INVESTIMENTO Descricao,
									SITUACAO Situacao,
									DTA_PREVISTA DtaPrevista,
									DTA_CONCLUSAO DtaConclusao,
									VALOR_INVESTIMENTO ValorInvestimento,
									CONCLUIDO ConcluidoBD,
									EMPRESA Empresa,
									REVENDA Revenda,
									CONTATO Contato
							From FAT_CLIENTE_INVESTIMENTO 
							Where CLIENTE = :Cliente";

            var result = DbContext.ObterLista<FatClienteInvestimentoSimplesModel>(query, new { Cliente = pCliente });

            // Loading equipment costs one extra query per investment, so a client with 4
            // investments triggers 1 + 4 = 5 queries. Passing false returns the investment rows
            // alone, with Equipamentos left untouched.
            if (pBuscaEquipamento)
            {
                if (this.fatClienteInvestimentoEquipamentoModulo == null)
                {
                    this.fatClienteInvestimentoEquipamentoModulo = new FatClienteInvestimentoEquipModulo(DbContext);
                }

                foreach (FatClienteInvestimentoSimplesModel FatClienteInvestimentoSimplesModelItem in result)
                {
                    FatClienteInvestimentoSimplesModelItem.Equipamentos = fatClienteInvestimentoEquipamentoModulo.ObterListaSimples(FatClienteInvestimentoSimplesModelItem.Cliente, FatClienteInvestimentoSimplesModelItem.Investimento);
                }
            }

            return result;
        }

        public string CriaClienteInvestimento(FatClienteInvestimentoModel model, IDbTransaction transaction = null)
        {
            var datahoje = System.DateTime.Now.Date;

            // The fetched number is written back into the caller's model, so the model carries the
            // new INVESTIMENTO after the call.
            if (model.Investimento == 0)
            {
                model.Investimento = (new FuncoesGerais()).BuscaProximoNumero(1, 1, "FAT_CLIENTE_INVESTIMENTO", "INVESTIMENTO");
            }

            // DtaRegistro defaults to today's local date with the time part removed, and a value
            // supplied by the caller is kept.
            if (!model.DtaRegistro.HasValue) { model.DtaRegistro = datahoje; }

            string query = @"INSERT INTO FAT_CLIENTE_INVESTIMENTO (
					CLIENTE,
					INVESTIMENTO,
					DES_INVESTIMENTO,
					SITUACAO,
					DTA_PREVISTA,
					DTA_CONCLUSAO,
					VALOR_INVESTIMENTO,
					CONCLUIDO,
					EMPRESA,
					REVENDA,
					CONTATO,
					DTA_REGISTRO)
					VALUES (
					:Cliente,
					:Investimento,
					:DesInvestimento,
					:Situacao,
					:DtaPrevista,
					:DtaConclusao,
					:ValorInvestimento,
					:Concluido,
					:Empresa,
					:Revenda,
					:Contato,
					:DtaRegistro)";

            // Without a transaction the insert goes through Conexao.GetInstance(); with one it
            // joins the caller's transaction through DbContext. The row count is ignored and the
            // message is fixed.
            if (transaction == null)
            {
                int result = Conexao.GetInstance().Execute(query, model);
            }
            else
            {
                int result = DbContext.Execute(query, model, transaction);
            }

            return "Registro gravado com sucesso";
        }

        /// <summary>
        /// EMPRESA, REVENDA, CONTATO and DTA_REGISTRO are not in the SET list, so they keep the
        /// values written at creation. The row count is not checked.
        /// </summary>
        public string AlteraClienteInvestimento(FatClienteInvestimentoModel model, IDbTransaction transaction = null)
        {
            string query = @"Update FAT_CLIENTE_INVESTIMENTO Set 
							DES_INVESTIMENTO = :DesInvestimento,
							SITUACAO = :Situacao,
							DTA_PREVISTA = :DtaPrevista,
							DTA_CONCLUSAO = :DtaConclusao,
							VALOR_INVESTIMENTO = :ValorInvestimento,
							CONCLUIDO = :Concluido
						Where CLIENTE = :Cliente
							and INVESTIMENTO = :Investimento";

            if (transaction == null)
            {
                int result = Conexao.GetInstance().Execute(query, model);
            }
            else
            {
                int result = DbContext.Execute(query, model, transaction);
            }

            return "Registro atualizado com sucesso";
        }

        /// <summary>
        /// Only the investment row is deleted; this statement does not touch
        /// FAT_CLIENTE_INVESTIMENTO_EQUIP. A zero count throws inside the try, so it surfaces
        /// wrapped by the catch like any database error.
        /// </summary>
        public string ExcluiRegistroFatClienteInvestimento(int cliente, int investimento, IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM FAT_CLIENTE_INVESTIMENTO WHERE CLIENTE = :Cliente
					AND INVESTIMENTO = :Investimento";

            try
            {
                var result = DbContext.Execute(query, new FatClienteInvestimentoModel { Cliente = cliente, Investimento = investimento }, transaction);
                if (result > 0)
                {
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                }
                throw new BeltaroException("Nenhum registro foi excluído.");
            }
            catch (System.Exception e)
            {
                throw new BeltaroException(e, "Erro ao excluir registro na tabela 'FAT_CLIENTE_INVESTIMENTO'." + e.ToString(), e.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Checks the full two-part key through BaseModulo.ExisteRegistro.
        /// </summary>
        public bool ExisteRegistro(int pCliente, int pInvestimento, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("FAT_CLIENTE_INVESTIMENTO", "CLIENTE = :Cliente and INVESTIMENTO = :Investimento", new { Cliente = pCliente, Investimento = pInvestimento }, transaction);
        }

        /// <summary>
        /// Keeps investments that are not concluded, where a null CONCLUIDO counts as 'N', and not
        /// cancelled, where a null SITUACAO counts as 'A' and so passes. The CASE gives a label of
        /// its own only to 'A' and 'P'; any other value that reaches it gets the else label.
        /// Results are ordered by INVESTIMENTO.
        /// </summary>
        public List<ClienteInvestimentoVisitaModel> ListaClienteInvestimentoVisita(int cliente)
        {
            string query = @" select FCI.EMPRESA Empresa,
								   FCI.REVENDA Revenda,
								   FCI.CLIENTE Cliente,
								   FCI.INVESTIMENTO Investimento,
								   FCI.DES_INVESTIMENTO DesInvestimento,
								   FCI.DTA_PREVISTA DtaPrevista,
								   FCI.VALOR_INVESTIMENTO ValorInvestimento,
							       case when FCI.SITUACAO = 'A' then 'Andamento'
								      when FCI.SITUACAO = 'P' then 'Previsto'
									  else 'Cancelado' 
								   end DesSituacao
						   from FAT_CLIENTE_INVESTIMENTO FCI
						   where FCI.CLIENTE = :cliente
						     and coalesce(FCI.CONCLUIDO, 'N') = 'N'
						     and coalesce(FCI.SITUACAO, 'A') <> 'C'
						   order by FCI.INVESTIMENTO ";

            var result = DbContext.ObterLista<ClienteInvestimentoVisitaModel>(query, new { Cliente = cliente });
            return result;
        }
    }
}
