/*
 * Lists customer return visits whose registration date falls within a required period. The results
 * include contact data, user and customer names and a count of actions per contact. Invalid or
 * missing dates, and an empty result, all raise BeltaroException with code 412.
 */
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    public class VisitasClientesAgendaModulo : BaseModulo
    {
        public List<RequestVisitasClientes> PesquisaRetorno(VisitasClientesAgendaModel model)
        {
            // A comparison between nullable dates is false when either side is null. A missing
            // date therefore passes this check and is caught by the null check that follows.
            if (model.RetornoIni > model.RetornoFim)
                throw new BeltaroException("Data inicial não pode ser maior que a data final.", null, 412);
            if (model.RetornoIni == null || model.RetornoFim == null)
                throw new BeltaroException("Preencha o período de retorno para continuar.", null, 412);

            // Return records are joined to their contact on company, dealer and contact.
            // Correlated subqueries add the user names, the customer name and the number of
            // actions. The between condition includes both ends of the period.
            string sql = @"select CCR.ID as Codigo,
                                CCR.EMPRESA as Empresa,
                                CCR.REVENDA as Revenda,
                                CCR.CONTATO as Contato,
                                CAC.CLIENTE as Cliente,
                                CAC.USUARIO_ENCAMINHADO as UsuarioEncaminhadoAtual,
                                (select U.NOME
                                        from GER_USUARIO U
                                        where U.USUARIO = CCR.USUARIO_REGISTRO) as UsuarioRegistro,
                                (select U.NOME
                                        from GER_USUARIO U
                                        where U.USUARIO = CCR.USUARIO_ENCAMINHADO) as UsuarioEncaminhado,
                                (select GU.LOGIN
                                        from GER_USUARIO GU
                                        where GU.USUARIO = CAC.USUARIO_ABRIU) as UsuarioAbriu, CCR.DTA_REGISTRO as DataRetorno,
                                (select CLI.NOME
                                        from FAT_CLIENTE CLI
                                        where CLI.CLIENTE = CAC.CLIENTE) as ClienteNome,
                                (select count(*)
                                        from CAC_PROVIDENCIA PP
                                        where PP.EMPRESA = CAC.EMPRESA
                                          and PP.REVENDA = CAC.REVENDA
                                          and PP.CONTATO = CAC.CONTATO) as Providencias
                                        from CAC_CONTATO_RETORNO CCR,
                                             CAC_CONTATO CAC
                                        where CCR.EMPRESA = CAC.EMPRESA
                                          and CCR.REVENDA = CAC.REVENDA
                                          and CCR.CONTATO = CAC.CONTATO
                                          and CCR.DTA_REGISTRO between
                                          :RetornoIni
                                          and :RetornoFim";

            // The model itself is the parameter object, so RetornoIni and RetornoFim bind to the
            // placeholders of the same names.
            List<RequestVisitasClientes>? result = DbContext.ObterLista<RequestVisitasClientes>(sql, model);
            // An empty result raises an error instead of returning an empty list, so callers must
            // treat "no rows" as an exception.
            if (result == null || result.Count == 0)
                throw new BeltaroException("Nenhum registro encontrado para os parâmetros informados.", null, 412);

            return result;
        }
    }
}
