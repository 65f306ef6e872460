/*
 * Produces the proposal print report. Request properties are copied by name into the service
 * parameters, then the processing date and the user's login are added, and the request is sent to
 * GerarRelatorio under the report name "ImprimirProposta".
 */
using System;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo.Proposta;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;

namespace MelveLin.Veiculo.Modulo;

public class ImprimirPropostaModulo : BaseModulo
{
    public RelatorioBeltaroAutoIntegradorResponseModel GeraArqProposta(ImprimirPropostaRequestModel request)
    {
        var paramsServico = new ImprimirPropostaParamServModel();

        // Only properties that have a same-named property on ImprimirPropostaParamServModel are
        // copied; the rest are skipped.
        foreach (var item in request.GetType().GetProperties())
        {
            var propsParams = paramsServico.GetType().GetProperty(item.Name);
            if (propsParams != null)
                propsParams.SetValue(paramsServico, item.GetValue(request));
        }

        // This is set after the copy, so it replaces any copied value with today's local date as
        // yyyy-MM-dd.
        paramsServico.DataProcessamento = DateTime.Now.Date.ToString("yyyy-MM-dd");
        // The user id from the request context is converted to int and used to look up the login.
        paramsServico.LoginUsuario = new UsuariosModulo().BuscarLoginUsuario(Convert.ToInt32(ContextRequest.ContextUser())).Login;

        return BeltaroAutoIntegradorRequestModulo.GerarRelatorio(new RelatorioBeltaroAutoIntegradorParametrosModel(request)
        {
            Relatorio = "ImprimirProposta",
            Parametros = paramsServico
        });
    }
}
