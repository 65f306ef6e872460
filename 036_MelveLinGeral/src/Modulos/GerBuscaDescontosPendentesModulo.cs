/*
 * Lists the pending approvals for one approver in the same shape as the approval search, but only
 * when every related record exists. The query is read through the shared connection into
 * GerBuscaDescontosPendentesModel rows.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Geral.Modulos
{
    public class GerBuscaDescontosPendentesModulo
    {
        /// <summary>
        /// Realizar a busca das aprovações pendentes de acordo com o usuario logado
        /// </summary>
        /// <param name="codUser">código do usuario</param>
        /// <example>1</example>
        /// <returns>Lista de aprovações pendentes</returns>
        public List<GerBuscaDescontosPendentesModel> GetDescontosPendentes(int codUser)
        {
            // The comma-separated FROM list, with equalities in WHERE, acts as inner joins on all
            // six tables. An approval with no service order, attendance, vehicle file or model is
            // therefore left out entirely. Rows are filtered on USUARIO_APROV equal to codUser and
            // on APROVADO being null. PER_APROVADO, VAL_APROVADO and their MO counterparts have no
            // alias and are mapped by their raw column names.
            string sql =
            $@"select AP.EMPRESA as Empresa,  
                   AP.REVENDA as Revenda, 
                   AP.APROVACAO as Aprovacao, 
                   AP.NRO_OS as NroOS, 
                   OS.DTA_EMISSAO as DataEmissao, 
                   (select NOME from FAT_CLIENTE where CLIENTE = CC.CLIENTE) NomeCliente, 
                   FICHA.PLACA as Placa, 
                   MO.DES_MODELO as DesModelo, 
                   (select NOME from GER_USUARIO where USUARIO = AP.USUARIO_SOLIC) NomeSolicitante, 
                   AP.PER_SOLICITADO as PerSolicitado, 
                   AP.PER_APROVADO, 
                   AP.VAL_SOLICITADO as ValSolicitado, 
                   AP.VAL_APROVADO, 
                   AP.PER_SOLICITADO_MO as PerSolicitadoMO, 
                   AP.PER_APROVADO_MO,  
                   AP.VAL_SOLICITADO_MO as ValSolicitadoMO, 
                   AP.VAL_APROVADO_MO, 
                   AP.OBS_IDA as ObsIda                                       
                   FROM GER_APROVACAO AP,  
                   CAC_CONTATO CC,  
                   OFI_ORDEM_SERVICO OS, 
                   OFI_FICHA_SEGUIMENTO FICHA, 
                   OFI_ATENDIMENTO OAT, 
                   VEI_MODELO MO WHERE 
                   AP.EMPRESA = CC.EMPRESA 
                   and AP.REVENDA = CC.REVENDA 
                   and AP.CONTATO = CC.CONTATO 
                   and AP.EMPRESA = OS.EMPRESA 
                   and AP.REVENDA = OS.REVENDA 
                   and AP.NRO_OS = OS.NRO_OS 
                   and CC.EMPRESA = OAT.EMPRESA 
                   and CC.REVENDA = OAT.REVENDA 
                   and CC.CONTATO = OAT.CONTATO 
                   and OAT.CHASSI = FICHA.CHASSI 
                   and FICHA.EMPRESA = MO.EMPRESA 
                   and FICHA.MODELO = MO.MODELO 
                   and AP.USUARIO_APROV = {codUser}
                   and AP.APROVADO is null ";


            // Unlike the approval search, this call passes true as the second argument of
            // ObterLista.
            return Conexao.GetInstance().ObterLista<GerBuscaDescontosPendentesModel>(sql ,true);
        }

    }
}
