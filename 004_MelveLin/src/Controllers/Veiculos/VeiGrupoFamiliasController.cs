/*
 * Serves vehicle family-group records under Veiculos/Cadastros/GrupoFamilias, passing each request
 * to a single VeiGrupoFamiliaModulo field. Updates and deletes first call VerificaBanco with the
 * company and family-group keys. They go on to the module only when it returns true, and otherwise
 * answer 400 with a fixed text. Write failures become 400 with the message from Conexao, while a
 * failed read becomes 404.
 */
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Veiculo.Modulo;
using System;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Controllers.Veiculos
{
    [ApiController]
    [Route("Veiculos/Cadastros/GrupoFamilias")]
    public class VeiGrupoFamiliasController : ControllerBase
    {
        private readonly VeiGrupoFamiliaModulo veiGrupoFamilia = new VeiGrupoFamiliaModulo();

        [Route("{empresa}")]
        [AcceptVerbs("GET")]
        public ActionResult Get(int empresa)
        {
            try
            {
                // The module result is serialized as it is, and any exception is reported as 404
                // with the exception text appended.
                return Ok(veiGrupoFamilia.Get(empresa));
            }
            catch (Exception ex)
            {
                return StatusCode(404, "Não encontrado: " + ex.Message + ")");
            }
        }

        [Route("InserirRegistro")]
        [AcceptVerbs("POST")]
        public ActionResult Post([FromBody] VeiGrupoFamiliasModel veiGrupoFamiliaModel)
        {
            try
            {
                // The whole body model goes to the module, and on success only a fixed
                // confirmation string is returned.
                veiGrupoFamilia.Post(veiGrupoFamiliaModel);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Veiculo Grupo Familias"));
            }
            catch (Exception E)
            {
                var Message = Conexao.GetInstance().RetornaMensagemUsuario(E, "");
                return StatusCode(400, Message);
            }
        }

        [Route("AlterarRegistro")]
        [AcceptVerbs("PUT")]
        public ActionResult<VeiGrupoFamiliasRequest> Put([FromBody] VeiGrupoFamiliasRequest veiGrupoFamiliasResponse)
        {
            // VerificaBanco runs before the try block, so an exception it throws is not turned
            // into the 400 response here.
            if(veiGrupoFamilia.VerificaBanco(veiGrupoFamiliasResponse.Empresa, veiGrupoFamiliasResponse.FamiliaGrupo))
            {

                try
                {
                    // Reached only when VerificaBanco returned true, and a failure inside Put
                    // still yields 400 with the user message.
                    veiGrupoFamilia.Put(veiGrupoFamiliasResponse);
                    return Ok(string.Format("{0} alterado com sucesso!", "Veiculo Grupo Familias"));
                }
                catch (Exception E)
                {
                    var Message = Conexao.GetInstance().RetornaMensagemUsuario(E, "");
                    return StatusCode(400, Message);
                }
            }
            else
            {
                return StatusCode(400, "Valor não encontrado para atualizar.");
            }
        }

        [Route("ExcluirRegistro/{empresa}/{familiaGrupo}")]
        [AcceptVerbs("DELETE")]
        public ActionResult Delete(int empresa, int familiaGrupo)
        {
            if (veiGrupoFamilia.VerificaBanco(empresa, familiaGrupo))
            {

                try
                {
                    veiGrupoFamilia.Delete(empresa, familiaGrupo);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Veiculos Grupo Familias"));
                }
                catch (Exception E)
                {
                    var Message = Conexao.GetInstance().RetornaMensagemUsuario(E, "");
                    return StatusCode(400, Message);
                }
            }
            else
            {
                // The not-found text echoes the keys, so empresa 2 and familiaGrupo 5 give
                // "Valores Empresa 2 e Familia Grupo 5 ...".
                return StatusCode(400, $"Valores Empresa {empresa} e Familia Grupo {familiaGrupo} não foram encontrados para a deleção.");
            }
        }
    }
}
