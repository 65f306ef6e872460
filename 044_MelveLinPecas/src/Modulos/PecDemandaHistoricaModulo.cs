/*
 * Reads and writes rows of PEC_DEMANDA_HISTORICA, each identified by EMPRESA, REVENDA,
 * ITEM_ESTOQUE, ANO and MES, through the DbContext inherited from BaseModulo. Each method builds a
 * fixed SQL text with colon-prefixed named parameters and passes it to Obter, ObterLista or
 * Execute. A model or anonymous object fills those parameters from its matching properties. Every
 * method passes its optional IDbTransaction straight through, so a caller can run reads, inserts
 * and updates inside one transaction. The two write methods turn the affected-row count into a
 * message string instead of returning the count.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public class PecDemandaHistoricaModulo : BaseModulo
    {
        public PecDemandaHistoricaModulo() : this(null) { }
        public PecDemandaHistoricaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        ///<summary>Retorna o registro completo, e opcionalmente, pode existir um IDbTransaction que irá participar de transação corrente;</summary>
        public PecDemandaHistoricaCompletoModel ObterRegistroPecDemandaHistorica(PecDemandaHistoricaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The five WHERE parameters form the row key, and the aliases map the upper-case
            // columns onto the model's property names.
            var strSql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE ItemEstoque,
						ANO Ano,
						MES Mes,
						DEMANDABALCAO Demandabalcao,
						DEMANDAOFICINA Demandaoficina,
						DEMANDATELEMARK Demandatelemark,
						OCORRENCIAVENDAS Ocorrenciavendas,
						CLASS_ABC ClassAbc,
						CLASS_XYZ ClassXyz,
						TAXA_ESGOTAMENTO TaxaEsgotamento
					FROM PEC_DEMANDA_HISTORICA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_ESTOQUE = :ItemEstoque
					AND ANO = :Ano
					AND MES = :Mes";

            // identificadorRegistro supplies Empresa, Revenda, ItemEstoque, Ano and Mes, which are
            // the only parameters the query references.
            return DbContext.Obter<PecDemandaHistoricaCompletoModel>(strSql, identificadorRegistro, transaction);
        }

        ///<summary>Retorna a demanda total do período, e opcionalmente, pode existir um IDbTransaction que irá participar de transação corrente;</summary>
        public ConsultaDemandaModel ConsultaDemanda(PecDemandaHistoricaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Demanda is DEMANDABALCAO + DEMANDAOFICINA + DEMANDATELEMARK, so 4, 2 and 1 give 7;
            // under SQL arithmetic a NULL in any of the three makes Demanda NULL.
            var strSql = @"select 
					   ITEM_ESTOQUE ItemEstoque, 
					   ANO Ano,
					   MES Mes, 
					   EMPRESA Empresa, 
					   REVENDA Revenda, 
					   DEMANDABALCAO + DEMANDAOFICINA + DEMANDATELEMARK Demanda 
					  from PEC_DEMANDA_HISTORICA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_ESTOQUE = :ItemEstoque
					AND ANO = :Ano
					AND MES = :Mes
					Order By ANO Desc, MES Desc ";

            return DbContext.Obter<ConsultaDemandaModel>(strSql, identificadorRegistro, transaction);
        }
        ///<summary>Obtem uma lista de PEC_DEMANDA_HISTORICA, e opcionalmente, pode existir um IDbTransaction que irá participar de transação corrente;</summary>
        public List<PecDemandaHistoricaModel> ObterListaPecDemandaHistorica(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // Returns every stored month for one item, sorted by ANO and then MES, both
            // descending, so the latest month comes first.
            var strSql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE ItemEstoque,
						ANO Ano,
						MES Mes,
						DEMANDABALCAO Demandabalcao,
						DEMANDAOFICINA Demandaoficina,
						DEMANDATELEMARK Demandatelemark,
						OCORRENCIAVENDAS Ocorrenciavendas,
						CLASS_ABC ClassAbc,
						CLASS_XYZ ClassXyz,
						TAXA_ESGOTAMENTO TaxaEsgotamento
					FROM Pec_demanda_historica
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND ITEM_ESTOQUE = :itemEstoque 
						Order by ANO  Desc, MES  Desc";

            // The anonymous object's lower-case property names match :empresa, :revenda and
            // :itemEstoque in the SQL text.
            return DbContext.ObterLista<PecDemandaHistoricaModel>(strSql, new { empresa = empresa, revenda = revenda, itemEstoque = itemEstoque}, transaction);
        }

        public String CriaRegistroPecDemandaHistorica (PecDemandaHistoricaModel registro, IDbTransaction transaction = null)
        {
            // The $ prefix interpolates nothing, and all twelve values are bound from registro's
            // properties.
            var Sql = $@"INSERT INTO Pec_demanda_historica (
					EMPRESA,
					REVENDA,
					ITEM_ESTOQUE,
					ANO,
					MES,
					DEMANDABALCAO,
					DEMANDAOFICINA,
					DEMANDATELEMARK,
					OCORRENCIAVENDAS,
					CLASS_ABC,
					CLASS_XYZ,
					TAXA_ESGOTAMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:ItemEstoque,
					:Ano,
					:Mes,
					:DemandaBalcao,
					:DemandaOficina,
					:DemandaTelemark,
					:OcorrenciaVendas,
					:ClassAbc,
					:ClassXyz,
					:TaxaEsgotamento)";

            // Execute returns the affected row count; any database error it raises is not caught
            // here and reaches the caller unchanged.
            var result = DbContext.Execute(Sql, registro, transaction);
            if (result > 0)
                return $"Registro gravado com sucesso";
            else
                return $"Nenhum registro foi gravado";
        }

        public string AlteraRegistroPecDemandaHistorica (PecDemandaHistoricaCompletoModel registro, IDbTransaction transaction = null)
        {
            // SET also rewrites the key columns while WHERE matches the Original* properties, so
            // registro must carry the row's current key in OriginalEmpresa through OriginalMes and
            // the new values in the plain properties; when each pair is equal, the key stays the
            // same.
            var Sql = $@"UPDATE Pec_demanda_historica SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ITEM_ESTOQUE = :ItemEstoque,
						ANO = :Ano,
						MES = :Mes,
						DEMANDABALCAO = :Demandabalcao,
						DEMANDAOFICINA = :Demandaoficina,
						DEMANDATELEMARK = :Demandatelemark,
						OCORRENCIAVENDAS = :Ocorrenciavendas,
						CLASS_ABC = :ClassAbc,
						CLASS_XYZ = :ClassXyz,
						TAXA_ESGOTAMENTO = :TaxaEsgotamento
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND ITEM_ESTOQUE = :OriginalItemEstoque
					AND ANO = :OriginalAno
					AND MES = :OriginalMes";
            try
            {
                var result = DbContext.Execute(Sql, registro, transaction);

                // Zero rows means nothing matched the Original* key, and the method returns a
                // message rather than throwing.
                if (result > 0)
                    return $"Registro atualizado com sucesso";
                else
                    return $"Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Wraps any database failure in a BeltaroException with HTTP status 412, appending
                // the full exception text; only this method converts errors, the others let them
                // propagate.
                throw new BeltaroException(
                    "Erro ao atualizar registro na tabela 'Pec_demanda_historica'. Verifique se a tabela está em uso, ou se há alguma FK vinculada."
                    + ex.ToString(), httpStatusCode: 412);
            }
            }       
    }
}
