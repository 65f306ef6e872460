/*
 * Lists, inserts, updates, deletes and checks the additional-service rows of one company in
 * GMC_GSA_ADICIONAL_SERVICO through the DbContext passed to the base class. Every statement binds
 * its values as named colon parameters. The insert and the update also stamp DTA_MODIFICACAO with
 * the current time, written as a SQL literal for the connected database. The update finds a row by
 * its old key and may rename the service code. VerificaBanco reports whether a company and code
 * pair already exists, because the insert itself makes no such check.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Fabrica.GM.Modulo
{
    /// <summary>
    /// Additional services of the GSA per company (GMC_GSA_ADICIONAL_SERVICO), identified by company
    /// and service code, maintained like the sections and subsections.
    /// </summary>
    public class ManutencaoAdicionalServicoGSAModulo : BaseModulo
    {
        public ManutencaoAdicionalServicoGSAModulo() : this(null)
        { }

        public ManutencaoAdicionalServicoGSAModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        /// <summary>
        /// The aliases match the model's property names, so ObterLista can fill each object by
        /// name. Callers append their own where and order by clauses to this text.
        /// </summary>
        private const string SelectAdicionalServico = @"select 
                        EMPRESA as Empresa,
                        ADICIONAL_SERVICO as AdicionalServico,
                        DESCRICAO as Descricao
                    from GMC_GSA_ADICIONAL_SERVICO";

        /// <summary>
        /// Only the given company's rows come back, sorted by service code.
        /// </summary>
        public List<ManutencaoAdicionalServicoGSAModel> GetManutencaoAdicionalServicoGSA(int empresa)
        {
            return DbContext.ObterLista<ManutencaoAdicionalServicoGSAModel>(
                SelectAdicionalServico + " where EMPRESA = :Empresa order by ADICIONAL_SERVICO",
                new { Empresa = empresa });
        }

        public void PostManutencaoAdicionalServicoGSA(ManutencaoAdicionalServicoGSAModel model)
        {
            // The timestamp is concatenated into the SQL text rather than bound as a parameter, in
            // the format that CNPUtils.DataPSql produces for the configured database.
            var dataModificacao = CNPUtils.DataPSql(DateTime.Now, ConexaoDat.BancoDados);

            DbContext.Execute(@"insert into GMC_GSA_ADICIONAL_SERVICO
                                    (EMPRESA, ADICIONAL_SERVICO, DESCRICAO, DTA_MODIFICACAO)
                                values
                                    (:Empresa, :AdicionalServico, :Descricao, " + dataModificacao + ")",
                new { model.Empresa, model.AdicionalServico, model.Descricao });
        }

        /// <summary>
        /// empresa and adicionalServico locate the old row; the model supplies the new values,
        /// including the service code itself.
        /// </summary>
        public void PutManutencaoAdicionalServicoGSA(ManutencaoAdicionalServicoGSAModel model, int empresa, string adicionalServico)
        {
            var dataModificacao = CNPUtils.DataPSql(DateTime.Now, ConexaoDat.BancoDados);

            // The key parameters carry a Chave suffix so they stay apart from the new
            // AdicionalServico value. EMPRESA is not in the set list, so an update never moves a
            // row to another company.
            DbContext.Execute(@"update GMC_GSA_ADICIONAL_SERVICO set
                                    ADICIONAL_SERVICO = :AdicionalServico,
                                    DESCRICAO = :Descricao,
                                    DTA_MODIFICACAO = " + dataModificacao + @"
                                where
                                    EMPRESA = :EmpresaChave and
                                    ADICIONAL_SERVICO = :AdicionalServicoChave",
                new { model.AdicionalServico, model.Descricao, EmpresaChave = empresa, AdicionalServicoChave = adicionalServico });
        }

        /// <summary>
        /// A company and code pair with no row deletes nothing.
        /// </summary>
        public void DeleteManutencaoAdicionalServicoGSA(int empresa, string adicionalServico)
        {
            DbContext.Execute(@"delete from GMC_GSA_ADICIONAL_SERVICO
                                where
                                    EMPRESA = :Empresa and
                                    ADICIONAL_SERVICO = :AdicionalServico",
                new { Empresa = empresa, AdicionalServico = adicionalServico });
        }

        /// <summary>
        /// True when an additional service with this company and code exists.
        /// </summary>
        public bool VerificaBanco(int empresa, string adicionalServico)
        {
            return ExisteRegistro("GMC_GSA_ADICIONAL_SERVICO", "EMPRESA = :Empresa and ADICIONAL_SERVICO = :AdicionalServico",
                new { Empresa = empresa, AdicionalServico = adicionalServico });
        }
    }
}
