/*
 * Reads and settles the return-account lines of VEI_RETORNO_CONTA for one proposal and
 * negotiation, each joined to its account description in VEI_CONTA_FI. Both methods take an
 * optional transaction and pass it straight to the data layer, so they can run inside a caller's
 * unit of work.
 */
using Dapper;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Transactions;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiRetornoContaModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context on to the constructor that takes one.
        /// </summary>
        public VeiRetornoContaModulo() : this(null)
        {
        }

        /// <summary>
        /// Inicializa uma nova instancia do <see cref="VeiRetornoContaModulo"/>.
        /// </summary>
        /// <param name="dbContext">The db conexão.</param>
        public VeiRetornoContaModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        public List<VeiRetornoContaModel> ObterListaVeiRetornoConta(VeiRetornoContaBaseModel payload, IDbTransaction transaction = null)
        {
            // The inner join leaves out return lines whose account has no VEI_CONTA_FI row in the
            // same empresa.
            var sql = @"SELECT VRC.EMPRESA Empresa, VRC.REVENDA Revenda, VRC.PROPOSTA Proposta, VRC.NEGOCIACAO Negociacao,
                               VRC.SEQUENCIA Sequencia, VRC.CONTA Conta, VRC.TIPO_LCTO TipoLcto, VRC.VALOR Valor, VCF.DES_CONTA DesConta,
                               VRC.SITUACAO Situacao, VRC.REVENDA_OPERACAO RevendaOperacao, VRC.OPERACAO Operacao FROM 
                            VEI_RETORNO_CONTA VRC 
                            INNER JOIN VEI_CONTA_FI VCF ON (VCF.EMPRESA = VRC.EMPRESA AND VCF.CONTA = VRC.CONTA)
                            WHERE 
                            VRC.EMPRESA = :Empresa AND
                            VRC.REVENDA = :Revenda AND
                            VRC.NEGOCIACAO = :Negociacao AND
                            VRC.PROPOSTA  = :Proposta";

            if(!payload.TipoLcto.IsNullOrEmpty())
            {
                sql += " AND VRC.TIPO_LCTO = :TipoLcto";
            }

            // With no Situacao given, settled 'B' lines are excluded and lines with a null
            // situation are kept. A given Situacao adds no filter at all, so every situation is
            // returned.
            if (payload.Situacao.IsNullOrEmpty())
            {
                sql += " AND (VRC.SITUACAO <> 'B' OR VRC.SITUACAO IS NULL)";
            }


            var result = DbContext.ObterLista<VeiRetornoContaModel>(sql, payload, transaction);

            return result;
        }

        /// <summary>
        /// Writes situation, operation and operating revenda on the line matched by all seven key
        /// columns. The result message depends on the affected row count: zero rows gives a
        /// message, not an error.
        /// </summary>
        public string RealizaBaixaVeiRetornoConta(VeiRetornoContaModel payload, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE VEI_RETORNO_CONTA SET SITUACAO = :Situacao, OPERACAO = :Operacao, REVENDA_OPERACAO = :RevendaOperacao  
                            WHERE
                            EMPRESA = :Empresa AND
                            REVENDA = :Revenda AND
                            PROPOSTA  = :Proposta AND                            
                            NEGOCIACAO = :Negociacao AND
                            SEQUENCIA = :Sequencia AND
                            CONTA = :Conta AND
                            TIPO_LCTO = :TipoLcto";

            try
            {
                if (this.DbContext.Execute(sql, payload, transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any database error becomes a 412 BeltaroException whose message carries the full
                // text of the original exception.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VeiRetornoConta'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }
    }
}
