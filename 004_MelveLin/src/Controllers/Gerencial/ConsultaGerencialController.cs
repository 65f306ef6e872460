/*
 * Exposes one GET endpoint, ConsultaGerencial/ListaEmpresaRevenda, that returns a user's empresa
 * list by handing the request straight to UsuariosModulo.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.Controllers.Gerencial
{
    [Route(rota)]
    [ApiController]
    public class ConsultaGerencialController : ControllerBase
    {
        private const string rota = "ConsultaGerencial";


        [AcceptVerbs("GET")]
        [Route("ListaEmpresaRevenda")]
        [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
        public List<EmpresaModel> GetListaEmpresaRevendas(int codUsuario, string EmpRev)
        {
            // 18061 is passed unchanged on every call, and only codUsuario comes from the query
            // string; nothing is caught here, so module failures leave the action as exceptions.
            return new UsuariosModulo().RetornaEmpresaUsuario(18061, codUsuario);
        }
    }
}
