/*
 * Builds the parameters for the "GerarPreOS" report from a request and sends them through the
 * report integrator, filling a missing schedule time from the attendance.
 */
using System;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulos;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Oficina.Modulo
{
    public class GerarPreOSModulo : BaseModulo
    {
        public RelatorioBeltaroAutoIntegradorResponseModel GerarPreOS(GerarPreOSRequestModel request)
        {
            // Without a schedule date, the attendance's scheduling date is used, or the current
            // time when neither an attendance nor a date is found.
            if (!request.DataHoraAgenda.HasValue)
            {
                var atendimento = new OfiAtendimentoModulo().ObterAtendimento(request.Empresa, request.Revenda, request.Contato, null);
                request.DataHoraAgenda = atendimento?.DtaAgendamento ?? DateTime.Now;
            }

            GerarPreOSParamServModel parametros = new();
            // Copies each request property onto the parameter property of the same name; unmatched
            // names are skipped, and matched types must be assignable or SetValue throws.
            var properties = request.GetType().GetProperties();
            foreach (var prop in properties)
            {
                var propParam = parametros.GetType().GetProperty(prop.Name);
                if (propParam != null)
                {
                    propParam.SetValue(parametros, prop.GetValue(request));
                }
            }

            // Today's date is written as "yyyy-MM-dd" text.
            parametros.DataProcessamento = DateTime.Now.Date.ToString("yyyy-MM-dd");
            parametros.LoginUsuario = new UsuariosModulo().BuscarLoginUsuario(request.Usuario).Login;

            return BeltaroAutoIntegradorRequestModulo.GerarRelatorio(new RelatorioBeltaroAutoIntegradorParametrosModel(request)
            {
                Relatorio = "GerarPreOS",
                Parametros = parametros
            });
        }
    }
}
