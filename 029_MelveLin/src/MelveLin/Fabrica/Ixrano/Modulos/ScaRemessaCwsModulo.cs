/*
 * Serves the CWS shipment screens. It reads lists of clients, operation sites and suggested item
 * quantities, runs yes/no checks on links between contacts, CWS clients and counter items, looks
 * up a contact, and performs two writes. Queries use colon-prefixed parameters, bound either from
 * request objects or from anonymous objects built in place. The writes update the CWS links on
 * CAC_CONTATO and delete a contact's PEC_PECA_BALCAO rows. They accept an optional transaction so
 * a caller can group them, return status text, and rethrow failures as BeltaroException with HTTP
 * status 412.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.ScaClienteCws;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaRemessaCwsModulo : BaseModulo
    {
        #region Construtores

        public ScaRemessaCwsModulo() : this(null)
        { }

        public ScaRemessaCwsModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }
        #endregion
        #region Consultas

        /// <summary>
        /// Returns the clients registered at one operation site. The left joins keep clients that
        /// have no individual or company record, so Cpf or Cgc comes back null for them. The filter
        /// supplies :Empresa, :Revenda and :IdLocalOperacao.
        /// </summary>
        public List<ScaRemessaClienteCwsResult> ObterListaClientesCws(ScaRemessaOperacaoCwsRequest filtro)
        {
            var query = $@" SELECT SCC.CLIENTE Cliente,       
		                         SCC.ID_CLIENTE_CWS IdClienteCws,
		                         SCC.ID_LOCAL_OPERACAO IdLocalOperacao, 
                                 SCC.DTA_CADASTRO DtaCadastro,
                                 SCC.OBSERVACAO Observacao,
		                         FC.NOME Nome,		
	                             FPF.CPF Cpf, 
	                             FPJ.CGC Cgc,
	                             FC.DDD_TELEFONE DddTelefone,
	                             FC.TELEFONE Telefone,
	                             FC.DDD_CELULAR DddCelular,
	                             FC.CELULAR Celular,
	                             FC.MUNICIPIO_ENTREGA MunicipioEntrega,
	                             FC.LOGRADOURO_ENTREGA LogradouroEntrega        
                          FROM SCA_CLIENTE_CWS SCC
                          INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = SCC.CLIENTE)
                          LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
                          LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)
                          WHERE SCC.EMPRESA = :Empresa 
                            AND SCC.REVENDA = :Revenda 
                            AND SCC.ID_LOCAL_OPERACAO = :IdLocalOperacao ";

            return DbContext.ObterLista<ScaRemessaClienteCwsResult>(query, filtro);
        }

        public List<ScaRemessaCwsResult> ObterListaOperacaoCws(ScaRemessaCwsRequest filtro)
        {
            // Inactive sites are returned too: Inativo is a selected column, not a filter.
            var query = $@" select
			                 sloc.ID_LOCAL_OPERACAO IdLocalOperacao, 
                             sloc.DES_LOCAL_OPERACAO DesLocalOperacao,
                             sloc.TIPO_TRANSACAO_ENVIO TipoTransacaoEnvio,
                             sloc.TIPO_TRANSACAO_RETORNO TipoTransacaoRetorno,
                             sloc.INATIVO Inativo,    
                             sloc.OBSERVACAO Observacao
                                 from SCA_LOCAL_OPERACAO_CWS sloc
			                 where EMPRESA = :Empresa and REVENDA = :Revenda ";

            return DbContext.ObterLista<ScaRemessaCwsResult>(query, filtro);
        }

        public List<ScaRemessaSugestaoCwsResult> ObterListaSugestaoCws(ScaRemessaSugestaoCwsRequest filtro)
        {
            // QtdeSugestao is the standard stock minus the quantity the client holds. For example,
            // 12 and 5 give 7. Nothing clamps the result, so a client holding 15 against a
            // standard of 12 gets -3. Ordem numbers rows by ID_CLIENTE_ITENS_CWS while the output
            // is sorted by ITEM_ESTOQUE_PUB, so Ordem need not rise down the list. The link from
            // PIE to the client items is written in the WHERE clause.
            var query = $@" select
                            ROW_NUMBER() OVER(ORDER BY scic.ID_CLIENTE_ITENS_CWS) Ordem,
                            scic.ID_CLIENTE_CWS IdClienteCws,
                            scc.CLIENTE Cliente,
                            scic.ITEM_ESTOQUE_PUB ItemEstoquePub,
                            scic.QTD_ESTOQUE_PADRAO QtdEstoquePadrao,
                            scic.QTD_CLIENTE QtdCliente,
                            (scic.QTD_ESTOQUE_PADRAO - scic.QTD_CLIENTE) QtdeSugestao, 
                            PIE.DES_ITEM_ESTOQUE DesItemEstoque, 
                            PIE.PRECO_A_VISTA PrecoAVista,
                            PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                            PIE.UNIDADE_MEDIDA UnidadeMedida
                        from PEC_ITEM_ESTOQUE PIE, SCA_CLIENTE_ITENS_CWS scic 
                           inner join SCA_CLIENTE_CWS scc 
                                 on scc.ID_CLIENTE_CWS = scic.ID_CLIENTE_CWS 
                        where scic.EMPRESA    = :Empresa
                            and scic.REVENDA  = :Revenda
                            and scic.ID_CLIENTE_CWS = :IdCliente
                            and PIE.EMPRESA = scic.EMPRESA 
                            and PIE.ITEM_ESTOQUE_PUB  = scic.ITEM_ESTOQUE_PUB 
                                order by PIE.ITEM_ESTOQUE_PUB ";

            return DbContext.ObterLista< ScaRemessaSugestaoCwsResult>(query, filtro);
        }

        /// <summary>
        /// Answers whether the contact has counter items. It returns true only when the scalar read
        /// is above zero. COALESCE turns a null ITEM_ESTOQUE into 0, so a row with no item counts
        /// as false.
        /// </summary>
        public bool VerificaItemCws(int empresa, int revenda, long contato)
        {
            bool RetornoVerificacao = false;
            var query = @"SELECT COALESCE(ITEM_ESTOQUE, 0)  
                        FROM PEC_PECA_BALCAO 
                        WHERE
                            EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND ATENDE_BALCAO = :contato ";
            // Both branches return at once, so the earlier initial value of RetornoVerificacao is
            // never what gets returned.
            if (DbContext.ObterScalar<int>(query, new { empresa, revenda, contato }) > 0)
            {
                RetornoVerificacao = true;
                return RetornoVerificacao;
            }
            else
            {
                RetornoVerificacao = false;
                return RetornoVerificacao;
            }
        }
        /// <summary>
        /// Returns true only when the contact's ID_CLIENTE_CWS is above zero. A null link becomes 0
        /// through COALESCE and yields false.
        /// </summary>
        public bool VerificaCws(int empresa, int revenda, long contato)
        {
            bool RetornoVerificacao = false;
            var query = @"SELECT COALESCE(ID_CLIENTE_CWS, 0)
                        FROM CAC_CONTATO 
                        WHERE
                            EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND CONTATO = :contato ";
            if (DbContext.ObterScalar<int>(query, new { empresa, revenda, contato }) > 0)
            {
                RetornoVerificacao = true;
                return RetornoVerificacao;
            }
            else
            {
                RetornoVerificacao = false;
                return RetornoVerificacao;
            }
        }

        /// <summary>
        /// Finds an active contact (SITUACAO 'A') tied to the given site and CWS client. Sorting
        /// descending places the highest contact number first when several match. A null contact
        /// becomes 0.
        /// </summary>
        public long RetornaContatoCws(int empresa, int revenda, int localOperacao, int clienteCws)
        {
            var query = @"SELECT COALESCE(CONTATO, 0)
                         FROM CAC_CONTATO 
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND ID_LOCAL_OPERACAO_CWS = :localOperacao 
                           AND ID_CLIENTE_CWS = :clienteCws 
                           AND SITUACAO = 'A'
                        ORDER BY CONTATO DESC ";
            return DbContext.ObterScalar<long>(query, new { empresa, revenda, localOperacao, clienteCws });
        }

        /// <summary>
        /// The WHERE clause already requires ID_CLIENTE_CWS = cliente, so any matching row returns
        /// cliente itself. The result is therefore true when such a row exists and cliente is
        /// positive. A cliente of 0 always gives false.
        /// </summary>
        public bool VerificaIdClienteCws(int empresa, int revenda, long contato, int cliente)
        {
            bool RetornoVerificacao = false;
            var query = @"SELECT COALESCE(ID_CLIENTE_CWS, 0)
                        FROM CAC_CONTATO 
                        WHERE
                            EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND CONTATO = :contato
                            AND ID_CLIENTE_CWS = :cliente ";
            if (DbContext.ObterScalar<int>(query, new { empresa, revenda, contato, cliente }) > 0)
            {
                RetornoVerificacao = true;
                return RetornoVerificacao;
            }
            else
            {
                RetornoVerificacao = false;
                return RetornoVerificacao;
            }
        }

        public string GravaClienteOperacaoCws(int empresa, int revenda, long contato, int clienteCws, int operacaoCws, System.Data.IDbTransaction transaction = default)
        {
            // clienteCws and operacaoCws are written into the SET text as numbers, while the
            // contact key is bound from the anonymous object passed to Execute.
            var query = $@"UPDATE CAC_CONTATO  
                        Set ID_CLIENTE_CWS = {clienteCws}, ID_LOCAL_OPERACAO_CWS = {operacaoCws}
                        WHERE
                            EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato ";
            try
            {
                // A zero row count means no contact matched the key. That case returns a message
                // rather than throwing.
                if (DbContext.Execute(query, new { empresa, revenda, contato }, transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                // The message carries the full text of the inner exception, and 412 is the HTTP
                // status attached to the failure.
                throw new BeltaroException(
                    "Erro ao atualizar registro na tabela 'CAC_CONTATO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(),
                    httpStatusCode: 412);
            }
        }

        public string ExcluiPecasCws(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = default)
        {
            // Removes every counter item row that the contact serves, not a single item.
            var query = @"DELETE FROM PEC_PECA_BALCAO  
                        WHERE
                            EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND ATENDE_BALCAO = :Contato ";
            try
            {
                // The status text tells the caller whether any row was removed; no match is not an
                // error.
                if (DbContext.Execute(query, new { empresa, revenda, contato }, transaction) > 0)
                {
                    return "Itens deste Contato excluidos com sucesso";
                }
                else
                {
                    return "Nenhum Item foi Excluido";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException(
                    "Erro ao Excluir Itens da tabela 'PEC_PECA_BALCAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(),
                    httpStatusCode: 412);
            }
        }
        #endregion
    }

}
