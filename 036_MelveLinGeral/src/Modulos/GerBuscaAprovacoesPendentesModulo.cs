/*
 * Lists the approval requests still waiting on one approver. Each row carries its service order
 * date, client and requester names, vehicle plate and model. The single query runs through the
 * shared connection instance, and each result row is mapped onto GerBuscaAprovacoesPendentesModel
 * through the column aliases.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Linq;


namespace MelveLin.Geral.Modulos
{
    public class GerBuscaAprovacoesPendentesModulo
    {
        /// <summary>
        /// Realizar a busca das aprovações pendentes de acordo com o usuario logado
        /// </summary>
        /// <param name="codUser">código do usuario</param>
        /// <example>1</example>
        /// <returns>Lista de aprovações pendentes</returns>
        public List<GerBuscaAprovacoesPendentesModel> GetAprovacoesPendentes(int codUser)
        {
            // Only rows whose USUARIO_APROV equals codUser and whose APROVADO is still null are
            // returned. The inner joins to GER_FUNCAO and CAC_CONTATO drop approvals that have no
            // matching function or contact. The left joins keep approvals that have no service
            // order, attendance, vehicle file or model, and leave those columns null.
            // OFI_ATENDIMENTO is joined on the contact alone, so a contact with two attendances
            // yields the same approval twice. codUser is an int, so it is interpolated as plain
            // digits.
            string sql = $@"
                                select AP.EMPRESA as Empresa, 
                                AP.REVENDA as Revenda, 
                                AP.APROVACAO as Aprovacao, 
                                AP.NRO_OS as Nro_Os, 
                                OS.DTA_EMISSAO as Dta_Emissao, 
                                (select NOME from FAT_CLIENTE where CLIENTE = CC.CLIENTE) Nome_Cliente, 
                                FICHA.PLACA as Placa, 
                                MO.DES_MODELO as Des_modelo, 
                                (select NOME from GER_USUARIO where USUARIO = AP.USUARIO_SOLIC) Nome_Solicitante,
                                AP.PER_SOLICITADO as Per_Solicitado, 
                                AP.PER_APROVADO as Per_Aprovado, 
                                AP.VAL_SOLICITADO as Val_Solicitado, 
                                AP.VAL_APROVADO as Val_Aprovado, 
                                AP.PER_SOLICITADO_MO as Per_Solicitado_Mo, 
                                AP.PER_APROVADO_MO as Per_Aprovado_Mo, 
                                AP.VAL_SOLICITADO_MO as Val_Solicitado_Mo, 
                                AP.VAL_APROVADO_MO as Val_Aprovado_Mo, 
                                AP.OBS_IDA, 
                                GF.FUNCAO as Funcao, 
                                DES_FUNCAO as Des_Funcao 
                                from GER_APROVACAO AP  
                                inner join GER_FUNCAO GF on(GF.FUNCAO = AP.FUNCAO) 
                                inner join CAC_CONTATO CC on(AP.EMPRESA = CC.EMPRESA 
                                                        and AP.REVENDA = CC.REVENDA 
                                                        and AP.CONTATO = CC.CONTATO) 
                                left join OFI_ORDEM_SERVICO OS on(AP.EMPRESA = OS.EMPRESA 
                                                                and AP.REVENDA = OS.REVENDA 
                                                                and AP.NRO_OS = OS.NRO_OS) 
                                left join OFI_ATENDIMENTO OAT on(CC.EMPRESA = OAT.EMPRESA 
                                                                and CC.REVENDA = OAT.REVENDA 
                                                                and CC.CONTATO = OAT.CONTATO) 
                                left join OFI_FICHA_SEGUIMENTO FICHA on(OAT.CHASSI = FICHA.CHASSI) 
                                left join VEI_MODELO MO on(FICHA.EMPRESA = MO.EMPRESA 
                                                        and FICHA.MODELO = MO.MODELO) 
                                where AP.USUARIO_APROV =  {codUser}
                                and AP.APROVADO is null";


            // Aliases such as Nro_Os, Dta_Emissao and Des_Funcao name the model properties being
            // filled. AP.OBS_IDA has no alias and is matched by its raw column name.
            return Conexao.GetInstance().ObterLista<GerBuscaAprovacoesPendentesModel>(sql);
        }
    }
}
