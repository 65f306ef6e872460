/*
 * Manages the checklist question table VWB_MOB_CHECKLIST_CQ and reads answered checklists for a
 * service order. Atualiza chooses between update and insert either by ID or by the ID_MONTADORA
 * and MARCA pair. Insere obtains a new ID from FuncoesGerais.BuscaProximoNumero, and falls back to
 * a value built from MAX(ID) when that call yields 1 on a non-empty table. ObterListaChecklist
 * joins the active questions of one type with the latest recorded answer for each question on a
 * given service order.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.VW.Modulo
{
    using System.Collections.Generic;
    using System.Data;
    using Infra.Modulos;
    using DTO.Models.Fabrica.VW;
    using Geral;
    using Infra.Utils;
    using DTO.Models.Oficina;

    public class VwbMobChecklistCqModulo : BaseModulo
    {
        private readonly FuncoesGerais funcoesGerais;

        public VwbMobChecklistCqModulo() : this(null)
        {
        }

        public VwbMobChecklistCqModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Created once per module and used only by Insere to obtain new IDs.
            funcoesGerais = new FuncoesGerais();
        }

        public List<VwbMobChecklistCqModel> ObterLista(IDbTransaction transaction = null)
        {
            var sql = @"Select	ID Id,
									TIPO Tipo,
									PERGUNTA Pergunta,
									MONTADORA Montadora,
									ORDEM Ordem,
									ATIVO Ativo,
									ID_MONTADORA IdMontadora,
									MARCA Marca
						   From VWB_MOB_CHECKLIST_CQ";
                
            // Returns every row, active or not, with no parameters.
            return DbContext.ObterLista<VwbMobChecklistCqModel>(sql, null, transaction);
        }

        public VwbMobChecklistCqModel Obter(long pId, IDbTransaction transaction = null)
        {
            var sql = @"Select	ID Id,
									TIPO Tipo,
									PERGUNTA Pergunta,
									MONTADORA Montadora,
									ORDEM Ordem,
									ATIVO Ativo,
									ID_MONTADORA IdMontadora,
									MARCA Marca
						   From VWB_MOB_CHECKLIST_CQ
						   Where ID = :Id";

            return DbContext.Obter<VwbMobChecklistCqModel>(sql, new { Id = pId }, transaction);
        }

        public List<ChecklistRevisaoCQModel> ObterListaChecklist(TipoChecklist tipoChecklist, long NroOs, IDbTransaction transaction = null)
        {
            // TipoChecklist.Checklist maps to 'C'; any other enum value maps to 'R'.
            var tipo = tipoChecklist == TipoChecklist.Checklist ? 'C' : 'R';
            // The inner subquery keeps, for each empresa, revenda, nro_os, id and nro_solicitacao
            // group, the items with the latest dta_realizacao. The left join then attaches them by
            // question id and :NroOs, so questions never answered on that order still appear with
            // null situacao, dta_realizacao and AjusteFeito. Because the join ignores empresa,
            // revenda and nro_solicitacao, each matching group on the same order adds its own row.
            var cmd = @"
                           SELECT
	                                VMC.id,
	                                VMC.pergunta,
	                                MCOI.situacao,
	                                MCOI.dta_realizacao,
	                                MCOI.ajuste_feito AjusteFeito
                                FROM
	                                vwb_mob_checklist_cq VMC
                                LEFT JOIN (
	                                SELECT
		                                MCOI.id,
		                                MCOI.nro_os,
		                                MCOI.situacao,
		                                MCOI.dta_realizacao DTA_REALIZACAO,
		                                MCOI.empresa,
		                                MCOI.revenda,
		                                MCOI.nro_solicitacao,
		                                MCOI.ajuste_feito
	                                FROM
		                                vwb_mob_checklist_cq_os_item MCOI
	                                WHERE
		                                MCOI.dta_realizacao =
                                                         (
		                                SELECT
			                                Max(MCOI1.dta_realizacao)
		                                FROM
			                                vwb_mob_checklist_cq_os_item MCOI1
		                                WHERE
			                                MCOI.empresa = MCOI1.empresa
			                                AND MCOI.revenda = MCOI1.revenda
			                                AND MCOI.nro_os = MCOI1.nro_os
			                                AND MCOI.id = MCOI1.id
			                                AND MCOI.nro_solicitacao =
                                                                     MCOI1.nro_solicitacao))
                                                                                 MCOI
                                              ON
	                                ( MCOI.id = VMC.id
		                                AND MCOI.nro_os = :NroOs )
                                WHERE
	                                VMC.tipo = :tipo
	                                AND VMC.ativo = 'S'
                                ORDER BY
                                    VMC.id,
	                                VMC.ordem";

            // The anonymous members NroOs and tipo bind to :NroOs and :tipo by name.
            return DbContext.ObterLista<ChecklistRevisaoCQModel>(cmd,
                new
                {
                    NroOs,
                    tipo
                },
                transaction);
        }

        /// <summary>
        /// Returns the row's ID: the generated one after an insert, or registro.Id after an update.
        /// </summary>
        public long Atualiza(VwbMobChecklistCqModel registro, bool pAtualizaPorIdMontadora = false, IDbTransaction transaction = null)
        {
            // && binds tighter than ||, so this reads as (flag set, IdMontadora present and that
            // pair exists) or (flag clear and ID exists); with the flag set and IdMontadora null,
            // the record is inserted. Altera still updates by ID, so after a match by IdMontadora
            // the row changed is the one whose ID equals registro.Id.
            if (pAtualizaPorIdMontadora && registro.IdMontadora.HasValue &&
                ExisteRegistro(registro.IdMontadora.Value, registro.Marca,transaction) ||
                !pAtualizaPorIdMontadora && ExisteRegistro(registro.Id, transaction))
            {
                Altera(registro, transaction);
            }
            else
            {
                return Insere(registro, transaction);
            }

            return registro.Id;
        }

        public bool ExisteRegistro(long pId, IDbTransaction transaction = null)
        {
            return ExisteRegistro("VWB_MOB_CHECKLIST_CQ", "ID = :Id", new { Id = pId }, transaction);
        }

        public bool ExisteRegistro(long pIdMontadora, string pMarca, IDbTransaction transaction = null)
        {
            // The MARCA comparison text comes from CNPUtils.AddSqlConditionVal for pMarca and the
            // Marca parameter, the same helper Inativa uses.
            return ExisteRegistro("VWB_MOB_CHECKLIST_CQ",
                        "ID_MONTADORA = :IdMontadora and MARCA " + CNPUtils.AddSqlConditionVal(pMarca, "Marca"),
                        new { IdMontadora = pIdMontadora, Marca = pMarca }, transaction);
        }


        /// <summary>
        /// Passes no condition; Insere uses it to tell an empty table from a populated one.
        /// </summary>
        public  bool ExisteRegistro(IDbTransaction transaction = null)
        {
            return ExisteRegistro("VWB_MOB_CHECKLIST_CQ", null, null, transaction);
        }

        public void Inativa(string pMarca, IDbTransaction transaction = null)
        {
            // Only active rows of the brand whose MONTADORA is 'S' are switched off; other rows
            // are left alone.
            var strSqlCmd = @"Update VWB_MOB_CHECKLIST_CQ Set 
                                ATIVO = 'N' 
                            Where MARCA " + CNPUtils.AddSqlConditionVal(pMarca, "Marca") + @"
                                and MONTADORA = 'S'
                                and ATIVO = 'S'";


            DbContext.Execute(strSqlCmd, new { Marca = pMarca }, transaction);
        }

        private long Insere(VwbMobChecklistCqModel registro, IDbTransaction transaction = null)
        {
            var strSqlCmd = @"Insert into VWB_MOB_CHECKLIST_CQ 
                                (ID,
					            TIPO,
					            PERGUNTA,
					            MONTADORA,
					            ORDEM,
					            ATIVO,
					            ID_MONTADORA,
					            MARCA)
                            Values
                                (:Id,
					            :Tipo,
					            :Pergunta,
					            :Montadora,
					            :Ordem,
					            :Ativo,
					            :IdMontadora,
					            :Marca)";

            // Any Id the caller set is overwritten here before the insert.
            registro.Id = funcoesGerais.BuscaProximoNumero("VWB_MOB_CHECKLIST_CQ", "ID_MONTADORA", 1, "", 0);

            if (registro.Id == 1 && ExisteRegistro(transaction))
            {
                var men = ObterMax(transaction);
                // Example: if MAX(ID) is 40 and this second call returns 5, the new Id is 5 + 40 -
                // 1 = 44.
                registro.Id = funcoesGerais.BuscaProximoNumero("VWB_MOB_CHECKLIST_CQ", "ID_MONTADORA", men, "", 0) + men - 1;
            }

            // registro itself is the parameter object, so its property names must match the
            // placeholders, including the Id just assigned.
            DbContext.Execute(strSqlCmd, registro, transaction);

            return  registro.Id;
        }


        private void Altera(VwbMobChecklistCqModel registro, IDbTransaction transaction = null)
        {
            var strSqlCmd = @"Update VWB_MOB_CHECKLIST_CQ Set
                                TIPO = :Tipo,
						        PERGUNTA = :Pergunta,
						        MONTADORA = :Montadora,
						        ORDEM = :Ordem,
						        ATIVO = :Ativo,
						        ID_MONTADORA = :IdMontadora,
						        MARCA = :Marca
                            Where ID = :Id";

            DbContext.Execute(strSqlCmd, registro, transaction);
        }

        /// <summary>
        /// Called only from Insere after ExisteRegistro has confirmed the table has rows, so
        /// MAX(ID) is not NULL there.
        /// </summary>
        private int ObterMax(IDbTransaction transaction)
        {
            return DbContext.ObterScalar<int>("Select MAX(ID) From VWB_MOB_CHECKLIST_CQ", null, transaction);
        }
    }
}
