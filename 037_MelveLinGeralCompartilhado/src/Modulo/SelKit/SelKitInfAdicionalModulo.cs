/*
 * Reads the finish and four engine fields of one kit from PEC_KIT, keyed by the kit's company,
 * which defaults to the request's company.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Requests.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Results.Geral.Compartilhado.SelKit;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Geral.Compartilhado.Modulo.SelKit
{
    public class SelKitInfAdicionalModulo : BaseModulo
    {
        public List<SelKitInfAdicionalResult> ObterSelKitInfAdicionais(SelKitInfAdicionalRequest Request)
        {
            // Writes into the caller's request so that :EmpresaKit is always bound.
            Request.EmpresaKit = Request.EmpresaKit ?? Request.Empresa;

            string sql = @" Select ACABAMENTO,
                                   MOTOR1,
                                   MOTOR2,
                                   MOTOR3,
                                   MOTOR4
                              from PEC_KIT
                             where EMPRESA = :EmpresaKit
                               and KIT     = :Kit ";
            
            // The request object itself supplies the named parameters, so its property names must
            // match :EmpresaKit and :Kit.
            var result = DbContext.ObterLista<SelKitInfAdicionalResult>(sql, Request);
            return result;
        }
    }
}
