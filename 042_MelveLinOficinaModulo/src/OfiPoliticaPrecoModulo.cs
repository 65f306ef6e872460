/*
 * Reads, writes and looks up price-policy rows in OFI_POLITICA_PRECO for an empresa and revenda.
 * Reads share the column list from GetSelectString, with a where clause appended. Each insert,
 * update or delete runs its SQL first and then records the change through
 * FuncoesGerais.GravaLogAlteracao. That record holds an operation code ("I", "A" or "E"), the key
 * text "empresa-revenda-policy" and a before and after object. For updates and deletes, the stored
 * row is read before the write so it can serve as the before image. The class also builds a
 * SelRegistro selection list and finds the policy linked to a service order through its attendance
 * record.
 */
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Data;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Oficina.Modulo
{
    public class OfiPoliticaPrecoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context.
        /// </summary>
        public OfiPoliticaPrecoModulo() : this(null)
        {

        }


        /// <summary>
        /// A FuncoesGerais instance held by each module instance; the insert, update and delete
        /// methods use it only to write change logs after their SQL runs.
        /// </summary>
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public OfiPoliticaPrecoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns every policy of the empresa and revenda, sorted by policy number.
        /// </summary>
        public List<OfiPoliticaPrecoModel> GetOfiPoliticaPreco(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = GetSelectString() + " where EMPRESA = :empresa and REVENDA = :revenda order by POLITICA_PRECO";
            return DbContext.ObterLista<OfiPoliticaPrecoModel>(sql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// The parameter object maps the p-prefixed arguments onto the :Empresa, :Revenda and
        /// :PoliticaPreco names used in the SQL.
        /// </summary>
        public OfiPoliticaPrecoModel GetOfiPoliticaPreco(int pEmpresa, int pRevenda, int pPoliticaPreco, IDbTransaction transaction = null)
        {
            string sql = GetSelectString() + " Where EMPRESA = :Empresa and REVENDA = :Revenda and POLITICA_PRECO = :PoliticaPreco";
            return DbContext.Obter<OfiPoliticaPrecoModel>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, PoliticaPreco = pPoliticaPreco }, transaction);
        }

        /// <summary>
        /// The trailing space after the table name lets callers append " where ..." directly.
        /// PCT_SERVICOS is included here, so every read built on this string fills PctServicos.
        /// </summary>
        private static string GetSelectString()
        {
            string sql =
                @"select  
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        POLITICA_PRECO as PoliticaPreco,
                        DES_POLITICA as DesPolitica,
                        PRC_PUBLICO as PrcPublico,
                        PRC_GARANTIA as PrcGarantia,
                        PRC_INTERNO as PrcInterno,
                        PRC_REVISAO as PrcRevisao,
                        PRC_SITE_VW as PrcSiteVw,
                        PCT_SERVICOS as PctServicos
                    from OFI_POLITICA_PRECO ";
            return sql;
        }

        public void PostOfiPoliticaPreco(OfiPoliticaPrecoModel model)
        {
            string sql =
                @"insert into OFI_POLITICA_PRECO
                                      (EMPRESA,
                                       REVENDA,
                                       POLITICA_PRECO,
                                       DES_POLITICA,
                                       PRC_PUBLICO,
                                       PRC_GARANTIA,
                                       PRC_INTERNO,
                                       PRC_REVISAO,
                                       PRC_SITE_VW,
                                       PCT_SERVICOS)
                                values
                                      (:Empresa,
                                       :Revenda,
                                       :PoliticaPreco,
                                       :DesPolitica,
                                       :PrcPublico,
                                       :PrcGarantia,
                                       :PrcInterno,
                                       :PrcRevisao,
                                       :PrcSiteVw,
                                       :PctServicos)";

            // No transaction is passed, and the log call runs only after Execute returns. If the
            // insert throws, no log entry is written.
            DbContext.Execute(sql, model);
            // For an insert the same model is passed as both the before and after object.
            _funcoesGerais.GravaLogAlteracao(
                model.Empresa,
                model.Revenda,
                "I",
                "OFI_POLITICA_PRECO",
                $"{model.Empresa}-{model.Revenda}-{model.PoliticaPreco}",
                model,
                model);
        }

        /// <summary>
        /// The PoliticaPreco argument selects the stored row, while model.PoliticaPreco is the
        /// value written to that column, so an update can renumber a policy. For example, argument
        /// 3 with model.PoliticaPreco 5 turns row 3 into 5. The log key then uses 5, and the before
        /// image is the old row 3.
        /// </summary>
        public void PutOfiPoliticaPreco(OfiPoliticaPrecoModel model, int PoliticaPreco)
        {
            // Read before the update so that the log gets the old values; reading after Execute
            // would give the new values twice.
            var objReferencia = DbContext.Obter<OfiPoliticaPrecoModel>($@"{GetSelectString()} where EMPRESA = {model.Empresa} and REVENDA = {model.Revenda} and POLITICA_PRECO = {PoliticaPreco}");
            string sql = $@"update OFI_POLITICA_PRECO set
                                    POLITICA_PRECO = :PoliticaPreco,
                                    DES_POLITICA = :DesPolitica,
                                    PRC_PUBLICO = :PrcPublico,
                                    PRC_GARANTIA = :PrcGarantia,
                                    PRC_INTERNO = :PrcInterno,
                                    PRC_REVISAO = :PrcRevisao,
                                    PRC_SITE_VW = :PrcSiteVw,
                                    PCT_SERVICOS = :PctServicos
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    POLITICA_PRECO = {PoliticaPreco}";

            DbContext.Execute(sql, model);
            _funcoesGerais.GravaLogAlteracao(
                model.Empresa,
                model.Revenda,
                "A",
                "OFI_POLITICA_PRECO",
                $"{model.Empresa}-{model.Revenda}-{model.PoliticaPreco}",
                objReferencia,
                model);
        }

        /// <summary>
        /// The row is read first because it no longer exists after the delete. That snapshot is
        /// then passed as both the before and after object with the "E" code.
        /// </summary>
        public void DeleteOfiPoliticaPreco(int Empresa, int Revenda, int PoliticaPreco)
        {
            var objReferencia = DbContext.Obter<OfiPoliticaPrecoModel>($@"{GetSelectString()} where EMPRESA = {Empresa} and REVENDA = {Revenda} and POLITICA_PRECO = {PoliticaPreco}");
            string sql = $@"delete from OFI_POLITICA_PRECO 
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    POLITICA_PRECO = {PoliticaPreco}";

            DbContext.Execute(sql);
            _funcoesGerais.GravaLogAlteracao(
                Empresa,
                Revenda,
                "E",
                "OFI_POLITICA_PRECO",
                $"{Empresa}-{Revenda}-{PoliticaPreco}",
                objReferencia,
                objReferencia);
        }

        /// <summary>
        /// Builds a condition on the full policy key and returns the result of the base
        /// ExisteRegistro check for OFI_POLITICA_PRECO.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int PoliticaPreco)
        {
            return ExisteRegistro("OFI_POLITICA_PRECO", $"EMPRESA = {Empresa} and REVENDA = {Revenda} and POLITICA_PRECO = {PoliticaPreco}");
        }

        /// <summary>
        /// Configures a single-choice SelRegistro over the policies of the filter's empresa and
        /// revenda. The policy number is the key, the description is the descriptive field, values
        /// inside a record are separated by "." and records by ",". Preselected values come from
        /// pFiltro.Selecionados.
        /// </summary>
        public SelRegistro SelRegistroOfiPoliticaPreco(OfiPoliticaPrecoSelRegistro pFiltro, int indice = 0, bool usaOrderBy = true)
        {
            string sql = @"select POLITICA_PRECO as PoliticaPreco,
                                         DES_POLITICA as DesPolitica
                                  from OFI_POLITICA_PRECO
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda";

            // When usaOrderBy is false, no ORDER BY is added, so row order is whatever the
            // database returns.
            if (usaOrderBy)
            {
                sql += " ORDER BY POLITICA_PRECO ";
            }

            SelRegistro fSelRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "PoliticaPreco",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "DesPolitica",

                Colunas = new[] { "PoliticaPreco", "DesPolitica" },
                fCommandText = sql,
                Parameters = new { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };

            // Only indice 1 changes anything: it switches the column names to display labels. The
            // key and description fields are renamed to match, so they still point to listed
            // columns.
            if (indice == 1)
            {
                fSelRegistro.Colunas = new[] { "Política", "Descrição" };
                fSelRegistro.fCampoChave = "Política";
                fSelRegistro.fCampoDescricao = "Descrição";
            }

            // All configuration, including the indice relabeling, must be done before this call.
            fSelRegistro.execute();

            return fSelRegistro;
        }
        /// <summary>
        /// Finds a service order's policy by joining from the order to its attendance record on
        /// empresa, revenda and contact, then to the policy on empresa, revenda and policy number.
        /// PCT_SERVICOS is not selected, so PctServicos keeps its default value. If a contact has
        /// several attendance records, the join produces several candidate rows.
        /// </summary>
        public OfiPoliticaPrecoModel PoliticaPrecoNroOs(int Empresa, int Revenda, int NroOs)
        {
            string sql = $@" SELECT OPP.EMPRESA Empresa,
                                    OPP.REVENDA Revenda,
                                    OPP.POLITICA_PRECO PoliticaPreco,
                                    OPP.DES_POLITICA DesPolitica,
                                    OPP.PRC_PUBLICO PrcPublico,
                                    OPP.PRC_GARANTIA PrcGarantia,
                                    OPP.PRC_INTERNO PrcInterno,
                                    OPP.PRC_REVISAO PrcRevisao,
                                    OPP.PRC_SITE_VW PrcSiteVw
                             FROM OFI_POLITICA_PRECO OPP
                             INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = OPP.EMPRESA
							                               AND OA.REVENDA = OPP.REVENDA
							                               AND OA.POLITICA_PRECO = OPP.POLITICA_PRECO)
                             INNER JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = OA.EMPRESA
							  	                              AND OOS.REVENDA = OA.REVENDA
								                              AND OOS.CONTATO = OA.CONTATO)
                             WHERE OOS.EMPRESA = :Empresa
                               AND OOS.REVENDA = :Revenda
                               AND OOS.NRO_OS = :NroOs ";

            return DbContext.Obter<OfiPoliticaPrecoModel>(sql, new { Empresa, Revenda, NroOs });
        }
    }
}
