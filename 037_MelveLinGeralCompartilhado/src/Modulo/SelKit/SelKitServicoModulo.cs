/*
 * Returns the services in one kit, each with its time quantity, labour code, service model, short
 * labour description and unit price. One of two SQL texts is chosen, based on whether the request
 * marks a revision contract. The chosen query, the request and the optional transaction go to
 * DbContext.ObterLista. Before that, the request's kit company is filled in from its company when
 * it was left empty.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.Utils;
using System.Data.Common;
using MelveLin.DTO.Results.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Requests.Geral.Compartilhado.SelKit;

namespace MelveLin.Geral.Compartilhado.Modulo.SelKit;
/// <summary>
/// Keeps no state of its own; the only member it reads is DbContext, which comes from BaseModulo
/// through the constructors.
/// </summary>
public class SelKitServicoModulo : BaseModulo
{
    /// <summary>
    /// Passes a null context up to the base constructor, so DbContext is whatever BaseModulo makes
    /// of null.
    /// </summary>
    public SelKitServicoModulo() : this(null) { }
    public SelKitServicoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

    /// <summary>
    /// Request must not be null, because its first statement reads and writes its members;
    /// Transaction is optional and is passed through unchanged.
    /// </summary>
    public List<SelKitServicoResult> ObterSelKitServicos(SelKitServicoRequest Request, DbTransaction Transaction = null)
    {
        // The kit company falls back to the request's company, so :EmpresaKit is set even when the
        // caller fills only Empresa; for example, Empresa 1 with EmpresaKit null filters kits of
        // company 1. The caller's request object is changed in place.
        Request.EmpresaKit = Request.EmpresaKit ?? Request.Empresa;
        string sql;

        // A null ContratoDeRevisao counts as false, so an unset flag takes the price-policy query
        // below.
        if(Request.ContratoDeRevisao.GetValueOrDefault(false))
        {
            // The inner join to OFI_SERVICO drops any kit service that has no service row in the
            // kit's own company (KS.EMPRESA, not :Empresa). Quantity and price come only from open
            // ('AB') service lines of 'FA' contracts for the given company, revenda, chassis and
            // client. Through the outer join, a kit service with no such line still comes back,
            // with null UnidadeTempo and ValUnitario. Each matching contract line gives its own
            // row.
            sql = """
                                select KS.KIT,
                                KS.SERVICO,
                                CONTRATO.QUANTIDADE UnidadeTempo,
                                CONTRATO.VAL_UNITARIO ValUnitario,
                                OSE.MODELO_SERVICO ModeloServico,
                                OSE.MAODEOBRA,
                                OMO.DES_RESUMIDA DesResumida
                           from PEC_KIT_SERVICO KS
                          inner join (select EMPRESA,
                                             SERVICO,
                                             MODELO_SERVICO,
                                             MAODEOBRA
                                        from OFI_SERVICO
                                     ) OSE on (OSE.EMPRESA = KS.EMPRESA and OSE.SERVICO = KS.SERVICO)
                           left join (select EMPRESA,
                                             MAODEOBRA,
                                             DES_RESUMIDA
                                        from OFI_MAODEOBRA
                                     ) OMO on (OSE.EMPRESA = OMO.EMPRESA and OSE.MAODEOBRA = OMO.MAODEOBRA)
                           left outer join (select OCRS.KIT,
                                                   OCRS.SERVICO,
                                                   OCRS.QUANTIDADE,
                                                   OCRS.VAL_UNITARIO
                                              from OFI_CONTRATO_REVISAO OCR
                                             inner join OFI_CONTRATO_REVISAO_SERVICO OCRS on OCRS.EMPRESA = OCR.EMPRESA
                                                                                         and OCRS.REVENDA = OCR.REVENDA
                                                                                         and OCRS.CONTRATO = OCR.CONTRATO
                                                                                         and OCRS.STATUS = 'AB'
                                             where OCR.EMPRESA =  :Empresa
                                               and OCR.REVENDA =  :Revenda
                                               and OCR.CHASSI  =  :Chassi
                                               and OCR.CLIENTE =  :Cliente
                                               and OCR.STATUS = 'FA'
                                           ) CONTRATO on CONTRATO.KIT = KS.KIT and CONTRATO.SERVICO = KS.SERVICO
                           where KS.EMPRESA = :EmpresaKit
                             and KS.KIT     =  :Kit 
            """;
        }
        else
        {

            // ValUnitario is taken from the first positive source in this order: the kit's price,
            // the service's price, then the attendance's price policy by TipoServicoOS ('E' or
            // null for public, 'I' internal, 'G' guarantee, 'R' revision), used only when the time
            // multiplied by that price is positive. For example, with both earlier prices 0, 'I',
            // time 2 and internal price 50, the product is 100 > 0, so ValUnitario is 50 and not
            // 100. Otherwise POLITICA_PADRAO is used when it is positive, even if it yields 0;
            // otherwise POLITICA_PADRAO_AR is used, and there 'I', 'G' and 'R' skip the positivity
            // test. With neither default policy positive, the value is null. Because the WHERE
            // clause filters on OA, rows come back only when an attendance matches Empresa,
            // Revenda and Contato.
            sql = """
                        select
                                PKS.KIT,
	                            PKS.SERVICO,
	                            PKS.UNIDADE_TEMPO UnidadeTempo,
	                            OSE.MAODEOBRA,
	                            OSE.MODELO_SERVICO ModeloServico,
	                            case when coalesce((PKS.VAL_UNITARIO),0) > 0 then coalesce((PKS.VAL_UNITARIO),0)  --KIT -->OFI_SERVICO_SOLICITADO                
	                            else 
		                            case when coalesce((OSE.VAL_SERVICO_UNITARIO),0) > 0
                                         then coalesce((OSE.VAL_SERVICO_UNITARIO),0)  --OFI_SERVICO                
		                            else 
			                            case when (:TipoServicoOS ='E' AND coalesce((PKS.UNIDADE_TEMPO  * OPP.PRC_PUBLICO),0) > 0) OR (:TipoServicoOS is null AND coalesce((PKS.UNIDADE_TEMPO  * OPP.PRC_PUBLICO),0) > 0) then coalesce((OPP.PRC_PUBLICO),0)
			                            when :TipoServicoOS ='I' AND coalesce((PKS.UNIDADE_TEMPO  * OPP.PRC_INTERNO),0) > 0 then coalesce((OPP.PRC_INTERNO),0)
			                            when :TipoServicoOS ='G' AND coalesce((PKS.UNIDADE_TEMPO  * OPP.PRC_GARANTIA),0) > 0 then coalesce((OPP.PRC_GARANTIA),0)
			                            when :TipoServicoOS ='R' AND coalesce((PKS.UNIDADE_TEMPO  * OPP.PRC_REVISAO),0) > 0 then coalesce((OPP.PRC_REVISAO),0)
			                            else
			                            case when PAR.POLITICA_PADRAO  > 0 then 
						                            (select  
							                            case when (:TipoServicoOS ='E' AND coalesce((PKS.UNIDADE_TEMPO  * OPPP.PRC_PUBLICO),0) > 0) OR (:TipoServicoOS is null AND coalesce((PKS.UNIDADE_TEMPO  * OPPP.PRC_PUBLICO),0) > 0) then coalesce((OPPP.PRC_PUBLICO),0)
							                            when :TipoServicoOS ='I' AND coalesce((PKS.UNIDADE_TEMPO  * OPPP.PRC_INTERNO),0) > 0 then coalesce((OPPP.PRC_INTERNO),0)
							                            when :TipoServicoOS ='G' AND coalesce((PKS.UNIDADE_TEMPO  * OPPP.PRC_GARANTIA),0) > 0 then coalesce((OPPP.PRC_GARANTIA),0)
							                            when :TipoServicoOS ='R' AND coalesce((PKS.UNIDADE_TEMPO  * OPPP.PRC_REVISAO),0) > 0 then coalesce((OPPP.PRC_REVISAO),0)
							                            else 
							                             0
							                            end
							                            from OFI_POLITICA_PRECO OPPP
							                            where OPPP.POLITICA_PRECO = PAR.POLITICA_PADRAO AND OPPP.EMPRESA =PAR.EMPRESA AND OPPP.REVENDA = PAR.REVENDA)
			                            else 
			                            case when PAR.POLITICA_PADRAO_AR  > 0 then 
						                            (select  
						                            case when (:TipoServicoOS ='E' AND coalesce((PKS.UNIDADE_TEMPO  * OPPP.PRC_PUBLICO),0) > 0) OR (:TipoServicoOS is null AND coalesce((PKS.UNIDADE_TEMPO  * OPPP.PRC_PUBLICO),0) > 0) then coalesce((OPPP.PRC_PUBLICO),0)
							                            when :TipoServicoOS ='I' then coalesce((OPPP.PRC_INTERNO),0)
							                            when :TipoServicoOS ='G' then coalesce((OPPP.PRC_GARANTIA),0)
							                            when :TipoServicoOS ='R' then coalesce((OPPP.PRC_REVISAO),0)
						                            else 
						                             0
						                            end
						                            from OFI_POLITICA_PRECO OPPP
						                            where OPPP.POLITICA_PRECO = PAR.POLITICA_PADRAO_AR AND OPPP.EMPRESA =PAR.EMPRESA AND OPPP.REVENDA = PAR.REVENDA)
					                            end
				                            end
			                            end 
		                            end	
	                            end ValUnitario,
	                            OMO.DES_RESUMIDA DesResumida
                            from 
                            PEC_KIT_SERVICO PKS 
                            left join OFI_SERVICO OSE on (OSE.EMPRESA =  :Empresa and OSE.SERVICO = PKS.SERVICO)
                            left join OFI_ATENDIMENTO OA on (OA.EMPRESA = :Empresa and OA.REVENDA = :Revenda and OA.CONTATO = :Contato)
                            left join OFI_POLITICA_PRECO OPP on (OPP.POLITICA_PRECO = OA.POLITICA_PRECO and OPP.EMPRESA = OA.EMPRESA and OPP.REVENDA = OA.REVENDA)
                            left join OFI_PARAMETRO PAR on (PAR.EMPRESA = :Empresa and PAR.REVENDA = :Revenda)
                            left join (select EMPRESA,
                                              MAODEOBRA,
                                              DES_RESUMIDA
                                       from OFI_MAODEOBRA
                            ) OMO on (OSE.EMPRESA = OMO.EMPRESA and OSE.MAODEOBRA = OMO.MAODEOBRA)
                            where  OA.EMPRESA = :Empresa and OA.REVENDA = :Revenda and OA.CONTATO = :Contato and PKS.KIT = :Kit AND PKS.EMPRESA = :EmpresaKit
""";
        }

        // Returns the list that ObterLista builds from the chosen SQL, the possibly modified
        // request and the transaction given by the caller.
        return this.DbContext.ObterLista<SelKitServicoResult>(sql, Request, Transaction);
    }
}
