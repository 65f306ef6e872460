/*
 * Reads and writes rows of the SCA_DADOS_CONTRATO table through the DbContext member, keyed by the
 * single column CHASSI. The queries alias each column to a ScaDadosContratoModel property name, so
 * rows map onto that model and the models' properties feed the bind names. It can list every row,
 * fetch one row by Chassi, insert, update (including changing the chassi itself), and delete by
 * chassi. The write methods turn the affected-row count into a Portuguese message. Update and
 * delete rethrow any exception as BeltaroException carrying the caught exception's text. Every
 * method forwards its optional transaction unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using System.Linq.Expressions;
using MelveLin.SisLog;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Declares no fields of its own. Each call works only through its arguments and the DbContext
    /// reached via this.
    /// </summary>
    public class ScaDadosContratoModulo : BaseModulo
    {
        /// <summary>
        /// Passes default, which is null for the interface type, on to the base constructor.
        /// </summary>
        public ScaDadosContratoModulo() : this(default) { }

        public ScaDadosContratoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Método para obter lista de registros
        /// </summary>
        public List<ScaDadosContratoModel> ObterListaScaDadosContrato(IDbTransaction transaction = default)
        {
            // With no WHERE clause, the query reads the full table.
            var query = @"SELECT 
						CHASSI Chassi,
						CONTRACTNUMBER ContractNumber,
						FINALDATE FinalDate,
						FINALKM FinalKm,
						CURRENTSITUATION CurrentSituation,
						CONTRACTTYPE ContractType,
						CHARGETYPE ChargeType,
						FLAGLOCAL FlagLocal,
						TIPOCONTRATO TipoContrato,
						HOMEDEALER HomeDealer,
						HOMEDEALERNAME HomeDealerName,
						HOMEDEALERSHORTNAME HomeDealerShortName,
						DISCOUNTID DiscountId,
						DISCOUNTIDDESCR DiscountIdDescr,
						DISCOUNTTYPE DiscountType,
						DISCOUNTTYPEDESCR DiscountTypeDescr,
						DISCOUNTVALUE DiscountValue,
						DEALERID DealerId,
						EMAILS Emails
					FROM SCA_DADOS_CONTRATO";

            // The empty anonymous object matches a query with no bind names.
            return this.DbContext.ObterLista<ScaDadosContratoModel>(query, new { }, transaction);
        }

        /// <summary>
        /// Método para obter um registro por critério
        /// </summary>
        public ScaDadosContratoModel ObterRegistroScaDadosContrato(ScaDadosContratoBaseModel identificadorRegistro, IDbTransaction transaction = default)
        {
            // Only the Chassi property of identificadorRegistro is bound here, so that value alone
            // selects the row.
            var query = @"SELECT 
						CHASSI Chassi,
						CONTRACTNUMBER ContractNumber,
						FINALDATE FinalDate,
						FINALKM FinalKm,
						CURRENTSITUATION CurrentSituation,
						CONTRACTTYPE ContractType,
						CHARGETYPE ChargeType,
						FLAGLOCAL FlagLocal,
						TIPOCONTRATO TipoContrato,
						HOMEDEALER HomeDealer,
						HOMEDEALERNAME HomeDealerName,
						HOMEDEALERSHORTNAME HomeDealerShortName,
						DISCOUNTID DiscountId,
						DISCOUNTIDDESCR DiscountIdDescr,
						DISCOUNTTYPE DiscountType,
						DISCOUNTTYPEDESCR DiscountTypeDescr,
						DISCOUNTVALUE DiscountValue,
						DEALERID DealerId,
						EMAILS Emails
					FROM SCA_DADOS_CONTRATO 
					WHERE 
						CHASSI = :Chassi";

            // Whether an unmatched chassi yields null or an error depends on the context's Obter.
            return this.DbContext.Obter<ScaDadosContratoModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Método para gravar um registro
        /// </summary>
        public string CriaRegistroScaDadosContrato(ScaDadosContratoModel registro, IDbTransaction transaction = default)
        {
            // Each of the nineteen bind names matches a ScaDadosContratoModel property, so
            // registro supplies every value.
            var query = @"INSERT INTO SCA_DADOS_CONTRATO (
					CHASSI,
					CONTRACTNUMBER,
					FINALDATE,
					FINALKM,
					CURRENTSITUATION,
					CONTRACTTYPE,
					CHARGETYPE,
					FLAGLOCAL,
					TIPOCONTRATO,
					HOMEDEALER,
					HOMEDEALERNAME,
					HOMEDEALERSHORTNAME,
					DISCOUNTID,
					DISCOUNTIDDESCR,
					DISCOUNTTYPE,
					DISCOUNTTYPEDESCR,
					DISCOUNTVALUE,
					DEALERID,
					EMAILS)
					VALUES (
					:Chassi,
					:ContractNumber,
					:FinalDate,
					:FinalKm,
					:CurrentSituation,
					:ContractType,
					:ChargeType,
					:FlagLocal,
					:TipoContrato,
					:HomeDealer,
					:HomeDealerName,
					:HomeDealerShortName,
					:DiscountId,
					:DiscountIdDescr,
					:DiscountType,
					:DiscountTypeDescr,
					:DiscountValue,
					:DealerId,
					:Emails)";

            var resultado = this.DbContext.Execute(query, registro, transaction);
            // A positive count reports success, and zero gives the nothing-recorded message.
            // Exceptions are not caught here.
            if (resultado > 0) return $"Registro gravado com sucesso";
            return $"Nenhum registro foi gravado";
        }

        /// <summary>
        /// Método para atualizar um registro por critério
        /// </summary>
        public string AlteraRegistroScaDadosContrato(ScaDadosContratoModel registro, ScaDadosContratoBaseModel identificadorRegistro, IDbTransaction transaction = default)
        {
            // CHASSI is both set and matched. Setting it from :Chassi while matching
            // :OriginalChassi lets a record's chassi be renamed in one statement.
            var query = @"UPDATE SCA_DADOS_CONTRATO SET 
						CHASSI = :Chassi,
						CONTRACTNUMBER = :ContractNumber,
						FINALDATE = :FinalDate,
						FINALKM = :FinalKm,
						CURRENTSITUATION = :CurrentSituation,
						CONTRACTTYPE = :ContractType,
						CHARGETYPE = :ChargeType,
						FLAGLOCAL = :FlagLocal,
						TIPOCONTRATO = :TipoContrato,
						HOMEDEALER = :HomeDealer,
						HOMEDEALERNAME = :HomeDealerName,
						HOMEDEALERSHORTNAME = :HomeDealerShortName,
						DISCOUNTID = :DiscountId,
						DISCOUNTIDDESCR = :DiscountIdDescr,
						DISCOUNTTYPE = :DiscountType,
						DISCOUNTTYPEDESCR = :DiscountTypeDescr,
						DISCOUNTVALUE = :DiscountValue,
						DEALERID = :DealerId,
						EMAILS = :Emails
					WHERE
						CHASSI = :OriginalChassi";

            try
            {
                // Joins the new values and the old chassi into one parameter object, which must
                // expose both Chassi and OriginalChassi.
                var beltaroUpdateModel = new ScaDadosContratoUpdateModel(registro, identificadorRegistro);
                var resultado = this.DbContext.Execute(query, beltaroUpdateModel, transaction);
                if (resultado > 0) return $"Registro atualizado com sucesso";
                return $"Nenhum registro foi atualizado";
            }
            catch (Exception erro)
            {
                // Any exception is rethrown as BeltaroException with the caught exception's full
                // text appended and the number 412 passed.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_DADOS_CONTRATO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + erro.ToString(), "", null, 412, "", null);
            }

        }




        /// <summary>
        /// Método para excluir um registro por critério
        /// </summary>
        public string ExcluiRegistroScaDadosContrato(string Chassi, IDbTransaction transaction = default)
        {
            // Removes every row whose CHASSI equals the given string.
            var query = @"DELETE FROM SCA_DADOS_CONTRATO WHERE CHASSI = :Chassi";

            try
            {
                // The model carries only Chassi; its remaining properties stay at defaults and are
                // not referenced by the DELETE.
                var resultado = this.DbContext.Execute(query,
                        new ScaDadosContratoModel
                        {
                            Chassi = Chassi
                        }, transaction);

                // Reports the real count, so two matching rows give "2 registro(s) excluído(s) com
                // sucesso".
                if (resultado > 0) return $"{resultado} registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (Exception erro)
            {
                // Failures here also surface as BeltaroException with the caught error text and
                // 412.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_DADOS_CONTRATO'." + erro.ToString(), null, 412, "", null);
            }
        }

    }
}
