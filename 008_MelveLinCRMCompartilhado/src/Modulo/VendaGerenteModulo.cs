/*
 * Lists the new-vehicle sales records forwarded to one user in one dealership. It validates the
 * filter, runs a single SQL query through the inherited DbContext and maps each row to
 * VendaGerenteResult. The client comes from each record's main contact. The model and colour come
 * from the proposal's vehicle, then its order, then the contact's interest, whichever is found
 * first.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Requests.CRM.Compartilhado;
using MelveLin.DTO.Results.CRM.Compartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class VendaGerenteModulo : BaseModulo
    {
        public List<VendaGerenteResult> ObterVendaGerente(VendaGerenteRequest filtro)
        {

            // Validation runs first so an invalid filter raises before any query is built.
            ValidarFiltros(filtro);
            // Only temperatures A, B, S, U, P and F pass the filter, so the labels for D, E, I, K
            // and X never appear. Because of the left joins, a record with several proposals or
            // interest rows yields one row for each combination, and results come out with the
            // highest Ficha first.
            string query =
                $@" select CF.EMPRESA as Empresa,
	                                CF.REVENDA as Revenda,
                                    CF.FICHA as Ficha,
                                    CAC.CONTATO as Contato,
                                    FC.CLIENTE as Cliente,
	                                FC.NOME as NomeCliente,
                                    case CF.TEMPERATURA
                                        when 'A' then 'HOT'
                                        when 'B' then 'PROSPECT'
                                        when 'S' then 'INICIADO ATENDIMENTO'
                                        when 'D' then 'BUSCA E RESGATE'
                                        when 'E' then 'ENTREGUE'
                                        when 'F' then 'FATURADO'
                                        when 'I' then 'INATIVA'
                                        when 'K' then 'VENDA PERDIDA'
                                        when 'P' then 'NEGÓCIO FECHADO'
                                        when 'U' then 'FIRM ORDER'
                                        when 'X' then 'VENDA PERDIDA'
                                    end Potencial,
                                    VM.DES_MODELO as DesModelo,
                                    VC.DES_COR as CorExterna,
	                                VPR.PROPOSTA,
	                                VPR.DTA_EMISSAO as DtaProposta
                               from CAC_FICHA CF
                          inner join CAC_CONTATO CAC on (CAC.EMPRESA = CF.EMPRESA and CAC.REVENDA = CF.REVENDA and CAC.CONTATO = CF.CONTATO_PRINCIPAL)
	                      inner join FAT_CLIENTE FC on (FC.CLIENTE = CAC.CLIENTE)
                           left join CAC_INTERESSE CI on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
	                       left join VEI_PROPOSTA VPR on (VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)
	                       left join VEI_VEICULO VV on (VV.EMPRESA = VPR.EMPRESA and VV.VEICULO = VPR.VEICULO)
	                       left join VEI_PEDIDO VPE on (VPE.EMPRESA = VPR.EMPRESA and VPE.PEDIDO = VPR.PEDIDO)
	                       left join VEI_MODELO VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO, VPE.MODELO, CI.MODELO))
	                       left join VEI_MODELO_COR VMC on (VMC.EMPRESA = VM.EMPRESA and VMC.MODELO = VM.MODELO and VMC.ANO_FABRICACAO = VM.BUILD_YEAR and VMC.ANO_MODELO = VM.MODEL_YEAR and VMC.COR = coalesce(VV.COR,coalesce(VPE.COR,CI.COR)))
	                       left join VEI_COR VC on (VC.EMPRESA = CF.EMPRESA and VC.COR = coalesce(VMC.COR,coalesce(VV.COR,coalesce(VPE.COR,CI.COR))))
                     Where CF.EMPRESA = {filtro.Empresa}
                       and CF.REVENDA = {filtro.Revenda}
                       and CF.TEMPERATURA in ('A', 'B', 'S', 'U', 'P', 'F')
                       and CAC.NOVO_USADO = 'N'
                       and CAC.USUARIO_ENCAMINHADO = {filtro.Usuario}
                     order by CF.FICHA desc";

            // Each column alias, such as DesModelo or DtaProposta, must match a VendaGerenteResult
            // property name for the mapping.
            return DbContext.ObterLista<VendaGerenteResult>(query);
        }

        /// <summary>
        /// Every check runs before the single raise, so one call reports all failures with status
        /// 412; e.g. Empresa 0 and Usuario -1 produce two messages, while Usuario 0 passes.
        /// </summary>
        private void ValidarFiltros(VendaGerenteRequest filtro)
        {
            ExceptionList lst = new ExceptionList();
            if (filtro.Empresa <= 0)
            {
                lst.AddMessage("Empresa não informada.");
            }
            if (filtro.Revenda <= 0)
            {
                lst.AddMessage("Revenda não informada.");
            }
            if (filtro.Usuario < 0)
            {
                lst.AddMessage("Usuário não informado.");
            }

            lst.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }
    }
}
