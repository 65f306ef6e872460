/*
 * Reads and writes rows of FAT_DEVOLUCAO_VENDA, which are kept per Empresa, Revenda, type 'D' or
 * 'F' and an optional TIPO_TRANSACAO_NF. Every query starts from SQL_SELECT and runs through
 * DbContext with an optional caller transaction, so a caller can combine several calls in one unit
 * of work. ObterFatDevolucaVendaDaRevenda picks the type by comparing the Revenda's UF with the
 * client's UF. It then falls back from a specific TIPO_TRANSACAO_NF to the generic row.
 * ManterRegistro decides between insert and update by first looking the record up by Empresa,
 * Revenda and Id.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Faturamento.Devolucao;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Faturamento.Devolucao
{
    /// <summary>
    /// O objetivo desta classe é gerenciar as tabelas FAT_DEVOLUCAO_VENDA
    /// </summary>
    public class FatDevolucaoVendaModulo : BaseModulo
    {
        #region [ VARIÁVEIS ]

        #region [ SQL ]
        /// <summary>
        /// The column aliases match the model property names, so each row maps onto
        /// FatDevolucaoVendaModel or FatDevolucaoVendaParametro. A new column needs both an alias
        /// here and the matching INSERT and UPDATE entries below.
        /// </summary>
        private readonly string SQL_SELECT = @"SELECT 
												ID Id,
												EMPRESA Empresa,
												REVENDA Revenda,
												TIPO Tipo,
												TIPO_TRANSACAO TipoTransacao,
												TIPO_TRANSACAO_TRANSF TipoTransacaoTransf,
												TIPO_TRANSACAO_OFI TipoTransacaoOfi,
												TIPO_TRANSACAO_TRANSF_OFI TipoTransacaoTransfOfi,
												CONDICAO_PAGAMENTO CondicaoPagamento,
												NRO_DIAS_PAGAMENTO NroDiasPagamento,
												CONDICAO_PAGAMENTO_TRANSF CondicaoPagamentoTransf,
												NRO_DIAS_PAGAMENTO_TRANSF NroDiasPagamentoTransf,
												EMITE_NF_PJ EmiteNfPj,
												IMPORTAR_ICMS_RETIDO ImportarIcmsRetido,
                                                TIPO_TRANSACAO_NF TipoTransacaoNf
												FROM FAT_DEVOLUCAO_VENDA";

        #endregion

        #endregion

        #region [ CONSTRUTOR ]

        /// <summary>
        /// Passes a null context on to the base constructor.
        /// </summary>
        public FatDevolucaoVendaModulo() : this(default(IMelveLinDbContext))
        {
        }

        public FatDevolucaoVendaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #endregion

        #region [ GET ]

        public List<FatDevolucaoVendaModel> ObterListaFatDevolucaoVenda(IDbTransaction transaction = null)
        {
            // Returns every row, across all Empresa and Revenda values, with no filter.
            var result = DbContext.ObterLista<FatDevolucaoVendaModel>(SQL_SELECT, new { }, transaction);
            return result;
        }

        public FatDevolucaoVendaModel ObterRegistroPorTipo(int empresa, int revenda, char tipo, string tipoTransacaoNF, IDbTransaction transaction = null)
        {
            // Empresa and Revenda must be positive. They are checked before the type, so a bad
            // Empresa is reported even when the type is also invalid.
            if (empresa <= 0)
                throw new BeltaroParametrosRequestInvalidos("Empresa não informada.");
            if (revenda <= 0)
                throw new BeltaroParametrosRequestInvalidos("Revenda não informada.");

            switch (tipo)
            {
                case 'D':
                case 'F':
                    // Only 'D' and 'F' reach a query; any other char ends in the default branch.
                    var sql = $@"{SQL_SELECT}
					WHERE EMPRESA = :empresa
						  AND REVENDA = :revenda
						  AND TIPO = :tipo";
                    // A null, empty or whitespace tipoTransacaoNF selects the generic row whose
                    // TIPO_TRANSACAO_NF IS NULL. The parameter is still passed in that case, but
                    // the SQL does not use it.
                    if (string.IsNullOrWhiteSpace(tipoTransacaoNF))
                    {
                        sql += " AND TIPO_TRANSACAO_NF IS NULL ";
                    }
                    else
                    {
                        sql += " AND TIPO_TRANSACAO_NF = :tipoTransacaoNF ";
                    }
                    return DbContext.Obter<FatDevolucaoVendaModel>(sql, new { empresa, revenda, tipo, tipoTransacaoNF }, transaction);

                default:
                    throw new BeltaroParametrosRequestInvalidos("Tipo não informado. Valores permitidos 'D' - Dentro da UF (Domicílio) ou 'F' - Fora da UF (Outros Estados).");
            }
        }

        public FatDevolucaoVendaModel ObterRegistroDevolucaoVendaPorId(int empresa, int revenda, int id, IDbTransaction transaction = null)
        {
            if (empresa <= 0)
                throw new BeltaroParametrosRequestInvalidos("Empresa não informada.");
            if (revenda <= 0)
                throw new BeltaroParametrosRequestInvalidos("Revenda não informada.");

            // Filtering on Empresa and Revenda as well as ID means an Id belonging to another
            // Empresa or Revenda finds nothing.
            var sql = $@"{SQL_SELECT}
					WHERE EMPRESA = :empresa
						  AND REVENDA = :revenda
                          AND ID = :id";

            return DbContext.Obter<FatDevolucaoVendaModel>(sql, new { empresa, revenda, id }, transaction);
        }

        public List<FatDevolucaoVendaModel> ObterListaRegistroPorTipo(int empresa, int revenda, char tipo, IDbTransaction transaction = null)
        {
            if (empresa <= 0)
                throw new BeltaroParametrosRequestInvalidos("Empresa não informada.");
            if (revenda <= 0)
                throw new BeltaroParametrosRequestInvalidos("Revenda não informada.");

            switch (tipo)
            {
                case 'D':
                case 'F':
                    // Unlike ObterRegistroPorTipo, there is no TIPO_TRANSACAO_NF condition, so
                    // both the generic row and every transaction-type-specific row for the type
                    // are returned.
                    var sql = $@"{SQL_SELECT}
					WHERE EMPRESA = :empresa
						  AND REVENDA = :revenda
						  AND TIPO = :tipo";

                    return DbContext.ObterLista<FatDevolucaoVendaModel>(sql, new { empresa, revenda, tipo }, transaction);

                default:
                    throw new BeltaroParametrosRequestInvalidos("Tipo não informado. Valores permitidos 'D' - Dentro da UF (Domicílio) ou 'F' - Fora da UF (Outros Estados).");
            }
        }

        /// <param name="identificadorRegistro">Model contendo o identificador do registro que se deseja buscar. <para>Propriedades mínimas esperadas no model: <see cref="FatDevolucaoVendaBaseModel.Id"/>.</para></param>
        public FatDevolucaoVendaModel ObterRegistroFatDevolucaoVenda(FatDevolucaoVendaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // :Id is bound from identificadorRegistro.Id, and only the ID column is filtered, with
            // no Empresa or Revenda condition.
            var sql = $@"{SQL_SELECT}
					WHERE 
						ID = :Id";

            return DbContext.Obter<FatDevolucaoVendaModel>(sql, identificadorRegistro, transaction);
        }
        #endregion

        #region [ FIND ]

        public FatDevolucaoVendaParametro ObterFatDevolucaVendaDaRevenda(int empresa, int revenda, int cliente, string TipoTransacaoNf, IDbTransaction transaction = null)
        {
            // The type is 'D' when the Revenda's UF equals the client's UF and 'F' otherwise. For
            // example, the same state on both sides gives 'D', and different states give 'F'.
            var ufempresa = GerRevendaModulo.GetUF(empresa, revenda);
            var ufcliente = FuncoesGerais.RetornaUFCLiente(empresa, revenda, cliente);
            var tipo = 'D';

            if (ufempresa != ufcliente)
                tipo = 'F';


            var sql = $@"{SQL_SELECT}
					WHERE EMPRESA = :empresa
					  and REVENDA = :revenda
					  and TIPO = :tipo 
                      and TIPO_TRANSACAO_NF = :TipoTransacaoNf ";

            // A missing row becomes an empty parameter object with a default Id, which the checks
            // below test instead of null.
            var parametroRetorno = (DbContext.Obter<FatDevolucaoVendaParametro>(sql, new { empresa, revenda, tipo, TipoTransacaoNf }, transaction)) ?? new FatDevolucaoVendaParametro();

            // Falls back to the generic row with TIPO_TRANSACAO_NF IS NULL when no row exists for
            // the given transaction type. A null TipoTransacaoNf always lands here, because SQL
            // equality with NULL matches no row.
            if (parametroRetorno.Id <= 0)
            {
                sql = $@"{SQL_SELECT}
					WHERE EMPRESA = :empresa
					  and REVENDA = :revenda
					  and TIPO = :tipo 
					  and TIPO_TRANSACAO_NF IS NULL ";
                parametroRetorno = (DbContext.Obter<FatDevolucaoVendaParametro>(sql, new { empresa, revenda, tipo }, transaction)) ?? new FatDevolucaoVendaParametro();
            }

            // Neither query found a row, so the caller gets a request-invalid error naming the
            // type and the menu where it is registered.
            if (parametroRetorno.Id <= 0)
                throw new BeltaroParametrosRequestInvalidos(
                    $"Parâmetro de devolução de Venda {(tipo == 'D' ? "Domicílio" : "Outros Estados")} não encontrado, cadastrar pelo menu: 89900 > Peças > Parâmetros Peças aba Devolução");

            // Printing defaults to 'S'. Only a client for which ClientePessoaJuridica is true
            // takes EmiteNfPj instead, and even then gets 'S' when that column is null.
            parametroRetorno.ImprimeNf = 'S';

            if (new FatClienteModulo().ClientePessoaJuridica(cliente))
            {
                parametroRetorno.ImprimeNf = parametroRetorno.EmiteNfPj ?? 'S';
            }

            return parametroRetorno;
        }

        #endregion

        #region [ SET ]

        /// <param name="registro">Model contendo o registro que se deseja inserir ou atualizar</param>
        public string ManterRegistro(FatDevolucaoVendaModel registro, IDbTransaction transaction = null)
        {
            // The lookup needs positive Empresa and Revenda, since
            // ObterRegistroDevolucaoVendaPorId throws otherwise. A record with Id 0, or with an Id
            // not found under that Empresa and Revenda, is created as new.
            var registroVerificacao = ObterRegistroDevolucaoVendaPorId(registro.Empresa, registro.Revenda, registro.Id, transaction);
            if (registroVerificacao?.Id > 0)
            {
                // Copies back the stored Id, which equals registro.Id because the lookup filtered
                // on it.
                registro.Id = registroVerificacao.Id;
                return AlteraRegistroFatDevolucaoVenda(registro, transaction);
            }
            else
            {
                return CriaRegistroFatDevolucaoVenda(registro, transaction);
            }
        }

        /// <param name="registro">Model contendo o registro que se deseja criar</param>
        public string CriaRegistroFatDevolucaoVenda(FatDevolucaoVendaModel registro, IDbTransaction transaction = null)
        {
            // Any Id already on the model is replaced by the next number from
            // BuscaProximoNumeroTran for column ID of FAT_DEVOLUCAO_VENDA. That call runs in the
            // caller's transaction, so the number and the insert share it.
            registro.Id = (new FuncoesGerais(DbContext)).BuscaProximoNumeroTran(1, 1, "FAT_DEVOLUCAO_VENDA", "ID", 1, "", 0, transaction);
            string sql = @"INSERT INTO FAT_DEVOLUCAO_VENDA (
					ID,
					EMPRESA,
					REVENDA,
					TIPO,
					TIPO_TRANSACAO,
					TIPO_TRANSACAO_TRANSF,
					TIPO_TRANSACAO_OFI,
					TIPO_TRANSACAO_TRANSF_OFI,
					CONDICAO_PAGAMENTO,
					NRO_DIAS_PAGAMENTO,
					CONDICAO_PAGAMENTO_TRANSF,
					NRO_DIAS_PAGAMENTO_TRANSF,
					EMITE_NF_PJ,
                    IMPORTAR_ICMS_RETIDO,
                    TIPO_TRANSACAO_NF)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:Tipo,
					:TipoTransacao,
					:TipoTransacaoTransf,
					:TipoTransacaoOfi,
					:TipoTransacaoTransfOfi,
					:CondicaoPagamento,
					:NroDiasPagamento,
					:CondicaoPagamentoTransf,
					:NroDiasPagamentoTransf,
					:EmiteNfPj,
                    :ImportarIcmsRetido,
                    :TipoTransacaoNF)";
            // The result is read as an affected-row count, where a value above zero means the row
            // was inserted.
            var retorno = DbContext.Execute(sql, registro, transaction, true);
            if (retorno > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <param name="registro">Model contendo o registro que se deseja alterar</param>
        public string AlteraRegistroFatDevolucaoVenda(FatDevolucaoVendaModel registro, IDbTransaction transaction = null)
        {
            // ID is set from :Id while the row is located by :OriginalId, so the key that finds
            // the row is kept apart from the new values.
            string sql = @"UPDATE FAT_DEVOLUCAO_VENDA SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						TIPO = :Tipo,
						TIPO_TRANSACAO = :TipoTransacao,
						TIPO_TRANSACAO_TRANSF = :TipoTransacaoTransf,
						TIPO_TRANSACAO_OFI = :TipoTransacaoOfi,
						TIPO_TRANSACAO_TRANSF_OFI = :TipoTransacaoTransfOfi,
						CONDICAO_PAGAMENTO = :CondicaoPagamento,
						NRO_DIAS_PAGAMENTO = :NroDiasPagamento,
						CONDICAO_PAGAMENTO_TRANSF = :CondicaoPagamentoTransf,
						NRO_DIAS_PAGAMENTO_TRANSF = :NroDiasPagamentoTransf,
						EMITE_NF_PJ = :EmiteNfPj,
                        IMPORTAR_ICMS_RETIDO = :ImportarIcmsRetido,
                        TIPO_TRANSACAO_NF = :TipoTransacaoNF
					WHERE
						ID = :OriginalId";
            try
            {
                // The key model is built from registro.Id, so the row is looked up by the Id the
                // record already carries.
                var retorno = DbContext.Execute(sql, new FatDevolucaoVendaUpdateModel(registro, new FatDevolucaoVendaBaseModel { Id = registro.Id }), transaction);
                if (retorno > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (System.Exception err)
            {
                // Any database error, such as a foreign key conflict, is rethrown as a 412
                // PreconditionFailed BeltaroException whose message includes the full original
                // error text.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_DEVOLUCAO_VENDA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + err.ToString(), "", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

        }

        /// <param name="Id">Id do registro que se deseja excluir</param>
        public string ExcluiRegistroFatDevolucaoVenda(int Id, IDbTransaction transaction = null)
        {
            string sql = "DELETE FROM FAT_DEVOLUCAO_VENDA WHERE ID = :Id";
            try
            {
                // Only Id is set on the parameter model; the statement uses no other property.
                var retorno = DbContext.Execute(sql, new FatDevolucaoVendaModel { Id = Id }, transaction);
                // The count goes into the message; for example, one deleted row gives "1
                // registro(s) excluído(s) com sucesso".
                if (retorno > 0)
                    return retorno + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (System.Exception err)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'FAT_DEVOLUCAO_VENDA'." + err.ToString(), null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
        }
        #endregion
    }
}
